/*
 * Represents one list entry in the team panel, standing for a sprite number. SetData binds the
 * entry to its panel, sprite and list position, and fills in the level, icon and star display.
 * RefreshData redraws the same display. A click asks the panel whether a slot is free, then hides
 * the entry and hands its sprite to FightPanel.SetFight.
 */
using FairyGUI;
using UnityEngine;
using FairyGUI.Utils;
using CSV;
using DG.Tweening;

public class FightSpriteItem : UISubPanel
{
    GObject LevelText;
    GLoader icon;
    Controller Star;

    public SpriteData spriteData = new SpriteData();

    FightPanel m_ui;

    /// <summary>
    /// Position in the panel's list. The panel stores it per slot once this sprite is placed.
    /// </summary>
    public int index = -1;

    public override void ConstructFromXML(XML cxml)
    {
        base.ConstructFromXML(cxml);
        LevelText = GetChild("LevelText");
        icon = GetChild("icon").asLoader;
        Star = GetController("c1");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();

        onClick.Add(OnClickItem);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
    }

    public override void Init(object _obj = null)
    {
        base.Init();
    }

    /// <summary>
    /// Called from the list renderer. The entry hides itself if its sprite is already in a slot or
    /// on an adventure. It never sets itself visible, because the panel manages that.
    /// </summary>
    public void SetData(FightPanel ui, int spriteNum, int itemIndex)
    {
        m_ui = ui;
        index = itemIndex;
        spriteData.SpriteNum = spriteNum;

        CSV.SpriteInfo.line line = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
        LevelText.text = spriteData.Level.ToString();
        icon.url = IconManager.GetUrlByFairyAtals(line.atlas, line.icon);   ///设置图标
        icon.position = new Vector3(-1f, -22f, 0f);
        Star.SetSelectedIndex(spriteData.Stage);

        if (Singleton<SaveManager>.Instance.IsSpriteFight(spriteNum) || Singleton<SaveManager>.Instance.IsSpriteAdven(spriteNum))
        {
            this.visible = false;
        }
    }

    public void RefreshData()
    {

        CSV.SpriteInfo.line line = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());
        LevelText.text = spriteData.Level.ToString();
        icon.url = IconManager.GetUrlByFairyAtals(line.atlas, line.icon);
        icon.position = new Vector3(-1f, -22f, 0f);
        Star.SetSelectedIndex(spriteData.Stage);
        if (Singleton<SaveManager>.Instance.IsSpriteFight(spriteData.SpriteNum) || Singleton<SaveManager>.Instance.IsSpriteAdven(spriteData.SpriteNum))
        {
            this.visible = false;
        }
    }

    /// <summary>
    /// The global event is sent on every click, before the slot check. Hiding first keeps the entry
    /// out of the list once SetFight records the slot.
    /// </summary>
    public void OnClickItem()
    {
        vp_GlobalEvent.Send("FightSpriteItem");
        if (m_ui.IsCanSetFight())
        {
            visible = false;
            m_ui.SetFight(spriteData, index);
        }
    }

    public void Show()
    {
        this.visible = true;
    }

    public void Hide()
    {
        this.visible = false;
    }

}
