using UnityEngine;

/// <summary>
/// 调试用: 在场景里画引导触发范围的圆。
/// Drawing is editor-only: nothing is drawn here.
/// </summary>
public static class HeGizmosCircle
{
    public static void Circle(Vector3 center, float radius)
    {
    }

    public static void Stop()
    {
    }
}
