/*
 * Shows the tower challenge screen: a vertical list of floors built from the saved cleared rooms,
 * reward icons and status-effect icons for the selected floor, and the remaining daily attempts.
 * OnGetComp binds the child widgets, Init fills the floor list and starts a network time check,
 * and RegisterAllMessages wires the buttons. Selecting a floor, by click or by the automatic
 * highlight during rendering, goes through GetLayer, which stores curLayer for EnterTower and
 * refreshes rewards, clear time and icons. Attempts and purchases live in the saved tower state,
 * which is written back after each change and reset by OnTime on a new day.
 */
using System;
using CSV;
using FairyGUI;
using Framework;
using static GameUtils;
using GuideSpace;
using UnityEngine;
using System.Collections.Generic;

public class TowerUI : UIBase
{
    /// <summary>
    /// Saved tower progress: cleared rooms keyed by floor, the current room, attempts left
    /// (towernum), purchases left (buynum) and the last daily refresh time.
    /// </summary>
    private TowerSave      m_Save;
    /// <summary>
    /// Ranking save; it is only touched through Initdata when OnTime detects a new day.
    /// </summary>
    private RankSave       m_rank;

    private GList          m_list;
    private GList          m_awardlist1;
    private GList          m_awardlist2;

    private GObject        m_challengeBtn;                                                      //挑战按钮    
    private GObject        m_rankBtn;                                                           //排行榜按钮
    private GObject        m_buyBtn;

    private GObject        m_layer;                                                             //挑战暂停层
    private GObject        m_num;                                                               //剩余挑战次数
    private GObject        m_numBtn;                                                            //购买挑战次数按钮
    private GObject        m_Time;                                                              //通关时间

    private GObject        m_defIcon;                                                           //异常状态显示

    private Controller     m_arrowCtrl;

    /// <summary>
    /// Scratch references to the two text fields of the row being rendered; RenderItems overwrites
    /// them for every row.
    /// </summary>
    private GObject        m_eachLayer1;
    private GObject        m_eachLayer2;

    /// <summary>
    /// Never below 6; for example, 8 saved rooms give 8.
    /// </summary>
    private int            layerNum;                                                            //满层需要刷新的层
    /// <summary>
    /// Stays 0 until a floor is selected, which EnterTower treats as nothing chosen.
    /// </summary>
    private int            curLayer;                                                            //当前挑战层数
    /// <summary>
    /// Set once a row has been auto-highlighted, so later rows rendered in the same pass do not
    /// take the highlight; Init resets it.
    /// </summary>
    private bool           light;

    private List<int>      lst = new List<int>();                                               //暂时存储的异常状态
    private TowerInfo.line m_info;                                                              //异常状态的可能

    private List<List<string>> iconList;                                                        //异常状态显示控制
    /// <summary>
    /// Controller of the auto-highlighted row, kept so the next GetLayer call can switch that
    /// highlight off; null when none is pending.
    /// </summary>
    private Controller         con;

    public TowerUI()
    {
    }

    public override void OnGetComp()
    {
        SetParameters(true, true, true, false, false, false, false, 0, UiBgType.Custom, "FairyGUI/Bg/towerNew");
        base.OnGetComp();

        // Saves are loaded once here, and Init and every button callback read and change these
        // same instances.
        m_Save    = TowerSave.Loads();
        m_rank    = RankSave.Loads();

        m_list    = this.mainComp.GetChild("list").asList;
        m_awardlist1 = this.mainComp.GetChild("awardlist1").asList;
        m_awardlist2 = this.mainComp.GetChild("awardlist2").asList;

        m_challengeBtn = this.mainComp.GetChild("challengeBtn").asButton;
        m_rankBtn      = this.mainComp.GetChild("rankBtn").asButton;
        m_buyBtn       = this.mainComp.GetChild("buyBtn").asButton;

        m_layer  = this.mainComp.GetChild("layer").asTextField;
        m_num    = this.mainComp.GetChild("num").asTextField;
        m_numBtn = this.mainComp.GetChild("numBtn").asButton;
        m_Time   = this.mainComp.GetChild("time").asTextField;

        m_defIcon = this.mainComp.GetChild("icon").asTextField;

        m_arrowCtrl = this.mainComp.GetController("arrow");
    }

