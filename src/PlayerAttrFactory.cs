/*
 * Builds the player's layered attribute tables from config rows and bonuses. The weapon's base row
 * plus its talent bonuses gives the weapon totals, and these join the role-level row and the
 * sprite, armor and skin bonuses in the player totals; level bonuses and tower bonuses then stack
 * on top to give battle totals, which are clamped and copied to a backup table. Init must run
 * first, loading the saved weapon and the current level. Edits arrive as bag keys, a letter code
 * plus a 1-based index, which are decoded to a table and slot, applied, and then cascaded so later
 * layers are recounted. Recounts take stat conversion ratios from the weapon's config row and
 * write a cooldown speed into shared skill info.
 */
using System.Collections.Generic;

public class PlayerAttrFactory : AttrFactory
{
    /// <summary>
    /// Gates the debug logging calls in this class and is read from DebugUI on every access.
    /// </summary>
    public static bool isdebug
    {
        get { return DebugUI.playerAttrFactory; }
    }

    /// <summary>
    /// Source of the weapon, sprite, equipment and statistics managers; the weapon, sprite and
    /// equipment ones are null-checked and fall back to an empty list or a fresh Attr, while the
    /// statistics one is used directly in AddExp.
    /// </summary>
    public PlayerManager m_playerManager;
    /// <summary>
    /// Kept so Init can fetch the role and weapon tables later; the constructor takes only the
    /// player manager from it.
    /// </summary>
    private PlayerAttrBuilder m_builder;
    /// <summary>
    /// Set in Init through an as-cast of the builder's role table, so every other member relies on
    /// Init having run.
    /// </summary>
    private PlayerAttr m_Attr;//角色属性
    private WeaponAttr m_WpnAttr;//武器属性


    /// <summary>
    /// Only the builder and its player manager are stored here; the attribute tables are not read
    /// until Init.
    /// </summary>
    public PlayerAttrFactory(PlayerAttrBuilder Builder)
    {
        m_builder = Builder;
        m_playerManager = Builder.m_playerManager;
    }

    /// <summary>
    /// The weapon is loaded before the player because CountPlayerAttr, reached through InitPlayer,
    /// reads the weapon's config row for its conversion ratios and the weapon's base, talent and
    /// current tables. The weapon id comes from the saved equipment and overwrites the one in the
    /// role table, while the level already in the role table picks the role row. InitWeapon leaves
    /// the talent table as the builder supplied it, and the level and battle layers are not counted
    /// here.
    /// </summary>
    public void Init()
    {
        m_Attr = m_builder.m_RoleAttr as PlayerAttr;
        m_WpnAttr = m_builder.m_WeaponAttr;
        m_Attr.m_WeaponId = PlayerEquipMgr.GetSaveCurWpnId();
        InitWeapon(m_Attr.m_WeaponId);
        InitPlayer(m_Attr.m_Level);
    }

    /// <summary>
    /// Maps an edited layer to a recount level for one stage. It returns 2 whenever the edited type
    /// differs from the stage, so that stage is fully recounted; for the stage that was itself
    /// edited it returns 1 when the slot index is below 4 and 0 otherwise. The count methods
    /// compare this value against BagLevel.Base and BagLevel.Add to choose whether the primary
    /// block and the derived block rerun. Example: cur equal to qi with i = 2 gives 1.
    /// </summary>
    private static int uplevel(int cur, int qi, int i)
    {
        int code = 0;
        if (cur == qi)
        {
            if (i < 4)
            {
                code = 1;
            }
            else
            {
                code = 0;
            }
        }
        else
        {
            code = 2;
        }
        return code;
    }

    /// <summary>
    /// 对改属性表的该属性加数量, 之后计算当前使用的属性
    /// </summary>
    private void LevelCount(int type, int id)
    {
        // Cascades an edit by recounting every stage whose BagCode is at least the edited type,
        // always in the order weapon, player, level, battle, so each stage reads the refreshed one
        // before it. A stage whose code equals the edited type is recounted at level 1 or 0,
        // depending on the index; stages with larger codes are recounted at level 2. A type whose
        // code exceeds Battle's recounts nothing.
        int t = type;
        int i = id;
        if (t <= (int)BagCode.Weapon)
        {
            int l = uplevel(t, (int)BagCode.Weapon, i);
            CountWpnAttr(ref m_WpnAttr, l);
        }

        if (t <= (int)BagCode.Player)
        {
            int l = uplevel(t, (int)BagCode.Player, i);
            CountPlayerAttr(l);
        }

        if (t <= (int)BagCode.City)
        {
            int l = uplevel(t, (int)BagCode.City, i);
            CountLevelAttr(l);
        }

        if (t <= (int)BagCode.Battle)
        {
            int l = uplevel(t, (int)BagCode.Battle, i);
            CountBattleAttr(l);
        }
    }

    /// <summary>
    /// 初始化 武器 根据武器表
    /// </summary>
    private void InitWeapon(string weaponId)
    {
        // Loads the weapon's config row and resets only its base table; the talent table, the
        // extra table and the current totals are left for later recounts.
        m_WpnAttr.m_Data = CSV.Weapon.getline(weaponId);
        InitWpnBase(ref m_WpnAttr); //初始化
    }

    /// <summary>
    /// 初始化武器与加成
    /// </summary>
    private void InitWeaponDower(string weaponId)
    {
        // Same reload as InitWeapon. It then replaces the talent table with a new one and sets
        // each talent entry from the weapon manager, and each SetAttr runs its own cascade as it
        // goes.
        m_WpnAttr.m_Data = CSV.Weapon.getline(weaponId);
        InitWpnBase(ref m_WpnAttr); //初始化
        InitWpnDower();
    }

    /// <summary>
    /// 计算武器数值
    /// </summary>
    private static void CountWeaponData(string weaponId, ref WeaponAttr WpnAttr)
    {
        // Works on a caller-supplied weapon table rather than this instance's. It loads the row,
        // resets the base and fully counts the totals, then adds each eternal entry from the
        // WeaponManager module into the extra table at its decoded index. Entries coded as Weapon
        // also recount the weapon totals at level 1 or 0, depending on the index. The extra table
        // is not reset here, so values add onto whatever it already holds.
        WpnAttr.m_Data = CSV.Weapon.getline(weaponId);
        var data = WpnAttr.m_Data;
        InitWpnBase(ref WpnAttr); //初始化
        CountWpnAttr(ref WpnAttr, 2);
        var list = GameUtils.GetModule<WeaponManager>().EternalAttrs;
        for (int i = 0; i < list.Count; i++)
        {
            int type, id;
            AnalysisBag(list[i].Key, out type, out id);
            WpnAttr.m_ExtraAttr[id] += list[i].Value;
            if (type == (int)BagCode.Weapon)
            {
                int l = uplevel(type, (int)BagCode.Weapon, id);
                CountWpnAttr(ref WpnAttr, l);
            }
        }
    }


