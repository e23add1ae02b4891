/*
 * Builds talking village NPCs and tracks them so their skeletons can be hidden or shown by camera
 * position. A Villager reads its NpcInfo row in InitData into NpcItem button entries. InitUi then
 * attaches a FairyGUI chat panel, binds each entry to a panel child and routes clicks to Click.
 * Start runs these in that order, starts the idle chat timer and registers the villager with
 * VillagerManager. Show and Close switch between the button ring and the name tag through the Type
 * and tag controllers; Dialogue reads the same controllers, so bubbles appear only while buttons
 * are hidden. VillagerManager walks the registered villagers and toggles each skeleton from its
 * viewport position.
 */
using FairyGUI;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Panel state lives in two controllers: m_typeCtrl index 0 hides the buttons and index npcItemLen
/// shows them; m_TagCtrl index 0 is used while buttons show, 1 is the idle tag after a bubble, and
/// 2 is a visible bubble.
/// </summary>
public class Villager : Npc
{
    protected GameObject m_CharObj;
    protected UIPanel m_panel;
    protected float m_height = 2f;
    protected float m_xOffset = 0f;
    protected string _Name;
    protected CSV.NpcInfo.line npcInfo;
    public List<NpcItem> npcItemClick;
    /// <summary>
    /// Maps each button id to its index in npcItemClick; Dictionary.Add throws if one row lists the
    /// same id in two slots.
    /// </summary>
    protected Dictionary<BtnID, int> npcItemClickId;
    protected List<GButton> m_gButtons;
    protected Controller m_typeCtrl;
    protected Controller m_TagCtrl;
    protected Controller m_hintCtrl;

    protected int npcItemLen;

    /// <summary>
    /// True only with 1 to 5 buttons, and Show and Close do nothing otherwise.
    /// </summary>
    protected bool istag = false;

    protected GGraph m_effectHolder;
    protected GoWrapper m_effect;
    protected GButton m_dialogue;
    public Avatar avatar;
    public Transform tran;
    public bool FsmControl = true;

    /// <summary>
    /// The bubble's designer position, which Dialogue offsets from each time so that offsets never
    /// accumulate.
    /// </summary>
    private Vector2 m_dialogueInitPos;

    [Header("对话时间")]
    public float talkTime = 3.5f;

    [Header("添加闲聊剧情表ID")]
    public int[] talkScenarioId;
    [Header("刷新对话距离")]
    public float refreshDistance;
    /// <summary>
    /// Chat lines that toShow picks from; talkScenarioId lines are appended to this list.
    /// </summary>
    public List<string> com = new List<string> {
        "吃饭了嘛?"
    };

    protected override void InitData()
    {
        string npcId = StringTool.toString(id);
        npcInfo = CSV.NpcInfo.getline(npcId);
        _Name = npcInfo.Name;
        m_height = (float)npcInfo.Height;
        m_xOffset = (float)npcInfo.Xoffset;
        npcItemClick = new List<NpcItem>();
        npcItemClickId = new Dictionary<BtnID, int>();
        // Slot n is read from columns Btn{n}Type, Btn{n}Params and Btn{n}Icon, so i = 0 reads
        // Btn1Type. The type array holds the button id in [0] and the click type in [1]; slots
        // with an empty type array are skipped.
        for (int i = 0; i < npcInfo.BtnNum; i++)
        {
            var type = CSV.NpcInfo.Instance().getArrayIntById(npcId, string.Format("Btn{0}Type", i + 1));
            if (type.Count <= 0 ) continue;
            if (IsAddShowList(type[0]))
            {
                var param = CSV.NpcInfo.Instance().getstringById(npcId, string.Format("Btn{0}Params", i + 1));
                string url = CSV.NpcInfo.Instance().getstringById(npcId, string.Format("Btn{0}Icon", i + 1));
                var itemClick = new NpcItem();
                itemClick.id = (BtnID)type[0];
                itemClick.m_TagName = url;
                itemClick.m_Type = (NpcItemClickType)type[1];
                itemClick.Content = param;
                npcItemClick.Add(itemClick);
                // Stores the list index; SetBtnTitle uses this value to index npcItemClick.
                npcItemClickId.Add(itemClick.id, npcItemClick.Count - 1);
            }
        }
    }



