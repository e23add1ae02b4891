/// <summary>
/// 切换场景时的加载设置
/// </summary>
public static class Loading
{
    /// <summary>
    /// 下一次加载时是否回收内存 (GC 和卸载无用资源)。进入营地或塔层前置为 true。
    /// </summary>
    public static bool ExecuteGC;
}
