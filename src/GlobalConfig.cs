/*
 * Shared data shapes and constants: serializable spawn records for enemies, items, scene items and
 * NPCs, a sprite list asset, asset bundle names, and static strings for resource paths, atlases
 * and analytics keys. GlobalConfig also holds scene transition state in NextScene and JumpScene.
 * It hands out equipment keys through SoleKey, which saves its counter through SaveManager on
 * every read.
 */
using CSV;
using System;
using UnityEngine;

[Serializable]
public class EnemySpawn
{
    public string name;
    public Vector3 pos;
    public Vector3 scale;
    public int id;
    public int wave;
}

[Serializable]
public class EnemyWave
{
    public System.Collections.Generic.List<EnemySpawn> enemies;
    public float countDown;
}

[Serializable]
public class ItemSpawn
{
    public string name;
    public PrefabConfigType selfType;
    public Vector3 pos;
    public Vector3 scale;
}

[Serializable]
public class SceneItemSpawn
{
    public string name;
    public PrefabConfigType selfType;
    public Vector3 pos;
    public Vector3 scale;
}

[Serializable]
public class NpcSpawn
{
    public string prefabName;
    public string name;
    public int npcId;
    public int defaultTalkId;
    public string defaultTalk;
    public bool defaultVisible;
    public Vector3 pos;
}

[CreateAssetMenu(menuName = "Config/SpriteAssets")]
public class SpriteAssets : ScriptableObject
{
    public Sprite[] sprites;
}

public class AssetBundleConst
{
    /// <summary>
    /// Bundle names are lower-case strings.
    /// </summary>
    public const string UI = "ui";
    public const string Scenes = "scenes";
    public const string Map = "map";
    public const string Player = "player";
    public const string Monsters = "monsters";
    public const string BGM = "bgm";
    public const string Audios = "audios";
    public const string SceneItem = "sceneitem";
    public const string Buff = "buffs";
    public const string ReleaseObjs = "releaseobjs";
    public const string Skills = "skills";
    public const string EquipSkin = "equipskin";
    public const string NPC = "npc";
    public const string Portrait = "portrait";
    public const string Sprites = "sprites";
    public const string SpritesForUI = "spriteforui";
    public const string Templates = "templates";
    public const string FguiEffects = "fguieffects";
    public const string GeneralEffects = "generaleffects";
    public const string SkinEffects = "skineffects";
}

public static class GlobalConfig
{
    /// <summary>
    /// Map IDs are kept as strings.
    /// </summary>
    public const string CampMapID = "100";
    public const string GuideMapID = "900";

    public const string Fgui_Bg_Prefix = "FairyGUI/Bg/";

    public const string Fgui_Chapter_Prefix = "FairyGUI/Chapter/";

    public const string Fgui_Portrait_Prefix = "FairyGUI/Portrait/";
    public const string Fgui_WpnBig_Prefix = "FairyGUI/WpnBigIcon/";
    public const string Fgui_BigBg = "FairyGUI/Bg/generalBg_big";
    public const string Fgui_SmallBg = "FairyGUI/Bg/generalBg_small";
    public const string Fgui_ActBg = "FairyGUI/Bg/generalBg_act";
    public const string Fgui_TowerBg = "FairyGUI/Bg/towerBg";
    public const string Fgui_TowerNew = "FairyGUI/Bg/towerNew";
    public const string Fgui_AcrBg1 = "FairyGUI/Bg/BgLoader1";
    public const string Fgui_ActBg2 = "FairyGUI/Bg/BgLoader2";

    public const string Atlas_Skin_Weapon = "Skin_Weapon";
    public const string Atlas_Icon_Item = "ItemIcon";
    public const string Atlas_Icon_Skill = "SkillIcon";
    public const string Atlas_Icon_Talent = "TalentUI";
    public const string Atlas_Icon_Common = "Common";
    public const string Atlas_Icon_Portrait = "Portrait";
    public const string Atlas_Icon_Equip = "EquipIcon";
    public const string Atlas_Icon_EquipUI = "EquipUiIcon";
    public const string Atlas_Item = "Item";


