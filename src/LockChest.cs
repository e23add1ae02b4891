/*
 * Locked chest: a hit opens LockUI with this chest and its SpeedScale instead, and DoOpen runs the
 * ordinary Chest opening.
 */
using UnityEngine;
using FairyGUI;

/// <summary>
/// 有锁的箱子
/// </summary>
public class LockChest : Chest
{
    public float SpeedScale = 1f;

    protected override void OnOpen()
    {
        if (m_data.Looted)
        {
            return;
        }
        GameUtils.UiMgr.LoadUI<LockUI>(ui => { ui.SetLock(this,SpeedScale); });
    }

    public void DoOpen()
    {
        base.OnOpen();
    }

}
