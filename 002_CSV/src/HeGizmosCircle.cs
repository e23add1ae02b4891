using UnityEngine;

/// <summary>
/// 调试用: 在场景里画引导触发范围的圆。
/// Drawing is editor-only; here it only keeps the circle being shown (Showing, Center, Radius).
/// </summary>
public static class HeGizmosCircle
{
    public static bool Showing { get; private set; }
    public static Vector3 Center { get; private set; }
    public static float Radius { get; private set; }

    public static void Circle(Vector3 center, float radius)
    {
        Center = center;
        Radius = radius;
        Showing = true;
    }

    public static void Stop()
    {
        Showing = false;
    }
}
