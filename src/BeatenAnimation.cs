/// <summary>
/// Values are explicit: 0 ordinary, 1 strong.
/// </summary>
public enum BeatenAnimation
{
    Ordinary = 0, //普通
    Strong   = 1, //强制
}
