/*
 * Displays a floating info panel for an item lying in the world and tracks whether it is shown.
 * Init copies the table row and derives a lookup id by adding ItemCollect.SoleKey to the row id.
 * It wraps the destroy callback so the panel is disposed before the caller's cleanup runs, then
 * Creation builds the hidden panel, SetData fills it and the object is broadcast on
 * DoItemInteract. Show and Close flip isShow and act only on a change, and Operate toggles the
 * panel's visibility. Subclasses override GetUiinfo, SetData and Creation to swap the panel and
 * its contents.
 */
using FairyGUI;
using System;
using UnityEngine;
/// <summary>
/// 物品交互物体类
/// </summary>
public class ItemInteract : InteractBase
{
    /// <summary>
    /// 物品的类型
    /// </summary>
    public ItemType m_type; 

    /// <summary>
    /// 拿来记录本地的寻找ID
    /// </summary>
    public int m_id;

    public Action m_destroyItem;

    /// <summary>
    /// 配置文件
    /// </summary>
    public CSV.Items.line m_data;

    /// <summary>
    /// 界面根组件
    /// </summary>
    protected GComponent uI;

    protected GComponent m_ShowUi;
    public bool isPlayerInteract = true;

    /// <summary>
    /// 初始化函数
    /// </summary>
    internal void Init(CSV.Items.line data, UIPanel uIPanel, Action destroyItem)
    {
        m_data = data;
        m_type = m_data.type.toEnum<ItemType>();
        int t = ItemCollect.SoleKey;

        m_id = data.id + t;
        id = data.id;
        uI = uIPanel.ui;
        m_destroyItem = () => { 
            if (m_ShowUi != null)
            {
                m_ShowUi.Dispose();
            }
            destroyItem(); };
        // Order matters: SetData writes into m_ShowUi, which Creation creates, and the player's
        // listener on the event may show the panel at once.
        Creation();
        SetData();
        vp_GlobalEvent<ItemInteract>.Send("DoItemInteract", this);
    }

    /// <summary>
    /// 显示
    /// </summary>
    public override void Show()
    {
        if (!isShow)
        {
            isShow = true;
            Operate(OperateType.Show);
        }
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public override void Close()
    {
        if (isShow)
        {
            isShow = false;
            Operate(OperateType.Close);
        }
    }

    protected virtual void Creation()
    {
        string bagName = string.Empty;
        string ComName = string.Empty;
        Vector2 xy =new Vector2();
        GetUiinfo(ref bagName, ref ComName, ref xy);

        m_ShowUi = GameUtils.CreateComponent(uI, bagName, ComName);
        for (int i = 0; i < m_ShowUi.numChildren; i++)
        {
            GameUtils.SetUiObjSorting(m_ShowUi.GetChildAt(i), "Foreground", 0);
        }
        m_ShowUi.xy = xy;
        // Panels start hidden, matching isShow being false, so only Show reveals them.
        m_ShowUi.visible = false;
    }

    protected virtual void SetData()
    {
        m_ShowUi.asLabel.title = GameUtils.uiToQuaColor(m_data.name, m_data.level);
        m_ShowUi.asLabel.icon  = IconManager.GetUrlByFairyAtals(m_data.atlas, m_data.icon); 
        m_ShowUi.GetChild("quaIcon").asLoader.url = IconManager.GetQualityFrame(m_data.level);
        // A negative category blanks both genre and category. Otherwise genre and category are
        // 1-based indexes into the config arrays, e.g. genre 1 reads ItemGenere[0].
        m_ShowUi.GetChild("genre").text = m_data.category < 0 ? string.Empty : GlobalConfig.ItemGenere[m_data.genre - 1];
        m_ShowUi.GetChild("level").text = m_data.level == 0 ? string.Empty : GameUtils.uiToQuaColor($"{m_data.level}阶段", m_data.level);
        m_ShowUi.GetChild("background").asLabel.title = m_data.background;
        m_ShowUi.GetChild("category").text = m_data.category < 0 ? string.Empty : GlobalConfig.ItemCategory[m_data.category - 1];
        m_ShowUi.GetChild("desc").asLabel.title = m_data.describe;
    }

    protected virtual void GetUiinfo(ref string bagName, ref string ComName, ref Vector2 xy)
    {
        bagName = "Item";
        ComName = "ItemInfo";
        xy.Set(-90, -390);
    }
    /// <summary>
    /// 操作显示隐藏的方法
    /// </summary>
    protected virtual void Operate(OperateType ot)
    {
        if (m_ShowUi == null)
        {
            return;
        }
        switch (ot)
        {
            case OperateType.Show:
                m_ShowUi.visible = true;
                break;
            case OperateType.Close:
                m_ShowUi.visible = false;
                break;
            default:
                break;
        }
    }
    public enum OperateType
    {
        Show,
        Close,
    }
}