    protected override void InitUi()
    {
        // Reuses a child named Chat_<object name> if one exists; otherwise it loads the chat
        // prefab, parents it, places it at (Xoffset, Height) and scales it by 0.012.
        string charObjName = "Chat_" + transform.name;
        //查找FairyUi
        var find = transform.Find(charObjName);
        if (find)
        {
            m_CharObj = find.gameObject;
        }
        else
        {
            m_CharObj = ObjLoadManager.LoadObj("Prefabs/UiPrefan/Chat");
            m_CharObj.transform.name = charObjName;
            m_CharObj.transform.SetParent(transform);
            m_CharObj.transform.localPosition = new Vector3(m_xOffset, m_height);
            m_CharObj.transform.localScale *= 0.012f;
        }

        m_panel = m_CharObj.GetComponent<UIPanel>();

        var ui = m_panel.ui;
        ui.asButton.title = _Name;
        m_typeCtrl = ui.GetController("Type");
        m_TagCtrl = ui.GetController("tag");
        m_hintCtrl = ui.GetController("hint");
        m_dialogue = ui.GetChild("Dialogue").asButton;
        m_dialogueInitPos = m_dialogue.xy;
        m_typeCtrl.SetSelectedIndex(0);
        m_TagCtrl.SetSelectedIndex((int)npcInfo.ShowTag);

        // Buttons are matched by position: entry i binds to panel child i, so the prefab's child
        // order must follow the row's slot order. onClick is cleared first so that rerunning
        // InitUi on the same panel leaves one handler, and item is declared per iteration so each
        // lambda clicks its own entry.
        npcItemLen = npcItemClick.Count;
        for (int i = 0; i < npcItemLen; ++i)
        {
            var property = ui.GetChildAt(i);
            var btn = property.asButton;
            var item = npcItemClick[i];
            item.button = btn;
            item.m_Show = btn.GetTransition("Show");
            item.m_Breathe = btn.GetTransition("breathe");
            btn.icon = IconManager.GetUrlByFairyAtals("Common", item.m_TagName);
            btn.onClick.Clear();
            btn.onClick.Add(() =>
            {
                Click(item);
            });
        }
        istag = npcItemLen > 0 && npcItemLen < 6;
    }

    protected override void Start()
    {
        // InitUi reads npcInfo, _Name and npcItemClick, so InitData must run first.
        InitData();
        InitUi();
        ShowDialogues();
        avatar = GetComponent<Avatar>();
        tran = transform;
        AddVillagerList();
    }

    /// <summary>
    /// Fires once after 5. If the buttons are hidden, the villager still exists and the hero is
    /// within refreshDistance, it waits a frame, drops the old timer, speaks a line and schedules
    /// itself again.
    /// </summary>
    public virtual void ShowDialogues()
    {
        tps = Timer.Instance.Add(5f, 1, () =>
        {
            if (!isShow)
            {
                // Unity's overloaded bool check stops the callback once the villager has been
                // destroyed.
                if (!this)
                {
                    return;
                }
                float distance = Vector3.Distance(gameObject.transform.position, GameUtils.Hero.transform.position);
                //如果玩家离老人太近,说明好久没对话了,就重启倒计时
                if (distance < refreshDistance)
                {
                    Observable.NextFrame().Subscribe(_ =>
                    {
                        Timer.Instance.Remove(tps);
                        toShow();
                        ShowDialogues();

                    });
                    
                }
            }
        });
    }
    /// <summary>
    /// Acts only under FSM control with 1 to 5 buttons, and restores the configured ShowTag index
    /// when hiding.
    /// </summary>
    public override void Close()
    {
        if (FsmControl && istag && isShow)
        {
            HideBtns();
            isShow = false;
            m_TagCtrl.SetSelectedIndex((int)npcInfo.ShowTag);
        }
    }
    /// <summary>
    /// Setting tag index 0 also makes Dialogue ignore new lines while the buttons are up.
    /// </summary>
    public override void Show()
    {
        if (FsmControl && istag && !isShow)
        {
            ShowBtns();
            isShow = true;
            m_TagCtrl.SetSelectedIndex(0);
        }
    }

