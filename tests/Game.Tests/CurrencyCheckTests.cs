// The currency ledger (CurrencyVerify), started by ItemManager and fed by every bag change of diamonds and
// energy; 600 s into a launch, a balance above the logged income - spending + 2000 stops the game.
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using CodeStage.AntiCheat.ObscuredTypes;
using FairyGUI;
using UnityEngine;
using Xunit;

public class CurrencyCheckTests : GameTest
{
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void DiamondsAddedOutsideTheGameAreCaught(bool tampered)
    {
        Boot();
        GameUtils.SetCurrency(AssetType.DIAMOND, 5000);          // income through the game
        EngineLoop.RunFor(1f);
        EngineLoop.Reset();                                      // the program ends
        if (tampered)
        {
            string bag = (int)SaveManager.SaveKey.ItemBagSave + "0";
            var items = SaveGame.Load<Dictionary<int, ObscuredInt>>(bag);
            items[(int)AssetType.DIAMOND] += 5000;
            SaveGame.Save(bag, items);
        }
        Relaunch();
        EngineLoop.RunFor(599f);
        Assert.False(Singleton<SaveManager>.Instance.GetAbnormalResults());
        EngineLoop.RunFor(2f);
        Assert.Equal(tampered, Singleton<SaveManager>.Instance.GetAbnormalResults());
        Assert.Equal(tampered ? 0f : 1f, Time.timeScale);
        Assert.Equal(tampered, UITree.Dump().Contains("游戏数据异常"));
    }
}
