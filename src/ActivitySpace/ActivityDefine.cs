namespace ActivitySpace
{
    /// <summary>
    /// 活动类型
    /// </summary>
    public enum ActivityType
    {
        /// <summary>
        /// 永久性
        /// </summary>
        Permanent = 1,

        /// <summary>
        /// 时间控制性
        /// </summary>
        TimeControl,
    }

    /// <summary>
    /// 活动枚举
    /// </summary>
    public enum Activitys
    {
        /// <summary>
        /// Members after FirstCharge count up from 1001, so Fudai is 1002 and DragonBoat is 1009.
        /// Inserting a member shifts every id after it.
        /// </summary>
        FirstCharge = 1001,     //首充
        Fudai,                  //福袋
        GrowthAward,            //成长基金
        SignIn,                 //叠签
        LevelAward,             //等级大奖
        TreeAward,              //浇水奖励
        MorrowAward,            //次日礼包
        TotalCharge,            //累充
        DragonBoat,             //端午节
    }

}
