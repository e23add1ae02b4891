using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 探索地图枚举
/// </summary>
public enum ExploreType
{
    /// <summary>
    /// Null is 0, so an unset ExploreType field reads as Null rather than UnExplored.
    /// </summary>
    Null,
    UnExplored,
    Explored,
    Obstacle,
}

/// <summary>
/// 血条朝向枚举
/// </summary>
public enum FaceDirection
{
    RIGHT,
    LEFT,
    UP,
    DOWN,
    /// <summary>
    /// Not is last, with the value 4. A default FaceDirection is therefore RIGHT, not Not.
    /// </summary>
    Not,
}



/// <summary>
/// 跟随类型
/// </summary>
public enum FollowType
{
    player, //跟随玩家
    nouiItem, //跟随非ui物品
    uiItem //跟随ui物品
}
/// <summary>
/// 赌博配置
/// </summary>
[System.Serializable]
public struct GambleCongfig
{
    /// <summary>
    /// Headers only label the fields in the Inspector. The struct itself enforces no ranges or
    /// limits.
    /// </summary>
    [Header("最大可拥有免费次数")]
    public int MaxFreeNum;
    [Header("每次赌博添加的人品值")]
    public int MortalPoint;
    [Header("单件奖励装备需要的人品值")]
    public int BonusDelta;
    [Header("每张折扣券减少的货币数量")]
    public int CouponDiscount;
    [Header("赌博装备最大花费魂")]
    public int EquipEnergy;
};

/// <summary>
/// 性别枚举
/// </summary>
public enum Gender
{
    /// <summary>
    /// UNKNOW is 0, so an unset gender reads as UNKNOW.
    /// </summary>
    UNKNOW = 0,
    MALE = 1,
    FEMALE = 2,
}


/// <summary>
/// 通用物品Id
/// </summary>
public enum GenericItem
{
    /// <summary>
    /// These values are item ids and must stay equal to the ids used elsewhere. There is no 0
    /// member, so default(GenericItem) names no item.
    /// </summary>
    HpPotion=4,   //恢复100%血量的药水ID
    WishCoin = 10004,   //许愿币
    RebuildDust = 10005,
    Coupon = 63001  //折扣券,
}

/// <summary>
/// 图片类型
/// </summary>
public enum HeadAnim
{
    Idle =0,      //待机
    KnockDown=1,       //击倒
    Up=2,      //起身
}

/// <summary>
/// Every module must define every hook, because the interface has no default bodies. Adding a
/// member here breaks all implementers until each one defines it.
/// </summary>
public interface IGameModule
{
    void OnModuleInit();
    void OnModuleResetData();
    void OnModulePrepared();
    void OnModuleInitComplete();
    void OnModuleUpdate();
    void OnModuleQuit();
    void OnApplicationPause(bool isPause);
    void OnApplicationFocus(bool isfocus);
}

/// <summary>
/// 堆元素接口
/// </summary>
public interface IHeapItem<T> : System.IComparable<T>
{
    /// <summary>
    /// Each item carries its own slot in the heap, so it can be found without a search. Heap order
    /// comes from CompareTo, not from this index.
    /// </summary>
    int heapIndex { get; set; }
}

/// <summary>
/// NPC触发接口
/// </summary>
public interface INpcTrigger
{
    void Trigger();
}


/// <summary>
/// 怪物陷阱接口
/// </summary>
public interface ITrap
{
    /// <summary>
    /// 陷阱触发
    /// </summary>
    void Trigger();

    ///<summary>
    ///陷阱销毁
    /// </summary>
    void Destroy();
}

/// <summary>
/// 是否有广告配置
/// </summary>
[System.Serializable]
public struct IsAdConfig
{
	public bool IsAd;
	[Header("无广告邮件钻石消耗")]
	public int Mailconst;
	[Header("无广告精灵任务加速魂消耗")]
	public int Spritetask;
	[Header("无广告材料合成增加概率比值")]
	public int Compoundprice;
};

