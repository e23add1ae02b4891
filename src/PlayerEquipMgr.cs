/*
 * Tracks the player's owned weapons, the current weapon, weapon skins and eight armor slots. Init
 * loads owned weapons from the save, or grants each weapon's level-one entry on a first run, and
 * creates the armor slots. Initialize must follow to spend the starting talents, load skin configs
 * and apply the current weapon's skin. Build, forge and change operations update the owned-weapon
 * dictionary, persist through SaveManager and send ResetWpnShow events. Skin methods swap Spine
 * attachments slot by slot, using the EquipSkin config for the weapon type. Armor changes rebuild
 * the summed attributes and ask the player strategy to recount.
 */
using System;
using System.Collections.Generic;
using CSV;
using UnityEngine;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;

public class PlayerEquipMgr : Singleton<PlayerEquipMgr>
{
    /// <summary>
    /// Keyed by weapon type. It holds only the types the save records, or every type from
    /// AllTalentData after first-run setup.
    /// </summary>
    private Dictionary<int, WeaponData> m_ownedWpns = new Dictionary<int, WeaponData>();
    private WeaponManager m_wpnMgr;
    private WeaponData m_curWpn;
    /// <summary>
    /// Skin configuration per weapon type, filled from CustomVars.EQUIP_SKINS by InitWpnSkins. The
    /// skin methods skip their slot changes for any type missing here.
    /// </summary>
    private Dictionary<int, EquipSkin> m_wpnSkins = new Dictionary<int, EquipSkin>();

    //当前武器皮肤id
    private Dictionary<int, SkinData> m_curSkins = new Dictionary<int, SkinData>();
    /// <summary>
    /// Armor slots keyed 1 through 8, created once in InitArmorData.
    /// </summary>
    private Dictionary<int, EquipSlot> m_bodyArmors = new Dictionary<int, EquipSlot>();
    /// <summary>
    /// Replaced with a fresh sum each time RefreshBodyArmorAttr runs.
    /// </summary>
    private BodyArmorAttr m_bodyArmorAttrs;

    public Dictionary<int, WeaponData> OwnedWpns
    {
        get { return this.m_ownedWpns; }
    }

    public WeaponData CurWpn
    {
        get { return this.m_curWpn; }
    }

    public static string GetSaveCurWpnId()
    {
        // Reads the saved weapon id for the type that the save marks as current.
        return Singleton<SaveManager>.Instance.GetWpn(Singleton<SaveManager>.Instance.GetCurWpn());
    }

    public static int GetSaveCurWpnType()
    {
        return Singleton<SaveManager>.Instance.GetCurWpn();
    }

    public Dictionary<int, EquipSlot> BodyArmors
    {
        get { return this.m_bodyArmors; }
    }

    public BodyArmorAttr BodyArmorAttrs
    {
        get { return this.m_bodyArmorAttrs; }
    }

    /// <summary>
    /// Set by InitWeaponData on a first run, so that Initialize knows to allocate the starting
    /// talents.
    /// </summary>
    private bool m_newPlayer = false;

    /// <summary>
    /// Must run before Initialize, because it fills m_ownedWpns and m_curWpn, which Initialize and
    /// SetBodyEquip read.
    /// </summary>
    public void Init()
    {
        this.m_wpnMgr = GameUtils.GetModule<WeaponManager>();
        this.m_bodyArmorAttrs = new BodyArmorAttr();
        this.m_newPlayer = false;

        this.InitWeaponData();
        this.InitArmorData();
    }

