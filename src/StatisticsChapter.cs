/// <summary>
/// Marks the session successful, then adds one to the saved count keyed by Chapter and both integer
/// arguments.
/// </summary>
public class StatisticsChapter : StatisticsBase
{
    public StatisticsChapter(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        StatisticsMgr.Instance.TaskData(TaskType.Success);
        Id = string.Format("{0}_{1}_{2}", StatisticsType.Chapter, (int)Args[0], (int)Args[1]);
        Num += 1;
        Changed = true;
    }
}
