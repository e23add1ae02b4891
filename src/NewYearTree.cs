/*
 * A seasonal money tree that stays active only while activity 1006 is in the shown-activity list.
 * Players raise its growth by watering, which uses a daily water allowance, or by fertilizing,
 * which costs diamonds. Once growth is full, they loot a reward a single time. Water, Growth and
 * Looted are written to save data on every set, and water and growth are clamped to config limits.
 * Each action plays an effect and afterwards adds growth and pays a diamond reward, through
 * MaxAction when the maximum is reached and through ActionFinish otherwise. Other code fetches the
 * instance through the "GetNewYearTree" event.
 */
using CSV;
using FairyGUI;
using System;
using UnityEngine;

/// <summary>
/// 新年摇钱树
/// </summary>
public class NewYearTree : Villager
{
    [SerializeField]
    private GameObject m_waterFx;
    [SerializeField]
    private GameObject m_fertilizeFx;

    [SerializeField]
    private UIPanel m_ui;
    [SerializeField]
    private Transform m_showTxtPos;

    [HideInInspector]
    public TreeCongfig TreeConfig;

    private GObject m_growthNum;

    private GObject m_hint;
    private Transition m_hintTween;

    private Controller m_maxCtrl;
    private GButton m_maxBtn;

    private bool m_showing;

    private int m_water;
    /// <summary>
    /// The setter clamps to 0..MaxWater before saving: with MaxWater 10, setting 13 stores 10, and
    /// setting -2 stores 0.
    /// </summary>
    public int Water
    {
        get
        {
            return m_water;
        }
        set
        {
            m_water = value;

            if (m_water > CustomVars.Instance.TREE_CONFIG.MaxWater) {
                m_water = CustomVars.Instance.TREE_CONFIG.MaxWater;
            } else if (m_water < 0) {
                m_water = 0;
            }

            SaveManager.Instance.SaveData(SaveManager.GenericSave.TreeWater, m_water);
        }
    }

    private ActivityManager m_mgr;

    private int m_growth;
    /// <summary>
    /// Same clamping as Water, to 0..MaxGrowth: with MaxGrowth 100, growth 95 plus 10 stores 100.
    /// </summary>
    public int Growth
    {
        get
        {
            return m_growth;
        }
        set
        {
            m_growth = value;

            if (m_growth > CustomVars.Instance.TREE_CONFIG.MaxGrowth)
            {
                m_growth = CustomVars.Instance.TREE_CONFIG.MaxGrowth;
            } else if (m_growth < 0) {
                m_growth = 0;
            }

            SaveManager.Instance.SaveData(SaveManager.GenericSave.TreeGrowth, m_growth);
        }
    }