    // 重置武器属性
    private static void InitWpnBase(ref WeaponAttr WpnAttr)
    {
        // Copies the row's primary stats, flat combat stats and the twelve elemental attack and
        // defence values into the base table. Hp, Mp, movement and regeneration are not part of
        // this copy, so CountWpnAttr takes those from the talent table alone.
        var data = WpnAttr.m_Data;
        var baseAttr = WpnAttr.m_BaseAttr;

        baseAttr.Str = data.Str;
        baseAttr.Agi = data.Agi;
        baseAttr.Sta = data.Sta;
        baseAttr.Elem = data.Elem;

        baseAttr.Atk = data.Atk;
        baseAttr.Def = data.Def;
        baseAttr.Acc = data.Acc;
        baseAttr.Dod = data.Dod;
        baseAttr.ElemAdd = data.ElemAdd;

        baseAttr.AtkSpd = data.AtkSpd;
        baseAttr.Cthr = data.Cthr;
        baseAttr.Cthd = data.Cthd;

        baseAttr.FirAtk = data.FirAtk;
        baseAttr.IceAtk = data.IceAtk;
        baseAttr.PoiAtk = data.PoiAtk;
        baseAttr.EleAtk = data.EleAtk;
        baseAttr.LigAtk = data.LigAtk;
        baseAttr.DarAtk = data.DarAtk;

        baseAttr.FirDef = data.FirDef;
        baseAttr.IceDef = data.IceDef;
        baseAttr.PoiDef = data.PoiDef;
        baseAttr.EleDef = data.EleDef;
        baseAttr.LigDef = data.LigDef;
        baseAttr.DarDef = data.DarDef;
    }

    /// <summary>
    /// 根据武器天赋
    /// </summary>
    private void InitWpnDower()
    {
        // A null weapon manager yields an empty list, which leaves the fresh talent table as
        // constructed.
        m_WpnAttr.m_AppendAttr = new WeaponAddAttr();//天赋加成
        var skillDowerList = m_playerManager.weaponMag == null ? new List<BagAttr>() : m_playerManager.weaponMag.EternalAttrs;
        SetBagAttrs(skillDowerList);
    }

    /// <summary>
    /// Weapon totals: each primary is base plus talent. Derived stats are the total primaries times
    /// the row's conversion ratios, plus the talent value and, for the combat stats, the base
    /// value. Example: Str 10 with StrToAtk 2, talent Atk 5 and base Atk 20 gives Atk 45 when Agi
    /// and Elem contribute 0.
    /// </summary>
    private static void CountWpnAttr(ref WeaponAttr WpnAttr ,int upLevel = 2)
    {
        var WpnTlt = WpnAttr.m_CurAttr;//玩家当前属性
        var WpnAppend = WpnAttr.m_AppendAttr;//武器当时属性的天赋加成
        var WpnBase = WpnAttr.m_BaseAttr;//游戏策划配表的属性 基础没有加江武器天赋的属性
        var WpnAdd = WpnAttr.m_ExtraAttr;//武器本身的属性加成
        var data = WpnAttr.m_Data;//武器的技能表

        if (upLevel > (int)BagLevel.Base)
        {
            WpnTlt.Str = WpnBase.Str + WpnAppend.Str;
            WpnTlt.Agi = WpnBase.Agi + WpnAppend.Agi;
            WpnTlt.Sta = WpnBase.Sta + WpnAppend.Sta;
            WpnTlt.Elem = WpnBase.Elem + WpnAppend.Elem;
        }

        // These formulas read the primaries currently in WpnTlt, which the block above refreshes
        // when it runs.
        if (upLevel > (int)BagLevel.Add)
        {
            //计算主属性影响的数值
            WpnTlt.Hp = WpnTlt.Sta * data.StaToHp + WpnAppend.Hp;
            WpnTlt.Mp = WpnTlt.Elem * data.ElemToMP + WpnAppend.Mp;
            WpnTlt.Atk = WpnTlt.Str * data.StrToAtk + WpnTlt.Agi * data.AgiToAtk + WpnTlt.Elem * data.ElemToAtk + WpnAppend.Atk + WpnBase.Atk;
            WpnTlt.Def = WpnTlt.Str * data.StrToDef + WpnTlt.Sta * data.StaToDef + WpnAppend.Def + WpnBase.Def;
            WpnTlt.Acc = WpnTlt.Str * data.StrToAcc + WpnTlt.Agi * data.AgiToAcc + WpnAppend.Acc + WpnBase.Acc;
            WpnTlt.Dod = WpnTlt.Agi * data.AgiToDod + WpnAppend.Dod + WpnBase.Dod;
            WpnTlt.ElemAdd = WpnTlt.Elem * data.ElemToElemAdd + WpnBase.ElemAdd + WpnAppend.ElemAdd;
            WpnTlt.AtkSpd = WpnTlt.Agi * data.AgiToAtkSpd + WpnAppend.AtkSpd + WpnBase.AtkSpd;
            WpnTlt.Cthr = WpnTlt.Agi * data.AgiToCthr + WpnAppend.Cthr + WpnBase.Cthr;
            WpnTlt.Cthd = WpnTlt.Str * data.StrToCthd + WpnTlt.Agi * data.AgiToCthd + WpnAppend.Cthd + WpnBase.Cthd;
            WpnTlt.MoSpd = WpnTlt.Agi * data.AgiToMoSpd + WpnAppend.MoSpd;
            WpnTlt.HpRes = WpnTlt.Sta * data.StaToHpRes + WpnAppend.HpRes;
            WpnTlt.MpRes = WpnTlt.Elem * data.ElemToMpRes + WpnAppend.MpRes;
            WpnTlt.CodAc = WpnTlt.Elem * data.ElemToCodAc + WpnAppend.CodAc;
            //元素双抗暂时没有
            WpnTlt.FirAtk = WpnBase.FirAtk + WpnAppend.FirAtk;
            WpnTlt.IceAtk = WpnBase.IceAtk + WpnAppend.IceAtk;
            WpnTlt.PoiAtk = WpnBase.PoiAtk + WpnAppend.PoiAtk;
            WpnTlt.EleAtk = WpnBase.EleAtk + WpnAppend.EleAtk;
            WpnTlt.LigAtk = WpnBase.LigAtk + WpnAppend.LigAtk;
            WpnTlt.DarAtk = WpnBase.DarAtk + WpnAppend.DarAtk;
            WpnTlt.FirDef = WpnBase.FirDef + WpnAppend.FirDef;
            WpnTlt.IceDef = WpnBase.IceDef + WpnAppend.IceDef;
            WpnTlt.PoiDef = WpnBase.PoiDef + WpnAppend.PoiDef;
            WpnTlt.EleDef = WpnBase.EleDef + WpnAppend.EleDef;
            WpnTlt.LigDef = WpnBase.LigDef + WpnAppend.LigDef;
            WpnTlt.DarDef = WpnBase.DarDef + WpnAppend.DarDef;
        }
        debug.logs(isdebug, () => { debug.log("计算当前武器的最终属性", WpnTlt.toString()); });
    }

