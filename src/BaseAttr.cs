
/// <summary>
/// 属性
/// </summary>
public abstract class BaseAttr
{
    /// <summary>
    /// 基础属性
    /// </summary>
    public Attr m_BaseAttr;
    /// <summary>
    /// 当前属性
    /// </summary>
    public Attr m_CurAttr;
}

/// <summary>
/// Holds the player's attribute sets: level and experience live in PlayerSaveData and are read
/// through it, while the table row, level bonuses, tower bonuses and two more Attr sets are kept as
/// separate members.
/// </summary>
public class PlayerAttr : BaseAttr
{
    public CSV.RoleAttrs.line m_Data;   //原始属性配置
    public LevelAddAttr m_LevelAddAttr;     //玩家升级得到属性数据
    public TowerAddAttr m_TowerAddAttr;     //爬塔符文添加属性
    public PlayerSaveData m_savedata;

    /// <summary>
    /// 当前拥有装备属性
    /// </summary>
    public Attr m_BattleAttr;
    /// <summary>
    /// 上一次基础属性
    /// </summary>
    public Attr m_LastAttr;

    /// <summary>
    /// Loads the save record on first access and caches it, so every level and experience read or
    /// write goes through here without a separate load call.
    /// </summary>
    public PlayerSaveData M_SaveData
    {
        get
        {
            if (m_savedata == null)
            {
                m_savedata = PlayerSaveData.Loads();
            }

            return m_savedata;
        }
    }
    /// <summary>
    /// 等级
    /// </summary>
    public int m_Level
    {
        get { return M_SaveData.level; }
        // Each assignment stores the level in the save record and calls Save, which only marks the
        // record as pending; the actual write happens when PlayerSaveData.InRoot runs.
        set
        {
            M_SaveData.level = value;
            M_SaveData.Save();
        }
    }

    private int m_level = -1;
    /// <summary>
    /// 当前经验值
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_Exp
    {
        get { return M_SaveData.exp; }
        set
        {
            M_SaveData.exp = value;
            M_SaveData.Save();
        }
    }

    private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_exp = -1;


    /// <summary>
    /// 最大等级
    /// </summary>
    public int m_MaxLv
    {
        // Uses the row count of the RoleAttrs table as the level cap; -1 marks it as not yet read,
        // and the value is then cached for the life of the object.
        get
        {
            if (m_maxLv < 0)
            {
                m_maxLv = CSV.RoleAttrs.Instance().num();
            }

            return m_maxLv;
        }
    }
    private int m_maxLv = -1;
    
    /// <summary>
    /// 最大等级的总经验值
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_MaxExp
    {
        get
        {
            if (m_maxExp < 0f)
            {
                // Rows are keyed by Level, so the cap level's own row holds the experience that
                // reaches it; with 50 levels that is row 50.
                m_maxExp = CSV.RoleAttrs.getline(m_MaxLv).Exp;
            }

            return m_maxExp;
        }
    }

    CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_maxExp = -1;

    /// <summary>
    /// 下一级经验
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_nextMaxExp
    {
        // At the cap there is no next row, so the cap's own total is returned; otherwise the row
        // one past the current level is read, so level 3 reads row 4's Exp.
        get
        {
            if (m_Level == m_MaxLv)
                return m_MaxExp;
            else
                return CSV.RoleAttrs.getline(m_Level + 1).Exp;
        }
    }


    public PlayerAttr()
    {
        m_BaseAttr = new Attr();
        m_CurAttr = new Attr();

        m_LevelAddAttr = new LevelAddAttr();
        m_TowerAddAttr = new TowerAddAttr();

        m_BattleAttr = new Attr();
        m_LastAttr = new Attr();
    }

    public string m_WeaponId = "10101";     //玩家装备
}

public class WeaponAttr : BaseAttr
{
    public CSV.Weapon.line m_Data;   //原始属性配置

    public WeaponAddAttr m_AppendAttr;    //额外武器属性
    /// <summary>
    /// 附加属性
    /// </summary>
    public WeaponExtraAttr m_ExtraAttr;    //额外格斗技能属性

    /// <summary>
    /// The current set is a WeaponAddAttr rather than a plain Attr, so code reading a weapon's
    /// m_CurAttr gets that subtype.
    /// </summary>
    public WeaponAttr()
    {
        m_BaseAttr = new Attr();
        m_CurAttr = new WeaponAddAttr();

        m_AppendAttr = new WeaponAddAttr();
        m_ExtraAttr = new WeaponExtraAttr();
    }
}

