// Stand-in for PolyNav's PolyNav2D as this game modified it (FindPath returns an observable); own code written from the game's calls.
using System;
using UnityEngine;

/// <summary>
/// The navigation map. Its walkable area is the BoxCollider2D on its GameObject (world rectangle
/// position + offset, size); without a collider of positive size every point is walkable. Obstacles are not carved.
/// </summary>
public class PolyNav2D : MonoBehaviour
{
    private static PolyNav2D _current;

    /// <summary>The live map in the scene (found on first use).</summary>
    public static PolyNav2D current
    {
        get
        {
            if (_current == null)
            {
                _current = FindObjectOfType<PolyNav2D>();
            }
            return _current;
        }
    }

    public void Awake()
    {
        _current = this;
    }

    /// <summary>The map is the collider rectangle, read when asked: nothing to build.</summary>
    public void GenerateMap(bool generateMaster)
    {
    }

    private bool TryGetArea(out Rect area)
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        area = default(Rect);
        if (box == null || box.size.x <= 0 || box.size.y <= 0)
        {
            return false;
        }
        Vector2 center = (Vector2)transform.position + box.offset;
        area = new Rect(center - box.size / 2, box.size);
        return true;
    }

    public bool PointIsValid(Vector2 point)
    {
        Rect area;
        return !TryGetArea(out area) || area.Contains(point);
    }

    /// <summary>The walkable point nearest to the given one (the point itself when valid).</summary>
    public Vector2 GetCloserEdgePoint(Vector2 point)
    {
        Rect area;
        if (!TryGetArea(out area) || area.Contains(point))
        {
            return point;
        }
        const float inset = 0.01f;
        return new Vector2(Mathf.Clamp(point.x, area.xMin + inset, area.xMax - inset), Mathf.Clamp(point.y, area.yMin + inset, area.yMax - inset));
    }

    /// <summary>Game-modified form: the walkable point nearest to target, coming from start.</summary>
    public Vector2 GetCloserEdgePoint(Vector2 start, Vector2 target)
    {
        return GetCloserEdgePoint(target);
    }

    /// <summary>Emits the straight path {start, end} (end brought onto the map) to each subscriber, then completes.</summary>
    public IObservable<Vector2[]> FindPath(Vector2 start, Vector2 end)
    {
        return new PathResult(new[] { start, GetCloserEdgePoint(end) });
    }

    private sealed class PathResult : IObservable<Vector2[]>
    {
        private readonly Vector2[] path;

        public PathResult(Vector2[] path)
        {
            this.path = path;
        }

        public IDisposable Subscribe(IObserver<Vector2[]> observer)
        {
            observer.OnNext((Vector2[])path.Clone());
            observer.OnCompleted();
            return new Done();
        }

        private sealed class Done : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }
}