/// <summary>
/// 物品类型
/// </summary>
public enum ItemType
{
    /// <summary>
    /// Numbering starts at 1. Since 0 is not a member, an unset ItemType matches no kind.
    /// </summary>
    Currency = 1,
    Consumables = 2,
    Normal = 3,
    AssetHeap = 4,
    Weapon = 5,
    Armor = 6,
    Sprite = 7,
    Magic = 8,
    Special = 9,
    Skin = 10,
    Skill = 11,
    Exp = 12,
}

/// <summary>
/// 单位跳跃类型（向下掉落或者向上弹跳）
/// </summary>
public enum JumpType
{
    Down = 0,
    Up = 1,
}

/// <summary>
/// Values are pinned from 0 to 8. Changing one changes what any stored number means.
/// </summary>
public enum LineInfo //线类型属性
{
    Sprite = 0, //精灵
    SpriteNum = 1, //精灵数量
    SpriteLevel = 2, //精灵等级
    SpriteStage=3,//精灵境界
    WeaponLevel = 4,   //当前武器等级
    WeaponMaster = 5, //当前武器精通等级
    PlayerLevel = 6,//玩家等级
    EquipLevel = 7, //装备基础等级
    EquipQuilty = 8,//装备基础品质
}

public enum LineMoveType
{
    Horizontal, //水平
    Vertical, //垂直
}

/// <summary>
/// 邮件配置
/// </summary>
[System.Serializable]
public struct MailConfig
{
    [Header("品质权重")]
    public int[] QuaWeight;
    /// <summary>
    /// This time is in hours, unlike TaskRefresh.RefreshTime, which is in seconds.
    /// </summary>
    [FieldName("刷新时间（以小时为单位）")]
    public int RefreshTime;
};

/// <summary>
/// 动态地图方向（相对于上一地形块）
/// </summary>
public enum MapDir
{
    Up,
    Down,
    Left,
    Right,
    /// <summary>
    /// Null is last, with the value 4, so a default MapDir is Up.
    /// </summary>
    Null,
}

/// <summary>
/// 地图节点显示类型
/// </summary>
public enum MapNodeShowType
{
    Explored,
    Unexplored,
    BonusLooted,    //刷新时间以内显示空心白宝石
    BonusUnlooted,  //刷新时间以内显示充满的淡蓝宝石
    Boss,           //只用有限的标记标记了boss房间,换成红色exclamatio
    /// <summary>
    /// Null is last, so a default MapNodeShowType is Explored.
    /// </summary>
    Null,
}

/// <summary>
/// 动态地图节点类型
/// </summary>
public enum MapNodeType
{
    Empty,
    Init,
    Expand,
    Fill,
    Connet,
    Addition,
}


/// <summary>
/// 地图房间类型
/// </summary>
public enum MapRoomType
{
    /// <summary>
    /// Null is 0 and is also the default room type.
    /// </summary>
    Null,   //空
    Camp,   //营地  X
    Fix,    //强制固定
    Entry,  //入口    X
    Boss,   //boss
    Bonus,  //奖励
    Battle, //战斗
    Passage,    //通路
    Elite,    //精英房 
    Special,    //特殊房
}
/// <summary>
/// 商人配置
/// </summary>
[System.Serializable]
public struct MerchantConfig
{
    /// <summary>
    /// Each opening window is a min/max pair. Interval carries no unit of its own.
    /// </summary>
    [Header("开启时段")]
    public Interval[] Times;
    [Header("品质权重")]
    public int[] QuaWeight;
    [Header("折扣")]
    public Discount[] Discounts;
    [FieldName("武器升级材料特殊处理倍率")]
    public int SpecialRate;
    [FieldName("议价消耗")]
    public int BargainCost;
    [FieldName("重刷消耗")]
    public int RefreshCost;
    [System.Serializable]
    public struct Discount
    {
        /// <summary>
        /// Each discount range carries its own weight.
        /// </summary>
        public Interval interval;
        public int weight;
    }
    [System.Serializable]
    public struct Interval
    {
        public int min;
        public int max;
    }
};
/// <summary>
/// 怪物类型
/// </summary>
public enum MonsterType
{
    /// <summary>
    /// 1
    /// </summary>
    Ordinary_1 = 1,
    /// <summary>
    /// Numbering starts at 1, and there is no 0 member.
    /// </summary>
    Elite_2 = 2,
    Princes_3 = 3,
    Minion_4 = 4,
}

