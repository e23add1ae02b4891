/// <summary>
/// States run from None 0 to ChestLooted 4; active aliases Success, both 1.
/// </summary>
public enum BonusStatus
{
    None,
    Success,
    Fail,
    ChestSpawned,
    ChestLooted,
    active = Success
}
