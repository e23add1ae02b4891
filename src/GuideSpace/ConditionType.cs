namespace GuideSpace
{
    /// <summary>
    /// 监听条件类型 (GuideInfo 表 conditionType{n} 列), 值为名字后的数字
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// Values are the numbers stored in the GuideInfo columns, so renumbering a member changes
        /// how existing rows are read.
        /// </summary>
        Execution_1 = 1,        //直接执行
        Dropped_2 = 2,          //获得掉落
        OpenUi_3 = 3,           //打开关闭界面
        Click_4 = 4,            //点击按钮
        Enemies_5 = 5,          //敌人创建死亡
        Checkpoint_6 = 6,       //某个场景的进入
        Backpack_7 = 7,         //检查背包是否有
        SysReach_8 = 8,         //某个系统达成
        Equip_9 = 9,            //装备,获得,某把
        Sspirit_10 = 10,        //装备,获得,某个
        Player_11 = 11,         //主角死亡或者重生
        Trigger_12 = 12,        //主角触碰区域
        HaveNotice_13 = 13,     //接到全局消息
        Operate_14 = 14,        //监听操作
        PlayerAttr_15 = 15,     //监听角色属性到达某个期望值
        DetectionSkip_16 = 16,  //检测是否达到, 没有达到跳到指定引导步
        Armor_17 = 17,          //装备
    }
}
