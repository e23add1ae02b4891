/*
 * A bonus map that clears the FSM's cleared-wave count before the base init event, zeroes its hurt
 * total and keeps the DefendUI passed to SetUI; passing any other UI type makes the cast fail.
 */
using UnityEngine;
using FairyGUI;

public class BonusDefend : BonusMap
{
    int m_totalHurt = 0; //总受伤
    DefendUI m_ui;

    protected override void Awake()
    {
        base.Awake();
        vp_GlobalEvent.Register("WaveEnemyKill", RefreshData);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        vp_GlobalEvent.Unregister("WaveEnemyKill", RefreshData);
    }

    /// <summary>赏金房信息初始化</summary>
    public override void BonusMapInit()
    {
        ClearWaveInfo();
        //初始化的时候设置波次清掉 不然有些不会刷波次概率直接爆
        base.BonusMapInit();

        m_totalHurt = 0;
    }

    public override void SetUI<T>(T _ui)
    {
        m_ui = (DefendUI) System.Convert.ChangeType(_ui, typeof(DefendUI));
    }

    void RefreshData()
    {
    }
}
