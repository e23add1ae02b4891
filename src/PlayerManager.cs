/*
 * Holds the player's attribute builder and strategy and reacts to module lifecycle calls.
 * OnModuleInit loads the saved attributes and creates the builder, OnModulePrepared initialises
 * the strategy and picks up the item manager, and OnModuleInitComplete caches other managers.
 * InLevel and OutLevel fan level changes out to triggers, UI, the hero and save data, and OutLevel
 * defers its work by 0.1 seconds.
 */
using FairyGUI;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManager : IGameModule
{
    
    #region member
    private PlayerAttrBuilder m_playerAttrBuilder;  // 玩家属性根据---工厂模式
    private PlayerAttrStrategy m_strategy;   // 玩家属性通过后续的排列组合
    private ItemManager m_ItemManager;
    public PlayerAttrSave AttrSave;
    public SpriteManager spriteMag;
    public WeaponManager weaponMag;
    public PlayerEquipMgr playerEquipMgr;
    public StatisticsMgr statisticsMgr;
    #endregion

    #region property
    public PlayerAttrBuilder PlayerAttr
    {
        get
        {
            return m_playerAttrBuilder;
        }
    }
    public PlayerAttrStrategy m_Strategy
    {
        get
        {
            return m_strategy;
        }
    }
    #endregion

    #region interface
    public void OnModuleInit()
    {
        AttrSave = PlayerAttrSave.Loads();
        // The builder and strategy are created only once, so a repeated init keeps the strategy
        // that Player.Init cast and bound.
        if (m_playerAttrBuilder == null)
        {
            m_playerAttrBuilder = new PlayerAttrBuilder(this);
            m_strategy = m_playerAttrBuilder.m_Strategy;  // 这里使用的实际玩家属性是装备等属性叠加之后的
        }
    }

    public void OnModuleResetData()
    {
        OutLevel();              // 重置层数时出关卡
    }

    public void OnModulePrepared()
    {
        // Needs m_strategy from OnModuleInit, so OnModuleInit must run first.
        m_Strategy.Init(); // 初始属性
        m_Strategy.InitFactory();
        // OutLevel reads m_ItemManager, so it depends on this having run.
        m_ItemManager = GameUtils.ItemMgr;
    }

    public void OnModuleInitComplete()
    {
        weaponMag = GameUtils.GetModule<WeaponManager>();
        playerEquipMgr = Singleton<PlayerEquipMgr>.Instance;
        statisticsMgr = Singleton<StatisticsMgr>.Instance;
        spriteMag = GameUtils.GetModule<SpriteManager>();  // 精灵管理器

    }
    
    public void OnModuleUpdate()
    {

    }

    public void OnModuleQuit()
    {

    }

    public void InLevel()
    {
        //进入关卡 属性计算 
        Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.Wear));
        GameUtils.BattleUi.InLevel();
        GameUtils.Hero.InLevel();
        m_playerAttrBuilder.m_IAttrStrategy.PlayeStrategy.InLevel();
        GameUtils.UiMgr.CloseUI<CrossbowUI>(10);
        GameUtils.GetModule<ActivityManager>().upDataTime();
    }

    public void OutLevel()
    {
        GameUtils.UiMgr.CloseUI<CrossbowUI>(10);
        // Each delegate binds its target now, so the hero, the activity manager and the freshly
        // loaded saves are those current at this call; all of them run together after 0.1 seconds.
        List<Action> Actions = new List<Action>();
        Actions.Add(m_playerAttrBuilder.m_IAttrStrategy.PlayeStrategy.OutLevel); // 出关卡
        Actions.Add(m_ItemManager.m_itemUse.ReHpItemNum);// 重置药水个数
        Actions.Add(GameUtils.BattleUi.OutLevel);// 重置血条状态
        Actions.Add(GameUtils.Hero.OutLevel);        // 重置待命状态
        Actions.Add(GameUtils.GetModule<ActivityManager>().upDataTime);// 刷新活动剩余时间
        Actions.Add(Singleton<NotifyMgr>.Instance.RegisterLast);       // 重新设置消息分解次数
        Actions.Add(Singleton<NotifyMgr>.Instance.CalculateLast);      // 重新设置分解上限
        Actions.Add(AttrSave.Reset);
        Actions.Add(ItemSave.Loads().InRoot);              // 重置仓库
        Actions.Add(PlayerSaveData.Loads().InRoot);        // 掉落道具损失实现
        Actions.Add(ResetLayer);            // 重置层数为0
        Timer.Instance.Add(0.1f, Actions);
    }
         
    public void OutRoom()
    {
        //出房间 保存数据
        AttrSave.SavePlayerInfo();
    }

    public void ResetLayer()
    {
        m_playerAttrBuilder.m_IAttrStrategy.PlayeStrategy.RestLayer();
    }

    public void OnApplicationPause(bool isfocus)
    {

    }
    public void OnApplicationFocus(bool isfocus)
    {
        // Runs on every focus change, gained or lost, since isfocus is not checked.
        Singleton<Vitality>.Instance.AfkVitality();
        if (GameUtils.m_well != null)
        {
            GameUtils.m_well.Start();
        }

    }
    #endregion
}