/// <summary>
/// 运动类型
/// </summary>
public enum MotionType
{
    None,       //无运动
    Parabolic,  //抛物线运动
    Line        //直线运动
}


/// <summary>
/// Null is 0, the state before any request result is known.
/// </summary>
public enum NetState
{
    Null,   //空状态
    Succeed,    //请求成功
    Timeout,    //请求超时
    Mistake,    //登录异常
}


/// <summary>
/// 跳转种类枚举
/// </summary>
public enum NodeEnum
{
    /// <summary>
    /// Null is 0, so it is also the default node kind.
    /// </summary>
    Null,       //空节点，特殊逻辑使用
    Battle,     //战斗
    Boss,       //BOss
    Extra,      //额外惊喜
    Elite,      //精英
    Merchant,   //商人
    Amuse,      //娱乐
    Camp,       //营地
    Fix   //冒险守卫
}

/// <summary>
/// oppo 平台特供配置
/// </summary>
[System.Serializable]
public struct Oppo
{
	public bool IsShowQQgroup;
};

public enum PileType
{
    /// <summary>
    /// None is 0, so the default is no stacking.
    /// </summary>
    None,   //没有叠加
    Replace,//刷新次要属性
    Time,   //刷新持续时间
    Effect, //叠加Buff特效
    SingleEffect, //单一buffe特效
}


public enum PoolType
{
    Null,
    Prefab, //预制体
    Monster,//怪物
    Release,//释放物
    UI,     //UI
}

/// <summary>
/// 位置属性枚举
/// </summary>
public enum PosInfo
{
    left,   //左
    right,  //右
    mid,    //中
}

/// <summary>
/// 预制体配置类型
/// </summary>
public enum PrefabConfigType
{
    Monster,
    Trap,
    Item,
    Breakable,
}

/// <summary>
/// 释放物的属性结构
/// </summary>
[System.Serializable]
public struct ReleaseObjectArgs
{
    public string anchorBone;//创建节点
    public Vector3 offset;//偏移
    public GameObject prefab;//预制体
}

/// <summary>
/// 复活配置
/// </summary>
[System.Serializable]
public struct ReviveConfig
{
    public float CountDown;
    public int DiamondInitNum;
    public float DiamondFactor;
    public int DiamondMax;
    public int AdDailyCount;
}

/// <summary>
/// 商店标签
/// </summary>
public enum ShopLabel
{
	Recommend,
	Weapon,
	Skin,
	Sprite,
	Item,
	Energy,
	Diamond,
	Vitality,
    SkinBox   
}
/// <summary>
/// 商店标签配置
/// </summary>
[System.Serializable]
public struct ShopLabelConfig
{
	public Label[] Labels;
	[System.Serializable]
	public struct Label
	{
		public string LabelName;
		public string[] SubNames;
	}
};
/// <summary>
/// 技能标记
/// </summary>
public enum SkillSign
{
    Damage,//增伤
    Assistant,//辅助
}

/// <summary>
/// 货币来源
/// </summary>
public enum Source
{
    Output,
    Recharge,
}

/// <summary>
/// 精灵类型
/// </summary>
public enum SpriteName
{
    /// <summary>
    /// Ids start at 1, so a value of 0 matches no sprite.
    /// </summary>
    Xiaoshayu = 1,// 鲨鱼
    Huojingling = 2,//火精灵
    XiaoEMo = 3,//小E魔
    Xiaoxueren = 4,//小雪人
    XiaoShiTouRen = 5,//小石头人
    XiaoNiao = 6,//小鸟
    XiaoTianShi = 7,//小天使
    XiaoHongEMo = 8,//红色E魔
    Xiaolaohu = 9,//小老虎
    Xiaozhu = 10,//小猪

}

