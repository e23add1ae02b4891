// Stand-in for PolyNav's PolyNavObstacle as this game modified it (static GetBoxCollider2D); own code written from the game's calls.
using UnityEngine;

/// <summary>An obstacle marker: its shape is held; the map does not carve it.</summary>
public class PolyNavObstacle : MonoBehaviour
{
    public enum ShapeType
    {
        Polygon,
        Box
    }

    public ShapeType shapeType = ShapeType.Polygon;

    /// <summary>The box's corners in its local space: bottom-left, bottom-right, top-right, top-left.</summary>
    public static Vector2[] GetBoxCollider2D(BoxCollider2D box)
    {
        Vector2 half = box.size / 2;
        Vector2 c = box.offset;
        return new[]
        {
            new Vector2(c.x - half.x, c.y - half.y),
            new Vector2(c.x + half.x, c.y - half.y),
            new Vector2(c.x + half.x, c.y + half.y),
            new Vector2(c.x - half.x, c.y + half.y)
        };
    }
}
