/*
 * Holds one weapon's table row, its chosen skin and its mastery progress. Skin choice and mastery
 * experience are loaded from and saved to SaveManager under the weapon's Type, so every weapon of
 * one type shares them. Both constructors read the row first, then call InitSkinData and
 * InitMasterData, which need Type already set. The MasterExp setter is the path for gaining
 * experience: it clamps, saves, detects level-ups against the cumulative WpnExp table, grants
 * talent points for each level passed and refreshes the display values.
 */
using System;
using UnityEngine;
using CSV;

public class WeaponData
{

    public string WpnId;//道具id
    public CSV.Weapon.line CsvData;//常量表
    public int Type;//类型
    public int Level;//等级

    public string SkinId;//皮肤id
    /// <summary>
    /// Replaced by a new instance on every AttrData read.
    /// </summary>
    private WeaponAttr attrData;

    //当前经验值
    private float masterExp = 0;

    public WeaponData(string _id)
    {
        this.WpnId = _id;
        this.CsvData = CSV.Weapon.getline(WpnId);
        this.Type = (int)CsvData.Type;
        this.Level = (int)CsvData.Level;
        InitSkinData();
        InitMasterData();
    }
    public WeaponData(CSV.Weapon.line _data)
    {
        this.WpnId = _data.ID;
        this.CsvData = _data;
        this.Type = (int)CsvData.Type;
        this.Level = (int)CsvData.Level;
        InitSkinData();
        InitMasterData();
    }
    /// <summary>
    /// Each read builds a fresh WeaponAttr and lets PlayerAttrFactory fill it from WpnId, so
    /// callers get a new object every time.
    /// </summary>
    public WeaponAttr AttrData
    {
        get
        {
            attrData = new WeaponAttr();
            PlayerAttrFactory.CountWeaponDatas(WpnId, ref attrData);
            return attrData;
        }
    }
    /// <summary>
    /// 熟练度经验
    /// </summary>
    public float MasterExp
    {
        get { return masterExp; }
        set
        {
            // Once the cap is reached, further writes are ignored, so nothing is saved again and
            // no level-up message repeats.
            if (masterExp >= MaxMasterExp)
                return;

            masterExp = value;
            if (masterExp > MaxMasterExp)
                masterExp = MaxMasterExp;

            //保存熟练度信息
            Singleton<SaveManager>.Instance.SaveEquipData<int, float>(SaveManager.EquipSaveKey.MasterExp, Type, masterExp);
            // NextLvExp is the cumulative experience of level MasterLv + 1, so one large gain can
            // pass several levels at once.
            if (masterExp >= NextLvExp)
            {
                // 熟练度升级
                int level = GetMasterLv();

                #region 升级天赋
                string id;
                int talent = 0;
                // Sums the TalentPoint of every level passed. Example: with MasterLv 1 and new
                // level 3, it reads rows "{Type}_3" and "{Type}_2" and grants both amounts in one
                // ChangeTalentPoint call.
                for (int i = level; i > MasterLv; i--)
                {

                    id = string.Format("{0}_{1}", Type, i);

                    talent += (int)CSV.WpnExp.getline(id).TalentPoint;
                }
                Singleton<SaveManager>.Instance.ChangeTalentPoint(Type, talent);
                #endregion

                GameUtils.ShowUiTxt(string.Format("{0}的熟练度升到{1}级, 获得{2}点天赋", GameUtils.GetWpnTypeName(Type), GameUtils.uiToColor(level.toString(), "#df280a"), GameUtils.uiToColor(talent.toString(), "#df280a")));

                // 天赋点获取成就
                Singleton<AchievementSys>.Instance.TalentAchieve(AchievementSys.TalentTyp.Master, MathTool.toEnum<WeaponType>(Type));

                //相应武器修后方有新天赋点首次提醒
                GameUtils.BattleUi.m_talentflag.visible = true;

                // MasterLv must be updated before the next two lines, which look up rows relative
                // to the new level.
                MasterLv = level;
                NextLvExp = MasterLv < MaxMasterLv ? GetMasterLvData(Type, MasterLv + 1).Exp : GetMasterLvData(Type, MaxMasterLv).Exp;
                // Table Exp values are cumulative, so the bar length is the next row's Exp minus
                // the current row's. At the top level it shows the span of the last step instead.
                ShowNextExp = MasterLv < MaxMasterLv ? NextLvExp - GetMasterLvData(Type, MasterLv).Exp : GetMasterLvData(Type, MaxMasterLv).Exp - GetMasterLvData(Type, MasterLv - 1).Exp;
            }

            // 熟练度面板上实际显示的数值
            ShowExp = MasterLv < MaxMasterLv ? masterExp - GetMasterLvData(Type, MasterLv).Exp : GetMasterLvData(Type, MaxMasterLv).Exp - GetMasterLvData(Type, MasterLv - 1).Exp;
        }
    }
    /// <summary>
    /// 熟练度的最大等级
    /// </summary>
    public int MaxMasterLv { get; private set; }
    /// <summary>
    /// 熟练度的最大经验
    /// </summary>
    public float MaxMasterExp { get; private set; }
    /// <summary>
    /// 当前等级
    /// </summary>
    public int MasterLv { get; private set; }
    /// <summary>
    /// 下一级的所需经验
    /// </summary>
    public float NextLvExp { get; private set; }
    /// <summary>
    /// 在熟练度面板上实际显示的数值
    /// </summary>
    public float ShowExp { get; private set; }
    public float ShowNextExp { get; private set; }

