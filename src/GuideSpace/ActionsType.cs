namespace GuideSpace
{
    /// <summary>
    /// 动作组类型。名字就是 GuideInfo 表的列名前缀 (conditionNum, executeType1 ...)。
    /// </summary>
    public enum ActionsType
    {
        condition,      //监听
        conditionEnd,   //结束监听
        execute,        //执行
    }
}
