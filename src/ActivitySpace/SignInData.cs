/*
 * Sign-in activity: Init loads the sign-in save and may reset it on a new day; Over always returns
 * false.
 */
namespace ActivitySpace
{
  public class SignInData : ActivityDataBase
  {
    public override void Init()
    {
      SignInSave signInSave = SignInSave.Loads();
      System.DateTime curTime = GameUtils.GetModule<ActivityManager>().m_CurTime;
      signInSave.FirstTime(curTime);
    }

    public override bool Over() => false;
  }
}