    //获得影射
    private Attr GetTypeAttr(int type, ref int id)
    {
        // Resolves a decoded type code to the table it addresses. The cases compare against
        // BagCode values cast to char because the type is the key's first character code. Any
        // unknown code falls back to the battle table, so a mistyped key edits the battle totals
        // instead of failing.
        switch (type)
        {
            case (char)BagCode.PlayerBase:
                return m_Attr.m_BaseAttr;
            case (char)BagCode.WpnBase:
                return m_WpnAttr.m_BaseAttr;
            // Ids up to 30 address the talent table; larger ids address the weapon's extra table,
            // and the caller's id is reduced to its index there.
            case (char)BagCode.WpnAdd:
                // Example: key number 31 decodes to id 30 and stays on the talent table; number 32
                // decodes to 31, which becomes slot 1 of the extra table.
                if (id <= 30)
                {
                    return m_WpnAttr.m_AppendAttr;
                }
                else
                {
                    id %= 30;
                    return m_WpnAttr.m_ExtraAttr;
                }
            case (char)BagCode.CityBase:
                return m_Attr.m_LevelAddAttr.m_BaseAttr;
            case (char)BagCode.Weapon:
                return m_WpnAttr.m_CurAttr;
            case (char)BagCode.Player:
                return m_Attr.m_CurAttr;
            case (char)BagCode.City:
                return m_Attr.m_LevelAddAttr.m_CurAttr;
            case (char)BagCode.Battle:
                return m_Attr.m_BattleAttr;
            case (char)BagCode.Backup:
                return m_Attr.m_LastAttr;
            default:
                return m_Attr.m_BattleAttr;
        }
    }

    /// <summary>
    /// 解包
    /// </summary>
    private static void AnalysisBag(string bag, out int type, out int id)
    {
        // Splits a key such as A14 into the first character's code and the remaining text parsed
        // as an integer minus one, so A14 addresses slot 13. An empty key throws on keys[0].
        char[] keys = bag.ToCharArray();
        type = keys[0];
        id = StringTool.toInt(bag.Substring(1));
        id = id - 1; //属性表 策划表至为1 开始 因此要减1
    }

    //添加天赋 数值添加
    private void AddAttr(string key, float v, bool isRatio)
    {
        // Applies one bonus and then cascades it. A ratio scales the target slot by 1 + v, so 100
        // with v = 0.2 becomes 120; a flat value is added. In the tower while a tower buff id is
        // set, the target table is left alone: the tower table gets v for flat values, or v times
        // the player's base value at the same slot for ratios, and CountBattleAttr adds that table
        // in. The id used throughout is the slot after GetTypeAttr's adjustment.
        int type, id;
        AnalysisBag(key, out type, out id);
        Attr attr = GetTypeAttr(type, ref id);
        debug.log(isdebug, "添加AddAttr", attr.GetName(MathTool.toEnum<AttrType>(id)), key, v, isRatio);

        if (isRatio)
        {
            if (GameUtils.InTower && Singleton<TowerSys>.Instance.m_bufID != 0)
            {
                float T = GetTypeAttr((int)BagCode.PlayerBase, ref id)[id];
                m_Attr.m_TowerAddAttr[id] += v * T;
            }
            else
            {
                attr[id] *= v + 1;
            }
        }
        else if (GameUtils.InTower && Singleton<TowerSys>.Instance.m_bufID != 0)
        {
            float T = GetTypeAttr((int)BagCode.PlayerBase, ref id)[id];
            m_Attr.m_TowerAddAttr[id] += v;
        }
        else
        {
            attr[id] += v;
        }

        LevelCount(type, id);
    }

    //设置天赋
    private void SetAttr(string key, float v)
    {
        // Overwrites the slot instead of adding to it, so applying the same entry twice leaves the
        // slot with the same value; the cascade then recounts the later layers.
        debug.log(isdebug, "设置天赋 SetAttr", key, v);
        int type, id;
        AnalysisBag(key, out type, out id);
        Attr attr = GetTypeAttr(type, ref id);
        attr[id] = v;
        LevelCount(type, id);
    }

    /// <summary>
    /// Each entry is added flat with its own cascade, so a list of n entries runs n cascades; an
    /// empty list changes nothing.
    /// </summary>
    private void AddBagAttrs(List<BagAttr> dowerList)
    {
        for (int i = 0; i < dowerList.Count; i++)
        {
            AddAttr(dowerList[i].Key, dowerList[i].Value, false);
        }
    }

    /// <summary>
    /// Same per-entry cascade as AddBagAttrs, but each slot is overwritten, so a later entry with
    /// the same key wins.
    /// </summary>
    private void SetBagAttrs(List<BagAttr> dowerList)
    {
        for (int i = 0; i < dowerList.Count; i++)
        {
            SetAttr(dowerList[i].Key, dowerList[i].Value);
        }
    }

    /// <summary>
    /// The role row is looked up by the level as text, and the player totals are then fully
    /// recounted from it; the level and battle layers are not recounted.
    /// </summary>
    private void InitPlayer(int _level)
    {
        m_Attr.m_Data = CSV.RoleAttrs.getline(_level.ToString());
        InitPlayerBaseAttr();
        CountPlayerAttr();
    }