/// <summary>
/// 统计类型
/// </summary>
public enum StatisticsType
{
    Null,
    Chapter,//战斗数据
    Monster,//怪物数据
    Chest,//宝箱数据
    Weapon,//武器数据
    Player,//玩家数据
    Item,  //物品数据
    Task,//任务数据
    Merchant,//商店数据
    Sprite,//精灵数据
    Room,//房间数据
}

/// <summary>
/// 巨石移动枚举
/// </summary>
public enum StoneMoveType
{
    Horizontal, //水平
    Vertical, //垂直
}

/// <summary>
/// 天赋主动类型
/// </summary>
public enum TalentActive
{
    Passive, //被动
    Active, //主动
}

public enum TalentBtnType
{
    Lock, //锁定状态
    PassiveUpgrade, //被动点亮
    PassiveMax, //被动点亮满级
    ActiveUpgrade, //主动点亮
    ActiveMax, //主动点亮满级
    Skill,  //升级技能
}

/// <summary>
/// 目标类型
/// </summary>
public enum TargetType
{
    /// <summary>
    /// Numbering starts at 1, and there is no 0 member.
    /// </summary>
    SELF = 1, //自己
    ENEMY = 2, //敌人
    ENEMYS = 3,//群体
};

/// <summary>
/// 任务内容
/// </summary>
public enum TaskCon
{

    /// <summary>
    /// These use the same words as TaskType but different numbers. TaskCon.Kill is 1 while
    /// TaskType.Kill is 3, and Loot is 3 here but 1 there. Convert between the two by name, not by
    /// casting the number.
    /// </summary>
    Kill = 1,//杀死多少个xx
    Meet = 2,//遇见多少个xx
    Loot = 3,//开启多少个xx
    Success = 4,//成功通关XX
    HarmSuccess = 5,//成功通关XX之 不受到伤害
    DeadKill=6,//死前杀死多少个xx
}

/// <summary>
/// 任务监听类型
/// </summary>
public enum TaskMonitorType
{
    Null,
    Hurt,
    Dead,
}
/// <summary>
/// 任务刷新配置
/// </summary>
[System.Serializable]
public struct TaskRefresh
{
    [Header("刷出任务的概率")]
    public int[] TypeRatio;
    [FieldName("免费更换任务次数")]
    public int FreeChangeCount;
    [FieldName("更换任务初始消耗钻石")]
    public int ChangeFirst;
    [FieldName("更换任务消耗钻石叠加值")]
    public int ChangeOverlay;
    /// <summary>
    /// This time is in seconds, unlike MailConfig.RefreshTime, which is in hours.
    /// </summary>
    [FieldName("任务池初始刷新时间（以秒为单位）")]
    public int RefreshTime;
    [FieldName("任务池刷新时间叠加值")]
    public int RefreshOverlay;
    [FieldName("任务池刷新加速比例")]
    public float RefreshAcc;
}

/// <summary>
/// 任务类型
/// </summary>
public enum TaskType
{
    /// <summary>
    /// See TaskCon: the same words carry different numbers there.
    /// </summary>
    Null,
    Loot,//获得xx
    Meet,//遇见xx
    Kill,//击杀xx
    Success,//成功通关XX
}

