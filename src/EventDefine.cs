/// <summary>
/// Senders and listeners meet on the string value, not the constant name. Values usually equal the
/// names but not always: MainFSM is "main" and UnUnlock is "GuidUnlock". Search for uses by value,
/// and make sure a changed value does not collide with another constant.
/// </summary>
public static class EventDefine
{
    //进门触发事件
    public const string OnDoorTrigger = "OnDoorTrigger";
    //全局条件触发事件
    public const string GlobalTrigger = "GlobalTrigger";
    //刷新装备事件
    public const string RefreshEquip = "RefreshEquip";
    //道具使用事件
    public const string OnUseItem = "OnUseItem";
    //角色初始化事件（读取外部玩家数据）
    public const string PlayerInit = "PlayerInit";
    //复活事件
    public const string OnPlayerRelive = "OnPlayerRelive";
    //死亡事件
    public const string OnPlayerDie = "OnPlayerDie";
    //结算界面返回按钮
    public const string DeadUIReturnBtn = "DeadUIReturnBtn";
    //刷新天赋
    public const string RefreshTalent = "RefreshTalent";
    //刷新天赋线
    public const string RefreshTalentLine = "RefreshTalentLine";
    //天赋升级
    public const string TalentLevelUp = "TalentLevelUp";
    // 复活
    public const string Revive = "Revive";
    // 转场
    public const string SwitchRoom = "SwitchRoom";
    // 进入房间
    public const string EnterRoom = "EnterRoom";
    // 新手引导 加载场景
    public const string GuideLoading = "GuideLoading";
    // 刀锏之约对话
    public const string daocoarentalk1 = "daocoarentalk1";


    //攻击物体触发
    public const string AttackObject = "AttackObject";
    //等待受击事件
    public const string WaitBeaten = "WaitBeaten";
    //受击事件
    public const string Beaten = "Beaten";
    //皮肤特效开关事件
    public const string OpenSkinEffect = "OpenSkinEffect";
    /// <summary>
    /// This is the counterpart of OpenSkinEffect. The two are separate strings, so code that
    /// handles both must listen for each one.
    /// </summary>
    public const string CloseSkinEffect = "CloseSkinEffect";

    // 死亡事件
    public const string Deadly = "Deadly";
    public const string Stand = "Stand";

    //角色动作状态机名称
    public const string MainFSM = "main";
    //角色受击动作状态机名称
    public const string BeatenFSM = "beaten";
    //角色新受击动作状态机名称
    public const string BeatenActionFSM = "beatenAction";
    //角色技能状态机名称
    public const string SkillFSM = "skill";



    /// <summary>
    /// 执行物品交互动作
    /// </summary>
    public const string DoItemInteract = "DoItemInteract";

    /// <summary>
    /// 丢弃物品
    /// </summary>
    public const string DoDrop = "DoDrop";


    /// <summary>
    /// 物品交互界面消失后放入背包
    /// </summary>
    public const string ItemToBag = "ItemToBag";

    /// <summary>
    /// 获取随机装备或魂石
    /// </summary>
    public const string GetItem = "GetItem";

    /// <summary>
    /// 获取随机装备
    /// </summary>
    public const string GetArmor = "GetArmor";

    /// <summary>
    /// UiUp, UiClose and UiBigUp are distinct values. A listener for one of them receives none of
    /// the others.
    /// </summary>
    public const string UiUp = "UiUp";

    public const string UiClose = "UiClose";

    public const string UiBigUp = "UiBigUp";

    /// <summary>
    /// 等级解锁事件
    /// </summary>
    public const string UnUnlock = "GuidUnlock";


    /// <summary>
    /// 玩家可激活
    /// </summary>
    public const string PlayerActivation = "PlayerActivation";

    /// <summary>
    /// 有物品处于激活状态
    /// </summary>
    public const string MonitorInteraction = "MonitorInteraction";

    /// <summary>
    /// 服务器购买
    /// </summary>
    public const string MonitorSellerBuy = "MonitorSellerBuy";

    /// <summary>
    /// 监听交互按键，因为无法判断进入后播放的ui类型
    /// </summary>
    public const string MonitorInteractionButton = "MonitorInteractionButton";

    /// <summary>
    /// 刷新武器展示，将武器模型禁用启用
    /// </summary>
    public const string RefreshWpnForge = "RefreshWpnForge";

    /// <summary>
    /// 天赋解锁，刷新卡槽显示
    /// </summary>
    public const string TalentItemUnlock = "TalentItemUnlock";

    /// <summary>
    /// 重置天赋
    /// </summary>
    public const string ResetTalent = "ResetTalent";

    /// <summary>
    /// 更换武器，切换武器外形
    /// </summary>
    public const string ResetWpnShow = "ResetWpnShow";

    /// <summary>
    /// 销毁装备，重置武器逻辑
    /// </summary>
    public const string ResetWpnEquip = "ResetWpnEquip";

    /// <summary>
    /// 更换或销毁了技能，重新加载武器逻辑
    /// </summary>
    public const string SkillChanged = "SkillChanged";

    /// <summary>
    /// 敌人生成时
    /// </summary>
    public const string EnemCreate = "EnemCreate";

    /// <summary>
    /// 敌人死亡时
    /// </summary>
    public const string EnemKilled = "EnemKilled";

    /// <summary>
    /// This is separate from GuidEvent below. The values differ, so raising one never reaches
    /// listeners of the other.
    /// </summary>
    public const string GuidFSMEvent = "GuidFSMEvent";