    /// <summary>
    /// 重置玩家基础属性
    /// </summary>
    private void InitPlayerBaseAttr()
    {
        // Resets the player base from the role row. Combat stats such as Atk and Def are not
        // copied, and the elemental values copied here act as multipliers in CountPlayerAttr
        // rather than as flat amounts.
        var playerBase = m_Attr.m_BaseAttr;
        var player = m_Attr.m_Data;

        playerBase.Str = player.Str;
        playerBase.Agi = player.Agi;
        playerBase.Sta = player.Sta;
        playerBase.Elem = player.Elem;//主属性
        playerBase.Hp = player.Hp;
        playerBase.Mp = player.Mp;
        playerBase.MoSpd = player.MoSpd;
        playerBase.HpRes = player.HpRes;
        playerBase.MpRes = player.MpRes;

        playerBase.FirAtk = player.FirAtk;
        playerBase.IceAtk = player.IceAtk;
        playerBase.PoiAtk = player.PoiAtk;
        playerBase.EleAtk = player.EleAtk;
        playerBase.LigAtk = player.LigAtk;
        playerBase.DarAtk = player.DarAtk;

        playerBase.FirDef = player.FirDef;
        playerBase.IceDef = player.IceDef;
        playerBase.PoiDef = player.PoiDef;
        playerBase.EleDef = player.EleDef;
        playerBase.LigDef = player.LigDef;
        playerBase.DarDef = player.DarDef;
        playerBase.Weight = player.Weight;
    }