    private bool m_looted;
    /// <summary>
    /// Once set, Show and Close return early, so the tree offers no further interaction.
    /// </summary>
    public bool Looted
    {
        get
        {
            return m_looted;
        }
        set
        {
            m_looted = value;

            SaveManager.Instance.SaveData(SaveManager.GenericSave.TreeLooted, value);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Lets other code get this instance through the "GetNewYearTree" event; OnDestroy
        // unregisters it.
        vp_GlobalEventReturn<NewYearTree>.Register("GetNewYearTree", GetSelf);

        m_mgr = GameUtils.GetModule<ActivityManager>();
        // Appear may deactivate this object in Awake, and Unity does not run Start on an inactive
        // object until it is activated.
        Appear();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        vp_GlobalEventReturn<NewYearTree>.Unregister("GetNewYearTree", GetSelf);
    }

    protected override void Start()
    {
        base.Start();

        // Loads into the backing fields directly, which bypasses the setters, so loading neither
        // clamps nor writes back to the save.
        m_water = SaveManager.Instance.GetData<int>(SaveManager.GenericSave.TreeWater);
        m_growth = SaveManager.Instance.GetData<int>(SaveManager.GenericSave.TreeGrowth);
        m_looted = SaveManager.Instance.GetData<bool>(SaveManager.GenericSave.TreeLooted);

        m_showing = false;

        TreeConfig = CustomVars.Instance.TREE_CONFIG;

        // Must follow the TreeConfig assignment because NewDay reads DailyWaterAdd from it; the
        // grant goes through the Water setter and is therefore clamped and saved.
        NewDay();

        GComponent ui = m_ui.ui;

        m_growthNum = ui.GetChild("growthNum");

        m_hint = ui.GetChild("hint");
        m_hintTween = ui.GetTransition("hintTween");

        m_maxCtrl = ui.GetController("maxCtrl");
        m_maxBtn = ui.GetChild("maxBtn").asButton;

        GameUtils.SetAllUiObjSorting(m_ui.transform, "Scene", 100);
        GameUtils.SetAllUiObjSorting(m_maxBtn, "Scene", 100);

        m_growthNum.text = string.Format("成长进度:\n{0}/{1}", Growth, TreeConfig.MaxGrowth);

        m_maxCtrl.SetSelectedIndex(0);

        // The panel stays hidden until Show turns it on.
        m_ui.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing after looting; at full growth it shows the loot button instead of the base
    /// buttons.
    /// </summary>
    public override void Show()
    {
        if (Looted) {
            return;
        }

        m_ui.gameObject.SetActive(true);
        if (Growth >= TreeConfig.MaxGrowth) {
            MaxShow();
            return;
        }

        base.Show();
    }

    public override void Close()
    {
        if (Looted) {
            return;
        }

        if (Growth >= TreeConfig.MaxGrowth) {
            // Clearing the handler keeps the next MaxShow from adding Loot a second time to the
            // same button.
            m_maxBtn.onClick.Clear();
            m_maxBtn.GetTransition("breathe").Stop();
            m_ui.gameObject.SetActive(false);
            return;
        }

        base.Close();

        m_ui.gameObject.SetActive(false);
    }

    /// <summary>
    /// Always returns false, whichever button was clicked.
    /// </summary>
    protected override bool Click(NpcItem npcItem)
    {
        if (npcItem.id == Npc.BtnID.Fertilize) {

            GameUtils.ShowConfirmBox(string.Format("施肥一次需要扣除{0}{1},并获得{2}点成长值，确定使用{3}吗？"
                , GameUtils.uiToColor(StringTool.toString(TreeConfig.FertilizeDeduct), "#ff0000")
                , IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)
                , GameUtils.uiToColor(StringTool.toString(TreeConfig.FertilizeGrowth), "#22CA2F")
                , IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND)), (succ) =>
                {
                    if (succ) {
                        // The balance is checked only after confirmation; when it is too low, the
                        // shop sub-panel opens instead and nothing is charged.
                        var diamond = GameUtils.GetCurrency(AssetType.DIAMOND);
                        if (diamond >= TreeConfig.FertilizeDeduct) {
                            // SetCurrency takes a signed amount: the negated cost is deducted
                            // here, and rewards are later added with positive values.
                            GameUtils.SetCurrency(AssetType.DIAMOND, -TreeConfig.FertilizeDeduct);
                            ShowFx(npcItem.id, () =>
                            {
                                // Growth is added only when the effect finishes; if that reaches
                                // the maximum, MaxAction pays the reward and ActionFinish is
                                // skipped.
                                Growth += TreeConfig.FertilizeGrowth;
                                if (!MaxAction(TreeConfig.FertilizeDiamond)) {
                                    ActionFinish(TreeConfig.FertilizeDiamond, "如获神力，感觉长大不止一点点！");
                                }
                            });
                            // The buttons are hidden while the effect plays, and ActionFinish
                            // shows them again if the tree is still being shown.
                            HideBtns();
                        } else {
                            GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                        }
                    }
                }, "确定", "取消");

        } else if (npcItem.id == Npc.BtnID.Water) {

            // With WaterDeduct 1 and Water 0, only the hint appears: nothing is spent and no
            // effect plays.
            if (Water < TreeConfig.WaterDeduct) {

                ShowHint("没有可以浇水的东西了，明天再来看看吧！");

            } else {

                Water -= TreeConfig.WaterDeduct;
                ShowFx(npcItem.id, () =>
                {
                    Growth += TreeConfig.WaterGrowth;
                    if (!MaxAction(TreeConfig.WaterDiamond)) {
                        ActionFinish(TreeConfig.WaterDiamond, "精神充沛，我又长大了一点呢！");
                    }
                });
                HideBtns();

            }
        }

        return false;
    }

    /// <summary>
    /// Grants DailyWaterAdd when TimeTool.isNewDay reports a new day since the stored time, and
    /// restamps the time only when a grant happens.
    /// </summary>
    private void NewDay()
    {
        var preTime = SaveManager.Instance.GetData<DateTime>(SaveManager.GenericSave.TreeTime);

        if (TimeTool.isNewDay(DateTime.Now, preTime)) {

            Water += TreeConfig.DailyWaterAdd;

            debug.log("新的一天，增加" + TreeConfig.DailyWaterAdd + "浇水值", 0);

            SaveManager.Instance.SaveData(SaveManager.GenericSave.TreeTime, DateTime.Now);
        }

    }
    /// <summary>
    /// Refreshes the progress text, pays the diamond reward, floats the amount near the tree, shows
    /// the hint, and restores the buttons only while the tree is shown.
    /// </summary>
    private void ActionFinish(int _add, string _hint)
    {
        m_growthNum.text = string.Format("成长进度:\n{0}/{1}", Growth, TreeConfig.MaxGrowth);

        GameUtils.SetCurrency(AssetType.DIAMOND, _add);
        GameUtils.ShowUiTxt(string.Format("{0} + {1}", IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND), _add)
                            , GetShowPos());

