/// <summary>
/// Implicit values: Destroy is 0 and Status is 1.
/// </summary>
public enum ControllerType
{
    /// <summary>
    /// 结束
    /// </summary>
    Destroy,
    /// <summary>
    /// 状态
    /// </summary>
    Status,
}
