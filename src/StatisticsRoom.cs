/// <summary>
/// Adds one to the saved count under "Room_" plus the room name, the key GetStatsData rebuilds.
/// </summary>
public class StatisticsRoom : StatisticsBase
{
    public StatisticsRoom(params object[] _args) : base(_args)
    {
    }
    public override void DoData()
    {
   
        Id = string.Format("{0}_{1}",StatisticsType.Room, (string)Args[0]);
        Num += 1;
        Changed = true;
    }
}