    /// <summary>
    /// Player totals: the primaries sum five sources, which are the player base, the weapon totals,
    /// the sprite, the body armor and the skin. Derived stats apply the weapon row's conversion
    /// ratios to the player's primaries, and the weapon adds its base and talent flat values rather
    /// than its own derived totals. Hp and Mp are set to their new maxima.
    /// </summary>
    private void CountPlayerAttr(int upLevel = 2)
    {
        var PlayerBase = m_Attr.m_BaseAttr;//玩家基础属性

        var PlayerTlt = m_Attr.m_CurAttr;//当前属性 最终值

        var WpnTlt = m_WpnAttr.m_CurAttr;//武器的总属性表
        var WpnBase = m_WpnAttr.m_BaseAttr;//武器 基础属性

        var data = m_WpnAttr.m_Data;//配表 用于计算影响

        var WpnAppend = m_WpnAttr.m_AppendAttr; //武器天赋 加成值

        // A null manager or null skin data gives a fresh Attr, so the sums below need no
        // per-source checks.
        var Sprite = m_playerManager.spriteMag == null ? new Attr() : m_playerManager.spriteMag.SpriteProperty;
        //人偶属性
        var ArmorAttribute = m_playerManager.playerEquipMgr == null ? new Attr() : m_playerManager.playerEquipMgr.BodyArmorAttrs;
        //护盾属性
        var SkinAttr = Singleton<SkinManeger>.Instance.m_sSkinData == null ? new Attr() : Singleton<SkinManeger>.Instance.m_sSkinData;

        if (upLevel > (int)BagLevel.Base)
        {
            //参数胡公式求出属性点
            PlayerTlt.Str = PlayerBase.Str + WpnTlt.Str + Sprite.Str + ArmorAttribute.Str + SkinAttr.Str;
            PlayerTlt.Agi = PlayerBase.Agi + WpnTlt.Agi + Sprite.Agi + ArmorAttribute.Agi + SkinAttr.Agi;
            PlayerTlt.Sta = PlayerBase.Sta + WpnTlt.Sta + Sprite.Sta + ArmorAttribute.Sta + SkinAttr.Sta;
            PlayerTlt.Elem = PlayerBase.Elem + WpnTlt.Elem + Sprite.Elem + ArmorAttribute.Elem + SkinAttr.Elem;
        }
        if (upLevel > (int)BagLevel.Add)
        {
            //计算主属性影响的数值
            PlayerTlt.MaxHp = PlayerTlt.Sta * data.StaToHp + WpnAppend.Hp + PlayerBase.Hp + Sprite.Hp + ArmorAttribute.Hp + SkinAttr.Hp;
            PlayerTlt.Hp = PlayerTlt.MaxHp;
            PlayerTlt.MaxMp = PlayerTlt.Elem * data.ElemToMP + WpnAppend.Mp + PlayerBase.Mp + Sprite.Mp + ArmorAttribute.Mp + SkinAttr.Mp;
            PlayerTlt.Mp = PlayerTlt.MaxMp;

            PlayerTlt.Atk = PlayerTlt.Str * data.StrToAtk + PlayerTlt.Agi * data.AgiToAtk + PlayerTlt.Elem * data.ElemToAtk + WpnAppend.Atk + WpnBase.Atk + Sprite.Atk + ArmorAttribute.Atk + SkinAttr.Atk;//基础加了武器的属性
            PlayerTlt.Def = PlayerTlt.Str * data.StrToDef + PlayerTlt.Sta * data.StaToDef + WpnAppend.Def + WpnBase.Def + Sprite.Def + ArmorAttribute.Def + SkinAttr.Def;
            PlayerTlt.Acc = PlayerTlt.Str * data.StrToAcc + PlayerTlt.Agi * data.AgiToAcc + WpnAppend.Acc + WpnBase.Acc + Sprite.Acc + ArmorAttribute.Acc + SkinAttr.Acc;
            PlayerTlt.Dod = PlayerTlt.Agi * data.AgiToDod + WpnAppend.Dod + WpnBase.Dod + Sprite.Dod + ArmorAttribute.Dod;
            PlayerTlt.ElemAdd = PlayerTlt.Elem * data.ElemToElemAdd + WpnBase.ElemAdd + WpnAppend.ElemAdd + Sprite.ElemAdd + ArmorAttribute.ElemAdd + SkinAttr.ElemAdd;
            PlayerTlt.AtkSpd = PlayerTlt.Agi * data.AgiToAtkSpd + WpnAppend.AtkSpd + WpnBase.AtkSpd + Sprite.AtkSpd + ArmorAttribute.AtkSpd + SkinAttr.AtkSpd;
            PlayerTlt.Cthr = PlayerTlt.Agi * data.AgiToCthr + WpnAppend.Cthr + WpnBase.Cthr + Sprite.Cthr + ArmorAttribute.Cthr + SkinAttr.Cthr;
            PlayerTlt.Cthd = PlayerTlt.Str * data.StrToCthd + PlayerTlt.Agi * data.AgiToCthd + WpnAppend.Cthd + WpnBase.Cthd + Sprite.Cthd + ArmorAttribute.Cthd + SkinAttr.Cthd;
            // Movement speed is the base speed scaled by one plus the bonuses, and AddMoSpd is its
            // ratio to the base. Example: base 4 with bonuses summing to 0.25 gives 5 and AddMoSpd
            // 1.25; the clamp below then cuts 5 to 4.8, and AddMoSpd is recomputed as 1.2.
            PlayerTlt.MoSpd = PlayerBase.MoSpd * (1.0f + PlayerTlt.Agi * data.AgiToMoSpd + WpnAppend.MoSpd + Sprite.MoSpd + ArmorAttribute.MoSpd + SkinAttr.MoSpd);
            PlayerTlt.AddMoSpd = PlayerTlt.MoSpd / PlayerBase.MoSpd;
            PlayerTlt.HpRes = PlayerBase.HpRes + PlayerTlt.Sta * data.StaToHpRes + WpnAppend.HpRes + Sprite.HpRes + ArmorAttribute.HpRes + SkinAttr.HpRes;
            PlayerTlt.MpRes = PlayerBase.MpRes + PlayerTlt.Elem * data.ElemToMpRes + WpnAppend.MpRes + Sprite.MpRes + ArmorAttribute.MpRes + SkinAttr.MpRes;
            PlayerTlt.CodAc = PlayerTlt.Elem * data.ElemToCodAc + WpnAppend.CodAc + Sprite.CodAc + ArmorAttribute.CodAc + SkinAttr.CodAc;
            // Sets the shared cooldown speed from the non-battle totals; CountBattleAttr
            // overwrites it with the battle value when it runs.
            Perk.SkillInfo.CoolingSpeed = PlayerTlt.CodAc;//冷却速度统一处理
            //元素双抗暂时没有 只获得了武器 所加成的
            PlayerTlt.FirAtk = (WpnBase.FirAtk + WpnAppend.FirAtk + Sprite.FirAtk + ArmorAttribute.FirAtk + SkinAttr.FirAtk) * (1.0f + PlayerBase.FirAtk);
            PlayerTlt.IceAtk = (WpnBase.IceAtk + WpnAppend.IceAtk + Sprite.IceAtk + ArmorAttribute.IceAtk + SkinAttr.IceAtk) * (1.0f + PlayerBase.IceAtk);
            PlayerTlt.PoiAtk = (WpnBase.PoiAtk + WpnAppend.PoiAtk + Sprite.PoiAtk + ArmorAttribute.PoiAtk + SkinAttr.PoiAtk) * (1.0f + PlayerBase.PoiAtk);
            PlayerTlt.EleAtk = (WpnBase.EleAtk + WpnAppend.EleAtk + Sprite.EleAtk + ArmorAttribute.EleAtk + SkinAttr.EleAtk) * (1.0f + PlayerBase.EleAtk);
            PlayerTlt.LigAtk = (WpnBase.LigAtk + WpnAppend.LigAtk + Sprite.LigAtk + ArmorAttribute.LigAtk + SkinAttr.LigAtk) * (1.0f + PlayerBase.LigAtk);
            PlayerTlt.DarAtk = (WpnBase.DarAtk + WpnAppend.DarAtk + Sprite.DarAtk + ArmorAttribute.DarAtk + SkinAttr.DarAtk) * (1.0f + PlayerBase.DarAtk);
            PlayerTlt.FirDef = (WpnBase.FirDef + WpnAppend.FirDef + Sprite.FirDef + ArmorAttribute.FirDef + SkinAttr.FirDef) * (1.0f + PlayerBase.FirDef);
            PlayerTlt.IceDef = (WpnBase.IceDef + WpnAppend.IceDef + Sprite.IceDef + ArmorAttribute.IceDef + SkinAttr.IceDef) * (1.0f + PlayerBase.IceDef);
            PlayerTlt.PoiDef = (WpnBase.PoiDef + WpnAppend.PoiDef + Sprite.PoiDef + ArmorAttribute.PoiDef + SkinAttr.PoiDef) * (1.0f + PlayerBase.PoiDef);
            PlayerTlt.EleDef = (WpnBase.EleDef + WpnAppend.EleDef + Sprite.EleDef + ArmorAttribute.EleDef + SkinAttr.EleDef) * (1.0f + PlayerBase.EleDef);
            PlayerTlt.LigDef = (WpnBase.LigDef + WpnAppend.LigDef + Sprite.LigDef + ArmorAttribute.LigDef + SkinAttr.LigDef) * (1.0f + PlayerBase.LigDef);
            PlayerTlt.DarDef = (WpnBase.DarDef + WpnAppend.DarDef + Sprite.DarDef + ArmorAttribute.DarDef + SkinAttr.DarDef) * (1.0f + PlayerBase.DarDef);
            PlayerTlt.Weight = PlayerBase.Weight;
            //属性值的限制
            PlayerTlt.Cthr = MathTool.toClamp(ObscuredTool.toFloat(PlayerTlt.Cthr), 0, 1f);//暴击率 0~100%
            PlayerTlt.Cthd = MathTool.toClamp(ObscuredTool.toFloat(PlayerTlt.Cthd), 0f, 2.4f);
            PlayerTlt.MoSpd = MathTool.toClamp(ObscuredTool.toFloat(PlayerTlt.MoSpd), 0f, 4.8f);
            PlayerTlt.AddMoSpd = PlayerTlt.MoSpd / PlayerBase.MoSpd;
            PlayerTlt.AtkSpd = MathTool.toClamp(ObscuredTool.toFloat(PlayerTlt.AtkSpd), 0f, 1.4f);
            PlayerTlt.Dod = MathTool.toClamp(ObscuredTool.toFloat(PlayerTlt.Dod), 0f, 1.4f);
        }

        // Outside battle, the weapon manager's inherited bonuses go onto the player totals; in
        // battle, CountBattleAttr applies them to the battle totals instead. They are applied
        // after the caps above.
        if (!GameUtils.InBattle && m_playerManager.weaponMag != null)
        {
            m_playerManager.weaponMag.BattleInheritAttr(ref PlayerTlt);
        }

        debug.logs(isdebug, () => { debug.log("计算主角的城镇属性 非战斗最终属性", PlayerTlt.toString()); });
    }