/// <summary>
/// 任务解锁条件
/// </summary>
public enum TaskUnlockCon
{
    /// <summary>
    /// Null is 1 and there is no 0 member, so default(TaskUnlockCon) is not Null.
    /// </summary>
    Null=1,
    Chapter = 2,
    Weapon = 3
}
/// <summary>
/// 爬塔配置
/// </summary>
[System.Serializable]
public struct TowerConfig
{
    /// <summary>
    /// EliteLevel, Hours, TwoDefLayer and ThreeDefLayer are lists. They are null in a
    /// default-constructed struct until something assigns them.
    /// </summary>
    [Header("前置大关")]
    public int Chapter;
    [Header("前置小关")]
    public int Diffcult;
    [Header("每天进入次数")]
    public int Count;
    [Header("次数初始购买价格")]
    public int Prize;
    [Header("次数购买叠加倍率")]
    public float Double;
    [Header("次数购买")]
    public int BuyNum;
    [Header("精英层开始层数")]
    public int EliteBegin;
    [Header("精英层数")]
    public List<int> EliteLevel;
    [Header("Boss层数")]
    public int BossLevel;
    [Header("假排行榜间隔")]
    public List<int> Hours;
    [Header("被超越名次")]
    public int Ranks;
    [Header("怪物加成间隔层数")]
    public int InterLayer;
    [Header("怪物基础系数")]
    public float ArrBase;
    [Header("怪物叠加系数")]
    public float ArrSuper;
    [Header("怪物元素抗性随机开始层数")]
    public int DefBeginLayer;
    [Header("怪物元素抗性随机间隔层数")]
    public int DefInterLayer;
    [Header("两种抗性层数区间")]
    public List<int> TwoDefLayer;
    [Header("三种抗性层数区间")]
    public List<int> ThreeDefLayer;
};


/// <summary>
/// 陷阱激活状态
/// </summary>
[System.Flags] //表明枚举可以取多个值，所以数值都是以2的次方表示的
public enum TrapActivityType
{
    /// <summary>
    /// Bits 0, 2 and 4 give the values 1, 4 and 16, and bits 1 and 3 are unused. Combine members
    /// with |, for example TriggerDamage | Hit is 17, and test them with &amp;. Since there is no 0
    /// member, 0 means no state is set.
    /// </summary>
    TriggerDamage = (1 << 0),
    Nav = (1 << 2),
    Hit = (1 << 4)
};

/// <summary>
/// 陷阱活动状态枚举
/// </summary>
public enum TrapStatus
{
    Close,      //关闭状态，休眠
    Warning,    //预警状态
    Open,       //开启状态
}

public enum TrapTriggerType
{
    Trigger, //触发
    StartTrap = Trigger,
    Destroy, //销毁
    DestroySceneUnLock, //销毁解决场景
}

/// <summary>
/// 陷阱类型
/// </summary>
public enum TrapType
{
    One,        //一次性陷阱
    Loop,       //循环陷阱
}
/// <summary>
/// 果树配置
/// </summary>
[System.Serializable]
public struct TreeCongfig
{
	[Header("每天获得的浇水值")]
	public int DailyWaterAdd;
	[Header("每次扣除浇水值")]
	public int WaterDeduct;
	[Header("每次浇水获得的生长值")]
	public int WaterGrowth;
	[Header("每次浇水获得的钻石数量")]
	public int WaterDiamond;
	[Header("最大浇水值上限")]
	public int MaxWater;
	[Header("每次施肥扣除钻石数量")]
	public int FertilizeDeduct;
	[Header("每次浇水获得的生长值")]
	public int FertilizeGrowth;
	[Header("每次浇水获得的钻石数量")]
	public int FertilizeDiamond;
	[Header("最大成长值")]
	public int MaxGrowth;
	[Header("获得装备ID")]
	public int AwardID;
};

/// <summary>
/// 界面活动状态
/// </summary>
public enum UiActive
{
    /// <summary>
    /// Hide is 0 and so is the default.
    /// </summary>
    Hide,//隐藏
    Show,  //显示
}
/// <summary>
/// 界面大小类型
/// </summary>
public enum UiBgType
{
    Big,
    Small,
    Act,
    Custom,
}

public enum UiLayerType
{
    NormalLayer,    //场景界面
    MiddleLayer,    //弹框界面
    TopLayer,       //提示界面
    FixLayer,       //固定显示界面
    LoadingLayer,   //解释界面
    BlockLayer,     //屏蔽层
}