    private void InitWeaponData()
    {
        //可被玩家拥有并不是当前玩家拥有
        foreach (var keyValuePair in this.m_wpnMgr.AllTalentData)
        {
            // Only types with a saved id are loaded. A type without one stays absent, which is how
            // CanBuild recognises it as not yet built.
            string savedWpnId = Singleton<SaveManager>.Instance.GetWpn(keyValuePair.Key);
            if (!string.IsNullOrEmpty(savedWpnId))
            {
                this.m_ownedWpns.Add(keyValuePair.Key, new WeaponData(savedWpnId));
            }
        }

        // Grants every type its level-one row (index 0 of WpnDic) and talent points, and saves
        // both, so later code can index m_ownedWpns by any type.
        int curWpnType = Singleton<SaveManager>.Instance.GetCurWpn(); //-1 没有记录
        int newCurWpnType;
        //没有保存当前武器 为第一次游戏  设置玩家初始武器
        if (curWpnType == -1)
        {
            //设置为新玩家 此时可被玩家拥有的武器载入
            this.m_newPlayer = true;
            List<int> wpnKeyList = new List<int>(this.m_wpnMgr.AllTalentData.Keys);
            for (int i = 0; i < wpnKeyList.Count; i++)
            {
                int wpnType = wpnKeyList[i];
                this.m_ownedWpns.Add(wpnType, new WeaponData(GenericDataHolder.WpnDic[wpnType][0]));
                Singleton<SaveManager>.Instance.SaveWpn(wpnType, GenericDataHolder.WpnDic[wpnType][0].ID);
                Singleton<SaveManager>.Instance.ChangeTalentPoint(wpnType,
                    GenericDataHolder.WpnDic[wpnType][0].TalentPoint);
            }

            //设置初始武器为 单手剑
            newCurWpnType = 1;
        }
        else
        {
            //这里要载入当前记录武器
            newCurWpnType = curWpnType;
        }

        // Passes false because skin configs are not loaded until Initialize calls InitWpnSkins;
        // Initialize applies the skin itself through SetBodyEquip.
        this.SetWpnData(newCurWpnType, false);

        // 武器切换要放到初始化之后，因为perkmanager初始化之后animator还没新建完
        Observable.NextFrame()
            .Subscribe(_ =>
            {
                GameUtils.GetModule<PerkManager>().SwitchWeapon(this.m_curWpn.Type);

                GameUtils.GetModule<PlayerManager>().m_Strategy.WeaponSwaps(this.m_curWpn.WpnId);
            });
    }


    private void InitArmorData()
    {
        // The slot keys 1 to 8 are fixed; EquipArmor relies on slot 8 existing next to slot 7.
        for (int i = 1; i <= 8; i++)
        {
            this.m_bodyArmors.Add(i, new EquipSlot(i));
        }
    }

    public void ClearAllArmorData()
    {
        foreach (var variable in this.m_bodyArmors)
        {
            // The slot record stores an armor key. Both the armor entry and the slot record are
            // deleted, then the in-memory slot is emptied; attributes are not recalculated here.
            string armValue =
                Singleton<SaveManager>.Instance.GetEquipData<int, string>(SaveManager.EquipSaveKey.Slot,
                    variable.Key);
            Singleton<SaveManager>.Instance.DeleteEquipData<string>(SaveManager.EquipSaveKey.Armor, armValue);
            Singleton<SaveManager>.Instance.DeleteEquipData<int>(SaveManager.EquipSaveKey.Slot, variable.Key);
            variable.Value.Data = null;
        }
    }


    public void Initialize()
    {
        // These TalentMap calls run only when InitWeaponData detected a first run.
        if (m_newPlayer)
        {
            //武器天赋自动加点
            this.m_wpnMgr.TalentMap(1001);
            this.m_wpnMgr.TalentMap(1002);
            this.m_wpnMgr.TalentMap(1003);
        }

        this.InitWpnSkins();
        this.SetBodyEquip(this.m_curWpn);
    }

    public void SetWpnData(int _type, bool _setSkin = true)
    {
        // Indexes the dictionary directly, so an unowned _type throws KeyNotFoundException. Every
        // call persists the type as current.
        this.m_curWpn = this.m_ownedWpns[_type];
        this.m_wpnMgr.CurWpnType = _type;
        Singleton<SaveManager>.Instance.SaveCurWpn(_type);

        if (_setSkin)
        {
            this.SetBodyEquip(this.m_curWpn);
        }
    }

    public void BuildWpn(int _type)
    {
        Weapon.line csvData = GenericDataHolder.WpnDic[_type][0]; //1级武器数据
        // Dictionary.Add throws if the type is already owned. CanBuild only reports unowned types.
        this.m_ownedWpns.Add(_type, new WeaponData(csvData));
        Singleton<SaveManager>.Instance.SaveWpn(_type, csvData.ID);
        Singleton<SaveManager>.Instance.ChangeTalentPoint(_type, csvData.TalentPoint);

        vp_GlobalEvent<int>.Send("ResetWpnShow", _type);

        GameUtils.ShowTips(string.Format("已打造{0}", GameUtils.uiToColor(csvData.Name, "#ff0000")));

        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("WeaponUpdate", _type, 1);
    }