    public virtual void ShowBtns()
    {
        // Each button is enabled according to IsUse, which may also rewrite its title. It then
        // plays Show, and when that finishes it loops breathe with a count of -1.
        for (int i = 0, e = npcItemClick.Count; i < e; ++i)
        {
            if (IsUse(npcItemClick[i].id))
            {
                npcItemClick[i].button.enabled = true;
            }
            else
            {
                npcItemClick[i].button.enabled = false;
            }
            var inx = i;
            npcItemClick[inx].m_Show.Play(() => {
                npcItemClick[inx].m_Breathe.Play(-1, 0, null);
            });
        }
        // The type index equals the button count, so the panel needs one page per count; for
        // example, 3 buttons select index 3.
        m_typeCtrl.SetSelectedIndex(npcItemLen);
    }
    public virtual void HideBtns()
    {
        for (int i = 0; i < npcItemClick.Count; i++)
        {
            var inx = i;
            npcItemClick[inx].m_Breathe.Stop();
        }
        m_typeCtrl.SetSelectedIndex(0);
    }
    /// <summary>
    /// Hint index 2 shows the mark and 0 clears it; nothing happens before InitUi has set the
    /// controller.
    /// </summary>
    public override void SetShowExclamation(bool obj)
    {
        if (obj)
        {
            if (m_hintCtrl != null)
                m_hintCtrl.SetSelectedIndex(2);
        }
        else
        {
            if (m_hintCtrl != null)
                m_hintCtrl.SetSelectedIndex(0);
        }
    }

    /// <summary>
    /// Calls SetActive only when the wanted state differs from the current one.
    /// </summary>
    public override void isLook(bool isVisible)
    {
        if(avatar != null && avatar.skel != null)
        {
            if (avatar.skel.gameObject.activeSelf != isVisible)
            {
                avatar.skel.gameObject.SetActive(isVisible);
            }
        }
    }
    protected override void OnDestroy()
    {
        Singleton<NotifyMgr>.Instance.AFK(id);
    }

    /// <summary>
    /// OperUi content is "UiType/param", so "Name/3" opens sub panel Name with 3; fewer than two
    /// parts opens nothing but still reports close. SendFsm content is "object|event|fsm". Other
    /// click types return false.
    /// </summary>
    protected override bool Click(NpcItem npcItem)
    {
        bool isClose = false;
        switch (npcItem.m_Type)
        {
            case NpcItemClickType.OperUi:
                string[] opers = npcItem.Content.Split('/');
                if(opers.Length >= 2)
                {
                    GameUtils.UiMgr.LoadSubPanel(opers[0].toEnum<UiType>(),opers[1].toInt());                    
                }
                isClose = true;
                break;
            case NpcItemClickType.SendFsm:
                var fsmContent =npcItem.Content.toSplit('|');
                var objName = fsmContent[0];
                var eventName = fsmContent[1];
                var fsmName = fsmContent[2];
                // The node is looked up by objName under the scene root.
                var findObj =  GameUtils.Scene.gameObject.FindNode(objName);
                GameUtils.SendObjFsmEvent(findObj.gameObject, fsmName, eventName);
                isClose = true;
                break;

        }
        return isClose;
    }

    /// <summary>
    /// Every id falls to default, so each configured slot is kept.
    /// </summary>
    private bool IsAddShowList(int id)
    {
        bool showFlag = false;
        switch ((BtnID)id)
        {
            default:
                showFlag = true;
                break;
        }
        return showFlag;
    }


    /// <summary>
    /// Returns whether the button is clickable, and updates some button titles along the way.
    /// </summary>
    protected bool IsUse(BtnID id)
    {
        bool flag = false;
        switch (id)
        {
            // Enabled only while the merchant interval is positive. Otherwise the title shows the
            // next window as HH:mm - HH:mm followed by the suffix, for example 09:00 - 12:00.
            case BtnID.MerchantUI:
                if (GameUtils.GetModule<MerchantManager>().GetTimeInterval() > 0)
                {
                    flag = true;
                    SetBtnTitle(id, string.Empty);
                }
                else
                {
                    var date = GameUtils.GetModule<MerchantManager>().GetNextTimeInterval();
                    SetBtnTitle(id, string.Format("{0:D2}:{1:D2} - {2:D2}:{3:D2}开启",
                        date.Item1.Hour, date.Item1.Minute,
                        date.Item2.Hour, date.Item2.Minute));
                }
                break;
            // Always enabled; when the tree event returns a tree, the title shows current and max
            // water, for example 3/10.
            case BtnID.Water:
                flag = true;
                var tree = vp_GlobalEventReturn<NewYearTree>.Send("GetNewYearTree");
                if (tree != null)
                {
                    SetBtnTitle(id, string.Format("{0}/{1}", tree.Water, tree.TreeConfig.MaxWater));
                }
                break;
            // The final value comes from the guide save's unlock list at enum value 1.
            case BtnID.EquipGambleUI:
                flag = true;
                var save = GuideSpace.GuideSave.Loads();
                flag = save.UnlockList[MathTool.toEnum<GuideSpace.GuideSave.Unlock>(1)];
                break;
            default:
                flag = true;
                break;
        }
        return flag;
    }