    public const string Sta_Wpn_Lv = "Sta_Wpn_Lv";
    public const string Sta_Wpn_Cp = "Sta_Wpn_Cp";
    public const string Sta_Pla_Lv = "Sta_Pla_Lv";
    public const string Sta_Pla_De = "Sta_Pla_De";
    public const string Sta_Pla_Re = "Sta_Pla_Re";
    public const string Sta_Tsk_Fi = "Sta_Tsk_Fi";
    public const string Sta_Tsk_Re = "Sta_Tsk_Re";
    public const string Sta_Mer_En = "Sta_Mer_En";
    public const string Sta_Mer_Ad = "Sta_Mer_Ad";
    public const string Sta_Mer_Ma = "Sta_Mer_Ma";

    public const string Pg_LvUse = "LevelUse";                //use_sum level_round-初次触发关卡时传 + level_name演示关卡
    public const string Pg_LvFirstPass = "LevelFirstPass";    //use_sum level_round-初次通过关卡时传 + level_name演示关卡
    public const string Pg_WpnPass = "WeaponLevelPass";       //weapon_stage-初次通过精灵关卡时传
    public const string Pg_PlaDead = "PlayerDead";            //player_type number player_level_id number killenemy killenemy_id killhurt-player_type role_type
    public const string Pg_PlaRevive = "PlayerRevive";        //player_type number player_level_id number killenemy killenemy_id killhurt-死亡并复活
    public const string Pg_WpnLvUp = "WeaponUpdate";          //weapon_stage-武器升级时传
    public const string Pg_BossKill = "BossKill";              //boss_id-关卡最后一个怪死亡是传
    public const string Pg_TaskFin = "TaskFinish";            //task_id-任务完成时传
    public const string Pg_LvPassSprite = "LevelPassSprite";  //第一次完成关卡打开精灵界面传
    public const string Pg_MonsterKill = "MonsterKill";       //ItemID-所有怪物死亡都传
    public const string Pg_Guide = "Guide";                  //guide_id-新手引导触发回传

    public const string leveluse = "leveluse";                 //key-level_name  关卡开始结束传（成功/失败/放弃）
    public const string level_begin = "begin";                 //value-通关，失败，放弃
    public const string level_completed = "completed";
    public const string level_failed = "failed";
    public const string level_cancel = "cancel";

    public const string LoadingScene = "Loading";              //加载场景
    /// <summary>
    /// NextScene and JumpScene are mutable statics shared by every caller until something reassigns
    /// them.
    /// </summary>
    public static string NextScene = null;

    public static string JumpScene = null;//自动跳到相应的场景
    /// <summary>
    /// This initializer reads the saved counter when the static fields of GlobalConfig are first
    /// initialized, so SaveManager must be ready by then.
    /// </summary>
    private static int equipSoleKey = Singleton<SaveManager>.Instance.GetEquipData<int>(SaveManager.EquipSaveKey.SoleKey);

    public static int SoleKey
    {
        get
        {
            // Every get increments, saves, then wraps. For example, with the counter at 10000: it
            // becomes 10001, 10001 is saved, memory resets to 0 and 0 is returned, and the next
            // get returns and saves 1. Returned keys therefore fall in 0 to 10000.
            equipSoleKey++;
            Singleton<SaveManager>.Instance.SaveEquipData<int>(SaveManager.EquipSaveKey.SoleKey, equipSoleKey);
            if (equipSoleKey > 10000)
                equipSoleKey = 0;
            return equipSoleKey;
        }
        set
        {
            // The setter changes only the in-memory counter; the new value reaches SaveManager on
            // the next get.
            equipSoleKey = value;
        }
    }
    public static bool JumpToTest = false;//是否跳过新手引导跳到测试地图为了方便测试

    /// <summary>
    /// readonly stops the array reference from being replaced, but its elements can still be
    /// changed. ItemGenere holds 14 display names.
    /// </summary>
    public static readonly string[] ItemGenere =
        new string[] { "木材", "矿石", "晶体", "设计图", "特殊道具", "钥匙", "精灵碎片", "精灵口粮", "强化药剂", "符合药剂", "魔能药剂", "魔能激发药剂", "魔能强化药剂" ,"皮肤碎片"};
    /// <summary>
    /// ItemCategory holds 11 display names in a fixed order.
    /// </summary>
    public static readonly string[] ItemCategory =
        new string[] { "武器升级材料", "武器锻造图纸（普通）", "武器锻造图纸（奥义）", "关卡内临时道具", "消耗道具", "精灵星级强化", "提供精灵经验", "角色强化道具", "装备", "临时强化药剂","皮肤碎片" };
}