    //引导事件
    public const string GuidEvent = "GuidEvent";


    /// <summary>
    /// 货币变化
    /// </summary>
    public const string CurrencyChange = "CurrencyChange";


    /// <summary>
    /// Physical and magic attacks are raised under different names. Code that reacts to any attack
    /// must listen for both.
    /// </summary>
    public const string PlayerAttack = "PlayerAttack";
    public const string PlayerMagicAttack = "PlayerMagicAttack";

    /// <summary>
    /// 玩家升级
    /// </summary>
    public const string PlayerLevelUp = "PlayerLevelUp";

    public const string RefreshShopItems = "RefreshShopItems";//刷新商品数据

    public const string SpriteCanPick = "SpriteCanPick";//精灵可以采集
    /// <summary>
    /// 监听祈愿完成事件
    /// </summary>
    public const string StatuePrayed = "StatuePrayed";//祈愿完成事件


    /// <summary>
    ///波次刷怪
    /// </summary>
    public const string RefreshWave = "RefreshWave";//波次刷怪
    /// <summary>
    /// This is raised once for each enemy in a wave. WaveClear below marks the wave as empty, and
    /// its note places the reward check there.
    /// </summary>
    public const string WaveEnemyKill = "WaveEnemyKill";//波次敌人死亡
    public const string WaveClear = "WaveClear";//波次敌人清空 计算是否足以刷奖励


    /// <summary>
    /// The bonus-room events form a set. BonusInit fires on setup, BonusSuccess or BonusFail for
    /// the timed part, and BonusExit on leaving, which also clears monsters.
    /// </summary>
    public const string BonusInit = "BonusInit";       //奖励房间初始化完成
    public const string BonusExit = "BonusExit";       //奖励房离开，怪物清除
    public const string BonusSuccess = "BonusSuccess"; //计时奖励的部分成功
    public const string BonusFail = "BonusFail";       //计时奖励的部分失败
    public const string EnterBattle = "EnterBattle";   //进入战斗不可退出状态
    public const string RefreshBonusUI = "RefreshBonusUI";  //刷新奖励面板UI
    public const string RoomLoadFinish = "RoomLoadFinish";  //房间怪物资源加载完成

    //宝箱事件
    public const string OnChestSpawned = "OnChestSpawned";
    /// <summary>
    /// This is the counterpart of OnChestSpawned. A chest is normally announced by both, spawn
    /// first.
    /// </summary>
    public const string OnChestOpened = "OnChestOpened";



    //广告完成事件
    public const string OnAdComplete = "OnAdComplete";
    //banner广告完成事件
    public const string OnBannerAdComplete = "OnBannerAdComplete";
    //插屏广告完成事件
    public const string OnInterstitialAdComplete = "OnInterstitialAdComplete";
    //视频广告完成事件
    public const string OnVideoAdComplete = "OnVideoAdComplete";
    //视频广告播放中
    public const string OnVideoAdPlay = "OnVideoAdPlay";
    //视频广告关闭
    public const string OnVideoAdClose = "OnVideoAdClose";
    //充值完成事件
    public const string OnPayComplete = "OnPayComplete";
    //奖励完成事件
    public const string OnRepairAwardComplete = "OnRepairAwardComplete";
    //兑换码完成事件
    public const string OnCodeComplete = "OnCodeComplete";
    //回归完成事件
    public const string OnBackComplete = "OnBackComplete";
    //免审计完成事件
    public const string OnLogsComplete = "OnLogsComplete";
    //精灵点击 打开商品购买面板
    public const string OnSpriteClick = "OnSpriteClick";


    //假怪物生成事件
    public const string TimeEnemyWaveSpawn = "TimeEnemyWaveSpawn";

    /// <summary>
    /// 进入区域开始引导
    /// </summary>
    public const string GuideSteps = "GuideSteps";

    /// <summary>
    /// 槽位刷新（槽位增加和解锁）
    /// </summary>
    public const string SlotRefreshed = "SlotRefreshed";
    /// <summary>
    /// 装备背包刷新
    /// </summary>
    public const string EquipRefreshed = "EquipRefreshed";

    /// <summary>
    /// 武器背包修复
    /// </summary>
    public const string ArmorResolveRefresh = "ArmorResolveRefresh";

    /// <summary>
    /// 装备背包
    /// </summary>
    public const string ArmorRebuildRefresh = "ArmorRebuildRefresh";

    /// <summary>
    /// 赌博数据
    /// </summary>
    public const string GambleRefresh = "GambleRefresh";

    /// <summary>
    /// 领取新年神树
    /// </summary>
    public const string GetNewYearTree = "GetNewYearTree";

    /// <summary>
    /// 领取稻草人
    /// </summary>
    public const string GetStraw = "GetStraw";

    /// <summary>
    /// 拾取战斗精灵
    /// </summary>
    public const string FightSpriteItem = "FightSpriteItem";

    /// <summary>
    /// 爬塔引导
    /// </summary>
    public const string PlayTowerGuide = "PlayTowerGuide";

    /// <summary>
    /// 解锁爬塔
    /// </summary>
    public const string PlayTowerLock = "PlayTowerLock";

    /// <summary>
    /// 爬塔数据刷新
    /// </summary>
    public const string RankData = "RankData";

    /// <summary>
    /// 稻草人被击中
    /// </summary>
    public const string StrawHit = "StrawHit";

}
