/*
 * Maps the guide system's enums to display labels and builds concrete guide objects from numeric
 * ids. Each toName extension switches on one enum and starts from string.Empty, so it returns a
 * label or an empty string, never null. The factories form a chain: CreateActions picks
 * CreateCondition or CreateExecute by ActionsType. Those two turn the int id into an enum with
 * toEnum and choose a subclass, keeping a base-class instance when no case matches. CreateSteps
 * builds a Steps bound to a GuideManager, then calls Init and then Start. No state is kept between
 * calls; every factory call allocates new objects.
 */
using CSV;
using DG.Tweening;
using FairyGUI;
using GuideSpace;
using UnityEngine;
using UnityEngine.SceneManagement;
namespace GuideSpace
{
    /// <summary>
    /// Extension helpers that turn guide enums into labels, and factories that build steps,
    /// conditions and executes from numeric type ids.
    /// </summary>
    public static class StepsPlant
    {
        /// <summary>
        /// Unlisted values give an empty string, so a new GuideType shows a blank label until a
        /// case is added here.
        /// </summary>
        public static string toName(this GuideType type)
        {
            string name = string.Empty;
            switch (type)
            {
                // Both labels begin with the same "1." prefix, so the two guide types cannot be
                // told apart by their number.
                case GuideType.strong:
                    name = "1.强引导.";
                    break;
                case GuideType.weak:
                    name = "1.弱引导.";
                    break;
                default:
                    break;
            } 
            return name;
        }

