/*
 * Shows a pickup for a piece of equipment, reusing the item pickup's show, close and destroy flow
 * but taking its identity and display from the armor data instead of the item table row. Init
 * fills the shared fields and wraps the supplied destroy callback so the info panel is disposed
 * first. It then builds the panel, fills it and announces itself on the global DoItemInteract
 * event, which the player's interaction component listens to. The panel lists name, level, grade,
 * icons and the secondary attributes.
 */
using FairyGUI;
using System;
using UnityEngine;

/// <summary>
/// 装备交互物体类
/// </summary>
public class ArmorInteract : ItemInteract
{
    public ArmorData m_armorData;       //装备数据类
    
    /// <summary>
    /// 初始化函数
    /// </summary>
    internal void Init(CSV.Items.line data, ArmorData armorData, UIPanel uIPanel, Action destroyItem)
    {
        m_data = data;
        m_type = m_data.type.toEnum<ItemType>();
        m_armorData = armorData;
        // m_id is the armor's own id with no collection offset added, unlike the plain item path.
        m_id = armorData.Id;
        id = armorData.Id;
        uI = uIPanel.ui;
        m_destroyItem = () =>
        {
            if (m_ShowUi != null)
            {
                m_ShowUi.Dispose();
            }
            destroyItem();
        };
        Creation();
        SetData();
        vp_GlobalEvent<ItemInteract>.Send("DoItemInteract", this);
    }

    /// <summary>
    /// 设置装备信息
    /// </summary>
    protected override void SetData()
    {
        //名称
        m_ShowUi.GetChild("name").text = GameUtils.uiToQuaColor(m_armorData.Name, m_armorData.Quality);
        //等级
        m_ShowUi.GetChild("lv").text = $"LV.{m_armorData.Level}";
        //阶级
        m_ShowUi.GetChild("quality").text = GameUtils.armorQualityTxt(m_armorData.Quality,true);
        //icon
        m_ShowUi.GetChild("icon").asLoader.url = IconManager.GetUrlByFairyAtals("EquipUiIcon", m_armorData.Icon + "_UI"); 
        //背景框
        m_ShowUi.GetChild("bgIcon").asLoader.url = IconManager.GetEquipQualityBg(m_armorData.Quality);
        //大小框
        m_ShowUi.GetChild("quaIcon").asLoader.url = IconManager.GetQualityFrame(m_armorData.Quality);

        //副属性列表
        GList attrList = m_ShowUi.GetChild("attrList").asList;
        // Each row reads Attrs[index]. Fixed entries take their value from FixAttrs and use the
        // grade-1 marker, while the rest take it from RandAttrs and are tinted by the armor's
        // quality. Both lookups are keyed by the attribute type, so each listed type must exist in
        // the matching dictionary.
        attrList.itemRenderer = (int index,GObject obj) =>
        {
            GObject attrText = obj.asCom.GetChild("attr");
            GObject valueText = obj.asCom.GetChild("value");
            if (m_armorData.Attrs[index].isFix)
            {
                attrText.text = $"{IconManager.GetEquipQualityRichTextUrl(1)} {Attr.TypeGetName(m_armorData.Attrs[index].attr)}";
                valueText.text = $"+ {Attr.TypeGetValueName(m_armorData.Attrs[index].attr, m_armorData.FixAttrs[m_armorData.Attrs[index].attr])}";
            }
            else
            {
                attrText.text = $"{IconManager.GetEquipQualityRichTextUrl(m_armorData.Quality)} {GameUtils.uiToQuaColor(Attr.TypeGetName(m_armorData.Attrs[index].attr), m_armorData.Quality)}";
                valueText.text = GameUtils.uiToQuaColor($"+ {Attr.TypeGetValueName(m_armorData.Attrs[index].attr, m_armorData.RandAttrs[m_armorData.Attrs[index].attr])}", m_armorData.Quality);
            }
            GameUtils.SetAllUiObjSorting(attrText, "Foreground", 0);
            GameUtils.SetUiObjSorting(valueText, "Foreground", 0);
        };
        attrList.numItems = m_armorData.Attrs.Count;
    }

    /// <summary>
    /// 获取ui路径
    /// </summary>
    protected override void GetUiinfo(ref string bagName, ref string ComName, ref Vector2 xy)
    {
        bagName = "Item";
        ComName = "ArmorInfo";
        xy.Set(-90, -350);
    }
}
