/// <summary>
/// Adds one to the saved count keyed by Chest and its integer argument.
/// </summary>
public class StatisticsChest : StatisticsBase
{
    public StatisticsChest(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        Id = string.Format("{0}_{1}", StatisticsType.Chest, (int)Args[0]);
        Num += 1;
        Changed = true;
    }
}