    /// <summary>
    /// Level must be counted before battle because the battle totals read the level layer's current
    /// table.
    /// </summary>
    public void CountLevelBattleAttr()
    {
        CountLevelAttr(); //关卡属性加成
        CountBattleAttr(); //最终战斗属性
    }

    /// <summary>
    /// Drops all level bonuses and sets CurHp and CurMp to 1, which CountBattleAttr multiplies with
    /// MaxHp and MaxMp. Nothing is recounted here, so the totals only change once
    /// CountLevelBattleAttr runs.
    /// </summary>
    public void ResetLevelBattleAttr()
    {
        m_Attr.m_LevelAddAttr = new LevelAddAttr(); //关卡属性
        m_Attr.m_BattleAttr.CurHp = 1;//设置状态基本属性
        m_Attr.m_BattleAttr.CurMp = 1;
        m_Attr.m_CurAttr.CurHp = 1;
        m_Attr.m_CurAttr.CurMp = 1;
    }

    /// <summary>
    /// 重置试炼场属性
    /// </summary>
    public void ResetTowerAttr()
    {
        // Unlike ResetLevelBattleAttr, this recounts at once, so the battle totals lose the tower
        // bonuses immediately.
        m_Attr.m_TowerAddAttr = new TowerAddAttr();
        m_Attr.m_TowerAddAttr.CurHp = 1;//设置状态基本属性
        m_Attr.m_TowerAddAttr.CurMp = 1;
        CountLevelBattleAttr();
    }

    /// <summary>
    /// Level layer: each primary is the level's base scaled by one plus the weapon's extra value,
    /// so base Str 10 with extra Str 0.2 gives 12. Derived stats apply the weapon row's ratios to
    /// these primaries and add the level base, which is scaled by the extra table for Hp, Mp, Atk,
    /// Def, the regeneration stats and the elemental values. Hp and Mp are set equal to their
    /// maxima.
    /// </summary>
    private void CountLevelAttr(int upLevel = 2)
    {
        var LvTlt = m_Attr.m_LevelAddAttr.m_CurAttr;//计算当前总属性
        var LvBase = m_Attr.m_LevelAddAttr.m_BaseAttr;//计算关卡属性的基础属性
        var WpnAdd = m_WpnAttr.m_ExtraAttr; //武器本身的加成
        var Data = m_WpnAttr.m_Data; // 公式技能表
        if (upLevel > (int)BagLevel.Base)
        {
            //计算基础主属性
            LvTlt.Str = LvBase.Str * (1.0f + WpnAdd.Str);
            LvTlt.Agi = LvBase.Agi * (1.0f + WpnAdd.Agi);
            LvTlt.Sta = LvBase.Sta * (1.0f + WpnAdd.Sta);
            LvTlt.Elem = LvBase.Elem * (1.0f + WpnAdd.Elem);
        }
        if (upLevel > (int)BagLevel.Add)
        {
            LvTlt.MaxHp = LvTlt.Sta * Data.StaToHp + LvBase.Hp * (1.0f + WpnAdd.Hp);
            LvTlt.Hp = LvTlt.Sta * Data.StaToHp + LvBase.Hp * (1.0f + WpnAdd.Hp);
            LvTlt.MaxMp = LvTlt.Elem * Data.ElemToMP + LvBase.Mp * (1.0f + WpnAdd.Mp);
            LvTlt.Mp = LvTlt.Elem * Data.ElemToMP + LvBase.Mp * (1.0f + WpnAdd.Mp);
            LvTlt.Atk = LvTlt.Str * Data.StrToAtk + LvTlt.Agi * Data.AgiToAtk + LvTlt.Elem * Data.ElemToAtk + LvBase.Atk * (1.0f + WpnAdd.Atk);
            LvTlt.Def = LvTlt.Str * Data.StrToDef + LvTlt.Sta * Data.StaToDef + LvBase.Def * (1.0f + WpnAdd.Def);
            LvTlt.Acc = LvTlt.Str * Data.StrToAcc + LvTlt.Agi * Data.AgiToAcc + LvBase.Acc;
            LvTlt.Dod = LvTlt.Agi * Data.AgiToDod + LvBase.Dod;
            LvTlt.ElemAdd = LvTlt.Elem * Data.ElemToElemAdd + LvBase.ElemAdd;
            LvTlt.AtkSpd = LvTlt.Agi * Data.AgiToAtkSpd + LvBase.AtkSpd;
            LvTlt.Cthr = LvTlt.Agi * Data.AgiToCthr + LvBase.Cthr;
            LvTlt.Cthd = LvTlt.Str * Data.StrToCthd + LvTlt.Agi * Data.AgiToCthd + LvBase.Cthd;
            LvTlt.MoSpd = LvTlt.Agi * Data.AgiToMoSpd + LvBase.MoSpd;
            LvTlt.HpRes = LvTlt.Sta * Data.StaToHpRes + LvBase.HpRes * (1.0f + WpnAdd.HpRes);
            LvTlt.MpRes = LvTlt.Elem * Data.ElemToMpRes + LvBase.MpRes * (1.0f + WpnAdd.MpRes);
            LvTlt.CodAc = LvTlt.Elem * Data.ElemToCodAc + LvBase.CodAc;
            LvTlt.FirAtk = LvBase.FirAtk * (1.0f + WpnAdd.FirAtk);
            LvTlt.IceAtk = LvBase.IceAtk * (1.0f + WpnAdd.IceAtk);
            LvTlt.PoiAtk = LvBase.PoiAtk * (1.0f + WpnAdd.PoiAtk);
            LvTlt.EleAtk = LvBase.EleAtk * (1.0f + WpnAdd.EleAtk);
            LvTlt.LigAtk = LvBase.LigAtk * (1.0f + WpnAdd.LigAtk);
            LvTlt.DarAtk = LvBase.DarAtk * (1.0f + WpnAdd.DarAtk);
            LvTlt.FirDef = LvBase.FirDef * (1.0f + WpnAdd.FirDef);
            LvTlt.IceDef = LvBase.IceDef * (1.0f + WpnAdd.IceDef);
            LvTlt.PoiDef = LvBase.PoiDef * (1.0f + WpnAdd.PoiDef);
            LvTlt.EleDef = LvBase.EleDef * (1.0f + WpnAdd.EleDef);
            LvTlt.LigDef = LvBase.LigDef * (1.0f + WpnAdd.LigDef);
            LvTlt.DarDef = LvBase.DarDef * (1.0f + WpnAdd.DarDef);
        }
    }

