/*
 * Runs an in-game debug panel with three linked FairyGUI button lists and a command box. A
 * first-list click passes its index to list2Init, which runs a fixed action or fills the second
 * list. The second list shows the categories from m_GmTypeCommand. Clicking a category filters
 * m_GmCommand by type number into the third list. A third-list click writes the command text into
 * the input field and runs ResponseSned, which splits it on commas and switches on the first
 * field; typed commands take the same path through the send button. Init also polls keyboard
 * shortcuts every frame and keeps the buff list sized to the hero's buff count, using children
 * that OnGetComp must fetch first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FairyGUI;
using System;
using GuideSpace;
using UniRx;

public class DebugUI : UIBase
{
    #region UI对象
    GObject m_SendCommandT;
    GObject m_SendBtn;
    GList m_BtnLis1;
    GList m_BtnLis2;
    GList m_BtnLis3;
    GList m_BuffList;
    GObject m_Com;
    GObject m_SetPBtn;
    GObject m_consoleBtn;
    #endregion

    /// <summary>
    /// Text buffer for the attribute display; ShowPlayerInfo empties and refills it on every call.
    /// </summary>
    string coms;

    /// <summary>
    /// Labels for the first list. A button's index goes straight to list2Init, so this order must
    /// match its switch cases 0 to 15.
    /// </summary>
    string[] m_btnlist1con = new string[]{
        "GM消息",
        "一键清怪",
        "点我掉装备",
        "解锁关卡",
        "加1万能量",
        "加300攻",
        "加1万血",
        "切换场景图片",
        "摄像机特效",
        "增加体力",
        "虚弱",
        "登陆签到测试",
        "查看地图",
        "跳广告",
        "一键发50个天赋点",
        "加经验",
    };

    /// <summary>
    /// Entries in "label,type" form. The type after the comma is matched as a string against each
    /// command's first field. A type with no matching command, such as 16 or 17, gives an empty
    /// third list.
    /// </summary>
    string[] m_GmTypeCommand = new string[]{
        "状态机发消息,1",
        "增加道具,2",
        "增加属性,3",
        "运行速度,4",
        "掉落道具,5",
        "打开界面,6",
        "是否固定摇杆,7",
        "显示属性,8",
        "跳到引导步,9",
        "设置属性,10",
        "跳场景,11",
        "主角加Buff,12",
        "体力,13",
        "日志,14",
        "创建怪物,15",
        "皮肤购买,16",
        "魔塔挑层,17",
    };

    /// <summary>
    /// Entries in "label:command" form. The command's first comma field picks the ResponseSned
    /// case, and '|' separates several ids inside one field. For example, "增加材料1:2,61101|...,1000"
    /// adds 1000 of each of the six ids. A label must not contain ':', because only the part after
    /// the first colon is run.
    /// </summary>
    string[] m_GmCommand = new string[]{
        "主角受击:1,Player,main,WaitBeaten",
        "鱼怪受击:1,yuguai,main,WaitBeaten",
        "增加道具:2,10004,100",
        "增加材料1:2,61101|61201|61301|62101|62201|62301,1000",
        "增加材料2:2,61102|61202|61302|62102|62202|62302,1000",
        "增加材料3:2,61103|61203|61303|62103|62203|62303,1000",
        "增加血瓶:2,4,10",
        "增加皮肤:2,521010,1",
        "力量:3,1,10,1",
        "敏捷:3,2,10,1",
        "体力:3,3,10,1",
        "元素:3,4,10,1",
        "生命:3,5,1000,1",
        "攻击:3,7,100,1",
        "防御:3,8,100,1",
        "攻击速度:3,12,10,1",
        "暴击加成:3,14,10,1",
        "暴击率:3,13,0.5,1",
        "游戏运行速度:4,0.95",
        "测试时间消耗魔法:4,100",
        "能量:5,113,11",
        "力量药水:5,121010,1",
        "敏捷药水:5,121020,1",
        "体力药水:5,121030,1",
        "元素药水:5,121040,1",
        "攻击药水:5,121050,1",
        "防御药水:5,121060,1",
        "生命药水:5,121070,1",
        "元素药水:5,121080,1",
        "武器界面:6,WeaponUI",
        "角色界面:6,PlayerUI",
        "签到:6,SignInUI",
        "任务:6,TaskUI",
        "旅行商人UI:6,MerchantUI",
        "变强UI:6,StrengthenUI",
        "祈祷雕像:6,StatueUI",
        "固定摇杆:7,0",
        "活动摇杆:7,1",
        "玩家基本:8,A",
        "武器基本:8,B",
        "武器天赋:8,C1",
        "武器附加:8,C2",
        "关卡临时:8,D",
        "武器最终:8,E",
        "城镇属性:8,F",
        "临时附带:8,G",
        "关卡最终:8,H",
        "跳到引导步:9,1",
        "重置引导存档:9,0",
        "跳到交互铁匠:9,22",
        "解锁1_1:9,100",
        "解锁2_1:9,200",
        "测试引导步:9,83",
        "力量:10,1,10,1",
        "敏捷:10,2,10,1",
        "体力:10,3,10,1",
        "元素:10,4,10,1",
        "生命:10,5,1000,1",
        "攻击:10,7,100,1",
        "防御:10,8,100,1",
        "攻击速度:10,12,10,1",
        "暴击加成:10,14,10,1",
        "暴击率:10,13,0.5,1",
        "跳场景营地1:11,1000001",
        "跳场景营地2:11,1000002",
        "跳场祈祷房间:11,1000204",
        "中毒:12,10103",
        "燃烧:12,20101",
        "减速:12,20201",
        "祈祷:12,70002|70018",
        "刷图BUFF:12,1000",
        "体力:13,100",
        "技能:14,1",
        "武器天赋:14,2",
        "引导:14,3",
        "战斗Buff:14,4",
        "战斗属性:14,5",
        "敌人:14,6",
        "主角属性:14,7",
        "活动:14,8",
        "关卡掉落:14,9",
        "狼人1  :15,10101071",
        "狼人2  :15,10102071",
        "狼人3  :15,10103071",
        "羊人1  :15,10201131",
        "羊人2  :15,10202131",
        "羊人3  :15,10203131",
        "独眼怪1:15,10301211",
        "独眼怪2:15,10302211",
        "独眼怪3:15,10303211",
    };

    /// <summary>
    /// Page selector: 3 is chosen whenever the second list is filled, 0 by movement keys and by
    /// type 6, and 0 or 1 by the toggle button.
    /// </summary>
    Controller m_Btn_Ctrl;
    Controller m_Buff_Ctrl;
    /// <summary>
    /// Type of the most recently clicked category. list3Item reads it at render time, so the third
    /// list always reflects the last click.
    /// </summary>
    string list2CurType;
    /// <summary>
    /// Static flags flipped by type-14 commands; being static, they can be read without a panel
    /// instance.
    /// </summary>
    public static bool perkManager = false;
    public static bool weaponManager = false;
    public static bool guideManager = false;
    public static bool battleBuff = false;
    public static bool battleAttack = false;
    public static bool monster = false;
    public static bool playerAttrFactory = false;
    public static bool activity = false;
    public static bool LevelDrop = false;

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.BlockLayer;
    }

    public override void OnGetComp()
    {
        SetParameters(false, false, false, false, false, false, false, 0f, UiBgType.Big, string.Empty);
        base.OnGetComp();
        m_BtnLis1 = mainComp.GetChild("BtnList1").asList;
        m_BtnLis2 = mainComp.GetChild("BtnList2").asList;
        m_BtnLis3 = mainComp.GetChild("BtnList3").asList;
        m_BuffList = mainComp.GetChild("BuffList").asList;
        m_SendCommandT = mainComp.GetChild("import");
        m_SendBtn = mainComp.GetChild("send");
        m_Com = mainComp.GetChild("Attribute");
        m_SetPBtn = mainComp.GetChild("btn");
        m_consoleBtn = mainComp.GetChild("consoleBtn");

        // In FairyGUI, setting numItems renders the items, so the renderer is assigned before it.
        m_BtnLis1.itemRenderer = list1Item;
        m_BtnLis1.numItems = m_btnlist1con.Length;
        m_Btn_Ctrl = mainComp.GetController("c1");
        m_Buff_Ctrl = mainComp.GetController("c2");
    }

    /// <summary>
    /// Page index toggled between 0 and 1 by m_SetPBtn; movement keys reset it to 0 so the next
    /// press goes to 1.
    /// </summary>
    int SetPint;
    public override void Init()
    {
        base.Init();
        ShowPlayerInfo();
        ((GButton)m_SendBtn).title = "发送";

        CompositeDisposable c = new CompositeDisposable();
        // Checked every frame: W/A/S/D returns to page 0, V runs the same kill-all action as
        // first-list index 1, B pushes the buff command "12,1000" through the normal parser, and H
        // requests a heal that refreshes the battle UI button only when it reports success.
        Observable.EveryUpdate().Subscribe(_ => {
            if (Input.GetKeyDown(KeyCode.A) ||
                Input.GetKeyDown(KeyCode.D) ||
                Input.GetKeyDown(KeyCode.W) ||
                Input.GetKeyDown(KeyCode.S))
            {
                SetPint = 0;
                m_Btn_Ctrl.SetSelectedIndex(0);
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                list2Init(1);
            }
            if (Input.GetKeyDown(KeyCode.B)) {
                this.m_SendCommandT.text = "12,1000";
                ResponseSned();
            }
            if (Input.GetKeyDown(KeyCode.H))
            {
                var it = GameUtils.ItemMgr.m_itemUse;
                it.ReHp((isok) =>
                {
                    if (isok)
                    {
                        GameUtils.BattleUi.UpReHpBtn();
                    }
                });
            }
        }).AddTo(c);

        m_Buff_Ctrl.SetSelectedIndex(1);
        // Emits whenever the hero's buff count changes and rebuilds the list to that size. AddTo
        // ties the subscription to the hero's lifetime rather than to this panel.
        GameUtils.Hero.m_Buff.buffs.ObserveEveryValueChanged(b => b.Count).Subscribe(bf =>
        {
            this.m_BuffList.itemRenderer = (id, go) =>
            {
                // Item index lines up with the buffs list order, and each button shows that buff's
                // data id.
                var dat = GameUtils.Hero.m_Buff.buffs[id].data;
                go.asButton.title = dat.id;
            };
            this.m_BuffList.numItems = bf;
        }).AddTo(GameUtils.Hero);
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        m_SetPBtn.onClick.Add(() =>
        {
            // Flips 0 to 1 and 1 to 0; the attribute text is refreshed on both pages.
            SetPint = SetPint == 0 ? 1 : 0;
            m_Btn_Ctrl.SetSelectedIndex(SetPint);

            this.ShowPlayerInfo();
        });

        // Typed text goes through the same parser as third-list clicks, so the same "type,args"
        // format applies.
        m_SendBtn.onClick.Add(ResponseSned);

        m_consoleBtn.onClick.Add(() => {
            SRDebug.Instance.ShowDebugPanel();
        });
    }


    /// <summary>
    /// Renders a first-list button with its label and routes its click to list2Init with the same
    /// index.
    /// </summary>
    void list1Item(int index, GObject item)
    {
        GButton cpbtn = item as GButton;
        cpbtn.title = m_btnlist1con[index];

        int id = index;
        cpbtn.onClick.Add(() =>
        {
            this.list2Init(id);
        });
    }

    /// <summary>
    /// Splits the entry into title and type and filters the matching commands at render time, so
    /// the click only sets the current type and the third list's size.
    /// </summary>
    void list2Item(int index, GObject item)
    {
        GButton cpbtn = item as GButton;
        cpbtn.title = m_GmTypeCommand[index].Split(',')[0];

        string type = m_GmTypeCommand[index].Split(',')[1];
        var lists = getGmCommandType(type);
        // The second list is also refilled with effect-level buttons by list2Init case 8. Clearing
        // first keeps handlers from an earlier fill from stacking on reused buttons.
        cpbtn.onClick.Clear();
        cpbtn.onClick.Add(() =>
        {
            list2CurType = type;
            this.m_BtnLis3.itemRenderer = list3Item;
            this.m_BtnLis3.numItems = lists.Count;
        });
    }

    /// <summary>
    /// Re-filters by the current type for every rendered item. For example, with type "7" the list
    /// is ["固定摇杆:7,0","活动摇杆:7,1"], so index 1 is titled "活动摇杆" and its click runs "7,1".
    /// </summary>
    void list3Item(int index, GObject item)
    {
        GButton cpbtn = item as GButton;
        int itemindex = index;

        List<string> lists = getGmCommandType(list2CurType);
        var itemvs = lists[itemindex];
        cpbtn.title = itemvs.Split(':')[0];
        cpbtn.onClick.Clear();
        cpbtn.onClick.Add(() =>
        {
            ResponseItem(itemvs);
        });
    }

    /// <summary>
    /// Compares the whole first field as a string, so type "1" does not match "14" or "15". For
    /// example, "中毒:12,10103" yields field "12". Matching entries keep their original order.
    /// </summary>
    List<string> getGmCommandType(string type)
    {
        List<string> lists = new List<string>();
        for (int j = 0; j < m_GmCommand.Length; j++)
        {
            var strs = m_GmCommand[j].Split(':')[1];
            var ids = strs.Split(',')[0];

            if (ids.Equals(type))
            {
                lists.Add(m_GmCommand[j]);
            }

        }
        return lists;
    }

    /// <summary>
    /// Runs the first-list action for the given index; indices outside 0 to 15 do nothing.
    /// </summary>
    void list2Init(int index)
    {
        switch (index)
        {
            case 0:
                {
                    // Shows page 3 and fills the second list with the command categories.
                    this.m_Btn_Ctrl.SetSelectedIndex(3);
                    this.m_BtnLis2.itemRenderer = list2Item;
                    this.m_BtnLis2.numItems = m_GmTypeCommand.Length;
                }
                break;
            case 1:
                {
                    // Sends DebugKillAll to the hero's "actions" FSM; nothing happens if that FSM
                    // is absent.
                    PlayMakerFSM actionsFsm = PlayMakerFSM.FindFsmOnGameObject(GameUtils.Hero.gameObject, "actions");
                    if (actionsFsm != null)
                    {
                        actionsFsm.Fsm.Event("DebugKillAll");
                    }
                }
                break;
            case 2:
                {
                    ArmorManager am = GameUtils.GetModule<ArmorManager>();
                    // Asks ArmorManager for one armor per slot value 1 to 7 and drops each item at
                    // a random offset of up to one unit on x and y from the hero.
                    for (int i = 1; i <= 7; i++)
                    {
                        int id = am.CalcArmor(i, 5, 10).Id;
                        int rid = id;
                        Debug.Log("EquipDrop表掉落ID: " + rid);
                        ItemCollect.DoDrop(new ItemInfo(rid, 1), GameUtils.Hero.transform.position, GameUtils.Hero.transform.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0), true, true, true);
                    }
                }
                break;
            case 3:
                {
                    // Calls SaveChapterMax for every pair of first argument 1 to 3 and second
                    // argument 1 to 3, nine calls in all.
                    Singleton<SaveManager>.Instance.SaveChapterMax(1, 1);
                    Singleton<SaveManager>.Instance.SaveChapterMax(1, 2);
                    Singleton<SaveManager>.Instance.SaveChapterMax(1, 3);
                    Singleton<SaveManager>.Instance.SaveChapterMax(2, 1);
                    Singleton<SaveManager>.Instance.SaveChapterMax(2, 2);
                    Singleton<SaveManager>.Instance.SaveChapterMax(2, 3);
                    Singleton<SaveManager>.Instance.SaveChapterMax(3, 1);
                    Singleton<SaveManager>.Instance.SaveChapterMax(3, 2);
                    Singleton<SaveManager>.Instance.SaveChapterMax(3, 3);
                }
                break;
            case 4:
                // Adds 10000 of item 3 and broadcasts CurrencyChange so listeners refresh. It then
                // stores a fixed WishTime and broadcasts PlayTowerLock.
                GameUtils.ItemMgr.AddItem(3, 10000);
                vp_GlobalEvent.Send("CurrencyChange");
                Singleton<SaveManager>.Instance.SaveData(SaveManager.GenericSave.WishTime, new DateTime(2019, 3, 7, 0, 0, 0));
                vp_GlobalEvent.Send("PlayTowerLock");
                break;
            case 5:
                {
                    Attr attr = GameUtils.HeroObj.GetCurRoleAttr();
                    // Changes the current attribute object directly, without the strategy used by
                    // type 3, then refreshes the text.
                    attr.Atk += 300;
                    this.ShowPlayerInfo();
                    GameUtils.UiMgr.LoadUI<ShockUI>();
                }
                break;
            case 6:
                {
                    (GameUtils.HeroObj.GetCurRoleAttr()).MaxHp = 10000;
                    (GameUtils.HeroObj.GetCurRoleAttr()).Hp = 10000;
                    (GameUtils.HeroObj.GetCurRoleAttr()).CurHp = 1;
                    (GameUtils.HeroObj.GetCurRoleAttr()).MaxMp = 10000;
                    (GameUtils.HeroObj.GetCurRoleAttr()).Mp = 10000;
                    (GameUtils.HeroObj.GetCurRoleAttr()).CurMp = 1;
                    this.ShowPlayerInfo();
                }
                break;
            case 7:
                {
                    // Toggles the scene child named "changjing"; if it is missing, the null checks
                    // make this a no-op.
                    Transform sceneImage = GameUtils.Scene.transform.Find("changjing");
                    GameObject cameraEffect = sceneImage != null ? sceneImage.gameObject : null;
                    if (cameraEffect != null)
                    {
                        bool isActive = cameraEffect.activeSelf;
                        cameraEffect.SetActive(!isActive);
                    }
                }
                break;
            case 8:
                {
                    this.m_Btn_Ctrl.SetSelectedIndex(3);
                    // Reuses the second list for three effect levels. Item index 0 to 2 is cast to
                    // EffectsMgr.AllEfflevel, so the enum order must match the titles.
                    this.m_BtnLis2.itemRenderer = (ids, item) =>
                    {
                        var cpbtn = item as GButton;
                        string str = string.Empty;
                        if (ids == 0)
                        {
                            str = "高端";
                        }
                        else if (ids == 1)
                        {
                            str = "中端";
                        }
                        else if (ids == 2)
                        {
                            str = "低端";
                        }
                        cpbtn.title = str;
                        cpbtn.onClick.Clear();
                        cpbtn.onClick.Add(() =>
                        {
                            EffectsMgr.ins.SetAllEfflevel((EffectsMgr.AllEfflevel)ids);
                        });
                    };
                    this.m_BtnLis2.numItems = 3;
                }
                break;
            case 9:
                {
                    // Adds a fixed 100 vitality.
                    Singleton<Vitality>.Instance.AddVitality(100);
                }
                break;
            case 10:
                {
                    Attr attr = GameUtils.HeroObj.GetCurRoleAttr();
                    // Drops current Hp to 1 and refreshes the text.
                    attr.Hp = 1;
                    this.ShowPlayerInfo();
                }
                break;
            case 11:
                {
                    // Wipes every PlayerPrefs key and all SaveGamePro data; objects already loaded
                    // in memory are not reset here.
                    PlayerPrefs.DeleteAll();
                    BayatGames.SaveGamePro.SaveGame.Clear();
                }
                break;
            case 12:
                {
                    // Works only in battle; otherwise it returns before any UI is loaded.
                    if (!GameUtils.InBattle) {
                        return;
                    }
                    // ShowMap(1) runs in the load callback, once MapUI exists.
                    GameUtils.UiMgr.LoadUI<MapUI>(ui => {
                        ui.ShowMap(1);
                    });
                }
                break;
            case 13:
                {
                    // Sends OnVideoAdComplete seven times, with "1" through "7".
                    for (int i = 1; i < 8; i++)
                    {
                        vp_GlobalEvent<string>.Send("OnVideoAdComplete", StringTool.toString(i));
                    }
                }
                break;
            case 14:
                {
                    // Grants 50 talent points to every weapon key in WpnDic.
                    foreach (var d in GenericDataHolder.WpnDic)
                    {
                        Singleton<SaveManager>.Instance.ChangeTalentPoint(d.Key, 50);
                    }
                }
                break;
            case 15:
                {
                    // 100 * 10 * 1000 = 1,000,000 experience.
                    GameUtils.Hero.AddExp(100 * 10 * 1000);
                }
                break;
        }
    }

    void ShowPlayerInfo()
    {
        // Reset first so repeated calls replace the attribute text instead of appending to it.
        this.coms = string.Empty;
        coms += GameUtils.HeroObj.GetCurRoleAttr().toString();
        (this.m_Com).text = this.coms;
    }

    /// <summary>
    /// Takes the text after the colon, so "能量:5,113,11" becomes "5,113,11". It goes into the input
    /// field so the field shows what ran, and ResponseSned reads it back from there.
    /// </summary>
    void ResponseItem(string vs)
    {
        string[] p = vs.Split(':');
        this.m_SendCommandT.text = p[1];
        ResponseSned();
    }

    /// <summary>
    /// Parses the input field as comma-separated fields and switches on the first one. Empty text
    /// gives [""], which falls to default and does nothing. Too few fields for the chosen case
    /// throws IndexOutOfRangeException.
    /// </summary>
    void ResponseSned() {
        string v = this.m_SendCommandT.text;
        string[] s = v.Split(',');
        switch (s[0])
        {
            case "1":
                // The two helpers take their arguments in different orders. For example,
                // "1,yuguai,main,WaitBeaten" calls SendObjFsmEvent("yuguai","main","WaitBeaten").
                if (s[1] == "Player") {
                    GameUtils.SendPlayerFsmEvent(s[3], s[2]);
                }
                else
                {
                    GameUtils.SendObjFsmEvent(s[1], s[2], s[3]); 
                }
                break;
            case "2":
                // Every '|' id gets the same count from the third field.
                string[] arr = StringTool.toSplit(s[1], '|');
                for (int i = 0; i < arr.Length; i++)
                {
                    GameUtils.ItemMgr.AddItem(StringTool.toInt(arr[i]), StringTool.toInt(s[2]));
                }
                break;
            case "3":
                // The last argument is true unless the fourth field is 1, so the listed "...,1"
                // commands pass false.
                GameUtils.Hero.m_PlayeAttrStrategy.AddAttr(StringTool.toInt(s[1]), StringTool.toFloat(s[2]), StringTool.toInt(s[3]) != 1);
                this.ShowPlayerInfo();
                break;
            case "4":
                {
                    float t = StringTool.toFloat(s[1]);
                    // Values under 100 become the time scale, for example 0.95. Larger values
                    // record current Mp and, in the timer callback, log how much Mp has dropped
                    // since then.
                    if (t < 100)
                    { Time.timeScale = t; }
                    else
                    {
                        debug.log(string.Empty, GameUtils.Hero.GetCurAttr().MpRes);
                        debug.log("   ", GameUtils.Hero.GetCurAttr().Mp);
                        float f1 = GameUtils.Hero.GetCurAttr().Mp;

                        Timer.Instance.Add(2, 1, () => {
                            debug.log(string.Empty, GameUtils.Hero.GetCurAttr().MpRes);
                            debug.log("   ", f1 - GameUtils.Hero.GetCurAttr().Mp);
                        });
                    }
                }
                break;
            case "5":
                {
                    List<ItemInfo> itemList = new List<ItemInfo>();
                    // The outer loop repeats the count in the third field, and each pass adds one
                    // ItemInfo of quantity 1 per '|' id. So "5,113,11" yields 11 items, and two
                    // ids with count 3 would yield 6.
                    for (int j = 0; j < StringTool.toInt(s[2]); j++)
                    {
                        ItemInfo ii;
                        int[] arr1 = StringTool.toIntArr(s[1], '|');
                        for (int ij = 0; ij < arr1.Length; ij++)
                        {
                            ii = new ItemInfo(arr1[ij], 1);
                            itemList.Add(ii);
                        }
                    }
                    ItemCollect.CalcDropArea(itemList, GameUtils.Hero.transform.position, GameUtils.Hero.transform.position, 0);
                }
                break;
            case "6":
                m_Btn_Ctrl.SetSelectedIndex(0);
                // The second field must be a UiType member name such as "WeaponUI"; the panel
                // first returns to page 0.
                GameUtils.UiMgr.LoadSubPanel(StringTool.toEnum<UiType>(s[1]));
                break;
            case "7":
                // Flexible only for "1"; any other value makes the joystick fixed.
                Joystick.isFlexible = s[1] == "1";
                break;
            case "8":
                {
                    PlayerAttrBuilder pAttr = GameUtils.GetModule<PlayerManager>().PlayerAttr;
                    PlayerAttr attr = (pAttr.m_RoleAttr as PlayerAttr);
                    // Logs the attribute layer named by the letter code; an unknown code logs
                    // nothing.
                    switch (s[1])
                    {
                        case "A":
                            debug.log(attr.m_BaseAttr.toString());
                            break;
                        case "B":
                            debug.log(pAttr.m_WeaponAttr.m_BaseAttr.toString());
                            break;
                        case "C1":
                            debug.log(pAttr.m_WeaponAttr.m_AppendAttr.toString());
                            break;
                        case "C2":
                            debug.log(pAttr.m_WeaponAttr.m_ExtraAttr.toString());
                            break;
                        case "D":
                            debug.log(attr.m_LevelAddAttr.m_BaseAttr.toString());
                            break;
                        case "E":
                            debug.log(pAttr.m_WeaponAttr.m_CurAttr.toString());
                            break;
                        case "F":
                            debug.log(attr.m_CurAttr.toString());
                            break;
                        case "G":
                            debug.log(attr.m_LevelAddAttr.m_CurAttr.toString());
                            break;
                        case "H":
                            debug.log(attr.m_BattleAttr.toString());
                            break;
                    }
                }
                break;
            case "9":
                {
                    int index = StringTool.toInt(s[1]);
                    // 0 reinitialises and saves the guide state, and 100 and 200 set unlock flags.
                    // Any other number is handed to Next as a guide step, for example 83.
                    if (index == 0)
                    {
                        GameUtils.GetModule<GuideManager>().m_save.Init();
                        GameUtils.GetModule<GuideManager>().m_save.Save();
                    }
                    else if (index == 100) {
                        GameUtils.GetModule<GuideManager>().m_save.SetUnlock(GuideSave.Unlock.level_1_1);
                    }
                    else if (index == 200)
                    {
                        GameUtils.GetModule<GuideManager>().m_save.SetUnlock(GuideSave.Unlock.level_2_1);
                    }
                    else { GameUtils.GetModule<GuideManager>().Next(index,null); }
                }
                break;
            case "10":
                // Attribute ids are 1-based while the indexer is 0-based. So "10,7,100,1" sets
                // slot 6 to 100; the fourth field is ignored.
                GameUtils.HeroObj.role.GetCurAttr()[StringTool.toInt(s[1]) - 1] = StringTool.toFloat(s[2]);
                this.ShowPlayerInfo();
                break;
            case "11":
                {
                    // Scene names are "map" plus the id, so "11,1000001" targets "map1000001".
                    // Both scene fields are set before the "Loading" scene loads.
                    GlobalConfig.NextScene = ("map" + s[1]);
                    GlobalConfig.JumpToTest = false;
                    GlobalConfig.JumpScene = ("map" + s[1]);
                    UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
                }
                break;
            case "12":
                // Adds each '|' id as a buff, so "12,70002|70018" adds two.
                string[] arr2 = StringTool.toSplit(s[1], '|');
                for (int i = 0; i < arr2.Length; i++)
                {
                    int bid = StringTool.toInt(arr2[i]);
                    GameUtils.HeroObj.AddBuff(bid);
                }
                break;
            case "13":
                {
                    int nums = StringTool.toInt(s[1]);
                    Singleton<Vitality>.Instance.AddVitality(nums);
                }
                break;
            case "14":
                {
                    // Toggles one static flag per number 1 to 9; other numbers do nothing.
                    switch (s[1])
                    {
                        case "1":
                            perkManager = !perkManager;
                            break;
                        case "2":
                            weaponManager = !weaponManager;
                            break;
                        case "3":
                            guideManager = !guideManager;
                            break;
                        case "4":
                            battleBuff = !battleBuff;
                            break;
                        case "5":
                            battleAttack = !battleAttack;
                            break;
                        case "6":
                            monster = !monster;
                            break;
                        case "7":
                            playerAttrFactory = !playerAttrFactory;
                            break;
                        case "8":
                            activity = !activity;
                            break;
                        case "9":
                            LevelDrop = !LevelDrop;
                            break;
                        default:
                            break;
                    }
                }
                break;
            case "15":
                {
                    PolyNav2D navSystem = PolyNav2D.current;
                    // Returns without spawning when no navigation system is active.
                    if (navSystem == null) { return; }

                    Vector3 pp = GameUtils.Hero.transform.position;
                    var a = pp - Vector3.left * 5f;
                    Vector3 b = a;
                    bool isok = false;
                    // Probes points along x: with Vector3.left as (-1,0,0), i from -5 to 4 gives
                    // offsets from +25 down to -20 in steps of 5. The first valid point is used.
                    for (int i = -5; i < 5; i++)
                    {
                        a = pp + Vector3.left * i * 5f;
                        if (navSystem.PointIsValid(a)) { b = a; isok = true; break; }
                    }
                    // If no probe is valid, the nearest edge point to the last probe, x - 20, is
                    // used instead.
                    if (!isok)
                    {
                        a = navSystem.GetCloserEdgePoint(a);
                        b = a;
                    }
                    Singleton<EnemyMgr>.Instance.Creation(s[1], b);
                    // After the timer, sends "Stand" to the "main" FSM of every current monster,
                    // looked up by its object name.
                    Timer.Instance.Add(2, 1, () =>
                    {
                        for (int i = 0; i < Singleton<EnemyMgr>.Instance.CurMonstersInfo.Count; i++)
                        {
                            GameUtils.SendObjFsmEvent(Singleton<EnemyMgr>.Instance.CurMonstersInfo[i].transform.name, "main", "Stand");
                        }
                    });
                }
                break;
            case "16":
                {
                    // Raises OnPayComplete with the given id and true; no list entry uses type 16,
                    // so it must be typed.
                    vp_GlobalEvent<int, bool>.Send("OnPayComplete", StringTool.toInt(s[1]), true);
                }
                break;
            case "17":
                {
                    Singleton<TowerSys>.Instance.EnterTower(StringTool.toInt(s[1]));
                }
                break;
            case "18":
                {
                    // Subtracts 10 from the id, so "18,11" passes 1; type 18 also has no list
                    // entry.
                    Singleton<RepairAwardSys>.Instance.RepairAwardComplete(StringTool.toInt(s[1]) - 10);
                }
                break;
            default:
                break;
        }
    }
}