    public void ForgeWpn(int _type)
    {
        // Level doubles as the index of the next level's row, so level 1 reads WpnDic[_type][1].
        // When Level reaches the row count there is no next row, and the method returns early.
        int curLevel = this.m_ownedWpns[_type].Level; //1 2 
        if (curLevel >= GenericDataHolder.WpnDic[_type].Count)
        {
            debug.log("当前武器已是最高等级!");
            return;
        }

        // Replaces the entry with a new WeaponData. m_curWpn keeps pointing at the old object
        // until SetWpnData reads the dictionary again below.
        GameUtils.AddOrSet(this.m_ownedWpns, _type, new WeaponData(GenericDataHolder.WpnDic[_type][curLevel]));

        // m_curWpn may still be the old object here, but its Type is the same, so the comparison
        // still holds.
        if (_type == this.m_curWpn.Type)
        {
            this.SetWpnData(this.m_curWpn.Type);
            GameUtils.GetModule<PlayerManager>().m_Strategy.WeaponSwaps(this.m_curWpn.WpnId);
        }

        Singleton<SaveManager>.Instance.SaveWpn(_type, GenericDataHolder.WpnDic[_type][curLevel].ID);
        Singleton<SaveManager>.Instance.ChangeTalentPoint(_type, this.m_ownedWpns[_type].CsvData.TalentPoint);

        // The closure captures curLevel. In the tip, row curLevel-1 is the old level and row
        // curLevel the new one; going from level 1 to 2 names rows 0 and 1.
        Observable.NextFrame()
            .Subscribe(_ =>
            {
                Singleton<StatisticsMgr>.Instance.AddData(
                    new StatisticsWeapon("Sta_Wpn_Lv", _type, curLevel));

                vp_GlobalEvent<int>.Send("ResetWpnShow", _type);

                GameUtils.ShowTips(string.Format("{0}已升级至{1}, 获得{2}点天赋",
                    GameUtils.uiToColor(GenericDataHolder.WpnDic[_type][curLevel - 1].Name, "#ff0000"),
                    GameUtils.uiToColor(GenericDataHolder.WpnDic[_type][curLevel].Name, "#ff0000"),
                    GameUtils.uiToColor(ObscuredTool.toString(this.m_ownedWpns[_type].CsvData.TalentPoint),
                        "#ff0000")));
                MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("WeaponUpdate", _type,
                    curLevel);
            });
    }

    public void InitWpnSkins()
    {
        for (int i = 0; i < CustomVars.Instance.EQUIP_SKINS.Length; i++)
        {
            EquipSkin wpnSkin = CustomVars.Instance.EQUIP_SKINS[i];

            //装备入字典
            EquipSkin equipSkin;
            // Only the first config for each type is kept; later entries with the same Type fail
            // the TryGetValue check and are skipped.
            if (!this.m_wpnSkins.TryGetValue((int) wpnSkin.Type, out equipSkin))
            {
                GameUtils.AddOrSet(this.m_wpnSkins, (int) wpnSkin.Type, wpnSkin);
            }
        }
    }