    /// <summary>
    /// Battle layer: the primaries add the player and level totals, and the derived stats also add
    /// the tower table. Hp and Mp are the maxima times CurHp and CurMp, so MaxHp 500 with CurHp 0.4
    /// gives 200. The in-battle weapon bonuses and the caps run even when upLevel skips both
    /// blocks. The result is copied into m_LastAttr, which GetTypeAttr returns for the Backup code.
    /// </summary>
    private void CountBattleAttr(int upLevel = 2)
    {
        var BattleTlt = m_Attr.m_BattleAttr;//战斗属性总属性
        var PlayerBase = m_Attr.m_BaseAttr;//角色基础属性
        var LvAdd = m_Attr.m_LevelAddAttr.m_CurAttr;//关卡属性
        var TowerTlt = m_Attr.m_TowerAddAttr;//试炼场属性
        var PlayerTlt = m_Attr.m_CurAttr;//当前角色属性
        if (upLevel > (int)BagLevel.Base)
        {
            BattleTlt.Str = PlayerTlt.Str + LvAdd.Str;//战斗中主属性
            BattleTlt.Agi = PlayerTlt.Agi + LvAdd.Agi;
            BattleTlt.Sta = PlayerTlt.Sta + LvAdd.Sta;
            BattleTlt.Elem = PlayerTlt.Elem + LvAdd.Elem;
        }
        if (upLevel > (int)BagLevel.Add)
        {
            // MaxHp starts from the player's Hp, which CountPlayerAttr sets equal to the player's
            // MaxHp.
            BattleTlt.MaxHp = PlayerTlt.Hp + LvAdd.Hp + TowerTlt.Hp;
            BattleTlt.Hp = BattleTlt.MaxHp * BattleTlt.CurHp;
            BattleTlt.MaxMp = PlayerTlt.Mp + LvAdd.Mp + TowerTlt.Mp;
            BattleTlt.Mp = BattleTlt.MaxMp * BattleTlt.CurMp;
            BattleTlt.Atk = PlayerTlt.Atk + LvAdd.Atk + TowerTlt.Atk;
            BattleTlt.Def = PlayerTlt.Def + LvAdd.Def + TowerTlt.Def;
            BattleTlt.Acc = PlayerTlt.Acc + LvAdd.Acc + TowerTlt.Acc;
            BattleTlt.Dod = PlayerTlt.Dod + LvAdd.Dod + TowerTlt.Dod;
            BattleTlt.ElemAdd = PlayerTlt.ElemAdd + LvAdd.ElemAdd + TowerTlt.ElemAdd;
            BattleTlt.AtkSpd = PlayerTlt.AtkSpd + LvAdd.AtkSpd + TowerTlt.AtkSpd;
            BattleTlt.Cthr = PlayerTlt.Cthr + LvAdd.Cthr + TowerTlt.Cthr;
            BattleTlt.Cthd = PlayerTlt.Cthd + LvAdd.Cthd + TowerTlt.Cthd;
            BattleTlt.MoSpd = PlayerTlt.MoSpd + LvAdd.MoSpd + TowerTlt.MoSpd;
            BattleTlt.AddMoSpd = BattleTlt.MoSpd / PlayerBase.MoSpd;
            BattleTlt.HpRes = PlayerTlt.HpRes + LvAdd.HpRes + TowerTlt.HpRes;
            BattleTlt.MpRes = PlayerTlt.MpRes + LvAdd.MpRes + TowerTlt.MpRes;
            BattleTlt.CodAc = PlayerTlt.CodAc + LvAdd.CodAc + TowerTlt.CodAc;
            Perk.SkillInfo.CoolingSpeed = BattleTlt.CodAc;
            BattleTlt.FirAtk = PlayerTlt.FirAtk + LvAdd.FirAtk + TowerTlt.FirAtk;
            BattleTlt.IceAtk = PlayerTlt.IceAtk + LvAdd.IceAtk + TowerTlt.IceAtk;
            BattleTlt.PoiAtk = PlayerTlt.PoiAtk + LvAdd.PoiAtk + TowerTlt.PoiAtk;
            BattleTlt.EleAtk = PlayerTlt.EleAtk + LvAdd.EleAtk + TowerTlt.EleAtk;
            BattleTlt.LigAtk = PlayerTlt.LigAtk + LvAdd.LigAtk + TowerTlt.LigAtk;
            BattleTlt.DarAtk = PlayerTlt.DarAtk + LvAdd.DarAtk + TowerTlt.DarAtk;
            BattleTlt.FirDef = PlayerTlt.FirDef + LvAdd.FirDef + TowerTlt.FirDef;
            BattleTlt.IceDef = PlayerTlt.IceDef + LvAdd.IceDef + TowerTlt.IceDef;
            BattleTlt.PoiDef = PlayerTlt.PoiDef + LvAdd.PoiDef + TowerTlt.PoiDef;
            BattleTlt.EleDef = PlayerTlt.EleDef + LvAdd.EleDef + TowerTlt.EleDef;
            BattleTlt.LigDef = PlayerTlt.LigDef + LvAdd.LigDef + TowerTlt.LigDef;
            BattleTlt.DarDef = PlayerTlt.DarDef + LvAdd.DarDef + TowerTlt.DarDef;
            BattleTlt.Weight = PlayerTlt.Weight;
        }
        if (GameUtils.InBattle && m_playerManager.weaponMag != null)
        {
            m_playerManager.weaponMag.BattleInheritAttr(ref BattleTlt);
        }
        BattleTlt.Cthr = MathTool.toClamp(ObscuredTool.toFloat(BattleTlt.Cthr), 0, 1f);//暴击率 0~100%
        BattleTlt.Cthd = MathTool.toClamp(ObscuredTool.toFloat(BattleTlt.Cthd), 0f, 2.4f);
        BattleTlt.MoSpd = MathTool.toClamp(ObscuredTool.toFloat(BattleTlt.MoSpd), 0f, 4.8f);
        BattleTlt.AddMoSpd = BattleTlt.MoSpd / PlayerBase.MoSpd;
        BattleTlt.AtkSpd = MathTool.toClamp(ObscuredTool.toFloat(BattleTlt.AtkSpd), 0f, 1.4f);
        BattleTlt.Dod = MathTool.toClamp(ObscuredTool.toFloat(BattleTlt.Dod), 0f, 1.4f);
        BattleTlt.Copy(ref m_Attr.m_LastAttr);
        debug.logs(isdebug, () => { debug.log("计算关卡最终属性", BattleTlt.toString()); });
    }

