/*
 * Guide step actions: each reads its m_parameter string and acts on the game, such as granting or
 * dropping items, firing FSM or global events, toggling scene and UI objects, setting hero
 * attributes, drawing shade masks, sending statistics, unlocking guide saves, or showing dialogue
 * and scene markers. Every class derives from Execute and does its work in Start, usually choosing
 * a branch from a leading type number in the parameter. All classes except ScenarioExecute call
 * Over at the end of Start, even when no branch matched. ScenarioExecute calls Over only when its
 * dialogue ends through a UI callback, a skip or its timer.
 */
using CSV;
using FairyGUI;
using System;
using System.Collections.Generic;
namespace GuideSpace
{
    //发放道具
    //DispatchItemExecute;type^id|num/id|num/....
    //                type   1 直接发 2展示发 3掉落
    internal class DispatchItemExecute : Execute
    {
        public DispatchItemExecute() : base()
        { }
        /// <summary>
        /// The parameter is split three levels deep ('^', then '/', then '|') and indexed that way.
        /// For example, "1^1001|5/1002|3" gives slist[0][0][0]="1", and slist[1] holds the pairs
        /// [1001,5] and [1002,3]. Each pair in slist[1] is read as item id then count.
        /// </summary>
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "发放道具", m_parameter);

            List<List<List<string>>> slist = StringTool.toStringSpaceList(m_parameter, '^', '/', '|');
            int type = StringTool.toInt(slist[0][0][0]);
            if (type == 1)
            {
                // Type 1 adds each item straight to the item manager, with no display.
                for (int i = 0; i < slist[1].Count; i++)
                {
                    var value = slist[1][i];
                    int itemid = StringTool.toInt(value[0]);
                    int snum = StringTool.toInt(value[1]);
                    GameUtils.ItemMgr.AddItem(itemid, snum);
                }

            }
            else if (type == 2)
            {
                // Type 2 only builds the list and hands it to the reward panel; this branch itself
                // calls no AddItem.
                List<ItemInfo> showlist = new List<ItemInfo>();
                for (int i = 0; i < slist[1].Count; i++)
                {
                    var value = slist[1][i];
                    int itemid = StringTool.toInt(value[0]);
                    int snum = StringTool.toInt(value[1]);
                    showlist.Add(new ItemInfo(itemid, snum));
                }
                GameUtils.ShowRewardPanel(showlist);
            }
            else if (type == 3)
            {
                // Type 3 needs a third '^' section whose first entry names a node under the scene
                // root. Every drop starts at that node's position and aims at a random point up to
                // 1 unit away on x and y, with z unchanged.
                List<List<string>> droplist = slist[1];
                string parent = slist[2][0][0];
                var p = UnGfx.FindNode(GameUtils.Scene.gameObject, parent);
                for (int i = 0; i < droplist.Count; i++)
                {
                    var value = droplist[i];
                    int itemid = StringTool.toInt(value[0]);
                    int snum = StringTool.toInt(value[1]);
                    UnityEngine.Vector3 pos = p.position;
                    UnityEngine.Vector3 pos2 = pos + new UnityEngine.Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0);
                    ItemCollect.DoDrop(new ItemInfo(itemid, snum), pos, pos2, true, true, false, true);
                }

            }



            Over();
        }
    }


    //执行基类
    public class Execute : Actions
    {
        /// <summary>
        /// Carries no logic of its own; members the subclasses use, such as m_parameter, m_steps,
        /// m_mgr, isdebug and Over, come from Actions.
        /// </summary>
        public Execute() : base()
        { }
    }


    //FSM事件执行
    //                名字|事件主体|发送的值
    //FSMEventExecute;trunk_10|吸引|took ,dot_1
    public class FSMEventExecute : Execute
    {
        public FSMEventExecute() : base()
        {

        }
        /// <summary>
        /// Expects at least three '|' parts: the node name searched under the scene root, the FSM
        /// name, and the event value. With "trunk_10|吸引|took ,dot_1" the value sent is "took
        /// ,dot_1". With fewer parts, reading arg[2] throws.
        /// </summary>
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":给状态机发消息 执行", m_parameter);
            string[] arg = StringTool.toSplit(m_parameter, '|');

            string parent = arg[0];
            string fsmName = arg[1];
            string value = arg[2];

            UnityEngine.Transform t = UnGfx.FindNode(GameUtils.Scene.gameObject, parent);

            GameUtils.SendObjFsmEvent(t.gameObject, value, fsmName);
            Over();
        }
    }


    //全局消息执行
    //                  名字 或者 /value1|value2
    //GlobalEventExecute;miscValue|miscDesc
    public class GlobalEventExecute : Execute
    {
        public GlobalEventExecute() : base()
        { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "发全局消息执行", m_parameter);
            string[] arg = StringTool.toSplit(m_parameter, '|');
            // The number of '|' parts picks the event shape. One part fires a parameterless event
            // of that name, and two parts send the second part as its string argument. Three parts
            // send the first two as arguments of the fixed event "GuidEvent" and ignore the third.
            // Four or more send nothing, but the step still finishes.
            if (arg.Length == 1)
            {
                string name = arg[0];
                vp_GlobalEvent.Send(name);
            }
            else if (arg.Length == 2)
            {
                string name = arg[0];
                vp_GlobalEvent<string>.Send(name, arg[1]);
            }

            else if (arg.Length == 3)
            {
                vp_GlobalEvent<string, string>.Send("GuidEvent", arg[0], arg[1]);
            }

            Over();
        }
    }


    //控制场景对象显示隐藏

    //ObjExecute;1|active|trunk_1
    //ObjExecute;2|1|NextStep|UI_rank/bg
    //ObjExecute;2|2|NextStep  |UI_rank/bg
    public class ObjExecute : Execute
    {
        public ObjExecute() : base()
        { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "控制场景对象显示隐藏", m_parameter);
            string[] arg = StringTool.toSplit(m_parameter, '|');
            // arg[0] picks the target: 1 is a scene object found by name under the scene root, 2
            // is a UI object whose path is the remaining '|' parts resolved by GameUtils.UIFinObj.
            int type = StringTool.toInt(arg[0]);
            if (type == 2)//ui 对象
            {
                int type2 = StringTool.toInt(arg[1]);
                // Subtypes 1 and 2 set visibility. The flag is true only when arg[1] is 1, so
                // subtype 1 shows and subtype 2 hides. The UI path is every part from index 2 on.
                if (type2 == 1 || type2 == 2)
                {
                    bool active = StringTool.toInt(arg[1]) == 1;
                    List<string> idlist = StringTool.toCopy(arg, 2, arg.Length);
                    GObject obj = GameUtils.UIFinObj(idlist);
                    if (obj != null)
                    {
                        obj.visible = active;
                    }

                }
                else if (type2 == 3)
                {
                    // Subtype 3 loads a sub panel: arg[2] must parse as a UiType name, and arg[3]
                    // is passed as its int parameter.
                    UiType utype = StringTool.toEnum<UiType>(arg[2]);
                    int parm = StringTool.toInt(arg[3]);

                    GameUtils.UiMgr.LoadSubPanel(utype, parm);
                }
                else if (type2 == 4)
                {
                    // Subtype 4 reads its on/off flag from arg[2] and the path from index 3, and
                    // changes touchable instead of visible.
                    bool active = StringTool.toInt(arg[2]) == 1;
                    List<string> idlist = StringTool.toCopy(arg, 3, arg.Length);
                    GObject obj = GameUtils.UIFinObj(idlist);

                    if (obj != null)
                    {
                        obj.touchable = active;
                    }

                }
                else if (type2 == 5)
                {
                    // Subtype 5 plays the transition named arg[2] on the component at the path
                    // from index 3. obj is used without a null check, so the path must resolve to
                    // a component.
                    string befolder = arg[2];
                    List<string> idlist = StringTool.toCopy(arg, 3, arg.Length);
                    GObject obj = GameUtils.UIFinObj(idlist);
                    obj.asCom.GetTransition(befolder).Play();

                }
                else if (type2 == 6)
                {
                    // Subtype 6 selects index arg[3] on the controller named arg[2]. The path
                    // starts at index 4 and, as in subtype 5, must resolve.
                    string befolder = arg[2];
                    int index = StringTool.toInt(arg[3]);
                    List<string> idlist = StringTool.toCopy(arg, 4, arg.Length);
                    GObject obj = GameUtils.UIFinObj(idlist);
                    obj.asCom.GetController(befolder).SetSelectedIndex(index);

                }
            }
            else if (type == 1)//scen 对象
            {
                // For "1|1|trunk_1" the node trunk_1 is activated; any flag value other than 1
                // deactivates it.
                bool active = StringTool.toInt(arg[1]) == 1;
                string ctname = arg[2];
                UnityEngine.Transform t = UnGfx.FindNode(GameUtils.Scene.gameObject, ctname);
                t.gameObject.SetActive(active);

            }
            Over();
        }
    }


    //设置主角属性
    //PlayerAttrExecute;属性|值
    public class PlayerAttrExecute : Execute
    {
        public PlayerAttrExecute() : base()
        { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":设置主角属性 执行", m_parameter);
            string[] arg = StringTool.toSplit(m_parameter, '|');
            // Config attribute numbers are 1-based: 1 is subtracted before conversion, so config
            // value 1 maps to the first AttrType value.
            AttrType attr = MathTool.toEnum<AttrType>(StringTool.toInt(arg[0]) - 1);
            Player hero = GameUtils.Hero;
            // Without a hero nothing is set, but the step still finishes.
            if (hero)
            {
                float value = StringTool.toFloat(arg[1]);
                // Hp and Mp are scaled by the current maximum, so the config value is a fraction:
                // 0.5 with MaxHp 200 sets 100. Other attributes receive the raw value.
                if (attr == AttrType.Hp)
                {
                    value *= (float)hero.GetCurAttr().MaxHp;
                }
                else if (attr == AttrType.Mp)
                {
                    value *= (float)hero.GetCurAttr().MaxMp;
                }
                hero.GetCurAttr().Set(attr, value);
            }
            Over();
        }
    }


    //创建遮罩
    //ShadeExecute;1
    //创建UI遮罩挖洞
    //ShadeExecute;2/1/UI_rank|bg/透明度
    //ShadeExecute;2/2/UI_rank|btns|btn_ranking/挖洞区域左上角X|Y|挖洞的大小 w|h
    //创建场景对象遮罩挖洞
    //ShadeExecute;2/3/场景节点/挖洞区域左上角X|Y|挖洞的大小 w|h
    //取消遮罩
    //ShadeExecute;3
    //高亮UI对象
    //ShadeExecute;4/UI_home|btns|btn_ranking/UI_rank|bg
    //创建遮罩
    //ShadeExecute;5
    //屏蔽输入
    //ShadeExecute;6
    public class ShadeExecute : Execute
    {
        public ShadeExecute() : base()
        { }

        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "界面创建遮罩", m_parameter);
            int type;
            string[] shadearg = null;
            shadearg = StringTool.toSplit(m_parameter, '/');

            // The first '/' part picks the mode. Modes 1 and 5 both turn on the background, mode 3
            // clears every guide overlay and unblocks input, and mode 6 blocks input.
            type = StringTool.toInt(shadearg[0]);
            if (type == 1)
            {
                m_mgr.m_ui.SetBg(true);
            }
            else if (type == 2)
            {
                // Mode 2 reuses type to hold its sub-mode, read from the second '/' part.
                type = StringTool.toInt(shadearg[1]);
                if (type == 1)
                {

                    // Sub-mode 1: the third part is a '|' path to a UI object, and the fourth is
                    // an alpha passed to Shade with it.
                    GObject temp = GameUtils.UIFinObj(StringTool.toStringList(shadearg[2], '|'));
                    float alpha = StringTool.toFloat(shadearg[3]);
                    m_mgr.m_ui.Shade(temp, alpha);

                }
                else if (type == 2)
                {

                    GObject temp = GameUtils.UIFinObj(StringTool.toStringList(shadearg[2], '|'));
                    // Sub-mode 2 places the hole at the object's position relative to GRoot plus
                    // the x|y offset, with w|h as its size. An object at (100,50) with
                    // "10|20|80|40" gives a rect at (110,70) sized 80 by 40. shadearg is
                    // overwritten next, so the later indexes refer to the split of the fourth
                    // part.
                    UnityEngine.Vector2 tempPos = GameUtils.toRelativePos(GRoot.inst, temp);


                    shadearg = StringTool.toSplit(shadearg[3], '|');
                    UnityEngine.Rect showrect = new UnityEngine.Rect();
                    float x1 = StringTool.toFloat(shadearg[0]) + tempPos.x;
                    float y1 = StringTool.toFloat(shadearg[1]) + tempPos.y;
                    float x2 = StringTool.toFloat(shadearg[2]);
                    float y2 = StringTool.toFloat(shadearg[3]);
                    showrect.size = new UnityEngine.Vector2(x2, y2);
                    showrect.position = new UnityEngine.Vector2(x1, y1);
                    m_mgr.m_ui.Shade(showrect);

                }
                else if (type == 3)
                {
                    // Sub-mode 3 does the same from a scene node's UI position via
                    // GameUtils.toUIPos; only the x and y of that position are used.
                    UnityEngine.Transform temp = UnGfx.FindNode(GameUtils.Scene.gameObject, shadearg[2]);
                    UnityEngine.Vector3 tempPos = GameUtils.toUIPos(temp);
                    shadearg = StringTool.toSplit(shadearg[3], '|');
                    UnityEngine.Rect showrect = new UnityEngine.Rect();
                    float x1 = StringTool.toFloat(shadearg[0]) + tempPos.x;
                    float y1 = StringTool.toFloat(shadearg[1]) + tempPos.y;
                    float x2 = StringTool.toFloat(shadearg[2]);
                    float y2 = StringTool.toFloat(shadearg[3]);
                    showrect.size = new UnityEngine.Vector2(x2, y2);
                    showrect.position = new UnityEngine.Vector2(x1, y1);
                    m_mgr.m_ui.Shade(showrect);
                }
            }
            else if (type == 3)
            {
                // Mode 3 closes background, shade, highlight, finger and dialogue, and turns input
                // blocking off.
                m_mgr.m_ui.SetBg(false);
                m_mgr.m_ui.SetShade(false);
                m_mgr.m_ui.ExcExtract();//关闭对话之后关地面点击
                m_mgr.m_ui.CloseFinger();
                m_mgr.m_ui.OversDialogue();
                GameUtils.BlockInputSwitch(false);
            }
            else if (type == 4)///一键高亮
            {
                List<GObject> gobjList = new List<GObject>();
                // Mode 4 treats every '/' part after the first as a separate '|' path. Unresolved
                // paths are logged and skipped, and Extract runs even if the list ends up empty.
                for (int i = 1; i < shadearg.Length; i++)
                {
                    List<string> arg = new List<string>(StringTool.toSplit(shadearg[i], '|'));

                    GObject temp = GameUtils.UIFinObj(arg);
                    if (temp != null)
                    {
                        gobjList.Add(temp);
                    }
                    else
                    {
                        debug.log(isdebug, m_steps.m_id, "配置错误", shadearg[i]);
                    }
                }
                m_mgr.m_ui.Extract(gobjList);
            }
            else if (type == 5)
            {
                m_mgr.m_ui.SetBg(true);
            }else if (type == 6)
            {
                GameUtils.BlockInputSwitch(true);
            }
            Over();
        }
    }




    //统计数据执行
    //StatisticsExecute;GuidEvent|10|over
    public class StatisticsExecute : Execute
    {
        public StatisticsExecute() : base()
        { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, ":引导数据统计 执行", m_parameter);
            // Needs at least three '|' parts, passed in order to the platform gateway's SendEvent,
            // as in "GuidEvent|10|over".
            string[] arg = StringTool.toSplit(m_parameter, '|');
            MonoSingleton<GameManager>.Instance.platformGateway.SendEvent(arg[0], arg[1], arg[2]);
            Over();
        }
    }


    //界面上创建标签
    public class UILabelExecute : Execute
    {
        public UILabelExecute() : base()
        { }

        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "界面对象创建标签", m_parameter);
            // The whole parameter goes unparsed to SetFingerPos.
            m_mgr.m_ui.SetFingerPos(m_parameter);
            Over();
        }
    }

    //解锁一个条件
    internal class UnlockExecute : Execute
    {
        public UnlockExecute() : base()
        { }

        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "解锁一个引导存档", m_parameter);
            // The integer becomes a GuideSave.Unlock value, and SetUnlock stores it and saves.
            int id = StringTool.toInt(m_parameter);

            m_mgr.m_save.SetUnlock(MathTool.toEnum<GuideSave.Unlock>(id));
            Over();
        }
    }




    //剧情文字
    internal class ScenarioExecute : Execute
    {
        public ScenarioExecute() : base() { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "剧情对话 ", m_parameter);
            // The '|'-separated options go to MathTool.toLucky, and its result is parsed as the
            // scenario line id. The UI receives OnSkip and OverDialogue as its callbacks.
            int parm = StringTool.toInt(MathTool.toLucky(StringTool.toSplit(m_parameter, '|')));
            CSV.scenario.line line = scenario.getline(parm);
            m_mgr.m_ui.Dialogue(line, OnSkip, OverDialogue);

            // A negative line.time leaves the end to the UI callbacks. Otherwise a timer
            // registered with line.time also calls OverDialogue.
            if (line.time >= 0)
            { 
                proc = Timer.Instance.Add(line.time, 1, OverDialogue);
            }
        }

        /// <summary>
        /// Holds the timer so OverDialogue and Dispose can remove it; it stays unset when no timer
        /// was added.
        /// </summary>
        Timer.TimerProc proc;

        /// <summary>
        /// Removes the timer so it cannot call OverDialogue after the step is disposed.
        /// </summary>
        public override void Dispose()
        {
            Timer.Instance.Remove(proc);
        }

        void OverDialogue()
        {
            debug.log(isdebug, m_steps.m_id, "剧情 结束对话", m_parameter);
            // Removing the timer first keeps it from firing once the dialogue has ended by another
            // path.
            Timer.Instance.Remove(proc);
            Over();
        }
        void OnSkip()
        {
            // Marks the owning step as skipped, so its completion callbacks jump to SkipUpId. It
            // then clears background, shade, highlight, finger and scene finger, but leaves input
            // blocking unchanged.
            m_steps.IsSkip = true;
            m_mgr.m_ui.SetBg(false);
            m_mgr.m_ui.SetShade(false);
            m_mgr.m_ui.ExcExtract();//关闭对话之后关地面点击
            m_mgr.m_ui.CloseFinger();
            m_mgr.m_ui.CloseSetScnenFinger();
            OverDialogue();
        }


    }



    ///<summary>
    /// 以^拆分字符串
    /// 场景对象标签: SceneLabelExecute;1^name
    /// 方向指示: SceneLabelExecute;2^name|x|y
    /// 关闭标签和方向指示: SceneLabelExecute;3
    /// </summary>
    public class SceneLabelExecute : Execute
    {
        public SceneLabelExecute() : base()
        { }
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "给场景对象增加标签", m_parameter);
            // Mode 1 marks the scene object named in the second '^' part. Mode 2 reads name|x|y
            // and points at that object with an x,y offset. Mode 3 closes both the marker and the
            // pointer.
            string[] temparg = StringTool.toSplit(m_parameter, '^');
            int type = StringTool.toInt(temparg[0]);
            if (type == 1)
            {
                m_mgr.m_ui.SetScnenFinger(temparg[1]);
            }
            else if (type == 2)
            {
                string[] arg = StringTool.toSplit(temparg[1], '|');
                UnityEngine.Vector3 offset = new UnityEngine.Vector3(StringTool.toFloat(arg[1]), StringTool.toFloat(arg[2]), 0);
                m_mgr.m_ui.Direction(arg[0], offset, 1.4f,null);
            }
            else if (type == 3)
            {
                m_mgr.m_ui.CloseSetScnenFinger();
                m_mgr.m_ui.CloseDirection();
            }

            Over();
        }
    }
}
