namespace GuideSpace
{
    /// <summary>
    /// 执行动作类型 (GuideInfo 表 executeType{n} 列), 值为名字后的数字
    /// </summary>
    public enum ExecuteType
    {
        /// <summary>
        /// Values are the numbers stored in the GuideInfo columns, so renumbering a member changes
        /// how existing rows are read.
        /// </summary>
        Execution_1 = 1,        //什么也不做
        Shade_2 = 2,            //显示遮罩,界面或者场景对象
        SceneLabel_3 = 3,       //场景显示标签
        Obj_4 = 4,              //显示隐藏场景对象
        UILabel_5 = 5,          //界面显示标签
        FSMEvent_6 = 6,         //给场景物体状态机发消息
        GlobalEvent_7 = 7,      //发全局消息
        Delay_8 = 8,            //延迟几秒
        Scenario_9 = 9,         //剧情对话
        DispatchItem_10 = 10,   //发放奖励
        CameraFocus_11 = 11,    //摄像机移到跟随另外一个对象
        BreakOvers_12 = 12,     //强制打断引导步
        Unlock_13 = 13,         //解锁引导存档
        PlayerAttr_14 = 14,     //设置主角属性
        Statistics_15 = 15,     //引导统计
        ClearAway_16 = 16,      //清除装备
        ControlUI_17 = 17,      //打开关闭界面
    }
}
