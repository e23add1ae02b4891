/*
 * Maps activity ids to display names and to data objects. Create looks up the Activity table row,
 * picks the subclass for its activityID, attaches the row as m_BaseData and calls Init before
 * returning it; an unmatched activityID yields a plain ActivityDataBase. ActivityDataBase has an
 * empty Init and an Over that returns true, so a subclass must override Over to be returned by
 * ActivityManager.GetActivityData.
 */
using UnityEngine;

namespace ActivitySpace
{
    public static class ActivityDataPlant
    {

        /// <summary>
        /// Extension giving the display name of an activity; an enum value not listed here yields
        /// an empty string.
        /// </summary>
        public static string toString(this Activitys act)
        {
            string chars = string.Empty;
            switch (act)
            {
                case Activitys.FirstCharge:
                    chars = "首充";
                    break;
                case Activitys.Fudai:
                    chars = "福袋";
                    break;
                case Activitys.GrowthAward:
                    chars = "成长礼包";
                    break;
                case Activitys.SignIn:
                    chars = "每日签到";
                    break;
                case Activitys.LevelAward:
                    chars = "等级礼包";
                    break;
                case Activitys.TreeAward:
                    chars = "大吉大利";
                    break;
                case Activitys.MorrowAward:
                    chars = "次日奖励";
                    break;
                case Activitys.TotalCharge:
                    chars = "累冲奖励";
                    break;
                case Activitys.DragonBoat:
                    chars = "端午活动";
                    break;
            }
            return chars;
        }


        public static ActivityDataBase Create(int id)
        {
            // This default instance is what is returned when the row's activityID matches no case.
            ActivityDataBase activity = new ActivityDataBase();
            CSV.Activity.line line = CSV.Activity.getline(id);
            switch (line.activityID.toEnum<Activitys>())
            {
                case Activitys.FirstCharge:
                    activity = new FirstCharageData();
                    break;
                case Activitys.Fudai:
                    activity = new FudaiData();
                    break;
                case Activitys.GrowthAward:
                    activity = new GrowthAwardData();
                    break;
                case Activitys.SignIn:
                    activity = new SignInData();
                    break;
                case Activitys.LevelAward:
                    activity = new LevelAwardData();
                    break;
                case Activitys.TreeAward:
                    activity = new TreeAwardData();
                    break;
                case Activitys.MorrowAward:
                    activity = new MorrowAwardData();
                    break;
                case Activitys.TotalCharge:
                    activity = new TotalChargeData();
                    break;
                case Activitys.DragonBoat:
                    activity = new DragonBoatData();
                    break;
            }

            // The row is attached before Init, so an overridden Init can read m_BaseData.
            activity.m_BaseData = line;
            activity.Init();
            return activity;

        }

    }
    //活动数据
    public class ActivityDataBase  
    {
        /// <summary>
        /// The Activity table row this instance was created from; ActivityManager reads its
        /// activityID to find the activity.
        /// </summary>
        public CSV.Activity.line m_BaseData;

        public virtual void Init()
        {

        }

        /// <summary>
        /// Reporting true by default means a subclass that does not override this is never returned
        /// by GetActivityData.
        /// </summary>
        public virtual bool Over()
        {
            return true;
        }

    }



    /// <summary>
    /// Adds nothing to the base class, so its Over returns true and GetActivityData never returns
    /// it.
    /// </summary>
    public class TreeAwardData : ActivityDataBase
    {
    }

}
