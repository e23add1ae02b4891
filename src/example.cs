using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特效飞行路径 (exampleMove 使用)。
/// points are authored in this object's local space; Calculate turns them into world positions
/// (so the object's position, rotation and scale apply) in Vector3list. exampleMove walks them from
/// the last to the first, at speeds[i] units per second for point i.
/// </summary>
public class example : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();
    public float[] speeds = new float[0];

    [HideInInspector]
    public List<Vector3> Vector3list = new List<Vector3>();

    public void Calculate()
    {
        Vector3list = new List<Vector3>(points.Count);
        for (int i = 0; i < points.Count; i++)
        {
            Vector3list.Add(transform.TransformPoint(points[i]));
        }
    }
}
