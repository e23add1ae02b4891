/// <summary>
/// Adds one to the saved count keyed by Task and the task name argument.
/// </summary>
public class StatisticsTask : StatisticsBase {

    public StatisticsTask(params object[] _args) : base(_args)
    {
    }
    

    public override void DoData()
    {
        Id = string.Format("{0}_{1}",StatisticsType.Task, (string)Args[0]);
        Num += 1;
        Changed = true;
    }
}
