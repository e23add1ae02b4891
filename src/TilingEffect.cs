/*
 * Draws a LineRenderer path from this object to a target point, using PolyNav2D pathfinding. Close
 * hides and empties the line, and Activate empties and shows it. CountPath enables the line and
 * replaces its points whenever a path result arrives.
 */
using UniRx;
using UnityEngine;

public class TilingEffect : MonoBehaviour
{
    public LineRenderer Line;
    private Vector2 beiboV2 = new Vector2(1f, 1f);

    private void Awake()
    {
        Line.enabled = false;
        Line.positionCount = 0;
    }

    public void Close()
    {
        Line.positionCount = 0;
        Line.enabled = false;
    }

    public void Activate()
    {
        Line.positionCount = 0;
        Line.enabled = true;
    }

    public void CountPath(Vector3 pos)
    {
        if (!Line.enabled)
        {
            Line.enabled = true;
        }
        PolyNav2D.current.FindPath(transform.position, pos).Subscribe(vector2 => {
            // Results with fewer than two points fall back to a straight segment from here to the
            // target.
            if (vector2.Length < 2)
            {
                vector2 = new Vector2[2] { transform.position, pos };
            }
            Line.positionCount = vector2.Length;
            Line.SetPositions(toVector3(vector2));
        });
    }

    public Vector3[] toVector3(Vector2[] vector2)
    {
        var lengh = vector2.Length;
        var newV2 = new System.Collections.Generic.List<Vector3>();
        for (var i = 0; i < lengh; i++)
        {
            var newPos = MathTool.toVector3(vector2[i]);
            // Every point is placed at z = -2, whatever the source depth.
            newPos.z = -2;
            newV2.Add(newPos);
        }
        return newV2.ToArray();
    }
}
