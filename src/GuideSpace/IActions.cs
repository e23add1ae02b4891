namespace GuideSpace
{
    /// <summary>
    /// 引导动作的公共接口 (引导步 Steps 和动作组 ActionCluster)
    /// </summary>
    public interface IActions
    {
        /// <summary>
        /// 初始化
        /// </summary>
        void Init();

        /// <summary>
        /// 开始执行
        /// </summary>
        void Start();

        /// <summary>
        /// 某个动作完成 (exId: 动作序号)
        /// </summary>
        void Overs(int exId);

        /// <summary>
        /// 强制结束
        /// </summary>
        void BreakOvers();
    }
}
