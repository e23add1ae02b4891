namespace GuideSpace
{
    /// <summary>
    /// 动作组执行方式 (GuideInfo 表 {type}ClusterType 列, 空为并行)
    /// </summary>
    public enum ClusterExecuteType
    {
        Parallel = 0,   //并行
        Serial = 1,     //串行
        Select = 2,     //选择
    }
}
