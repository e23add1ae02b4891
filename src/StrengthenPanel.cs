/*
 * Shows a checklist of strengthening goals for the current stage and rates the player's progress
 * on each. Level finds the first Strengthen table row whose stage is not unlocked. RenderListItem
 * reads each list row's required amount from that table row, using the LineInfo name of the list
 * index as the column. The matching player value comes from data, which dispatches to helpers
 * reading SaveManager, PlayerEquipMgr and the hero's attributes. The ratio picks a star state, and
 * the button routes through OpenUI; StrengthenData is a separate accessor over the same table
 * keyed by HardID.
 */
using FairyGUI;
using UnityEngine;
using GuideSpace;

/// <summary>
/// Read-only view of one Strengthen row chosen by HardID. Every property fetches the row with
/// getline on each access, stores it in mission and casts the field to int, so HardID must be set
/// before reading.
/// </summary>
public class StrengthenData
{
    public  int HardID;
    /// <summary>
    /// Scratch slot written by each getter; it is reloaded on every access rather than reused.
    /// </summary>
    CSV.Strengthen.line mission;
    //id:用于区别条件，不同关卡不同
    public int ID
    {
        get 
        {
            mission = CSV.Strengthen.getline(HardID);
            return (int)mission.ID;
        }
    }
    /// <summary>
    /// ///////精灵属性///////////
    /// </summary>
    public int Sprite
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.Sprite; }
    }
    public int SpriteNum
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.SpriteNum; }
    }
    public int SpriteLevel
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.SpriteLevel; }
    }
    public int SpriteStage
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.SpriteStage; }
    }
    /// <summary>
    /// /////////////武器属性//////////
    /// </summary>
    public int WeaponLevel
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.WeaponLevel; }
    }
    public int WeaponMaster
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.WeaponMaster; }
    }
    /// <summary>
    /// /////////////铸造属///////////
    /// </summary>
    public int EquipLevel
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.EquipLevel; }
    }
    public int EquipQuilty
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.EquipQuilty; }
    }

    /// <summary>
    /// ///////////////天赋属性/////////////
    /// </summary>
    public int TalentPoint
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.TalentPoint; }
    }
    public int TalentTotalPoint
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.TalentTotalPoint; }
    }
    /// <summary>
    /// ////////////战士属性////////////
    /// </summary> 
    public int PlayerLevel
    {
        get { mission = CSV.Strengthen.getline(HardID); return (int)mission.PlayerLevel; }
    }


}
public class StrengthenPanel : UISubPanel
{
    public GuideSave m_level;
    private Controller m_arrowCtrl;
    private GList m_list;
    //m_lineInfo:当前关卡
    private int m_lineInfo;
    private int m_flagInfo;
    public StrengthenData m_data = new StrengthenData();
    /// <summary>
    /// Reused SpriteData whose SpriteNum is set before reading Level or Stage in SpriteLevel and
    /// SpriteStage.
    /// </summary>
    private SpriteData tmp = new SpriteData();
    public StrengthenPanel() : base()
    { }

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {

        base.ConstructFromXML(cxml);
        m_level = GuideSave.Loads();
        m_list = GetChild("list").asList;
        m_arrowCtrl = GetController("arrow");
    }

