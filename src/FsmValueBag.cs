/// <summary>
/// 一个状态机变量的赋值: 变量名、类型码、字符串形式的值。
/// GameUtils.SetFsmValuation writes it into a PlayMakerFSM: type 1 int, 2 float, 3 string;
/// other codes are skipped.
/// </summary>
public class FsmValueBag
{
    public string name;     // 变量名
    public int type;        // 1:int 2:float 3:string
    public string v;        // 值
}