    /// <summary>
    /// Ignores ids that have no button; titleCtrl gets index 0 for empty text and 1 otherwise.
    /// </summary>
    private void SetBtnTitle(BtnID id, string text)
    {
        if (npcItemClickId.ContainsKey(id))
        {
            var btn = npcItemClick[npcItemClickId[id]].button;
            btn.title = text;
            btn.GetController("titleCtrl").SetSelectedIndex(string.IsNullOrEmpty(text) ? 0 : 1);
        }
    }


    /// <summary>
    /// Ignored while buttons show (tag 0 or type not 0) or while a bubble is already up (tag 2).
    /// </summary>
    public override void Dialogue(string text, float time, Vector2 off)
    {
        if (m_TagCtrl.selectedIndex == 0 || m_TagCtrl.selectedIndex == 2 ||
                m_typeCtrl.selectedIndex != 0)
                return;

        // Cancels the pending hide of an earlier bubble so that it cannot close this one early.
        Timer.Instance.Remove(proc);

        // Empty text or a non-positive time clears the bubble and falls back to the tag state.
        if (text.Length < 1 || time <= 0)
        {
            m_dialogue.title = string.Empty;
            m_TagCtrl.SetSelectedIndex(1);
            return;
        }
        m_TagCtrl.SetSelectedIndex(2);
        m_dialogue.xy = m_dialogueInitPos + off;
        m_dialogue.title = text;
        // After time, returns to tag index 1 unless the buttons were opened in the meantime.
        proc = Timer.Instance.Add(time, 1, () =>
        {
            if (m_TagCtrl.selectedIndex == 0 || m_typeCtrl.selectedIndex != 0)
                return;
            m_TagCtrl.SetSelectedIndex(1);
        });
    }

    public void Dialogues(string com) {
        Dialogue(com, talkTime, Vector2.zero);
    }

    /// <summary>
    /// Appends each talkScenarioId line to com on every call, then speaks the string that
    /// MathTool.toLucky returns from the list.
    /// </summary>
    public virtual void toShow() {
        for (int i = 0; i < talkScenarioId.Length; i++)
        {
            var  text = CSV.scenario.getline(talkScenarioId[i]).content;
            com.Add(text);
        }
        Dialogues(MathTool.toLucky<string>(com));
    }

    /// <summary>
    /// tps holds the idle chat timer and proc holds the bubble hide timer.
    /// </summary>
    Timer.TimerProc tps;
    Timer.TimerProc proc;
    public void AddVillagerList() {
        VillagerManager.Instance.AddVillager(this);
    }

}



/// <summary>
/// Registry of villagers. Entries are added from Villager.Start and never removed here; destroyed
/// ones are skipped by the Unity null check.
/// </summary>
public class VillagerManager : Singleton<VillagerManager>
{
    Camera main;
    public List<Villager> m_curVillagetInfo = new List<Villager>();
    /// <summary>
    /// Caches Camera.main and looks it up again if the cached camera is null or destroyed.
    /// </summary>
    Camera Main
    {
        get
        {
           
                if (main == null)
                {
                    main = Camera.main;
                }
                return main;

           
        }
    }

    int isLocki; 
    public void AddVillager(Villager villager)
    {
        m_curVillagetInfo.Add(villager);
    }

    /// <summary>
    /// Converts each villager's position to a viewport point. When GameUtils.isLook returns true
    /// for that point, the villager's skeleton is hidden; otherwise it is shown.
    /// </summary>
    public void isLook()
    {
        int lenth = m_curVillagetInfo.Count;
        for (isLocki = 0; isLocki < lenth; isLocki++)
        {
            if (m_curVillagetInfo[isLocki])
            {
                Vector3 vector3 = Main.WorldToViewportPoint(m_curVillagetInfo[isLocki].tran.position);
                //判定
                if (GameUtils.isLook(vector3))
                {
                    m_curVillagetInfo[isLocki].isLook(false);
                }
                else
                {
                    m_curVillagetInfo[isLocki].isLook(true);
                }
            }
        }
    }
}
