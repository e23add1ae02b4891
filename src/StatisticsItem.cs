/// <summary>
/// DoData does nothing, so Changed stays false and AddData skips it.
/// </summary>
public class StatisticsItem : StatisticsBase
{
    public StatisticsItem(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
    }
}