    private void SetBodyEquip(WeaponData _data)
    {
        // A non-empty CSV Skin field loads that skin through ChangeWpnSkin, and an empty field
        // leaves the default. When a player skin was recorded and its id equals WpnId, the weapon
        // id is parsed and restored through RestoreSkin instead.
        SkinData skinData;
        //当前没保存过任何武器的皮肤信息 代表是刚初始化进来
        if (!this.m_curSkins.TryGetValue(_data.Type, out skinData))
        {
            //csv配置表中皮肤不为空 加载该皮肤
            if (GameUtils.CsvFieldNotEmpty(_data.CsvData.Skin))
            {
                skinData = new SkinData(_data.WpnId, false);
                this.ChangeWpnSkin(_data, false);
            }
            //csv是默认皮肤配置是 default
            else
            {
                skinData = new SkinData(_data.WpnId);
            }

            GameUtils.AddOrSet(this.m_curSkins, _data.Type, skinData);
        }
        else // 当前保存有皮肤信息
        {
            // 当前武器没有设置过玩家皮肤
            if (skinData.IsDefault)
            {
                //csv有配置皮肤就加载
                if (GameUtils.CsvFieldNotEmpty(_data.CsvData.Skin))
                {
                    skinData = new SkinData(_data.WpnId, false);
                    this.ChangeWpnSkin(_data, false);
                }
                else
                {
                    skinData = new SkinData(_data.WpnId);
                }
            }
            else // 玩家为该武器设置了皮肤
            {
                //csv有配置皮肤
                if (GameUtils.CsvFieldNotEmpty(_data.CsvData.Skin))
                {
                    // 要设置的皮肤是否是已拥有皮肤 是则 换回默认
                    if (skinData.SkinID == _data.WpnId)
                    {
                        skinData = new SkinData(_data.WpnId, false);
                        this.RestoreSkin(StringTool.toInt(_data.WpnId));
                        Singleton<SkinManeger>.Instance.ResetData(); //换回默认外观 更新皮肤衣服数据
                    }
                    else //--不是则 换回成新武器默认皮肤
                    {
                        skinData = new SkinData(_data.WpnId, false);
                        this.ChangeWpnSkin(_data, false);
                    }
                }
                else
                {
                    skinData = new SkinData(_data.WpnId);
                    this.ChangeWpnSkin(_data, true);
                }
            }
        }

        // Skin effects are hidden first. After one second an effect is re-applied only when
        // subToInt(WpnId, 3, 2) returns 11. The type is read from CurWpn when the timer fires, not
        // when it is scheduled.
        Singleton<SkinManeger>.Instance.HideSkinEff();
        Timer.Instance.Add(1f, 0, (Action) (() =>
        {
            if (StringTool.subToInt(_data.WpnId, 3, 2) == 11)
            {
                Singleton<SkinManeger>.Instance.ChangeSkinEff(MathTool.toEnum<WeaponType>(CurWpn.Type), StringTool.toInt(_data.WpnId));
            }
        }));
    }


    /// <summary>
    /// 获取归零状态下皮肤ID
    /// </summary>
    /// <param name="_data"></param>
    /// <returns></returns>
    private SlotData[] GetWpnSkin(WeaponData _data)
    {
        // Builds one SlotData per slot list in the Skin row, naming each attachment "<id>_<n>".
        // For example, id "5" with slot list [1,2] gives "5_1" and "5_2". Returns null when Skin
        // has no row for the id.
        string id = _data.SkinId;
        if (!Skin.Instance().Datadic.ContainsKey(id))
        {
            return null;
        }

        List<List<int>> slotAttaches = Skin.getline(id).Slots.toList();
        SlotData[] skin = new SlotData[slotAttaches.Count];
        for (int i = 0; i < slotAttaches.Count; i++)
        {
            string[] attaches = new string[slotAttaches[i].Count];
            for (int j = 0; j < slotAttaches[i].Count; j++)
            {
                attaches[j] = string.Format("{0}_{1}", id, slotAttaches[i][j]);
            }

            skin[i] = new SlotData(attaches);
        }

        return skin;
    }

    /// <summary>
    /// 获取穿戴武器皮肤后的状态
    /// </summary>
    /// <param name="_ID"></param>
    /// <returns></returns>
    private SlotData[] GetSkin(int _ID)
    {
        // Same construction as GetWpnSkin, but keyed by the numeric id passed in rather than the
        // weapon's SkinId.
        string id = _ID.ToString();
        if (!Skin.Instance().Datadic.ContainsKey(id))
        {
            return null;
        }

        List<List<int>> slotAttaches = Skin.getline(id).Slots.toList();
        SlotData[] skin = new SlotData[slotAttaches.Count];
        for (int i = 0; i < slotAttaches.Count; i++)
        {
            string[] attaches = new string[slotAttaches[i].Count];
            for (int j = 0; j < slotAttaches[i].Count; j++)
            {
                attaches[j] = string.Format("{0}_{1}", id, slotAttaches[i][j]);
            }

            skin[i] = new SlotData(attaches);
        }

        return skin;
    }