    /// <summary>
    /// 对全局属性进行重新计算
    /// </summary>
    public void CountLevelAll()
    {
        // Fully recounts the weapon and the player. The level and battle layers are recounted only
        // in battle, so outside it they keep their last values until CountLevelBattleAttr runs.
        CountWpnAttr(ref m_WpnAttr);
        CountPlayerAttr();
        if (GameUtils.InBattle)
        {
            CountLevelBattleAttr();
        }
    }

    /// <summary>
    /// 计算武器数值
    /// </summary>
    public static void CountWeaponDatas(string weaponId, ref WeaponAttr WpnAttr)
    {
        // Public entry to the static weapon count; it leaves this instance's tables untouched.
        CountWeaponData(weaponId, ref WpnAttr);
    }

    /// <summary>
    /// 根据体型获得某数值 如 A14 获得武器最终攻击力
    /// </summary>
    public float GetTypeAttrValue(string type)
    {
        // Reads one slot by bag key, using the same decoding and table lookup as the edit methods,
        // so an unknown code reads the battle table.
        int type1, id;
        AnalysisBag(type, out type1, out id);
        Attr attr = GetTypeAttr(type1, ref id);
        return attr[id];
    }

    /// <summary>
    /// Adds flat bonuses only; the public AddAttr with an int id is the entry that also takes
    /// ratios.
    /// </summary>
    public void AddBagAttr(List<BagAttr> dowerList)
    {
        AddBagAttrs(dowerList);
    }

    public void SetBagAttr(List<BagAttr> dowerList)
    {
        SetBagAttrs(dowerList);
    }

    /// <summary>
    /// 技能点重置
    /// </summary>
    public void WeaponResetTalent()
    {
        // Rebuilds the current weapon's talent table from the weapon manager, then runs the
        // recount that CountLevelAll covers.
        InitWeaponDower(m_Attr.m_WeaponId);
        CountLevelAll();
    }

    public void WeaponSwaps(string wpnId)
    {
        // The id is stored before reloading, so the config row, the talents and later resets all
        // use the new weapon.
        m_Attr.m_WeaponId = wpnId;
        InitWeaponDower(m_Attr.m_WeaponId);
        CountLevelAll();
    }

    /// <summary>
    /// 加经验
    /// </summary>
    public void AddExp(float _exp)
    {
        // The level is found by walking the role rows upward while the total reaches each row's
        // Exp, so a row's Exp is the total needed to stand at that level. Example: at level 3,
        // with rows 3, 4 and 5 needing 100, 250 and 400, a total of 260 stops the walk at 5 and
        // gives level 4, while a total of 180 stops at 4 and leaves level 3. Gains made while
        // already at the cap are ignored.
        if (m_Attr.m_Exp >= m_Attr.m_MaxExp)
        {
            return;
        }
        m_Attr.m_Exp += _exp;
        int lv = m_Attr.m_Level;
        float exp = m_Attr.m_Exp;
        while (exp >= CSV.RoleAttrs.getline(lv).Exp)
        {
            // Reaching the cap sets lv one past m_MaxLv, so the decrement below yields m_MaxLv.
            if (exp >= m_Attr.m_MaxExp)
            {
                exp = m_Attr.m_MaxExp;
                lv = m_Attr.m_MaxLv + 1;
                break;
            }
            lv++;
        }
        lv -= 1;
        if (lv > m_Attr.m_Level)
        {
            //升级
            LevelUp(lv);
            // Statistics are recorded only when the level rises, and they carry the new level.
            m_playerManager.statisticsMgr.AddData(new StatisticsPlayer("Sta_Pla_Lv", lv));
        }
    }

    /// <summary>
    /// 升级
    /// </summary>
    private void LevelUp(int _level)
    {
        //加载当前Level
        m_Attr.m_Level = _level;
        // The role row and player totals are rebuilt for the new level before the hero's
        // attributes are refreshed and everything is recounted. Talent points come from the new
        // level's row and go to every weapon in WpnDic; a message and the battle UI's talent flag
        // then tell the player.
        InitPlayer(m_Attr.m_Level);
        //加载属性
        GameUtils.Hero.ReliveAttr();
        CountLevelAll();
        //提示玩家技能点提升
        int num = CSV.RoleAttrs.getline(_level).TalentPoint;//当前玩家提升的技能点
        //所有武器天赋点增加
        foreach (var v in GenericDataHolder.WpnDic)
        {
            Singleton<SaveManager>.Instance.ChangeTalentPoint(v.Key, num);
        }

        GameUtils.ShowUiTxt("角色升至" + GameUtils.uiToColor(StringTool.toString(_level), "#ff0000") + "级, 所有武器均获得" + GameUtils.uiToColor(ObscuredTool.toString(num), "#ff0000") + "点天赋");
        GameUtils.BattleUi.m_talentflag.visible = true;
    }

    /// <summary>
    /// Builds a key with the D code, so id is 1-based like a table column: id 5 addresses slot 4.
    /// </summary>
    public void AddAttr(int id, float v, bool isRatio)
    {
        AddAttr("D" + id, v, isRatio);
    }

    /// <summary>
    /// Replaces the level layer without recounting; CountLevelBattleAttr must run for the battle
    /// totals to reflect it.
    /// </summary>
    public void SetLevelAttr(LevelAddAttr info)
    {
        m_Attr.m_LevelAddAttr = info;
    }


    //背包解包对象
    public class BagAttr
    {
        /// <summary>
        /// Key is a bag key such as A14, whose first character is the table code and whose
        /// remainder is a 1-based slot; value is the amount to add or set. The public fields and
        /// the properties hold the same data.
        /// </summary>
        public string key;
        public float value;

        public BagAttr(string _key, float _value)
        {
            Key = _key;
            Value = _value;
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public float Value
        {
            get { return value; }
            set { this.value = value; }
        }
    }
}