    /// <summary>
    /// 获取该武器当前类型允许的最大等级
    /// </summary>
    public int GetMaxLv()
    {
        // The count of entries held for this Type in GenericDataHolder.WpnDic.
        return GenericDataHolder.WpnDic[Type].Count;
    }
    /// <summary>
    /// 初始化皮肤数据
    /// </summary>
    private void InitSkinData()
    {
        string skinId = Singleton<SaveManager>.Instance.GetWpnSkin((int)CsvData.Type);
        // A null or empty saved skin falls back to the table default.
        SkinId = string.IsNullOrEmpty(skinId) ? CsvData.Skin : skinId;
    }
    /// <summary>
    /// 设置皮肤数据
    /// </summary>
    public void SetSkin(string _id)
    {
        // Saved per weapon type, so the choice applies to every weapon of this type.
        SkinId = _id;
        //保存皮肤数据
        Singleton<SaveManager>.Instance.SaveWpnSkin((int)CsvData.Type, _id);
    }
    /// <summary>
    /// 删除皮肤数据
    /// </summary>
    public void DeleteSkin()
    {
        // Reverts to the table default and removes the saved entry.
        SkinId = CsvData.Skin;
        Singleton<SaveManager>.Instance.DeleteWpnSkin((int)CsvData.Type);
    }
    //初始化熟练度数据
    private void InitMasterData()
    {
        MasterLv = 1;
        int lv = MasterLv;
        string id = string.Format("{0}_{1}", Type, lv);
        // Counts consecutive rows "{Type}_1", "{Type}_2" and so on until one is missing.
        // MaxMasterLv is the last level present, so a gap in the table ends the count there.
        while (CSV.WpnExp.Instance().Datadic.ContainsKey(id))
        {
            lv++;
            id = string.Format("{0}_{1}", Type, lv);
        }
        MaxMasterLv = lv - 1;
        MaxMasterExp = GetMasterLvData(Type, MaxMasterLv).Exp;
        // MasterLv is still 1 here, so GetMasterLv scans from the first row.
        masterExp = Singleton<SaveManager>.Instance.GetEquipData<int, float>(SaveManager.EquipSaveKey.MasterExp, Type);
        MasterLv = GetMasterLv();
        NextLvExp = MasterLv < MaxMasterLv ? GetMasterLvData(Type, MasterLv + 1).Exp : GetMasterLvData(Type, MaxMasterLv).Exp;
        ShowExp = MasterLv < MaxMasterLv ? masterExp - GetMasterLvData(Type, MasterLv).Exp : GetMasterLvData(Type, MaxMasterLv).Exp - GetMasterLvData(Type, MasterLv - 1).Exp;
        ShowNextExp = MasterLv < MaxMasterLv ? NextLvExp - GetMasterLvData(Type, MasterLv).Exp : GetMasterLvData(Type, MaxMasterLv).Exp - GetMasterLvData(Type, MasterLv - 1).Exp;
    }
    /// <summary>
    /// Walks rows upward from the current level and returns the last level whose cumulative Exp has
    /// been reached. Example with rows 1:0, 2:100, 3:300 and 150 experience: 150 is not below 0 or
    /// 100 but is below 300, giving 2. Running past the last row returns the max level, and at or
    /// above the max it returns MasterLv unchanged.
    /// </summary>
    private int GetMasterLv()
    {
        if (MasterLv >= MaxMasterLv)
            return MasterLv;

        int lv = MasterLv;
        string id = string.Format("{0}_{1}", Type, lv);
        while (CSV.WpnExp.Instance().Datadic.ContainsKey(id))
        {
            if (masterExp < CSV.WpnExp.getline(id).Exp)
                return lv - 1;
            lv++;
            id = string.Format("{0}_{1}", Type, lv);
        }
        return lv - 1;
    }
    public static string GetLevelName(int _type, int _level)
    {
        // _level is 1-based, so level 1 reads the first entry of the type's list.
        return GenericDataHolder.WpnDic[_type][_level - 1].Name;
    }
    public static CSV.WpnExp.line GetMasterLvData(int _type, int _level)
    {
        // Rows are keyed "{type}_{level}".
        return CSV.WpnExp.getline(string.Format("{0}_{1}", _type, _level));
    }
}