    private void ChangeWpnSkin(WeaponData _data, bool _isDefault = false)
    {
        // The skin array is indexed with the same i as equipSkin.Slot, so the Skin row must list
        // at least as many slots as the config.
        SlotData[] skin = this.GetWpnSkin(_data);
        if (skin == null)
        {
            debug.log("武器 " + _data.WpnId + " 的皮肤ID: " + _data.CsvData.Skin + " 有误");
            return;
        }

        debug.log("武器 " + _data.WpnId + " 的皮肤ID: " + _data.CsvData.Skin);

        //从全局武器皮肤配置中找出对应的皮肤配置设置玩家现有骨骼附件
        EquipSkin equipSkin;
        if (this.m_wpnSkins.TryGetValue(_data.Type, out equipSkin))
        {
            for (int i = 0; i < equipSkin.Slot.Length; i++)
            {
                // With _isDefault, each slot gets the config's DefaultSkin, and the looked-up skin
                // is only used for the null check above.
                if (_isDefault)
                {
                    SpineTool.Instance.ChangeEquipSkin(equipSkin.Slot[i].DefaultSkin,
                        equipSkin.Slot[i].SlotName, equipSkin.Slot[i].Attachment);
                }
                else
                {
                    SpineTool.Instance.ChangeEquipSkin(skin[i].Attachment, equipSkin.Slot[i].SlotName,
                        equipSkin.Slot[i].Attachment);
                }
            }

            //更改皮肤 替换穿戴
            Singleton<SkinManeger>.Instance.ReCurskin();

            GameUtils.SendPlayerFsmEvent("Stand", "main");
        }
    }


    public void ChangeWpn(WeaponData _data)
    {
        // Captured before SetWpnData replaces m_curWpn, so the previous weapon's display can be
        // reset when the type changes.
        int lastType = this.m_curWpn.Type;
        this.SetWpnData(_data.Type);

        if (lastType != _data.Type)
        {
            vp_GlobalEvent<int>.Send("ResetWpnShow", lastType);
        }

        vp_GlobalEvent<int>.Send("ResetWpnShow", _data.Type); //重置武器显示 = 激活或者关闭其他武器插槽 + 刷新显示武器外观
        vp_GlobalEvent<int>.Send("ResetWpnEquip", _data.Type); //手持武器显示 = 激活碰撞 + 手持武器显示 + 设置武器动画层级
        GameUtils.SendPlayerFsmEvent("Stand", "main");

        //这些操作同时执行时会出现异常错误bug.log
        List<Action> cbs = new List<Action>();
        cbs.Add(GameUtils.GetModule<WeaponManager>().ResetTrigger);
        cbs.Add(() => { GameUtils.GetModule<PerkManager>().SwitchWeapon(_data.Type); });
        cbs.Add(() => { GameUtils.GetModule<PlayerManager>().m_Strategy.WeaponSwaps(this.m_curWpn.WpnId); });
        // The three callbacks are handed to Timer with a 0.01 second delay rather than run here.
        Timer.Instance.Add(0.01f, cbs);

        Observable.NextFrame()
            .Subscribe(_ =>
            {
                GameUtils.ShowTips(string.Format("已更换至{0}", GameUtils.uiToColor(this.m_curWpn.CsvData.Name, "#ff0000")));
            });

        Singleton<SkinManeger>.Instance.ResetData(); //设置图鉴刷新换装数据
        Singleton<SkinManeger>.Instance.ReCurskin();
    }

    public void SetWpnTypeSkin(int _type, string _skinId)
    {
        WeaponData data;
        // Choosing the skin already recorded for the type removes it. Otherwise the skin is set
        // and applied to the body only when this weapon is the current one. Unowned types are
        // ignored.
        if (this.m_ownedWpns.TryGetValue(_type, out data))
        {
            if (StringTool.StringSame(data.SkinId, _skinId))
            {
                data.DeleteSkin();
            }
            else
            {
                //ID装备皮肤
                data.SetSkin(_skinId);
                if (StringTool.StringSame(data.WpnId, CurWpn.WpnId))
                {
                    this.ChangeWpnSkin(data);
                }
            }
        }
    }

