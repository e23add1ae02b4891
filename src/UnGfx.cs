using UnityEngine;

/// <summary>
/// GameObject / Transform 辅助方法 (静态调用和扩展方法两种写法都可用)。
/// The searches are the ones in UnityExtend (GetOrAddComponent, FindDeepChild).
/// </summary>
public static class UnGfx
{
    /// <summary>
    /// 获取组件, 没有则添加
    /// </summary>
    public static T GetSafeComponent<T>(this GameObject go) where T : Component
    {
        return go.GetOrAddComponent<T>();
    }

    public static T GetSafeComponent<T>(this Transform trans) where T : Component
    {
        return trans.gameObject.GetOrAddComponent<T>();
    }

    /// <summary>
    /// 按名字深度查找子节点 (名字也可以是 "a/b" 路径), 找不到返回 null
    /// </summary>
    public static Transform FindNode(this GameObject root, string name)
    {
        return root.transform.FindDeepChild(name);
    }

    /// <summary>
    /// 在名为 childName 的子节点上取组件, 子节点或组件不存在时返回 null
    /// </summary>
    public static T GetComponentInChildren<T>(Transform parent, string childName) where T : Component
    {
        Transform child = parent.FindDeepChild(childName);
        if (child == null)
            return null;
        return child.GetComponent<T>();
    }

    /// <summary>
    /// 按高度设置渲染分辨率, 宽度按当前屏幕宽高比算
    /// </summary>
    public static void SetResolution(int height, bool fullScreen)
    {
        if (height <= 0 || Screen.height <= 0)
            return;
        int width = (int)((float)height * Screen.width / Screen.height);
        Screen.SetResolution(width, height, fullScreen);
    }
}