    /// <summary>
    /// Level must run before RefreshItem, because both the item count and every rendered row depend
    /// on m_lineInfo.
    /// </summary>
    public override void Init<T>(T _parent)
    {
        base.Init(_parent);
        m_lineInfo = Level();
        RefreshItem();
    }
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_list.scrollPane.onScroll.Add(ArrowControl);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_list.scrollPane.onScroll.Clear();
    }
    /// <summary>
    /// Row values 0 and 1 get seven items, and every other value, including -1, gets nine; with
    /// seven items only list indices 0 to 6 are rendered.
    /// </summary>
    private void RefreshItem()
    {
        m_list.itemRenderer = RenderListItem;
        if (m_lineInfo == 0 || m_lineInfo == 1)
        {
            m_list.numItems = 7;
        }
        else
        {
            m_list.numItems = 9;
        }
    }
    /// <summary>
    /// lineInfoNum is the requirement read from Strengthen row m_lineInfo, in the column named by
    /// the LineInfo value of index. PlayerArrriNum is the player's current value for the same goal.
    /// </summary>
    private void RenderListItem(int index, GObject obj)
    {
        GLabel item = obj.asLabel;
        Controller ctr = item.GetController("star");
        GObject butt = item.GetChild("strengthenbtn").asButton;
        GObject text = item.GetChild("text");
        if (m_lineInfo == -1)
        {
            return;
        }
        int lineInfoNum = int.Parse(CSV.Strengthen.Instance().get(m_lineInfo, string.Format("{0}", MathTool.toEnum<LineInfo>(index).ToString()))); 
        int PlayerArrriNum = data(index);
        // A requirement of 0 skips the ratio, which also avoids dividing by zero. It shows star
        // state 4 with the row-0 info text and an active button.
        if (lineInfoNum == 0)
        {
            ctr.SetSelectedIndex(4);
            butt.onClick.Add(() => { OpenUI(index); });
            text.text = CSV.StrengthenInfo.Instance().get(0, string.Format("{0}", MathTool.toEnum<LineInfo>(index).ToString()));
        }
        else
        {
            // Integer division marks the goal met once the player value reaches the requirement:
            // for example 5 / 5 = 1 and 7 / 5 = 1. A met goal gets star state 5, the row-1 info
            // text and a disabled button.
            if(PlayerArrriNum / lineInfoNum >= 1)
            {
                ctr.SetSelectedIndex(5);
                text.text = CSV.StrengthenInfo.Instance().get(1, string.Format("{0}", MathTool.toEnum<LineInfo>(index).ToString()));
                butt.enabled = false;
            }
            else
            {
                text.text = CSV.StrengthenInfo.Instance().get(0, string.Format("{0}", MathTool.toEnum<LineInfo>(index).ToString()));
                butt.onClick.Add(()=>{OpenUI(index);});
                
                int temp;
                // The progress percentage is truncated to an int and bucketed by tens. For
                // example, 3 of 5 gives 60, bucket 6, star state 3, and 1 of 5 gives 20, star
                // state 1. Below the requirement the bucket is at most 9.
                float mm = ((float)PlayerArrriNum / (float)lineInfoNum) * 100;
                temp = (int)(mm / 1);
                switch (temp / 10)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        ctr.SetSelectedIndex(1);
                        break;
                    case 4:
                    case 5:
                        ctr.SetSelectedIndex(2);
                        break;
                    case 6:
                    case 7:
                        ctr.SetSelectedIndex(3);
                        break;
                    case 8:
                    case 9:
                        ctr.SetSelectedIndex(4);
                        break;
                }
            }
        }
    }
    /// <param name="index">list索引</param>
    public int data(int index)
    {
        // Casts the list index to LineInfo and returns the player's value for that goal; any value
        // without a case here returns 0.
        switch ((LineInfo)index)
        {
            case LineInfo.Sprite:
                return IsSprite();
            case LineInfo.SpriteNum:
                return SpriteNum();
            case LineInfo.SpriteLevel:
                return SpriteLevel();
            case LineInfo.SpriteStage:
                return SpriteStage();
            case LineInfo.WeaponLevel:
                return WeaponLevel();
            case LineInfo.WeaponMaster:
                return WeaponMaster();
            case LineInfo.PlayerLevel:
                return Playerlevel();
            case LineInfo.EquipLevel:
                return EpuiqLevel();
            case LineInfo.EquipQuilty:
                return EquipQuilty();
        }
        return 0;
    }
    /// <summary>
    /// Routes a goal's button. Some goals only show a tip; others load the sprite, weapon or
    /// equipment sub panel on a fixed tab and then close StrengthenUI.
    /// </summary>
    public void OpenUI(int ui)
    {
        switch ((LineInfo)ui)
        {
            case LineInfo.Sprite:
                GameUtils.ShowTips("需要通过狼人简单副本获得精灵");
                break;
            case LineInfo.SpriteNum:
                GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 1);
                GameUtils.UiMgr.CloseUI<StrengthenUI>(10);
                break;
            case LineInfo.SpriteLevel:
            case LineInfo.SpriteStage:
                GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 0);
                GameUtils.UiMgr.CloseUI<StrengthenUI>(10);
                break;
            case LineInfo.WeaponLevel:
                GameUtils.UiMgr.LoadSubPanel(UiType.WeaponUI, 0);
                GameUtils.UiMgr.CloseUI<StrengthenUI>(10);
                break;
            case LineInfo.WeaponMaster:
                GameUtils.ShowTips("需要通过战斗提高武器熟练度");
                break;
            case LineInfo.PlayerLevel:
                GameUtils.ShowTips("需要通过战斗提高角色等级");
                break;
            case LineInfo.EquipLevel:
            case LineInfo.EquipQuilty:
                GameUtils.UiMgr.LoadSubPanel(UiType.EquipGambleUI, 0);
                GameUtils.UiMgr.CloseUI<StrengthenUI>(10);
                break;
        }
    }
    /// <summary>
    /// //////////当前关卡///////
    /// </summary>
    public int Level()
    {
        // Scans rows in order and returns the first whose ID column names a stage not yet
        // unlocked. Reaching row 9 returns 8, so the result is capped at 8; -1 means every scanned
        // row was unlocked or the table is empty.
        int row = CSV.Strengthen.Instance().num();
        for (int i = 0; i < row; i++)
        {
            if (i >= 9)
            {
                return 8;
            }
            // The ID cell is parsed with int.Parse, so a non-numeric cell throws here.
            int temp = int.Parse(CSV.Strengthen.Instance().get(i, "ID"));
            if (!m_level.UnlockList[MathTool.toEnum<GuideSave.Unlock>(temp)])
            {
                return i;
            }
        }
        return -1;
    }
    /// <summary>
    /// /////////////////坐骑数///////////
    /// </summary>
    /// <returns></returns>
    public int IsSprite()
    {
        // Returns 1 on the first owned sprite among IDs 1 to 10, making this goal a yes-or-no
        // value of 0 or 1.
        for (int i = 1; i <= 10; i++)
        {

            if (Singleton<SaveManager>.Instance.IsHaveSprite(i))
            {
                return 1;
            }

        }
        return 0;
    }
    /// <summary>
    /// ///////////当前精灵数///////
    /// </summary>
    /// <returns></returns>
    public int SpriteNum()
    {
        int num = 0;
        // Counts occupied fight slots 0 to 2, where a nonzero sprite number marks a filled slot,
        // so the result is 0 to 3.
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
            {
                num++;
            }
        }
        return num;
    }
    /// <summary>
    /// ///////当前精灵等级///////
    /// </summary>
    public int SpriteLevel()
    {
        int num = 0;
        int num2 = 0;
        // Averages Level over occupied slots with integer division: for example, levels 5 and 6
        // give 11 / 2 = 5. With no occupied slot it returns 0 instead of dividing.
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
            {
                num2++;
                tmp.SpriteNum=(Singleton<SaveManager>.Instance.GetFightSpriteNum(i));
                num += tmp.Level;
            }
        }
        if (num2 != 0)
        {
            return num / num2;
        }



        return 0;
    }

    /// <summary>
    /////精灵阶数/////
    /// </summary>
    /// <returns></returns>
    public int SpriteStage()
    {
        int num = 0;
        int num2 = 0;
        // Same averaging as SpriteLevel, but over Stage.
        for (int i = 0; i < 3; i++)
        {
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(i) != 0)
            {
                num2++;
                tmp.SpriteNum = (Singleton<SaveManager>.Instance.GetFightSpriteNum(i));
                num += tmp.Stage;
            }
        }
        if (num2 != 0)
        {
            return num / num2;
        }



        return 0;
    }
    /// <summary>
    /// //武器等级//
    /// </summary>
    /// <returns></returns>
    public int WeaponLevel()
    {
        return Singleton<PlayerEquipMgr>.Instance.CurWpn.Level;
    }
    /// <summary>
    /// //武器熟练度//
    /// </summary>
    /// <returns></returns>
    public int WeaponMaster()
    {
        return Singleton<PlayerEquipMgr>.Instance.CurWpn.MasterLv;
    }
    public int EpuiqLevel()
    {
        int num = 0;
        int num2 = 0;
        // Averages Level over body armor entries whose Data is not null, truncating; with none
        // present it returns 0.
        foreach(var temp in Singleton<PlayerEquipMgr>.Instance.BodyArmors)
        {
            if(temp.Value.Data !=null)
            {
                num += temp.Value.Data.Level;
                num2++;
            }
        }
        if(num2 != 0)
        {
            return num / num2;
        }
        return 0;
    }
    public int EquipQuilty()
    {
        int num = 0;
        // Sums Quality over armor entries with Data rather than averaging, so the requirement is
        // compared against a total; with none present it yields 0.
        foreach(var temp in Singleton<PlayerEquipMgr>.Instance.BodyArmors)
        {
            if(temp.Value.Data !=null)
            {
                num += temp.Value.Data.Quality;
            }
        }
        if(num != 0)
        {
            return num;
        }
        return 0;
    }
    /// <summary>
    /// Both talent readers are keyed by the saved current weapon type.
    /// </summary>
    public int TalentTotalPoint()
    {
        return Singleton<SaveManager>.Instance.GetTalentTotalPoint(PlayerEquipMgr.GetSaveCurWpnType());
    }
    public int TalentPoint()
    {
        return Singleton<SaveManager>.Instance.GetTalentPoint(PlayerEquipMgr.GetSaveCurWpnType());
    }
    /// <summary>
    /// /////////角色等级/////////
    /// </summary>
    /// <returns></returns>
    public int Playerlevel()
    {
        return GameUtils.Hero.m_PlayeAttrStrategy.Attr.m_Level;
    }
    /// <summary>
    /// Same scroll-to-arrow mapping as the level award panel: top gives 0, middle 2 and bottom 1.
    /// </summary>
    private void ArrowControl()
    {
        if (m_list.scrollPane.percY <= 0)
        {
            m_arrowCtrl.SetSelectedIndex(0);
        }
        else if (m_list.scrollPane.percY > 0 && m_list.scrollPane.percY < 1)
        {
            m_arrowCtrl.SetSelectedIndex(2);
        }
        else
        {
            m_arrowCtrl.SetSelectedIndex(1);
        }
    }
}
