/// <summary>
/// Keys by the name and Args[1]. "Sta_Wpn_Cp" adds one, while "Sta_Wpn_Lv" stores Args[2] plus one,
/// so level 3 is saved as 4.
/// </summary>
public class StatisticsWeapon : StatisticsBase
{
    public StatisticsWeapon(params object[] _args) : base(_args)
    {
    }

    public override void DoData()
    {
        string _keyName = (string)Args[0];
        Id = string.Format("{0}_{1}_{2}",StatisticsType.Weapon, _keyName, (int)Args[1]);
        if (StringTool.StringSame(_keyName, "Sta_Wpn_Cp"))
        {
            Num += 1;
        }
        else if (StringTool.StringSame(_keyName, "Sta_Wpn_Lv"))
        {
            Num = (int)Args[2] + 1; //level
        }
        Changed = true;
    }
}
