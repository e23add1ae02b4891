/*
 * Detail pane for one talent or one proficiency entry of the current weapon, plus a skill bar
 * whose slots accept dragged skills. The first Refresh overload shows a talent item and routes the
 * upgrade button to that item. The second shows proficiency data with a callback and sets
 * m_showPro, so the upgrade button goes to OnGradeUpgrade instead. RefreshInfo turns the data into
 * lines in m_infoList and then sizes m_descList, whose renderer reads those lines. The weapon type
 * lives in the static m_wpnType, which every instance shares and which all point checks, skill
 * installs and resets use.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using UniRx;
using System;

public class TalentInfo : UISubPanel
{
    /// <summary>
    /// The values are page indices of the show controller.
    /// </summary>
    private enum ShowType
    {
        Level = 0,
        Lock = 1,
        NotShow = 2,
    }

    Controller m_showCtrl;
    Controller m_btnCtrl;
    Controller m_attackCtrl;

    GList m_descList;
    GObject m_name;
    GObject m_level;
    GObject m_desc1;
    GObject m_desc2;
    GObject m_restPoint;

    GObject m_resetBtn;
    GObject m_upgradeBtn;
    GObject m_equipBtn;
    GObject m_returnBtn;

    /// <summary>
    /// Slot controls of the skills group. Entry 0 is skipped everywhere, and the group index is
    /// used as the slot number.
    /// </summary>
    List<GObject> m_skillGroup;

    public Transition m_Gradeeff;

    /// <summary>
    /// True when showing proficiency data and false for a talent item; it decides where the upgrade
    /// button goes.
    /// </summary>
    bool m_showPro;

    public static int m_wpnType;
    List<string> m_infoList = new List<string>();
    /// <summary>
    /// The last button layout that was not Skill, so that leaving the skill bar can restore it.
    /// </summary>
    TalentBtnType m_lastBtnType;
    TalentItem m_item;
    TalentItemData m_proData;
    TalentItemData m_curData;
    Action m_proUpgradeCb;


    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_showCtrl = GetController("show");
        m_btnCtrl = GetController("btnCtrl");

        m_descList = GetChild("descList").asList;
        m_name = GetChild("name");
        m_level = GetChild("level");
        m_desc1 = GetChild("desc1");
        m_desc2 = GetChild("desc2");
        m_restPoint = GetChild("restPoint");

        m_resetBtn = GetChild("resetBtn");
        m_upgradeBtn = GetChild("upgradeBtn");
        m_equipBtn = GetChild("equipBtn");
        m_returnBtn = GetChild("returnBtn");

        m_attackCtrl = GetChild("attack").asCom.GetController("wpn");
        m_skillGroup = GameUtils.GetGroup(this, "skills");

        m_Gradeeff = GetTransition("Gradeeff");
    }

    public override void Init<T>(T _parent)
    {
        base.Init((GameObject)null);
        // The grade effect plays ten times while the current weapon has unspent talent points, and
        // is stopped otherwise.
        if (Singleton<SaveManager>.Instance.GetTalentPoint(Singleton<SaveManager>.Instance.GetCurWpn()) > 0)
        {
            m_Gradeeff.Play(10, 0, null);
        }
        else
        {
            m_Gradeeff.Stop();
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_resetBtn.onClick.Add(ClickReset);
        m_upgradeBtn.onClick.Add(ClickUpgrade);
        m_equipBtn.onClick.Add(() => ShowSkill(true));
        m_returnBtn.onClick.Add(() => ShowSkill(false));

        for (int i = 1; i < m_skillGroup.Count; i++)
        {
            var skillTrans = m_skillGroup[i].asLabel;
            // Copy of i so that each drop handler keeps its own slot number.
            int index = i;

            skillTrans.onDrop.Add((context) =>
                {
                    // The drag data is expected to be a skill id with its icon URL. The icon is
                    // shown at once, then the skill is installed in this slot and the bar is
                    // redrawn.
                    UniRx.Tuple<int, string> data = context.data as UniRx.Tuple<int, string>;
                    skillTrans.icon = data.Item2;
                    debug.log("天赋",data.Item1,index);
                    GameUtils.GetModule<PerkManager>().InstallSkill(m_wpnType, data.Item1, index);
                    RefreshSkill();
                });
        }
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_resetBtn.onClick.Clear();
        m_upgradeBtn.onClick.Clear();
        m_equipBtn.onClick.Clear();
        m_returnBtn.onClick.Clear();

        for (int i = 1; i <m_skillGroup.Count; i++)
        {
            var btn = m_skillGroup[i].asLabel;
            btn.onDrop.Clear();
        }
    }

    void RenderDescItems(int index, GObject obj)
    {
        var info = m_infoList[index];
        obj.asLabel.title = info;
    }

    public void Refresh(TalentItem _item, TalentItemData _proData)
    {
        m_wpnType = _item.Data.WpnType;
        m_item = _item;
        m_showPro = false;
        m_proData = _proData;
        RefreshInfo(_item.Data);
    }

    /// <summary>
    /// Unlike the other overload, this one leaves m_item as it was and stores the callback that
    /// OnGradeUpgrade invokes.
    /// </summary>
    public void Refresh(TalentItemData _proData, Action _cb)
    {
        m_wpnType = _proData.WpnType;
        m_showPro = true;
        m_proData = _proData;
        m_proUpgradeCb = _cb;
        RefreshInfo(_proData, true);
    }

    void RefreshInfo(TalentItemData _data, bool _isPro = false)
    {
        m_curData = _data;
        m_level.text = string.Format("LV:{0}/{1}", _data.CurLevel, _data.LevelData.Count);

        RefreshPoint();

        m_infoList.Clear();

        // Points at the current level's row, or row 0 before any level is learned: CurLevel 0 and
        // 1 both read row 0, and CurLevel 3 reads row 2.
        int levelIndex = _data.CurLevel > 0 ? _data.CurLevel - 1 : 0;
        // With five rows, CurLevel 5 counts as max, so row 4 is shown together with the max-level
        // message.
        bool isLevelMax = _data.CurLevel >= _data.LevelData.Count;
        bool isActive = _data.ActiveType == 1;

        // Active talents are split by the first row's Enable value into two labels and two name
        // colours; passive talents get a third label and colour.
        string typeName = isActive ? _data.LevelData[0].Enable == 0 ? "主动" : "激活" : "被动";
        string auxTypeName = string.Format("{0}({1})", _data.Name, typeName);

        if (_data.Unlocked)
        {
            m_name.text = GameUtils.uiToColor(auxTypeName, isActive ? _data.LevelData[0].Enable == 0 ? "#f5e930" : "#ff12fc" : "#14eef6");
            m_showCtrl.SetSelectedIndex((int)ShowType.Level);
            if (isActive)
            {
                m_desc1.text = "主动技能,需要装备到技能栏后,使用方可生效";
            }
            else
            {
                m_desc1.text = string.Format("{0}技能,无需装备,学习后即可生效", _isPro ? "精通" : "被动");
            }
            m_desc2.text = string.Format("{0} {1}", GameUtils.uiToColor("当前", "#39ec0f"), GameUtils.uiToColor(m_level.text, "#ff8401"));
        }
        else
        {
            m_name.text = IconManager.GetRichTextUrl("TalentUI", "smallLock") + GameUtils.uiToColor(auxTypeName, "#8a8a8a");
            m_showCtrl.SetSelectedIndex((int)ShowType.Lock);
            m_desc1.text = GameUtils.uiToColor("当前未解锁", "#df280a");
            // Locked talents show the grade they require, taken from PreGrade.
            m_desc2.text = string.Format("精通等级达到{0}级,且前置技能开启后解锁", _data.PreGrade);
        }

        // Current-level lines come first and are greyed when the talent is locked. The max-level
        // bonuses follow, shown with a max icon once the talent is maxed and with a lock icon
        // otherwise.
        var curData = _data.LevelData[levelIndex];
        for (int i = 0; i < curData.Desc.Count; i++)
        {
            string desc = GameUtils.talentInfoTxt(curData.Desc[i], (int)curData.ID);
            if (_data.Unlocked)
            {
                m_infoList.Add(desc);
            }
            else
            {
                m_infoList.Add(GameUtils.uiToColor(desc, "#8a8a8a"));
            }
        }

        m_infoList.Add(string.Empty);
        m_infoList.Add(GameUtils.uiToColor("满级后", "#ff8401"));
        for (int i = 0; i < curData.MaxDesc.Count; i++)
        {
            if (isLevelMax)
            {
                m_infoList.Add(IconManager.GetRichTextUrl("TalentUI", "max") + GameUtils.uiToColor(curData.MaxDesc[i], "#ff8401"));
            }
            else
            {
                m_infoList.Add(IconManager.GetRichTextUrl("TalentUI", "smallLock") + GameUtils.uiToColor(curData.MaxDesc[i], "#8a8a8a"));
            }
        }

        // A blank line, a separator and another blank line split the current level from the
        // next-level section.
        m_infoList.Add(string.Empty);
        m_infoList.Add(string.Format("- - - - - - -  {0}  - - - - - - - ", GameUtils.uiToColor("下一级", "#14eef6")));
        m_infoList.Add(string.Empty);

        // isLevelMax guards the CurLevel lookup; without it the last level would read past
        // LevelData.
        if (isLevelMax)
        {
            m_infoList.Add(GameUtils.uiToColor("技能已满级", "#f5e930"));
        }
        else
        {
            // LevelData is zero-based, so CurLevel indexes the next level; for example, CurLevel 2
            // reads the third row.
            var nextData = _data.LevelData[_data.CurLevel];

            for (int i = 0; i < nextData.Desc.Count; i++)
            {
                string desc =  GameUtils.talentInfoTxt(nextData.Desc[i],(int)nextData.ID);
                if (_data.Unlocked)
                {
                    m_infoList.Add(desc);
                }
                else
                {
                    m_infoList.Add(GameUtils.uiToColor(desc, "#8a8a8a"));
                }
            }

            m_infoList.Add(string.Empty);
            m_infoList.Add(GameUtils.uiToColor("满级后", "#ff8401"));
            for (int i = 0; i < nextData.MaxDesc.Count; i++)
            {
                // Next-level max bonuses always carry the lock icon.
                m_infoList.Add(IconManager.GetRichTextUrl("TalentUI", "smallLock") + GameUtils.uiToColor(nextData.MaxDesc[i], "#8a8a8a"));
            }
        }

        m_descList.itemRenderer = RenderDescItems;
        m_descList.numItems = m_infoList.Count;
        m_descList.ScrollToView(0);
    }

    public void RefreshBtn(TalentBtnType _type)
    {
        m_btnCtrl.SetSelectedIndex((int)_type);
        // Skill is excluded so that m_lastBtnType always names a talent layout that
        // ShowSkill(false) can return to.
        if (_type != TalentBtnType.Skill)
            m_lastBtnType = _type;
    }

    public void RefreshPoint()
    {
        string mainPoint = GameUtils.uiToColor(string.Format("{0}/{1}", Singleton<SaveManager>.Instance.GetTalentPoint(m_wpnType), Singleton<SaveManager>.Instance.GetTalentTotalPoint(m_wpnType)), "#39ec0f");
        // The battle UI's talent flag follows whether this weapon has unspent points.
        if (Singleton<SaveManager>.Instance.GetTalentPoint(m_wpnType) <= 0)
        {
            GameUtils.BattleUi.m_talentflag.visible=false;
        }
        else
        {
            GameUtils.BattleUi.m_talentflag.visible = true;
        }
        m_restPoint.text = string.Format("可用天赋点:{0}", mainPoint);
    }

    public void RefreshSkill()
    {
        // Weapon types start at 1 while controller pages start at 0.
        m_attackCtrl.SetSelectedIndex(m_wpnType - 1);

        for (int i = 1; i < m_skillGroup.Count; i++)
        {
            ResetSkill(m_skillGroup[i].asLabel, i);
        }
    }

    void ResetSkill(GLabel _trans, int slot, bool needAni = false)
    {
        var perkMgr = GameUtils.GetModule<PerkManager>();
        int id = perkMgr.GetInstallSkillId(m_wpnType, slot);
        // An id of 0 means the slot is empty, and its icon is cleared.
        if (id != 0)
        {
            _trans.icon = string.Format("ui://SkillIcon/{0}", id);
            // RefreshSkill never passes needAni, so the slot animation does not play from there.
            if (needAni)
            {
                _trans.GetTransition("anim").Play();
            }
        }
        else
        {
            _trans.icon = string.Empty;
        }
    }

    void ClickUpgrade()
    {
        // Any click stops the points effect, even when the upgrade is then refused.
        m_Gradeeff.Stop();
        if (m_showPro)
        {
            OnGradeUpgrade();
        }
        else
        {
            OnTalentUpgrade();
        }
    }

    void OnTalentUpgrade()
    {
        if (Singleton<SaveManager>.Instance.GetTalentPoint(m_wpnType) <= 0)
        {
            GameUtils.ShowTips("没有足够的天赋");
            return;
        }
        // The item performs the upgrade and reports the button layout to show. The pane then
        // redraws from the same item and proficiency data.
        m_item.OnUpgrade((btnType) =>
        {
            Refresh(m_item, m_proData);
            RefreshBtn(btnType);
        });
    }

    void OnGradeUpgrade()
    {
        if (Singleton<SaveManager>.Instance.GetTalentPoint(m_wpnType) <= 0)
        {
            GameUtils.ShowTips("没有足够的天赋");
            return;
        }
        // The callback runs before the redraw, so Refresh reads m_proData after the callback has
        // acted.
        if (m_proUpgradeCb != null)
            m_proUpgradeCb();
        Refresh(m_proData, m_proUpgradeCb);

        // The layout becomes PassiveMax once CurLevel reaches the row count, and PassiveUpgrade
        // otherwise.
        if (m_proData.CurLevel >= m_proData.LevelData.Count)
            RefreshBtn(TalentBtnType.PassiveMax);
        else
            RefreshBtn(TalentBtnType.PassiveUpgrade);
    }



    void ClickReset()
    {
        // The confirm box passes the choice to Reset, and false leaves everything unchanged.
        GameUtils.ShowConfirmBox("是否重置天赋？", Reset, "确定", "取消");
    }

    void Reset(bool _reset)
    {
        if (!_reset) return;
        GameUtils.GetModule<WeaponManager>().ResetAllTalent(m_wpnType);
        // After a reset the flag is shown and the talent panel's effect plays ten times.
        GameUtils.BattleUi.m_talentflag.visible = true;
        TalentPanel.m_gradeeff.Play(10, 0, null);
    }

    void ShowSkill(bool _active)
    {
        m_btnCtrl.SetSelectedIndex(_active ? (int)TalentBtnType.Skill : (int)m_lastBtnType);
        // Opening the skill bar uses show page 2 (NotShow). Closing it restores Level or Lock from
        // the data on screen.
        m_showCtrl.SetSelectedIndex(_active ? 2 : m_curData.Unlocked ? (int)ShowType.Level : (int)ShowType.Lock);
    }
}
