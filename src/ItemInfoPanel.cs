/*
 * Fills an item-information card from one row of the items table: icon, level-coloured name,
 * genre, level, background text, category and description. The children are looked up once in
 * OnGetComp, several of them nested inside the ItemInfo and background labels.
 */
using FairyGUI;
using UnityEngine;

public class ItemInfoPanel : UIBase
{
    private GLoader m_Icon;
    private GObject m_title;
    private GObject m_genre;
    private GObject m_level;
    private GLabel m_background;
    private GObject m_bgtitle;
    private GLabel m_desc;
    private GObject m_desctitle;
    private GLabel m_itemInfo;
    private GObject m_category;

    public override void OnGetComp()
    {
        SetParameters(true, false, false, false, false, false, false, 0f, UiBgType.Big, string.Empty);

        base.OnGetComp();

        m_itemInfo = mainComp.GetChild("ItemInfo").asLabel;
        m_Icon = m_itemInfo.GetChild("icon").asLoader;
        m_title = m_itemInfo.GetChild("title");
        m_genre = m_itemInfo.GetChild("genre");
        m_level = m_itemInfo.GetChild("level");
        m_background = m_itemInfo.GetChild("background").asLabel;
        m_bgtitle = m_background.GetChild("title");
        m_category = m_itemInfo.GetChild("category");
        m_desc = m_itemInfo.GetChild("desc").asLabel;
        m_desctitle = m_desc.GetChild("title");
    }

    public override UiLayerType GetUiLayer()
    {
        return UiLayerType.TopLayer;
    }

    public void Show(CSV.Items.line _info)
    {
        m_Icon.asLoader.url = IconManager.GetUrlByFairyAtals(_info.atlas, _info.icon);
        m_title.text = GameUtils.uiToQuaColor(_info.name, (int)_info.level);
        // genre and category are 1-based in the table and index 0-based config arrays, so a value
        // of 1 reads element 0, and a value of 0 would be out of range.
        m_genre.text = GlobalConfig.ItemGenere[(int)_info.genre - 1];
        // Level 0 leaves the level text empty; any other level is shown with the 阶段 suffix and
        // coloured by level.
        m_level.text = (int)_info.level == 0 ? string.Empty : GameUtils.uiToQuaColor(string.Format("{0}阶段", _info.level), (int)_info.level);
        m_bgtitle.text = _info.background;
        m_category.text = GlobalConfig.ItemCategory[(int)_info.category - 1];
        m_desctitle.text = _info.describe;
    }
}
