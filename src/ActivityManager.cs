/*
 * Builds the list of activities the game shows. When module init completes, init adds every
 * Permanent row of the Activity table, prepares level drop activity data, and after a one-second
 * timer asks for network time. When that request succeeds, OnTime stores the time, appends each
 * TimeControl activity whose ShowTime and HideTime checks pass, and starts activity drops.
 * GetActivityData returns the first listed activity with a given id that is not over.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ActivitySpace;

public class ActivityManager : IGameModule
{

    /// <summary>
    /// Set only from a successful network time reply; until then it holds the default DateTime.
    /// </summary>
    public DateTime m_CurTime;
    public List<ActivityDataBase> m_ShowActivityData = new List<ActivityDataBase>();

    public static bool isdebugLog
    {
        get { return DebugUI.activity; }
    }

    public void OnModuleInit()
    {
   
    }

    public void OnModulePrepared()
    {

    }

    public void OnModuleInitComplete()
    {
        init();
    }

    public void OnModuleQuit()
    {
      
    }

    public void OnModuleResetData()
    {

    }

    public void OnModuleUpdate()
    {

    }

    public void init()
    {
        Resident();
        Singleton<LevelDrop>.Instance.ActivityDropInitData();
        Timer.Instance.Add(1, 1, () => {
            TimeTool.NetTime(OnTime);
        });
    }

    /// <summary>
    /// Refreshes m_CurTime only; it does not rebuild the activity list.
    /// </summary>
    public void upDataTime()
    {
        TimeTool.NetTime((time) => {
            if (time._netState == NetState.Succeed)
            {
                m_CurTime = time._dateTime;
            }
        });
    }

    /// <summary>
    /// On a failed reply nothing is stored and no retry is made here, so timed activities and
    /// activity drops are not set up.
    /// </summary>
    void OnTime(NetTimeBag time)
    {
        if (time._netState == NetState.Succeed)
        {
            m_CurTime = time._dateTime;
            StartAassign();
            Singleton<LevelDrop>.Instance.ActivityDropInit();
        }
    }

    void Resident()
    {
        for (int i = 0; i < CSV.Activity.Instance().num(); i++)
        {
            string oid = CSV.Activity.Instance().get(i, "id");
            CSV.Activity.line line = CSV.Activity.getline(oid);
            if (line.type.toEnum<ActivityType>() == ActivityType.Permanent)
            {
                ActivityDataBase act = ActivityDataPlant.Create((int)line.id);
                m_ShowActivityData.Add(act);

            }
        }
    }

    /// <summary>
    /// Appends to m_ShowActivityData without clearing it; Permanent rows are skipped here because
    /// Resident already added them.
    /// </summary>
    public void StartAassign()
    {
        List<int> Ids = new List<int>();  //进行中
        for (int i = 0; i < CSV.Activity.Instance().num(); i++)
        {
            string oid = CSV.Activity.Instance().get(i, "id");
            CSV.Activity.line line = CSV.Activity.getline(oid);
            bool isShow = false;
            switch (line.type.toEnum<ActivityType>())
            {
                case ActivityType.Permanent:
                    break;
                case ActivityType.TimeControl:    
                    // An activity is shown when Compare against ShowTime returns true and Compare
                    // against HideTime returns false.
                    if (TimeTool.Compare(m_CurTime, line.ShowTime)
                        && !TimeTool.Compare(m_CurTime, line.HideTime))
                    {
                        isShow = true;
                    }
                    break;
            }
            if (isShow)
            {
                Ids.Add((int)line.id);
            }
        }

        for (int i = 0; i < Ids.Count; i++)
        {
            ActivityDataBase act = ActivityDataPlant.Create(Ids[i]);
            m_ShowActivityData.Add(act);
        }
    }

    /// <summary>
    /// Returns null when no listed activity has this id or every match reports Over.
    /// </summary>
    public ActivityDataBase GetActivityData(Activitys id)
    {
        for (int i = 0; i < m_ShowActivityData.Count; ++i)
        {
            if ((int)m_ShowActivityData[i].m_BaseData.activityID == (int)id && !m_ShowActivityData[i].Over())
            {
                return m_ShowActivityData[i];
            }
        }

        return null;
    }

    public void OnApplicationPause(bool isfocus)
    {

    }

    public void OnApplicationFocus(bool isfocus)
    {

    }

}