    /// <summary>
    /// Applies skin _ID and records it in SkinManeger with its effect, whereas TrySkin applies the
    /// same attachments as a preview: it hides effects and resets data instead of calling
    /// SetSkinData. _ID must exist in Skin, because skin[i] is read for each configured slot.
    /// </summary>
    public void ChangeSkin(int _type, int _ID)
    {
        EquipSkin equipSkin;
        SlotData[] skin = this.GetSkin(_ID);
        if (this.m_wpnSkins.TryGetValue(_type, out equipSkin))
        {
            for (int i = 0; i < equipSkin.Slot.Length; i++)
            {
                SpineTool.Instance.ChangeEquipSkin(skin[i].Attachment, equipSkin.Slot[i].SlotName,
                    equipSkin.Slot[i].Attachment);
            }

            GameUtils.SendPlayerFsmEvent("Stand", "main");

            Singleton<SkinManeger>.Instance.SetSkinData(_ID);
            Singleton<SkinManeger>.Instance.ChangeSkinEff(MathTool.toEnum<WeaponType>(_type), _ID);
        }
    }

    public void TrySkin(int _type, int _ID)
    {
        EquipSkin equipSkin;
        SlotData[] skin = this.GetSkin(_ID);
        if (this.m_wpnSkins.TryGetValue(_type, out equipSkin))
        {
            for (int i = 0; i < equipSkin.Slot.Length; i++)
            {
                SpineTool.Instance.ChangeEquipSkin(skin[i].Attachment, equipSkin.Slot[i].SlotName,
                    equipSkin.Slot[i].Attachment);
            }

            Singleton<SkinManeger>.Instance.HideSkinEff();
            Singleton<SkinManeger>.Instance.ResetData();
            GameUtils.SendPlayerFsmEvent("Stand", "main");
        }
    }

    /// <summary>
    /// Applies skin _ID to the current weapon type's slots. It re-enables the effect under the same
    /// subToInt check as SetBodyEquip, but without the one-second delay.
    /// </summary>
    public void RestoreSkin(int _ID)
    {
        EquipSkin equipSkin;
        SlotData[] skin = this.GetSkin(_ID); //皮肤Id
        if (this.m_wpnSkins.TryGetValue(CurWpn.Type, out equipSkin)) //装配
        {
            for (int i = 0; i < equipSkin.Slot.Length; i++)
            {
                //更改装备皮肤对应骨骼附件
                SpineTool.Instance.ChangeEquipSkin(skin[i].Attachment, equipSkin.Slot[i].SlotName,
                    equipSkin.Slot[i].Attachment);
            }

            Singleton<SkinManeger>.Instance.HideSkinEff();

            if (StringTool.subToInt(_ID.ToString(), 3, 2) == 11)
            {
                //设置皮肤特效
                Singleton<SkinManeger>.Instance.ChangeSkinEff(MathTool.toEnum<WeaponType>(CurWpn.Type), _ID);
            }

            GameUtils.SendPlayerFsmEvent("Stand", "main");
        }
    }

