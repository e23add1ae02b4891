using UnityEngine;

/// <summary>
/// iOS 内购组件 (AndroidPlatformGateway 的 iOS 对应部分)。只在 iPhone 上添加, 没有成员被调用。
/// </summary>
public class AppleIAP : MonoBehaviour
{
}
