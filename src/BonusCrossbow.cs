/*
 * Counts kills in a bonus room against TotalEnemyNum, shows each count on a CrossbowUI, and ends
 * in success or failure through the base FSM events. Weapon trigger effects are switched off in
 * Awake and back on in OnDestroy. SetUI must run before the first kill or failure, since both
 * handlers use the stored UI.
 */
using CSV;
using UnityEngine;

/// <summary> 红箭关卡 </summary>
public class BonusCrossbow : BonusMap
{
    [Header("移动点位（从上到下排序）")] public GameObject[] Slots;

    int m_killNum = 0;

    CrossbowUI m_ui;

    protected override void Awake()
    {
        base.Awake();

        Singleton<WpnTriggerMgr>.Instance.CloseEffect = true;
        debug.log("炮车关卡进入", false);

        vp_GlobalEvent.Register("WaveEnemyKill", RefreshData);
        vp_GlobalEvent.Register("BonusFail", Fail);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        Singleton<WpnTriggerMgr>.Instance.CloseEffect = false;
        debug.log("炮车关卡退出", false);
        vp_GlobalEvent.Unregister("WaveEnemyKill", RefreshData);
        vp_GlobalEvent.Unregister("BonusFail", Fail);
    }


    public override void BonusMapInit()
    {
        ClearWaveInfo();
        //初始化的时候设置波次清掉 不然有些不会刷波次概率直接爆
        base.BonusMapInit();

        m_killNum = 0;
    }

    public override void SetUI<T>(T _ui)
    {
        m_ui = (CrossbowUI) System.Convert.ChangeType(_ui, typeof(CrossbowUI));
        // Seeds the UI with the current count, so a UI set after some kills starts from them.
        m_ui.InitData(m_killNum, TotalEnemyNum);
    }

    void RefreshData()
    {
        m_killNum = m_killNum + 1;


        debug.log("击杀总数：" + m_killNum);

        m_ui.RefreshData(m_killNum, TotalEnemyNum);
        if (m_killNum >= TotalEnemyNum)
        {
            BonusMapSuccess();
            m_ui.ShowSuccess();
        }
    }

    void Fail()
    {
        BonusMapFail();
        vp_GlobalEvent.Unregister("WaveEnemyKill", RefreshData);
        m_ui.ShowFail();
    }
}