    /// <summary>
    /// True only for an owned type whose recorded skin matches _skinId.
    /// </summary>
    public bool IsWpnTypeSkin(int _type, string _skinId)
    {
        WeaponData data;
        if (this.m_ownedWpns.TryGetValue(_type, out data))
        {
            if (StringTool.StringSame(data.SkinId, _skinId))
            {
                return true;
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// 根据所装备武器切换动作
    /// </summary>
    public string GetWpnTypeAnim(Role _role, string _animName)
    {
        // Roles that are not Player keep the base animation name.
        if (!(_role is Player))
        {
            return _animName;
        }

        //动作包含@ 已经指定动作 则直接用 一般是特技动作    //包含symbol代表是    固定不变的 特殊动作    属性也不会改变
        if (_animName.Contains("@"))
        {
            return _animName;
        }

        // Example: "attack" with a Dagger becomes "attack@dagger", falling back to "attack" if the
        // hero's avatar lacks that animation. Types with an empty suffix look up the unchanged
        // name and return it either way.
        string newAnimName = string.Format("{0}{1}", _animName,
            this.GetWpnTypeAnimSuffix((WeaponType) m_wpnMgr.CurWpnType));
        if (GameUtils.Hero.avatar.AnimationExist(newAnimName))
        {
            return newAnimName;
        }

        return _animName;
    }

    /// <summary>
    /// spine 动作条件后续扩展
    /// </summary>
    private string GetWpnTypeAnimSuffix(WeaponType _type)
    {
        switch (_type)
        {
            case WeaponType.None:
                return string.Empty;
            case WeaponType.OneHandSword:
                return string.Empty;
            case WeaponType.TwoHandSword:
                return string.Empty;
            case WeaponType.Dagger:
                return "@dagger";
            case WeaponType.Hammer:
                return "@hammer";
            case WeaponType.Bow:
                return "@bow";
            default:
                return string.Empty;
        }
    }


    /// <summary>
    /// Returns true at the first unowned weapon type whose level-one materials are all in stock.
    /// Each material entry is read as [itemId, required count].
    /// </summary>
    public bool CanBuild()
    {
        ItemManager itemMgr = GameUtils.ItemMgr;
        foreach (var keyValuePair in this.m_wpnMgr.AllTalentData)
        {
            if (this.m_ownedWpns.ContainsKey(keyValuePair.Key))
            {
                continue;
            }

            bool materialEnough = true;
            Weapon.line data = GenericDataHolder.WpnDic[keyValuePair.Key][0];
            List<List<int>> materials = data.material.toList();
            for (int i = 0; i < materials.Count; i++)
            {
                //材料数量不足
                if (itemMgr.GetItemCount(materials[i][0]) < materials[i][1])
                {
                    materialEnough = false;
                    break;
                }
            }

            //材料都足够
            if (materialEnough)
            {
                debug.log("可以打造", keyValuePair.Key);
                return true;
            }
        }

        return false;
    }

    public bool CanForge()
    {
        ItemManager itemMgr = GameUtils.ItemMgr;

        foreach (var keyValuePair in this.m_ownedWpns)
        {
            //等级最高就不能锻造了
            if (keyValuePair.Value.Level >= keyValuePair.Value.GetMaxLv())
            {
                continue;
            }

            bool materialEnough = true;
            //当前等级的下一级武器数据 等级2使用 1级的
            Weapon.line data = GenericDataHolder.WpnDic[keyValuePair.Key][keyValuePair.Value.Level];
            List<List<int>> materials = data.material.toList();
            for (int i = 0; i < materials.Count; i++)
            {
                //材料数量不足
                if (itemMgr.GetItemCount(materials[i][0]) < materials[i][1])
                {
                    materialEnough = false;
                    break;
                }
            }

            //材料都足够
            if (materialEnough)
            {
                debug.log(string.Format("可以锻造{0}", keyValuePair.Key));
                return true;
            }
        }

        return false;
    }

    public void EquipArmor(ArmorData _data, int _slot)
    {
        // Equipping to slot 7 while it is occupied and slot 8 is empty goes to slot 8. Otherwise
        // the requested slot is used as given.
        if (_slot == 7
            && this.m_bodyArmors[_slot].Data != null
            && this.m_bodyArmors[_slot + 1].Data == null)
        {
            _slot += 1;
        }

        this.m_bodyArmors[_slot].Equip(_data);
        this.RefreshBodyArmorAttr();
        vp_GlobalEvent<int>.Send("EquipRefreshed", _slot);
    }

    public void UnEquipArmor(int _slot)
    {
        this.m_bodyArmors[_slot].Unequip();
        this.RefreshBodyArmorAttr();
        vp_GlobalEvent<int>.Send("EquipRefreshed", _slot);
    }

    public void RefreshBodyArmorAttr()
    {
        // Rebuilt from zero, so unequipped items drop out. Each occupied slot adds its 32
        // TotalAttrs values, indexed by AttrType, and then the strategy's CountAll recomputes.
        this.m_bodyArmorAttrs = new BodyArmorAttr();
        foreach (var item in this.m_bodyArmors)
        {
            if (item.Value.Data != null)
            {
                for (int j = 0; j < 32; j++)
                {
                    this.m_bodyArmorAttrs.SetAdd((AttrType) j, item.Value.Data.TotalAttrs[j]);
                }
            }
        }

        GameUtils.GetModule<PlayerManager>().m_Strategy.CountAll();
    }
}

/// <summary>
/// Pairs a skin id with a default flag. SetBodyEquip always passes the weapon's WpnId as the id and
/// varies only the flag.
/// </summary>
public class SkinData
{
    public string SkinID;
    public bool IsDefault;

    public SkinData(string _id, bool _isDefault = true)
    {
        this.SkinID = _id;
        this.IsDefault = _isDefault;
    }
}
