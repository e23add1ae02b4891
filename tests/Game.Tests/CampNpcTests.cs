// The camp's villagers (NpcInfo 101-104) reached as the player reaches them: walking into one, then clicking the
// buttons of its chat panel (world-space UI) by path; and text typed into a screen's input.
using FairyGUI;
using GuideSpace;
using Xunit;

public class CampNpcTests : GameTest
{
    static bool Shown(string path) { GObject o = UITree.Find(path); return o != null && o.visible; }

    /// <summary>The player walks up to a villager and clicks button n of its chat panel.</summary>
    static void Npc(string npc, int button)
    {
        Assert.True(GameHost.Touch(npc));
        Click($"Chat_{npc}/{button}");
    }

    // the blacksmith's buttons (not from afar) open the forge and, once chapter 1 is cleared, the gamble
    [Fact]
    public void BlacksmithOpensWeaponAndGambleScreens()
    {
        Camp();
        GuideSave.Loads().SetUnlock(1, 0);
        Assert.False(UITree.Click("Chat_Blacksmith/0"));
        Npc("Blacksmith", 0);
        Assert.True(Shown("WeaponUI"));
        Click("Chat_Blacksmith/1");
        Assert.True(Shown("EquipGambleUI"));
    }

    // the notice board's buttons: the task board, where a task is taken and tracked, and the mail, whose double
    // is offered as a rewarded ad (no reward given) and whose gift is claimed
    [Fact]
    public void NoticeBoardOpensTasksAndMail()
    {
        Camp();
        CampScreens3Tests.TasksDue();
        Npc("NoticeBoard", 0);
        Click("TaskUI/list/0/acquireBtn");
        Click("TaskUI/list/0/trackBtn");
        TaskItemData task = GameUtils.GetModule<TaskManager>().PoolTasks[0].Data;
        Assert.True(task.Acquired && task.Tracked);
        Click("TaskUI/closeBtn");

        Npc("NoticeBoard", 1);
        string num = UITree.Find("MailUI/num").text;
        Click("MailUI/doubleBtn");
        Assert.Equal("广告正在加载，请稍后点击", UITree.Find("TipsUI/title").text);
        Assert.Equal(num, UITree.Find("MailUI/num").text);
        Click("MailUI/acquireBtn");
        Assert.Null(Singleton<SaveManager>.Instance.GetMerchantData<MailItemData>(SaveManager.MerchantSaveKey.MailItem));
    }

    // without the price the merchant's goods can't be bought
    [Fact]
    public void MerchantRefusesGoodsWithoutTheMoney()
    {
        Camp();
        GameUtils.SetCurrency(AssetType.DIAMOND, -GameUtils.GetCurrency(AssetType.DIAMOND));
        Npc("Merchant", 0);
        Assert.False(UITree.Click("MerchantUI/list/0/content/buyBtn"));
        Assert.False(Singleton<SaveManager>.Instance.GetMerchantData<MerchantItemData>(SaveManager.MerchantSaveKey.GoodsItem, 0).Sold);
    }

    // the sprite mentor's buttons open the sprites and the talents
    [Fact]
    public void SpriteMentorOpensSpriteAndTalentScreens()
    {
        Camp();
        Npc("SpriteMentor", 0);
        Assert.True(Shown("SpriteUI"));
        Click("SpriteUI/closeBtn");
        Click("Chat_SpriteMentor/1");
        Assert.True(Shown("TalentUI"));
    }

    // a name typed in the settings is saved and shown on the HUD
    [Fact]
    public void TypedNameIsSavedAndShown()
    {
        Camp();
        Click("BattleUI/settingBtn");
        Assert.True(UITree.Type("SettingUI/name", "Rex"));
        Click("SettingUI/modbtn");
        Assert.Equal("Rex", Singleton<SaveManager>.Instance.GetName());
        Assert.Equal("Rex", UITree.Find("BattleUI/name").text);
    }
}