        /// <summary>
        /// No default case: any other ClusterExecuteType falls through and returns the empty
        /// string.
        /// </summary>
        public static string toName(this ClusterExecuteType type)
        {
            string name = string.Empty;
            switch (type)
            {
                // These three labels carry no number prefix, unlike the ConditionType and
                // ExecuteType labels.
                case ClusterExecuteType.Parallel:
                    name = "并行";
                    break;
                case ClusterExecuteType.Serial:
                    name = "串行";
                    break;
                case ClusterExecuteType.Select:
                    name = "选择";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Armor_17 has no label here even though CreateCondition builds ArmorCondition for it, so
        /// it shows as an empty string.
        /// </summary>
        public static string toName(this ConditionType type)
        {
            string name = string.Empty;
            switch (type)
            {
                // Each label starts with the numeric suffix of its enum member, so Click_4 gives a
                // label starting "4.". That keeps labels in the same order as the members.
                case ConditionType.Execution_1:
                    name = "1.直接执行.";
                    break;
                case ConditionType.Dropped_2:
                    name = "2.获得掉落.";
                    break;
                case ConditionType.OpenUi_3:
                    name = "3.打开关闭界面.";
                    break;
                case ConditionType.Click_4:
                    name = "4.点击按钮.";
                    break;
                case ConditionType.Enemies_5:
                    name = "5.敌人创建死亡.";
                    break;
                // Labels 1 to 5 end with a period; from Checkpoint_6 onward they have none.
                case ConditionType.Checkpoint_6:
                    name = "6.某个场景的进入";
                    break;
                case ConditionType.Backpack_7:
                    name = "7.检查背包是否有";
                    break;
                case ConditionType.SysReach_8:
                    name = "8.某个系统达成书";
                    break;
                case ConditionType.Equip_9:
                    name = "9.装备,获得,某把"; 
                    break;
                case ConditionType.Sspirit_10:
                    name = "10.装备,获得,某个";
                    break;
                case ConditionType.Player_11:
                    name = "11.主角死亡或者重";
                    break;
                case ConditionType.Trigger_12:
                    name = "12.主角触碰区域";
                    break;
                case ConditionType.HaveNotice_13:
                    name = "13.接到全局消息";
                    break;
                case ConditionType.Operate_14:
                    name = "14.监听操作";
                    break;
                case ConditionType.PlayerAttr_15:
                    name = "15.监听角色属性到达某个期望值";
                    break;
                case ConditionType.DetectionSkip_16:
                    name = "16.检测某调试是否达到,如果没有达到跳到指定引导步";
                    break;
                default:
                    break;
            }
            return name;
        }

        /// <summary>
        /// Both condition and conditionEnd are listed separately here, though CreateActions builds
        /// the same kind of object for both.
        /// </summary>
        public static string toName(this ActionsType type)
        {
            string name = string.Empty;
            switch (type)
            {
                case ActionsType.condition:
                    name = "监听";
                    break;
                case ActionsType.conditionEnd:
                    name = "结束监听";
                    break;
                case ActionsType.execute:
                    name = "执行";
                    break;
            }
            return name;
        }

        /// <summary>
        /// Labels from 9 onwards use a comma after the number instead of a period, so the two
        /// groups do not share one format.
        /// </summary>
        public static string toName(this ExecuteType type)
        {
            string name = string.Empty;
            switch(type)
            {
                // Labels 1 to 7 end with a period, while Delay_8 and Scenario_9 do not. The label
                // text is display-only and does not affect which class CreateExecute builds.
                case ExecuteType.Execution_1:
                    name = "1.什么也不做.";
                    break;
                case ExecuteType.Shade_2:
                    name = "2.显示遮罩,界面或者场景对象.";
                    break;
                case ExecuteType.SceneLabel_3:
                    name = "3.场景显示标签.";
                    break;
                case ExecuteType.Obj_4:
                    name = "4.显示隐藏场景对象.";
                    break;
                case ExecuteType.UILabel_5:
                    name = "5.界面显示标签.";
                    break;
                case ExecuteType.FSMEvent_6:
                    name = "6.给场景物体状态机发消息.";
                    break;
                case ExecuteType.GlobalEvent_7:
                    name = "7.发全局消息.";
                    break;
                case ExecuteType.Delay_8:
                    name = "8.延迟几秒";
                    break;
                // Scenario_9 still has a period after its number; the comma after the number
                // starts at DispatchItem_10.
                case ExecuteType.Scenario_9:
                    name = "9.剧情对话";
                    break;
                case ExecuteType.DispatchItem_10:
                    name = "10,发放奖励";
                    break;
                case ExecuteType.CameraFocus_11:
                    name = "11,摄像机移到跟随另外一个对象";
                    break;
                case ExecuteType.BreakOvers_12:
                    name = "12,强制打断引导步";
                    break;
                case ExecuteType.Unlock_13:
                    name = "13,解锁引导存档";
                    break;
                case ExecuteType.PlayerAttr_14:
                    name = "14,设置主角属性";
                    break;
                case ExecuteType.Statistics_15:
                    name = "15,引导统计";
                    break;
                case ExecuteType.ClearAway_16:
                    name = "16,清除装备";
                    break;
                case ExecuteType.ControlUI_17:
                    name = "17,打开关闭界面";
                    break;
                default:
                    break;
            }
            return name;
        }
        #region 创建类
        /// <summary>
        /// Init runs before Start, so the step is already running when it is returned; callers
        /// should not call Start again.
        /// </summary>
        public static Steps CreateSteps(int StepsId, GuideManager guide)
        {
            // Nothing here checks for an existing step with this id, so two calls with the same id
            // give two separate steps, each already started.
            var steps = new Steps(StepsId, guide);
            steps.Init();
            steps.Start();
            return steps;
        }

        /// <summary>
        /// The fresh Actions made first is only returned for an unknown ActionsType, so the result
        /// is never null.
        /// </summary>
        public static Actions CreateActions(ActionsType ctype,int id)
        {
            // This base instance survives only the default branch; each known ActionsType replaces
            // it with the factory result.
            Actions a = new Actions();
            switch (ctype)
            {
                case ActionsType.condition:
                    a = CreateCondition(id);
                    break;
                // conditionEnd uses the same condition factory; the id alone decides the concrete
                // class.
                case ActionsType.conditionEnd:
                    a= CreateCondition(id);
                    break;
                case ActionsType.execute:
                    // The same int is read as a ConditionType or an ExecuteType depending on
                    // ctype, so one id can produce unrelated classes under condition and execute.
                    a = CreateExecute(id);
                    break;
                default:
                    break;
            }
            // The result is typed as Actions, so a caller that needs members of Condition or
            // Execute has to cast it.
            return a;
        }

        /// <summary>
        /// The id is mapped through toEnum; Execution_1 and any unmatched value keep the plain
        /// Condition made first.
        /// </summary>
        public static Condition CreateCondition(int type)
        {
            Condition plant = new Condition();
            // The class built depends entirely on the enum value toEnum gives for this int; the
            // number in each member name is not read here.
            var ct = type.toEnum<ConditionType>();
            switch (ct)
            {
                // Execution_1 has its own empty case, so it gives the same result as the default
                // branch: the plain Condition.
                case ConditionType.Execution_1:
                    break;
                case ConditionType.Dropped_2:
                    plant = new DroppedCondition();
                    break;
                case ConditionType.OpenUi_3:
                    plant = new OpenUiCondition();
                    break;
                case ConditionType.Click_4:
                    plant = new ClickCondition();
                    break;
                case ConditionType.Enemies_5:
                    plant = new EnemiesCondition();
                    break;
                case ConditionType.Checkpoint_6:
                    plant = new CheckpointCondition();
                    break;
                case ConditionType.Backpack_7:
                    plant = new BackpackCondition();
                    break;
                case ConditionType.SysReach_8:
                    plant = new SysReachCondition();
                    break;
                case ConditionType.Equip_9:
                    plant = new EquipCondition();
                    break;
                case ConditionType.Sspirit_10:
                    plant = new SspiritCondition();
                    break;
                case ConditionType.Player_11:
                    plant = new PlayerCondition();
                    break;
                case ConditionType.Trigger_12:
                    plant = new TriggerCondition();
                    break;
                case ConditionType.HaveNotice_13:
                    plant = new HaveNoticeCondition();
                    break;
                case ConditionType.Operate_14:
                    plant = new OperateCondition();
                    break;
                case ConditionType.PlayerAttr_15:
                    plant = new PlayerAttrCondition();
                    break;
                case ConditionType.DetectionSkip_16:
                    plant = new DetectionSkipCondition();
                    break;
                case ConditionType.Armor_17:
                    plant = new ArmorCondition();
                    break;
                default:
                    break;
            }
            // Every call allocates a new object, so conditions built from the same id share no
            // state through this factory.
            return plant;
        }

        /// <summary>
        /// As with conditions, Execution_1 and unknown ids return a plain Execute, never null.
        /// </summary>
        public static Execute CreateExecute(int types)
        {
            Execute execute = new Execute();
            // The int goes through the same toEnum conversion as in CreateCondition, but into
            // ExecuteType.
            var et = types.toEnum<ExecuteType>();
            switch (et)
            {
                // An explicit empty case, as in CreateCondition, so Execution_1 keeps the base
                // Execute allocated above.
                case ExecuteType.Execution_1:
                    break;
                case ExecuteType.Shade_2:
                    execute = new ShadeExecute();
                    break;
                case ExecuteType.SceneLabel_3:
                    execute = new SceneLabelExecute();
                    break;
                case ExecuteType.Obj_4:
                    execute = new ObjExecute();
                    break;
                case ExecuteType.UILabel_5:
                    execute = new UILabelExecute();
                    break;
                case ExecuteType.FSMEvent_6:
                    execute = new FSMEventExecute();
                    break;
                case ExecuteType.GlobalEvent_7:
                    execute = new GlobalEventExecute();
                    break;
                case ExecuteType.Delay_8:
                    execute = new DelayExecute();
                    break;
                case ExecuteType.Scenario_9:
                    execute = new ScenarioExecute();
                    break;
                case ExecuteType.DispatchItem_10:
                    execute = new DispatchItemExecute();
                    break;
                case ExecuteType.CameraFocus_11:
                    execute = new CameraFocusExecute();
                    break;
                case ExecuteType.BreakOvers_12:
                    execute = new BreakOversExecute();
                    break;
                case ExecuteType.Unlock_13:
                    execute = new UnlockExecute();
                    break;
                case ExecuteType.PlayerAttr_14:
                    execute = new PlayerAttrExecute();
                    break;
                case ExecuteType.Statistics_15:
                    execute = new StatisticsExecute();
                    break;
                case ExecuteType.ClearAway_16:
                    execute = new ClearAwayExecute();
                    break;
                // The class built for ControlUI_17 has a Condition-style name but is assigned to
                // an Execute, so it must derive from Execute.
                case ExecuteType.ControlUI_17:
                    execute = new ControlUICondition();
                    break;
                default:
                    break;
            }
            return execute;
        }
        #endregion
    }
}
