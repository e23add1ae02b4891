/*
 * Delivers purchases that come back through AndroidPlatformGateway.RepairPay. RepairBegin starts
 * the request outside battle and listens for OnRepairAwardComplete. RepairAwardComplete then looks
 * up the charge point and grants the purchase by its BuyPoint kind: shop goods, commodity bags,
 * skins or skin upgrades. Along the way it updates guide unlocks, saved spend and UI.
 */
using System.Collections.Generic;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;

public class RepairAwardSys : Singleton<RepairAwardSys>
{
    /// <summary>
    /// Unregistering before registering keeps only one handler when this runs more than once. In
    /// battle the handler is only removed, so a completion arriving then is not handled.
    /// </summary>
    public void RepairBegin()
    {
        if (GameUtils.InBattle == false)
        {
            AndroidPlatformGateway.RepairPay();
            vp_GlobalEvent<int>.Unregister("OnRepairAwardComplete", RepairAwardComplete);
            vp_GlobalEvent<int>.Register("OnRepairAwardComplete", RepairAwardComplete);
        }
        else
        {
            vp_GlobalEvent<int>.Unregister("OnRepairAwardComplete", RepairAwardComplete);
        }
    }

    /// <summary>
    /// Overwritten on each completion.
    /// </summary>
    CSV.ChargePointInfo.line m_info;
    public void RepairAwardComplete(int id)
    {
        m_info = ChargePointInfo.getline(id);
        BuyPoint buyPoint = m_info.BuyPoint.toEnum<BuyPoint>();
        switch (buyPoint)   
        {
            case BuyPoint.ShopBuy:
                CSV.Shop.line shop = Shop.getline(m_info.Gameid);
                // For label 8 entries, if Tower_1_1 is not yet unlocked, the tower guide plays and
                // the shop closes, and then both unlocks are set. Entries other than 80104 also
                // grant every skin in SkinBox. Saved spend adds the single price.
                if (shop.label == 8)//抽卡
                {
                    if (shop.id == 80104)
                    {
                        if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
                        {
                            vp_GlobalEvent.Send("PlayTowerGuide");
                            GameUtils.UiMgr.CloseUI<ShopUI>(10);
                        }
                        GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                        GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                    }
                    else
                    {
                        if (!GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1))
                        {
                            vp_GlobalEvent.Send("PlayTowerGuide");
                            GameUtils.UiMgr.CloseUI<ShopUI>(10);
                        }
                        List<int> ns = Shop.getline(shop.id).SkinBox.toList();//礼包
                        foreach (int item in ns)
                        {
                            SkinSave.Loads().SetSkinHave(item, true);
                        }
                        GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                        GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                    }
                    GameUtils.ShowTips("购买成功");
                    Singleton<SaveManager>.Instance.SaveRmbCount((int)shop.price);
                }
                else
                {
                    // Other shop entries grant itemID times num and add price × num to saved
                    // spend. Example: price 6 with num 3 adds 18.
                    GameUtils.ShowRewardPanel(new List<ItemInfo>(){
        	            new ItemInfo(shop.itemID,shop.num)
        	        });
                    Singleton<SaveManager>.Instance.SaveRmbCount((int)(shop.price * shop.num));
                }
                break;
            case BuyPoint.CommodityBuy:
                CommodityBag bag = CommodityBag.CreateCommodity(m_info.Gameid, AssetType.RMB);
                GameUtils.ShowRewardPanel(bag);
                GameUtils.ShowTips("领取成功");
                // For this Gameid, the one-pay button is shown, any first-charge effect is
                // destroyed and GetPig runs.
                if (m_info.Gameid == 900200)
                {
                    GameUtils.BattleUi.onepayBtn.visible = true;
                    if (GameUtils.BattleUi.m_firstChargeWrapper.Holder != null)
                    {
                        GameUtils.BattleUi.DestroyFirstChargeEffect();
                    }
                    GetPig();
                }
                break;
            case BuyPoint.SkinBuy:
                CSV.Skin.line skin = Skin.getline(m_info.Gameid);
                SkinSave.Loads().SetSkinHave(skin.ID.toInt(), true);
                GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
                GuideSpace.GuideSave.Loads().SetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_4);
                GameUtils.ShowTips("购买成功");
                break;
            case BuyPoint.SkinUp:
                // Passes Gameid + 1, so Gameid 4 stores 5.
                SkinSave.Loads().SetSkinssLevel(m_info.Gameid + 1);
                break;
        }
    }

    public enum BuyPoint
    {
        ShopBuy,
        CommodityBuy,
        SkinBuy,
        SkinUp
    }

    /// <summary>
    /// Grants sprite 10 and records the sprite-stage achievement. If fight slot 0 holds a nonzero
    /// id, that sprite is cancelled first. Sprite 10 is then placed in slot 0, and SpriteManager is
    /// asked to create it.
    /// </summary>
    private void GetPig()
    {
        Singleton<SaveManager>.Instance.GetSprite(10, 1);
        SpriteData SpData = new SpriteData();
        SpData.SpriteNum = 10;
        SpData.Stage = 3;
        Singleton<AchievementSys>.Instance.SpriteAchieve(AchievementSys.SpriteTyp.SpriteStage);

        int id = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
        if (id != 0)
        {
            Singleton<SaveManager>.Instance.CancelFight(id, 0);
        }

        Singleton<SaveManager>.Instance.SetFightSprite(10, 0);
        GameUtils.GetModule<SpriteManager>().CreateSprite();
    }
}
