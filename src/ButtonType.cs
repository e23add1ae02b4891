/// <summary>
/// Implicit values: Down is 0, Up is 1 and Hold is 2.
/// </summary>
public enum ButtonType
{
    Down, //按下
    Up, //抬起
    Hold,//长按
}
