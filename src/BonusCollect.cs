/*
 * Runs a kill-count bonus room. A TimeEnemyWaveSpawn event opens a DefendUI listing the remaining
 * waves. Each WaveEnemyKill event adds one to a counter shown on that UI, and reaching
 * TotalEnemyNum reports success through the base class. The handlers are registered in Awake and
 * removed in OnDestroy. They share a UI reference that is only set in DoSpawn's load callback, so
 * DoSpawn must have run before the first kill arrives.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UniRx;
using UnityEngine;
using CSV;

/// <summary>
/// 收集型赏金关卡  
/// </summary>
public class BonusCollect : BonusMap
{
    [Serializable]
    public struct WaveIcon
    {
        public int Wave;
        public string icon;
    };

    [Header("每波图标")] public string[] Icons;

    private int m_killNum = 0;


    DefendUI m_ui;

    protected override void Awake()
    {
        base.Awake();
        vp_GlobalEvent<int>.Register("TimeEnemyWaveSpawn", DoSpawn);
        vp_GlobalEvent.Register("WaveEnemyKill", RefreshData);
        vp_GlobalEvent.Register("BonusFail", Fail);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        vp_GlobalEvent<int>.Unregister("TimeEnemyWaveSpawn", DoSpawn);
        vp_GlobalEvent.Unregister("WaveEnemyKill", RefreshData);
        vp_GlobalEvent.Unregister("BonusFail", Fail);
    }

    public override void SetUI<T>(T _ui)
    {
        m_ui = (DefendUI) Convert.ChangeType(_ui, typeof(DefendUI));
    }


    void DoSpawn(int _wave)
    {
        MapConfig.MapInfo mapInfo;
        if (MonoSingleton<GameManager>.Instance.GetMapDic().TryGetValue(GameUtils.Scene.MapName, out mapInfo))
        {
            if (mapInfo.enemyWaves != null && mapInfo.enemyWaves.Count >= _wave)
            {
                List<UniRx.Tuple<int, float, string>> waveInfo = new List<UniRx.Tuple<int, float, string>>();
                // _wave is 1-based: for _wave 2 on a map with 4 waves, i runs from 1 to 3 and the
                // list holds waves 2, 3 and 4, each with its countdown and Icons[i], or an empty
                // string when Icons is shorter.
                for (int i = _wave - 1; i < mapInfo.enemyWaves.Count; i++)
                {
                    int wv = i + 1;
                    waveInfo.Add(new UniRx.Tuple<int, float, string>(wv, mapInfo.enemyWaves[i].countDown,
                        (i < Icons.Length) ? Icons[i] : string.Empty));
                }

                GameUtils.UiMgr.LoadUI<DefendUI>((ui) =>
                {
                    // The UI calls this back with a wave number, and EnemyMgr spawns that wave.
                    ui.Show(waveInfo, TotalEnemyNum, TotalEnemyWave, (wave) => { EnemyMgr.Instance.DoSpawnEnemyWave(
                        wave);});
                    SetUI<DefendUI>(ui);
                });
            }
        }
    }

    public override void BonusMapInit()
    {
        // Resets the FSM's ClearedWave to 0 before base.BonusMapInit sends BonusInit, so the init
        // starts with no cleared waves.
        ClearWaveInfo();
        base.BonusMapInit();
        m_killNum = 0;
    }

    void RefreshData()
    {
        m_killNum = m_killNum + 1;

        m_ui.RefreshData(m_killNum);
        if (m_killNum >= TotalEnemyNum)
        {
            m_ui.ShowLoadEff2(); //这时候设置清空UI

            BonusMapSuccess();
        }
    }

    void Fail()
    {
        // The kill handler is dropped first, so later kills no longer count toward success.
        vp_GlobalEvent.Unregister("WaveEnemyKill", RefreshData);

        if (m_ui != null)
        {
            m_ui.Close(10);
        }
    }
}
