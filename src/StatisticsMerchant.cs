/// <summary>
/// Adds one to the saved count keyed by Merchant and the merchant string argument.
/// </summary>
public class StatisticsMerchant : StatisticsBase
{
    public StatisticsMerchant(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        Id = string.Format("{0}_{1}", StatisticsType.Merchant, (string)Args[0]);
        Num += 1;
        Changed = true;
    }
}
