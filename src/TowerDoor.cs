/*
 * Implements a door that checks the Tower_1_1 flag in the guide save: while it is not set, a
 * confirm box offers to open shop panel 8; once it is set, TowerUI opens.
 */
using CSV;
using System;
using UnityEngine;

public class TowerDoor : BasicDoor
{
    static Action acv;
    bool isLock {
        get {
            return GuideSpace.GuideSave.Loads().GetUnlock(GuideSpace.GuideSave.Unlock.Tower_1_1);
        }
    }
    protected override void TriggerEvent()
    {
        if (!isLock)
        {
            GameUtils.ShowConfirmBox("解锁魔塔", string.Format("{0}", "魔塔需要通关关卡2-2后开启"), ()=> {
                GameUtils.UiMgr.LoadSubPanel(UiType.ShopUI, 8);
            }, "立即开启");
        }
        else
        {
            GameUtils.UiMgr.LoadUI<TowerUI>();
        }
    }
}
