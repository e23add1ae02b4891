/*
 * A base for interactable NPCs. It registers a notify node under its id on Awake and removes it on
 * OnDestroy, and it runs InitData, InitUi and Init in that order on the first Start. The remaining
 * hooks are empty virtuals that subclasses override. It also defines the button entry type, button
 * ids and click types.
 */
using CSV;
using FairyGUI;
using UnityEngine;

/// <summary>
/// 交互性物体
/// </summary>
public class Npc : InteractBase
{
    /// <summary>
    /// Start can be reached more than once, for example when FieldMerchants calls base.Start from
    /// its own setup, and this flag keeps the init sequence to one run.
    /// </summary>
    private bool IsInit = true;
    protected virtual void Awake()
    {
        // SetShowExclamation is the callback for this node.
        NotifyMgr.Instance.Register(NotifyMgr.Nodes(id, false, false, SetShowExclamation));
    }
    protected virtual void Start()
    {
        if (IsInit)
        {
            IsInit = false;
            InitData();
            InitUi();
            Init();
        }
    }

    protected virtual void InitData()
    {

    }

    protected virtual void InitUi()
    {

    }

    protected virtual void Init()
    {

    }

    public override void Close()
    {

    }

    public override void Show()
    {

    }

    public virtual void SetShowExclamation(bool obj)
    {

    }
    protected virtual void OnDestroy()
    {
        NotifyMgr.Instance.AFK(id);
    }

    /// <summary>
    /// By default no click is handled; Slime treats false as a signal to run its own action.
    /// </summary>
    protected virtual bool Click(NpcItem npcItem)
    {
        return false;
    }

    public virtual void Dialogue(string text, float time, Vector2 off)
    {

    }

    public virtual void isLook(bool isVisible)
    {

    }

    /// <summary>
    /// One interaction button: its id, tag, click type and content, together with its FairyGUI
    /// button and its show and breathe transitions.
    /// </summary>
    public class NpcItem
    {
        public BtnID id;
        public string m_TagName;
        public NpcItemClickType m_Type;
        public string Content;

        public GButton button;
        public Transition m_Show;
        public Transition m_Breathe;
    }

    /// <summary>
    /// Values are set explicitly; NewYearTree.Click acts on Fertilize (60) and Water (61).
    /// </summary>
    public enum BtnID
    {
        WeaponUI = 1,
        SignInUI = 2,
        TaskUI = 3,
        MerchantUI = 4,
        MailUI = 5,
        MinningUI = 6,
        StatueUI = 7,
        SpriteUI = 8,
        TalentUI = 9,
        EquipGambleUI = 10,
        StrengthenUI = 11,
        Statue = 50,
        Crossbow = 51,
        Slime = 52,
        Fertilize = 60,		//新年活动摇钱树 - 施肥
        Water = 61,			//新年活动摇钱树 - 浇水
        Unlimited = 99,		//boos最后可点击的按钮
        Unlimited2 = 98,	//房间传送门最后可点击的按钮
        Unlimited3 = 97,	//房间传送门最后可点击的按钮
        Pickup = 100,
    }

    public enum NpcItemClickType
    {
        OperUi = 1,
        Pickup = 2,
        Useless = 3,
        SendFsm = 4,
    }
}
