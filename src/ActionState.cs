/// <summary>
/// Two states of motion: moving has value 0, idle has value 1.
/// </summary>
public enum ActionState
{
    moving,
    idle,
}
