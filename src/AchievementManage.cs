/*
 * Game module adapter that starts the achievement system singleton on module init, which loads
 * saved state and sorts the achievement table rows; every other lifecycle hook here is empty.
 */
using UnityEngine;
using CSV;
using Util;

public class AchievementManage : IGameModule
{
    public void OnModuleInit()
    {
        Singleton<AchievementSys>.Instance.Init();
    }

    public void OnModuleResetData()
    {

    }

    public void OnModulePrepared()
    {

    }

    public void OnModuleInitComplete()
    {

    }

    public void OnModuleUpdate()
    {

    }

    public void OnModuleQuit()
    {

    }

    public void OnApplicationPause(bool isfocus)
    {
    }

    public void OnApplicationFocus(bool isfocus)
    {
    }
}