    public override void Init()
    {
        base.Init();
        // The network time arrives in the OnTime callback, which may reset the daily counts after
        // the rest of Init has already drawn them.
        TimeTool.NetTime(OnTime);
        light = false;
        con  = null;

        // Shows floor 1 when there is no current room or it is floor 1; otherwise shows the
        // second-to-last key of allRoom in its enumeration order, so keys 1, 2, 3 give 2.
        if (m_Save.curRoom == null || m_Save.curRoom.Layer == 1)
        {
            m_layer.text = "1";
        }
        else
        {
            int[] A = new int[m_Save.allRoom.Count];
            m_Save.allRoom.Keys.CopyTo(A, 0);
            m_layer.text = A[m_Save.allRoom.Count- 2].toString();
        }

        // At least six floors are always listed; 3 saved rooms give 6, and 9 give 9.
        layerNum = m_Save.allRoom.Count < 6 ? 6 : m_Save.allRoom.Count;

            
        m_list.itemRenderer = RenderItems;
        // One extra row is added on top for the floor beyond layerNum, which RenderItems always
        // shows locked.
        m_list.numItems = layerNum+1;

        // Once the Tower_1_4 unlock is set, attempts are unlimited: the counter reads 无限 and the
        // buy button is hidden.
        if (GuideSave.Loads().GetUnlock(GuideSave.Unlock.Tower_1_4))
        {
            m_num.text = string.Format("{0}", "无限");
            m_numBtn.visible = false;
        }
        else
        {
            m_num.text = string.Format("{0}[color=#FFFFFF]{1}[/color]",
                                       m_Save.towernum.toString(),
                                       "/3");
        }

        // With no attempts left the challenge button is greyed, and EnterTower routes clicks to
        // the purchase prompt.
        if (m_Save.towernum <= 0)
        {
            m_challengeBtn.grayed = true;
        }
    }

    private void RenderItems(int index, GObject obj)
    {
        // Rows run from the top down: with layerNum 6, index 0 is floor 7 and index 6 is floor 1.
        int lay = layerNum - index + 1;
        var btn =  obj.asButton;
        m_eachLayer1   = btn.GetChild("layer1").asTextField;
        m_eachLayer2   = btn.GetChild("layer2").asTextField;
        // The top row uses the layer2 text field, is set to the locked state, and has its click
        // handlers removed.
        if (index == 0)  //顶层位置
        {
            m_eachLayer2.text = string.Format("{0}{1}{2}", "第", lay, "层");
            btn.GetController("lock").SetSelectedIndex(1);
            btn.onClick.Clear();
        }
        else if (lay == 1)  //第一层无论解锁与否 均可以点击
        {
            m_eachLayer1.text = string.Format("{0}{1}{2}", "第", lay, "层");
            btn.GetController("lock").SetSelectedIndex(0);
            btn.onClick.Add(() => GetLayer(lay));

            // Floor 1 takes the auto-highlight only while it has no saved room, meaning nothing
            // has been cleared yet.
            if (light == false && (m_Save.GetAllRoom(lay) == null))
            {
                btn.GetController("button").SetSelectedIndex(1);
                // GetLayer runs before con is assigned, so its reset of a previous highlight does
                // not undo the one just applied; the next selection clears it.
                GetLayer(lay);
                con = btn.GetController("button");
                light = true;
            }
        }
        else
        {
            // Other floors are unlocked only when allRoom holds an entry for them.
            if (m_Save.GetAllRoom(lay) != null)
            {
                m_eachLayer1.text = string.Format("{0}{1}{2}", "第", lay, "层");
                btn.GetController("lock").SetSelectedIndex(0);
                btn.onClick.Add(() => GetLayer(lay));

                // The highlight goes to the floor numbered allRoom.Count, for example floor 3 when
                // allRoom has 3 entries.
                if (light == false && lay == m_Save.allRoom.Count)
                {
                    btn.GetController("button").SetSelectedIndex(1);
                    GetLayer(lay);
                    con = btn.GetController("button");
                    light = true;
                }
            }
            else
            {
                // Floors without a saved room show their label in the layer2 field in the locked
                // state, with click handlers removed.
                m_eachLayer2.text = string.Format("{0}{1}{2}", "第", lay, "层");
                btn.GetController("lock").SetSelectedIndex(1);
                btn.onClick.Clear();
            } 
        }
    }

    private void ItemLittle(int index, GObject obj)
    {
        var btn = obj.asButton;

        // Each iconList row holds an atlas icon name at [0] and a quality number at [1], which
        // picks both the frame and the background.
        btn.icon = IconManager.GetUrlByFairyAtals("TowerUI", iconList[index][0]);
        btn.GetChild("iconqality").asLoader.url = IconManager.GetQualityFrame(iconList[index][1].toInt());
        btn.GetChild("icondi").asLoader.url = IconManager.GetEquipQualityBg(iconList[index][1].toInt());
    }

