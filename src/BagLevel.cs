/// <summary>
/// 属性重算级别: 大于 Base 重算主属性, 大于 Add 再重算由主属性推出的属性
/// </summary>
public enum BagLevel
{
    Base = 0,
    Add = 1,
}
