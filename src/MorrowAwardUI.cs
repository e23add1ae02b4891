/*
 * Counts daily logins for a login-reward box and grants commodity bags on the 2nd and 7th counted
 * login. Init either takes a debug path that uses TimeTool.CutTime or fetches network time. On a
 * new day it stamps LoginTime, raises LoginNum, saves and calls GetAward. A reward that doesn't
 * fit the bag rolls LoginNum back by one, so the next counted day retries it.
 */
using System;
using FairyGUI;
using UnityEngine;
using BayatGames.SaveGamePro;

/// <summary>
/// 宝箱，次日
/// </summary>
public class MorrowAwardUI : UIBase
{
    /// <summary>
    /// When true, every Init counts a login without the network fetch or the new-day test.
    /// </summary>
    public static bool debuger = false;
    CommodityBag m_commodityBag;
    MorrowAwardSave m_save;
    public override void OnGetComp()
    {
        base.OnGetComp();
        m_save = MorrowAwardSave.Loads();
    }


    public override void Init()
    {
        bool showBottomBar = false;
        bool showTopBar = false;
        var delay = EffectsMgr.ins.UILoadingTime;
        this.SetParameters(true, showBottomBar, showTopBar, _guideNeedUI: delay, _bgType: UiBgType.Big);
        base.Init();
        // Resets the save only while LoginNum is 0 or less, so a first open starts from zero.
        m_save.FirstTime();  //非第一次登陆，不做修改
        if (debuger)
        {
            var now = m_save.LoginTime;
            DateTime oldTime = TimeTool.GetDate(now);
            m_save.LoginTime = TimeTool.GetNow(GetCutTime());
            m_save.LoginNum++;
            m_save.Save();
            debug.log(m_save.LoginNum, "登陆成功");
            GetAward();
        }
        else
        {
            TimeTool.NetTime(OnTime);
        }
    }


    private void OnTime(NetTimeBag obj)
    {
        if (obj._netState == NetState.Succeed)
        {
            DateTime newTime = obj._dateTime;
            var now = m_save.LoginTime;
            DateTime oldTime = TimeTool.GetDate(now);
            // A login on the same day as the stored LoginTime is ignored, so each day counts once.
            if (TimeTool.isNewDay(newTime, oldTime))
            {
                m_save.LoginTime = TimeTool.GetNow(newTime);
                m_save.LoginNum++;
                m_save.Save();
                debug.log(m_save.LoginNum, "登陆成功");
                GetAward();
            }
        }
        else
        {
            GameUtils.ShowTips("网络连接失败!" + (int)obj._netState);
        }
    }
    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    private void GetAward()
    {
        if (m_save.LoginNum == 2)
        {
            m_commodityBag = CommodityBag.CreateCommodity(930001, AssetType.RMB);
            CommodityIsAcquire isAcquire = m_commodityBag.IsAcquire();
            if (isAcquire == CommodityIsAcquire.May)
            {
                GameUtils.ShowRewardPanel(m_commodityBag);//显示要得到物品面板
                GameUtils.ShowTips("领取次日登陆奖励成功");

                GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 0);
                m_save.Save();
            }
            else
            {
                // Rollback example: the count went from 1 to 2 and the bag is full, so it drops
                // back to 1, and the next new day raises it to 2 again.
                m_save.LoginNum--;
                m_save.Save();
                GameUtils.ShowTips("背包不足，领取失败");
            }
        }
        if (m_save.LoginNum == 7)
        {
            m_commodityBag = CommodityBag.CreateCommodity(930002, AssetType.RMB);
            CommodityIsAcquire isAcquire = m_commodityBag.IsAcquire();
            if (isAcquire == CommodityIsAcquire.May)
            {
                GameUtils.ShowRewardPanel(m_commodityBag);//显示要得到物品面板
                GameUtils.ShowTips("领取七日登录奖励成功");

                GameUtils.UiMgr.LoadSubPanel(UiType.SpriteUI, 0);
                // IsOver is the flag MorrowAwardData.Over reads to end the activity.
                m_save.IsOver = true;
                
                SaveGame.Save<int>("SevenSendPiece", 0);
                m_save.Save();
            }
            else
            {
                m_save.LoginNum--;
                m_save.Save();
                GameUtils.ShowTips("背包不足，领取失败");
            }
        }
    }

    private DateTime GetCutTime()
    {
        return TimeTool.CutTime();
    }

   
}
