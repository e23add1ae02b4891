using UnityEngine;

/// <summary>
/// 景深后处理, 由 EffectsMgr.SwitchDepthOfField 开关 (enabled)。渲染效果不在这里实现。
/// </summary>
public class MyDepthOfField : MonoBehaviour
{
}
