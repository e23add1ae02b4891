/// <summary>
/// 门位置
/// </summary>
public enum DoorPos
{
    /// <summary>
    /// None is 0; each side has up, middle and down positions.
    /// </summary>
    None,
    LeftUp,
    LeftMiddle,
    LeftDown,
    RightUp,
    RightMiddle,
    RightDown,
}
