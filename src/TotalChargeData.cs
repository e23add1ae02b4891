/// <summary>
/// Activity data whose Over always returns false and whose Init does nothing.
/// </summary>
public class TotalChargeData : ActivitySpace.ActivityDataBase
{
    public override void Init()
    {

    }


    public override bool Over()
    {
        return false;
    }
}