public class MonsterAttr : BaseAttr
{
    public CSV.EnemAttr.line m_Data;   //原始属性配置

    public string m_Id = "1";       //怪物id
    public int WeaponMaxLevel = 1;    //最大武器等级
    
    /// <summary>
    /// Reads its context at construction: the room distance always, the tower layer and step data
    /// only inside the tower with a current room (otherwise 0 and null), and the player's current
    /// weapon level, so those modules must be ready before a monster is created.
    /// </summary>
    public MonsterAttr()
    {
        m_DisNum = GameUtils.GetModule<RoomManager>().RoomDistance;

        if (Singleton<TowerSys>.Instance.m_curRoom != null && GameUtils.InTower)
        {
            m_LayerNum = Singleton<TowerSys>.Instance.m_curRoom.Layer;
            m_towerAttr = Singleton<TowerSys>.Instance.CurStepsData;
        }
        else
        {
            m_LayerNum = 0;
            m_towerAttr = null;
        }
        debug.log(DebugUI.playerAttrFactory, "敌人初始房子位置", m_DisNum);
        WeaponMaxLevel = Singleton<PlayerEquipMgr>.Instance.CurWpn.Level;
        m_BaseAttr = new Attr();

        m_CurAttr = new Attr();
    }


    #region 特殊需求

    public int m_DisNum;
    /// <summary>
    /// 暗杀技能最大值
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat m_SkillAtk = 1;


    #endregion 特殊需求 

    #region 爬塔用
    public int m_LayerNum;

    public CSV.TowerInfo.line m_towerAttr;
    #endregion
}

public class MinionAttr : BaseAttr
{
    /// <summary>
    /// 怪物id
    /// </summary>
    public string m_Id = "1";
    public MinionAttr()
    {
        m_BaseAttr = new Attr();
        m_CurAttr = new Attr();

    }
}

/// <summary>
/// Persists level and experience under keys built from enum names, so the key PlayerSaveData plus
/// Level gives PlayerSaveDataLevel.
/// </summary>
public class PlayerSaveData : SaveManager.SaveDate
{
    public enum SaveKey
    {
        Level,
        Exp,
    }

    private string le = string.Format("{0}{1}", key.ToString(), SaveKey.Level.ToString());
    private string ex = string.Format("{0}{1}", key.ToString(), SaveKey.Exp.ToString());


    public static PlayerSaveData Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<PlayerSaveData>(key);
    }
    public static SaveManager.SaveKey key = SaveManager.SaveKey.PlayerSaveData;
    public int level;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat exp;

    /// <summary>
    /// Reads values stored under PlayerLevel and PlayerExp when present and deletes those entries,
    /// otherwise starts at level 1 with 0 experience, then forces one write under the composed
    /// keys.
    /// </summary>
    public override void Init()
    {
        if (BayatGames.SaveGamePro.SaveGame.Exists("PlayerLevel"))
        {
            level = BayatGames.SaveGamePro.SaveGame.Load<int>("PlayerLevel");
            BayatGames.SaveGamePro.SaveGame.Delete("PlayerLevel");
        }
        else
        {
            level = 1;
        }

        if (BayatGames.SaveGamePro.SaveGame.Exists("PlayerExp"))
        {
            exp = BayatGames.SaveGamePro.SaveGame.Load<CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat>("PlayerExp");
            BayatGames.SaveGamePro.SaveGame.Delete("PlayerExp");
        }
        else
        {
            exp = 0;
        }


        prepare = true;

        InRoot();
    }

    public override void Load()
    {
        level = BayatGames.SaveGamePro.SaveGame.Load<int>(le, level);
        exp = BayatGames.SaveGamePro.SaveGame.Load<CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat>(ex, exp);
    }

    bool prepare = true;
    /// <summary>
    /// Only sets the pending flag; nothing is written until InRoot runs, so several changes in a
    /// row cost one write.
    /// </summary>
    public override void Save()
    {
        prepare = true;
    }


    /// <summary>
    /// Clears the flag before writing both values, so repeated calls with no new Save in between
    /// write nothing.
    /// </summary>
    public void InRoot()
    {
        if (prepare)
        {
            prepare = false;
            BayatGames.SaveGamePro.SaveGame.Save(le, level);
            BayatGames.SaveGamePro.SaveGame.Save(ex, exp);
        }
    }
}