/// <summary>
/// 界面枚举
/// </summary>
public enum UiType
{
    WeaponUI,   //武器UI
    TalentUI,   //天赋UI
    PlayerUI,   //角色UI
    SignInUI,   //签到UI
    TaskUI,     //任务UI
    MerchantUI,//商人UI
    MailUI,     //邮箱UI
    MinningUI,//采矿UI
    StatueUI,//许愿UI
    SpriteUI,//精灵UI
    SelectSprite,//选择精灵UI
    EquipGambleUI,//装备赌博UI
    ShopUI,//商店UI
    StrengthenUI, //强化UI
    ShockUI,    //震动UI
}

public enum WeaponEff
{
    Left,       //左手
    Right,      //右手
    Double,     //双手
}
/// <summary>
/// 武器类型
/// </summary>
public enum WeaponType
{
    /// <summary>
    /// Values 1 to 7 match the weapon members of ExpType, so a cast lines up for those. ExpType 0
    /// is Player and 8 is CurWeapon, neither of which has a weapon here, and None has no experience
    /// type.
    /// </summary>
    None = 0,   //空手
    OneHandSword = 1,  //单手剑
    TwoHandSword = 2,  //双手剑
    Dagger = 3,  //匕首
    Hammer = 4,  //锤子
    Bow = 5,  //弓
    Staff = 6,  //法杖
    Spear = 7,  //长枪
}

/// <summary>
/// 武器触发条件枚举
/// </summary>
public enum WpnTrigCon
{
    /// <summary>
    /// Values are explicit and consecutive. Add new conditions at the end so existing numbers keep
    /// their meaning.
    /// </summary>
    Null = 0,           //空类型
    Wear = 1,           //装备穿戴上
    Crit = 2,           //暴击
    Dodge = 3,          //闪避
    Kill = 4,           //击杀
    UseSkill = 5,       //使用技能
    Dead = 6,           //死亡
    NotHurt = 7,        //N秒内未受到伤害  
    SkillLowHp = 8,     //技能打击生命值低于N%的敌人（目前没有生命值属性变化）
    AttLowHp = 9,       //攻击到生命值低于N%的敌人（目前没有生命值属性变化）
    SkillKill = 10,      //被技能击杀
    HurtHpRatio = 11,    //受伤时小于等于生命百分比
    AttackIdx = 12,     //连击索引成功
    InBattle = 13,      //战斗状态下
}

/// <summary>
/// 武器触发效果枚举
/// </summary>
public enum WpnTrigEff
{
    /// <summary>
    /// Values are explicit from 0 to 21. Add new effects at the end so existing numbers keep their
    /// meaning.
    /// </summary>
    Null = 0,           //空属性
    DelSkill = 1,       //删除指定技能
    GetSkill = 2,       //获得指定技能
    SkillCurCod = 3,    //当前技能冷却时长
    SkillMax = 4,       //技能满冷却（有效期内）
    SkillCod = 5,       //技能降低冷却
    Buff = 6,           //获得或者叠加buff,
    HealDamRatio = 7,   //基于技能伤害造成的治疗
    HealAttRatio = 8,   //基于普攻伤害造成的治疗
    InheritAttr = 9,    //继承装备附加的非百分比属性
    ExtDamRatio = 10,   //额外伤害(基于的战斗中玩家直接总伤)
    ExtAttRatio = 11,   //额外伤害(基于的战斗中玩家普攻总伤)
    AttrOnce = 12,      //一次性属性增加
    AttrEternal = 13,   //永久属性增加
    ExtDamMaxHp = 14,   //额外伤害(基于自身最大生命的）
    CastSkill = 15,     //顺便放技能,目前是放自身携带的技能
    AttrTemp = 16,      //临时属性
    Release = 17,       //释放物
    ExtDam = 18,        //额外伤害(基于uiconst中武器的值)
    FsmNotify = 19,     //fsm执行武器fsm事件
    SkillFsmValue = 20, //修改武器技能fsm 变量
    BattleInheritAttr = 21, //战斗中继承装备附加的非百分比属性
}

