/// <summary>
/// Applies a buff that holds a role in place. On start, and on a Replace-type reapply, it adds the
/// buff data and stops role actions by sign; on dispose it resumes those actions and removes the
/// data.
/// </summary>
public class SustainBuffLogic : BaseBuffLogic
{
    public SustainBuffLogic()
    {
        
    }

    public override void Init(BaseBuffData _data,Role _role)
    {
        base.Init(_data,_role);
        Process();
    }

    /// <summary>
    /// Only Replace runs the add and stop again; other pile types just take the
    /// base replace.
    /// </summary>
    public override void Replace(float _time,BaseBuffData _data)
    {
        base.Replace(_time, _data);
        if ((PileType)(int)_data.Data.pileType == PileType.Replace)
        {
            Process();
        }
    }

    public override void Dispose()
    {
        base.Dispose();
        ContinueAction();
        data.Remove();
    }

    /// <summary>
    /// Adds the data, then stops actions: Frozen halts every action, Fixed halts moving, turning
    /// and jumping, and other signs stop nothing here.
    /// </summary>
    private void Process()
    {
        data.Add();
        StopAction();
    }

    private void StopAction()
    {
        switch (data.buffSign)
        {
            case BuffSignType.Frozen:
                role.StopAllAction();
                break;
            case BuffSignType.Fixed:
                role.StopMoveAction();
                role.StopTurnAction();
                role.StopJumpAction();
                break;
        }
    }

    /// <summary>
    /// Dizzy, Palsy and LossIQ get no stop in this class but still return the role to normal action
    /// on dispose.
    /// </summary>
    private void ContinueAction()
    {
        switch (data.buffSign)
        {
            case BuffSignType.Frozen:
                role.ContinueAllAction();
                break;
            case BuffSignType.Fixed:
                role.ContinueMoveAction();
                role.ContinueTurnAction();
                role.ContinueJumpAction();
                break;
            case BuffSignType.Dizzy:
            case BuffSignType.Palsy:
            case BuffSignType.LossIQ:
                role.InNormalAction();
                break;
        }
    }
}
