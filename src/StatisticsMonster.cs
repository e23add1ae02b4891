/// <summary>
/// Every kill is reported to StatisticsMgr as a Kill task, but only Elite_2 monsters raise the
/// saved Monster counter; for any other monster Changed stays false.
/// </summary>
public class StatisticsMonster : StatisticsBase
{
    public StatisticsMonster(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        Monster _monster = (Monster)Args[0];
        StatisticsMgr.Instance.TaskData(TaskType.Kill,_monster);
        if (_monster.monsterType == MonsterType.Elite_2)
        {
            Id = string.Format("{0}", StatisticsType.Monster);
            Num += 1;
            Changed = true;
        }

    }
}