/// <summary>
/// A zero-argument global callback method.
/// </summary>
/// <example><code>
/// void MyStartFunction() { ... }
/// vp_GlobalEvent.Register("Start", new vp_GlobalCallback(MyStartFunction);
/// </code></example>

public delegate void vp_GlobalCallback();

/// <summary>
/// A zero-argument global callback method with a return value.
/// </summary>
/// <example><code>
/// bool MyGoalIsReachedFunction() { return (health == 100); }
/// if (vp_GlobalEvent&lt;bool&gt;.Send("GoalIsReached")) { ... }
/// </code></example>

public delegate R vp_GlobalCallbackReturn<R>();

/// <summary>
/// A zero-argument global callback method with a return value
/// and one template parameter for input.
/// </summary>
/// <example><code>
/// bool MyWoundTakenFunction() { return (health == 0); }
/// if (vp_GlobalEvent&lt;int, bool&gt;.Send("WoundTaken")) { ... }
/// </code></example>

public delegate R vp_GlobalCallbackReturn<T, R>(T arg1);

/// <summary>
/// A zero-argument global callback method with a return value
/// and two template parameters for input.
/// </summary>
/// <example><code>
/// bool MyDamageIsTakenFunction() { return (health == 0); }
/// if (vp_GlobalEvent&lt;int, string, bool&gt;.Send("DamageIsTaken")) { ... }
/// </code></example>

public delegate R vp_GlobalCallbackReturn<T, U, R>(T arg1, U arg2);

/// <summary>
/// A zero-argument global callback method with a return value
/// and three template parameters for input.
/// </summary>
/// <example><code>
/// bool MyDamageIsTakenFunction() { return (health == 0); }
/// if (vp_GlobalEvent&lt;int, string,float, bool&gt;.Send("DamageIsTaken")) { ... }
/// </code></example>

public delegate R vp_GlobalCallbackReturn<T, U, V, R>(T arg1, U arg2, V arg3);

/// <summary>
/// A one-argument global callback method.
/// </summary>
/// <example><code>
/// void MyGoalSpeedIsChangedFunction(float newSpeed) { ... }
/// vp_GlobalEvent&lt;float&gt;.Register("GoalSpeedIsChanged", new vp_GlobalCallback&lt;float&gt;(MyGoalSpeedIsChangedFunction));
/// </code></example>

public delegate void vp_GlobalCallback<T>(T arg1);

/// <summary>
/// A two-argument global callback method.
/// </summary>
/// <example><code>
/// void MyGoalCalledFunction(string source, int level) { ... }
/// vp_GlobalEvent&lt;string, int&gt;.Register("GoalCalled", new vp_GlobalCallback&lt;string, int&gt;(MyGoalCalledFunction));
/// </code></example>

public delegate void vp_GlobalCallback<T, U>(T arg1, U arg2);

/// <summary>
/// A three-argument global callback method.
/// </summary>
/// <example><code>
/// void MyDamageIsTakenFunction(int val, string source, int level) { ... }
/// vp_GlobalEvent&lt;string, int&gt;.Register("DamageIsTaken", new vp_GlobalCallback&lt;int, string, int&gt;(MyDamageIsTakenFunction));
/// </code></example>

public delegate void vp_GlobalCallback<T, U, V>(T arg1, U arg2, V arg3);

/// <summary>
/// DONT_REQUIRE_LISTENER is 0, so it is the default mode.
/// </summary>
public enum vp_GlobalEventMode
{
	/// <summary>
	/// Don't throw listener on error when sending events
	/// </summary>
	DONT_REQUIRE_LISTENER,

	/// <summary>
	/// Throw listener on error when sending events
	/// </summary>
	REQUIRE_LISTENER
}

/// <summary>
/// Values are powers of two, so they can be OR-ed; for example, RequireReceiver | IncludeInactive
/// is 6. The enum has no [Flags] and no 0 member.
/// </summary>
public enum vp_TargetEventOptions
{
	DontRequireReceiver = 1,

	RequireReceiver = 2,

	IncludeInactive = 4
}