    private void GetLayer(int layer)
    {
        curLayer = layer;
        // The floor number is mapped through TowerSys.NewLayer before its TowerInfo row is looked
        // up, so rewards and status icons come from that row.
        m_info = CSV.TowerInfo.getline(Singleton<TowerSys>.Instance.NewLayer(layer));
        MatrixString A = m_info.GroupIcon;
        iconList = A.toList();
        // Up to four rewards use awardlist1 and more use awardlist2; only one list is visible at a
        // time.
        if (iconList.Count <= 4)
        {
            m_awardlist1.itemRenderer = ItemLittle;
            m_awardlist1.numItems = iconList.Count;

            m_awardlist1.visible = true;
            m_awardlist2.visible = false;
        }
        else
        {
            
            m_awardlist2.itemRenderer = ItemLittle;
            m_awardlist2.numItems = iconList.Count;

            m_awardlist1.visible = false;
            m_awardlist2.visible = true;
        }

        // Cleared floors show their stored Time formatted after a fixed 00: prefix; uncleared
        // floors show zeros.
        if (m_Save.GetAllRoom(layer) != null)
        {
            m_Time.text = string.Format("{0}{1}", "本层通关时间",
                        string.Format("{0}{1}", "00:", TimeTool.FormatTime(m_Save.GetAllRoom(layer).Time)));
        }
        else
        {
            m_Time.text = string.Format("{0}{1}", "本层通关时间", "00:00:00");
        }
        SetIcon(layer);

        // Switches off a row highlight left by RenderItems, so after the first manual selection no
        // stale highlight remains.
        if (con != null)
        {
            con.SetSelectedIndex(0);
            con = null;
        }
    }


    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        // Each handler is added once here; UnregisterAllMessages uses Clear, which drops every
        // listener on these events.
        m_challengeBtn.onClick.Add(EnterTower);
        m_rankBtn.onClick.Add(GoRanking);
        m_numBtn.onClick.Add(AddNum);
        m_buyBtn.onClick.Add(BuySkin);       
        // Scrolling the floor list updates the arrow hint.
        m_list.scrollPane.onScroll.Add(ArrowControl);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_challengeBtn.onClick.Clear();
        m_rankBtn.onClick.Clear();
        m_numBtn.onClick.Clear();
        m_buyBtn.onClick.Clear();
        m_list.scrollPane.onScroll.Clear();
    }


    private void EnterTower()
    {
        // curLayer is 0 until GetLayer has run, so a click before any floor is selected does
        // nothing.
        if (curLayer <= 0)
        {
            return;
        }

        // With unlimited attempts the run starts without spending towernum.
        if (GuideSave.Loads().GetUnlock(GuideSave.Unlock.Tower_1_4))
        {
            Singleton<TowerSys>.Instance.EnterTower(curLayer);
            Close(1f);
        }
        else
        {
            if (m_Save.towernum > 0)
            {
                Singleton<TowerSys>.Instance.EnterTower(curLayer);
                // The attempt is spent and saved right after EnterTower is called, and the counter
                // text is refreshed before closing.
                m_Save.towernum -= 1;
                m_Save.Save();

                m_num.text = string.Format("{0}[color=#FFFFFF]{1}[/color]",
                                           m_Save.towernum.toString(),
                                           "/3");
                Close(1f);
            }
            else
            {
                // When no attempts are left, the purchase prompt opens instead.
                AddNum();
            }
        }
    }

    private void GoRanking()
    {
        Close(1f);
        UiMgr.LoadUI<RankingUI>();
    }

    private void BuySkin()
    {
        Close(10f);
        UiMgr.LoadSubPanel(UiType.ShopUI, 8);
    }

    private void AddNum()
    {
        // buynum counts purchases still allowed today; OnTime restores it from TOWER_CONFIG.BuyNum
        // on a new day.
        if (m_Save.buynum <= 0)
        {
            ShowTips("今日购买已达上限");
            return;
        }
        // The price rises as purchases are used: with Prize 10, Double 0 and buynum 3 it is 10 × 1
        // = 10, and with buynum 1 it is 10 × 3 = 30; the multiplier is cast to int before
        // multiplying.
        int a = CustomVars.Instance.TOWER_CONFIG.Prize * (int)(4 - m_Save.buynum + CustomVars.Instance.TOWER_CONFIG.Double);
        // Capped at 999 diamonds.
        a = a >= 999 ? 999 : a;
        // The first callback leaves for TowerBuyUI and the second pays with diamonds; the lambda
        // captures a, so the price is not recomputed when the purchase is confirmed.
        ShowConfirmBox(string.Format("是否要消耗{0}钻石购买三次挑战次数", a), () =>
                                                                 {
                                                                     Close(10f);
                                                                     UiMgr.LoadUI<TowerBuyUI>();
                                                                 }, () =>
                                                                           {
                                                                               if (GetCurrency(AssetType.DIAMOND) >= a)
                                                                               {
                                                                                   SetCurrency(AssetType.DIAMOND, -a);
                                                                                   // Attempts are set to the configured count rather
                                                                                   // than added to, so any attempts left over are
                                                                                   // replaced.
                                                                                   m_Save.towernum = CustomVars.Instance.TOWER_CONFIG.Count;
                                                                                   // Spends one of today's purchases, and the save is
                                                                                   // written before the UI is updated.
                                                                                   m_Save.buynum--;
                                                                                   m_Save.Save();
                                                                                   m_challengeBtn.grayed = false;

                                                                                   m_num.text = string.Format("{0}[color=#FFFFFF]{1}[/color]",
                                                                                                              m_Save.towernum.toString(),
                                                                                                              "/3");
                                                                                   ShowTips("购买成功");
                                                                               }
                                                                               else
                                                                               {
                                                                                   // If diamonds run short, a yes/no box opens shop sub
                                                                                   // panel 6 only when confirmed.
                                                                                   ShowConfirmBox("钻石不足，是否前往商城购买", (s) =>
                                                                                                                    {
                                                                                                                        if (s)
                                                                                                                        {
                                                                                                                            UiMgr.LoadSubPanel(UiType.ShopUI, 6);
                                                                                                                            Close(10f);
                                                                                                                        }
                                                                                                                    }, "确定", "取消");
                                                                               }
                                                                           }, "无限次数", "购买");
        
    }

    private void OnTime(NetTimeBag obj)
    {
        // Only a successful time fetch can trigger the daily reset; on failure a tip is shown and
        // the counts stay as saved.
        if (obj._netState == NetState.Succeed)
        {
            DateTime newt = obj._dateTime;
            DateTime oldt = TimeTool.GetDate(m_Save.refreshtime);
            // On a new day relative to refreshtime, the refresh time is stored, attempts and
            // purchases are restored from TOWER_CONFIG and saved, and the ranking data is
            // reinitialised.
            if (TimeTool.isNewDay(newt, oldt))
            {
                m_Save.refreshtime = TimeTool.GetNow(newt);
                m_Save.towernum = CustomVars.Instance.TOWER_CONFIG.Count;
                m_Save.buynum = CustomVars.Instance.TOWER_CONFIG.BuyNum;
                m_Save.Save();
                m_num.text = string.Format("{0}[color=#FFFFFF]{1}[/color]",
                                           m_Save.towernum.toString(),
                                           "/3");
                m_rank.Initdata();
            }
        }
        else
        {
            ShowTips("网络连接失败！！！");
        }
    }

    private void SetIcon(int layer)
    {
        // lst is shared scratch state, so it is cleared first to keep icons from the previous
        // floor from carrying over.
        lst.Clear();
        // From DefBeginLayer upward, status effects come from RangDef and CurDef, keeping keys
        // whose value is 1 and then appending 44; lower floors use the fixed defIcon list of the
        // TowerInfo row.
        if (layer >= CustomVars.Instance.TOWER_CONFIG.DefBeginLayer)
        {
            RangDef(layer);
            foreach (var item in CurDef)
            {
                if (item.Value== 1)
                {
                    lst.Add(item.Key.toInt());
                }
                
            }
            
            lst.Add(44);
        }
        else
        {
            // This replaces lst with a new list rather than filling the cleared one.
            lst = m_info.defIcon.toList();
        }

        // Only one to four icons are rendered; with zero or more than four, the field keeps the
        // text from the previous floor.
        switch (lst.Count)
        {
            case 1:
                m_defIcon.text = string.Format("{0}", IconManager.GetRichTextUrl("ItemIcon", lst[0].ToString()));
                break;
            case 2:
                m_defIcon.text = string.Format("{0}{1}", IconManager.GetRichTextUrl("ItemIcon", lst[0].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[1].ToString()));
                break;
            case 3:
                m_defIcon.text = string.Format("{0}{1}{2}", IconManager.GetRichTextUrl("ItemIcon", lst[0].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[1].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[2].ToString()));
                break;
            case 4:
                m_defIcon.text = string.Format("{0}{1}{2}{3}", IconManager.GetRichTextUrl("ItemIcon", lst[0].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[1].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[2].ToString()),
                                               IconManager.GetRichTextUrl("ItemIcon", lst[3].ToString()));
                break;
        }
    }

    private void ArrowControl()
    {
        // The arrow state follows the scroll position: 0 at the top, 2 in between, and 1 when
        // percY reaches 1 or more.
        if (m_list.scrollPane.percY <= 0f)
        {
            m_arrowCtrl.SetSelectedIndex(0);
            return;
        }
        if (m_list.scrollPane.percY > 0f && m_list.scrollPane.percY < 1)
        {
            m_arrowCtrl.SetSelectedIndex(2);
            return;
        }
        m_arrowCtrl.SetSelectedIndex(1);
    }
}
