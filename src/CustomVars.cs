/*
 * A single asset holds the game-wide tuning blocks, each a serialized config object shown under
 * its own inspector header, plus the starting asset amounts. Instance is a static slot that
 * callers must assign, since nothing here sets it.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Config/CustomVars")]
public class CustomVars : ScriptableObject
{
    [Header("装备皮肤")]
    public EquipSkin[] EQUIP_SKINS;
    [Header("任务刷新数据")]
    public TaskRefresh TASK_REFRESH;
    [Header("旅行商人配置")]
    public MerchantConfig MERCHANT_CONFIG;
    [Header("魔法快递配置")]
    public MailConfig MAIL_CONFIG;
    [Header("商店标签配置")]
    public ShopLabelConfig SHOP_LABEL_CONFIG;
    [Header("掉落范围配置")]
    public DropConfig DROP_CONFIG;
    [Header("死亡复活配置")]
    public ReviveConfig REVIVE_CONFIG;
    [Header("广告配置")]
    public AdConfig AD_CONFIG;
    [Header("所有广告是否出现(勾选为出现)")]
    public IsAdConfig ISAD_CONFIG;
    [Header("Oppo渠道是否显示QQ群(勾选为显示)")]
    public Oppo ISSHOW_QQGROUP;
    [Header("背包配置")]
    public BagConfig BAG_CONFIG;
    [Header("赌博配置")]
    public GambleCongfig GAMBLE_CONFIG;
    [Header("吉利树配置")]
    public TreeCongfig TREE_CONFIG;
    [Header("魔塔配置数据")]
    public TowerConfig TOWER_CONFIG;
    [Header("大活动配置")]
    public ActivityConfig ACTIVITY_CONFIG;

    [Header("默认资产")]
    [ElementName("金币", "钻石", "灵魂石")]
    public int[] DEFAULT_ASSETS;

    public static CustomVars Instance { get; set; }

    [HideInInspector]
    public int MIN_DISCOUNT { get { return MERCHANT_CONFIG.Discounts[0].interval.min; } }
}