        ShowHint(_hint);

        if (isShow) { ShowBtns(); }
    }
    /// <summary>
    /// Returns true when growth is at the maximum after paying the reward and switching to the loot
    /// state, which tells the caller to skip ActionFinish so the action buttons stay hidden.
    /// </summary>
    private bool MaxAction(int _add)
    {
        if (Growth >= TreeConfig.MaxGrowth) {

            MaxShow();
            ShowHint("硕果累累，摘取得奖励");

            GameUtils.ShowUiTxt(string.Format("{0} + {1}", IconManager.GetCurrencyRichTextUrl(AssetType.DIAMOND), _add),
                GetShowPos());
            GameUtils.SetCurrency(AssetType.DIAMOND, _add);

            return true;
        }

        return false;
    }
    /// <summary>
    /// Moves the controller to page 1, binds Loot to the button, and plays "Show" followed by a
    /// "breathe" loop that repeats endlessly (-1).
    /// </summary>
    private void MaxShow() {

        m_maxCtrl.SetSelectedIndex(1);

        m_maxBtn.onClick.Add(Loot);

        m_maxBtn.GetTransition("Show").Play(() =>
        {
            m_maxBtn.GetTransition("breathe").Play(-1, 0f, null);
        });
    }

    /// <summary>
    /// Sets Looted, which saves it, moves the controller to page 2, and opens the reward panel for
    /// AwardID.
    /// </summary>
    public void Loot()
    {
        Looted = true;
        m_maxCtrl.SetSelectedIndex(2);
        if (isShow) {

            ShowHint("意气风发，大吉大利！");
        }

        GameUtils.ShowRewardPanel(CommodityBag.CreateCommodity(TreeConfig.AwardID, AssetType.RMB));
    }

    private void ShowFx(Npc.BtnID _type, Action _cb)
    {
        // While an effect is already playing no new effect starts; the callback runs at once,
        // since the cost has already been paid.
        if (m_showing) {
            if (_cb != null) {
                _cb();
            }
            return;
        }

        bool canShow = false;
        float time = 0f;
        switch (_type)
        {
            case Npc.BtnID.Fertilize:

                m_fertilizeFx.SetActive(true);
                time = 2f;
                canShow = true;

                break;

            case Npc.BtnID.Water:

                m_waterFx.SetActive(true);
                time = 3f;
                canShow = true;

                break;
        }

        // Any button id other than Fertilize or Water plays no effect, and its callback never
        // runs.
        if (!canShow) { return; }

        m_showing = true;
        // The flag is cleared before the callback runs, so an effect started from inside the
        // callback is not blocked.
        Timer.Instance.Add(time, 0, () =>
        {
            m_showing = false;
            if (_cb != null) {
                _cb();
            }
        });

    }

    private void ShowHint(string _content)
    {
        // While the previous hint tween is still playing, the new text is dropped rather than
        // queued.
        if (m_hintTween.playing) { return; }

        m_hint.text = _content;
        m_hintTween.Play();
    }
    /// <summary>
    /// Unity screen y runs from the bottom, so it is flipped before GRoot converts it into FairyGUI
    /// local coordinates for the floating text.
    /// </summary>
    private Vector2 GetShowPos()
    {
        var screenP = Camera.main.WorldToScreenPoint(m_showTxtPos.position);
        screenP.y = Screen.height - screenP.y;
        Vector2 pos = GRoot.inst.GlobalToLocal(screenP);

        return pos;
    }
    private NewYearTree GetSelf()
    {
        return this;
    }

    /// <summary>
    /// Keeps the tree active only if any shown activity has activityID 1006.
    /// </summary>
    public void Appear()
    {
        for (int i = 0; i < m_mgr.m_ShowActivityData.Count; i++)
        {
            if (m_mgr.m_ShowActivityData[i].m_BaseData.activityID == 1006)
            {
                this.gameObject.SetActive(true);
                return;
            }
        }

        this.gameObject.SetActive(false);
    }
}
