/*
 * Shows one sprite as a dispatch choice in a list: SetData fills the level, icon and star stage
 * from a SpriteData built from the sprite number, and resets the item to unselected. Each click
 * toggles the selection and reports the sprite number to the owning AdventurePanel through its add
 * or minus callback. The panel can hide the choose icons on items that are not selected and show
 * them again.
 */
using FairyGUI;
using UnityEngine;
using DG.Tweening;


using UniRx;



public class SendSpriteItem : UISubPanel
{

    private GObject LevelText;
    private GObject chooseBtn;
    private GObject chosed;
    private GObject chooseGroup;
    private GLoader icon;
    private Controller star;

    /// <summary>
    /// One instance per item; SetData only changes its SpriteNum, and the other fields are read
    /// back from this object.
    /// </summary>
    private SpriteData spriteData = new SpriteData();
    private bool isSelected;

    private AdventurePanel adventurePanel;


    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        LevelText = GetChild("LevelText");
        chooseBtn = GetChild("chooseBtn");
        chosed = GetChild("chosed");
        chooseGroup = GetChild("chooseGroup");
        icon = GetChild("icon").asLoader;

        star = GetController("c1");
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        chooseBtn.onClick.Add(OnClick);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        chooseBtn.onClick.Clear();
    }

    /// <summary>
    /// The passed object is ignored, and the base class always receives null.
    /// </summary>
    public override void Init(object _obj)
    {

        base.Init(null);
    }

    /// <summary>
    /// Must be called before the first click, because OnClick reports through the panel stored
    /// here.
    /// </summary>
    public void SetData(AdventurePanel adventurePanel, int spriteNum)
    {
        this.adventurePanel = adventurePanel;
        spriteData.SpriteNum = spriteNum;
        
        // The row is looked up by SpriteID after SpriteNum is set, so the icon matches the sprite
        // number just given.
        CSV.SpriteInfo.line data = CSV.SpriteInfo.getline(spriteData.SpriteID.ToString());

        LevelText.text = string.Format("LV.{0}", spriteData.Level);
        icon.url = IconManager.GetUrlByFairyAtals(data.atlas, data.icon);
        icon.position = new Vector3(-9, -24, 0);
        // The Stage value selects the page of controller c1, which shows the star count.
        star.SetSelectedIndex(spriteData.Stage);
        chooseGroup.visible = true;
        isSelected = false;
        chosed.visible = false;
    }

    /// <summary>
    /// 隐藏两个派遣图标 给至多两个的情况
    /// </summary>
    public void HideChooseIcon()
    {
        // Items that are already selected keep their icon, so they can still be deselected.
        if(!isSelected)
            chooseGroup.visible = false;
    }

    /// <summary>
    /// 恢复两个派遣图标
    /// </summary>
    public void ShowChooseIcon()
    {
        chooseGroup.visible = true;
    }


    /// <summary>
    /// Toggles the item, and each change sends exactly one add or minus call to the panel carrying
    /// this sprite's number.
    /// </summary>
    private void OnClick()
    {
        if (isSelected)
        {         
            isSelected = false;
            chosed.visible = false;
            adventurePanel.OnSendSpriteItemClickMinus(spriteData.SpriteNum);
        }
        else
        {        
            isSelected = true;
            chosed.visible = true;
            adventurePanel.OnSendSpriteItemClickAdd(spriteData.SpriteNum);
        }
    }


}
