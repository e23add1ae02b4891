/// <summary>
/// Keys by "Player_" plus the name. "Sta_Pla_De" and "Sta_Pla_Re" add one and "Sta_Pla_Lv" stores
/// Args[1]; any other name keeps the saved value but is still marked changed.
/// </summary>
public class StatisticsPlayer : StatisticsBase
{
    public StatisticsPlayer(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        string _keyName = (string)Args[0];
        Id = string.Format("{0}_{1}",StatisticsType.Player, _keyName);
        if (StringTool.StringSame(_keyName, "Sta_Pla_De"))
        {
            Num += 1;
        }
        else if (StringTool.StringSame(_keyName, "Sta_Pla_Re"))
        {
            Num += 1;
        }
        else if (StringTool.StringSame(_keyName, "Sta_Pla_Lv"))
        {
            Num = (int)Args[1];
        }
        Changed = true;
    }
}
