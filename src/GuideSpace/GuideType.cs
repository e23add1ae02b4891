namespace GuideSpace
{
    /// <summary>
    /// 引导类型 (GuideInfo 表 type 列)
    /// </summary>
    public enum GuideType
    {
        strong = 1,     //强引导
        weak = 2,       //弱引导
        repetition = 3, //重复引导
        FSM = 4,        //状态机控制的引导
    }
}
