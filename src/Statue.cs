/*
 * A buff statue for BonusMap scenes. It picks up the scene on RoomLoadFinish and shows buttons
 * only when the map status is None or Fail. A click closes it and loads StatueUI with the buff
 * table. Once that UI has loaded, the bonus map is initialised, and BonusMapSuccess runs when the
 * UI's callback fires.
 */
using CSV;
using FairyGUI;
using System;
using UnityEngine;

/// <summary>
/// 雕像
/// </summary>
public class Statue : Villager
{
    /// <summary>
    /// One statue choice, made of a fixed buff plus a pool of random buffs; it is serializable so
    /// it can be edited in the inspector.
    /// </summary>
    [Serializable] public class StatueItemInfo
    {
        public int FixBuff;
        [SerializeField]
        public int[] RandomBuffs;
    }

    public StatueItemInfo[] info;

    private BonusMap m_map;
    protected override void Awake()
    {
        base.Awake();

        vp_GlobalEvent.Register("RoomLoadFinish", SelfInit);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        vp_GlobalEvent.Unregister("RoomLoadFinish", SelfInit);
    }

    protected override void Start()
    {
        base.Start();

        m_TagCtrl.SetSelectedIndex(0);
    }

    protected virtual void SelfInit()
    {
        // m_map stays null until the room-load event, so Show does nothing before then.
        m_map = GameUtils.Scene as BonusMap;
    }

    public override void Show()
    {
        if (m_map != null) {
            if (m_map.Status == BonusStatus.None || m_map.Status == BonusStatus.Fail) {
                base.Show();
            }
        }
    }

    protected override bool Click(NpcItem npcItem)
    {
        Close();
        // The statue closes before the UI loads, and BonusMapInit runs only inside the load
        // callback, after InitData has passed the success callback.
        GameUtils.UiMgr.LoadUI<StatueUI>((ui) =>
         {
             ui.InitData(info, () =>
             {
                 m_map.BonusMapSuccess();
             });
             m_map.BonusMapInit();

         }, null);
        return false;
    }
}
