/*
 * Base class for bonus rooms. On Start it sums enemy counts from the map's configured waves, and
 * it forwards room steps (init, exit, success, failure, clearing waves) to the object's FSM as
 * events or variables. It also keeps chest state in the save: chest spawn and loot events write
 * status and chest data, and RoomLoadFinish reads that status back to rebuild the chest.
 * Subclasses override BonusMapInit and SetUI and rely on the TotalEnemyNum and TotalEnemyWave
 * filled here.
 */
using UnityEngine;
using CSV;
using UniRx;

/// <summary> 赏金地图基础 </summary>
public class BonusMap : MapScene
{
    [HideInInspector] public int TotalEnemyNum;
    [HideInInspector] public int TotalEnemyWave;

    [Space]
    [Header("另外的目标，如有则填写")]
    public GameObject AlternateTarget;
    public BonusStatus Status;

    protected override void Start()
    {
        base.Start();
        GetEnemyInfo();
    }

    protected override void RegisterAllMessages()
    {
        vp_GlobalEvent.Register("RoomLoadFinish", GetStatus);
        vp_GlobalEvent<Tuple<string, Vector3, ChestData>>.Register("OnChestSpawned", ChestSpawned);
        vp_GlobalEvent<ChestData, GameObject>.Register("OnChestOpened", ChestLooted);
    }

    protected override void UnregisterAllMessages()
    {
        vp_GlobalEvent.Unregister("RoomLoadFinish", GetStatus);
        vp_GlobalEvent<Tuple<string, Vector3, ChestData>>.Unregister("OnChestSpawned", ChestSpawned);
        vp_GlobalEvent<ChestData, GameObject>.Unregister("OnChestOpened", ChestLooted);
    }

    /// <summary> 获取敌人信息 </summary>
    protected virtual void GetEnemyInfo()
    {
        //获取敌人波次数量和总数量


        MapConfig.MapInfo mapInfo;
        if (MonoSingleton<GameManager>.Instance.GetMapDic().TryGetValue(MapName, out mapInfo))
        {
            if (mapInfo.enemyWaves != null && mapInfo.enemyWaves.Count >= 0)
            {
                // TotalEnemyWave is the number of waves and TotalEnemyNum adds up every wave's
                // enemy list; waves of 3, 5 and 2 enemies give 3 waves and 10 enemies.
                TotalEnemyWave = mapInfo.enemyWaves.Count;

                for (var i = 0; i < mapInfo.enemyWaves.Count; i++)
                {
                    TotalEnemyNum += mapInfo.enemyWaves[i].enemies.Count;
                }
            }
            else
            {
                debug.log("当前地图配置信息中没有敌人波次信息配置！");
            }
        }
        else
        {
            debug.log("当前地图配置信息中没有敌人波次信息配置！");
        }

        debug.log("该地图所有敌人波次数量为" + TotalEnemyNum);
        debug.log("该地图敌人总波次数量为" + TotalEnemyWave);
    }

    /// <summary>  获取宝箱状态、有则生成 </summary>
    protected virtual void GetStatus()
    {
        // Only ChestSpawned and ChestLooted rebuild a chest; any other status leaves the room
        // without one.
        Status = Singleton<SaveManager>.Instance.GetBonusRoomStatus<BonusStatus>(SaveManager.MapSaveKey.BonusRoom);
        if (Status == BonusStatus.ChestSpawned || Status == BonusStatus.ChestLooted)
        {
            Tuple<string, Vector3> chestInfo =
                Singleton<SaveManager>.Instance.GetMapData<Tuple<string, Vector3>>(SaveManager.MapSaveKey
                    .BonusChestInfo);
            ChestData chestData =
                Singleton<SaveManager>.Instance.GetMapData<ChestData>(SaveManager.MapSaveKey.BonusChestData);
            debug.log($"有宝箱信息: {chestInfo.Item1}, {chestInfo.Item2}, {chestData.Looted}");
            AssetBundleMgr.LoadAssetBundleAsync("sceneitem", chestInfo.Item1)
                .Subscribe((go) =>
                {
                    go.transform.SetParent(transform);
                    go.transform.transform.position = chestInfo.Item2;

                    var chest = go.GetComponent<Chest>();

                    // A prefab with no Chest on its root holds it on a child named baoxiang, and
                    // that prefab also gets the OpenChest FSM event.
                    if (chest == null)
                    {
                        chest = go.transform.Find("baoxiang").GetSafeComponent<Chest>();
                        GameUtils.SendObjFsmEvent(go, "OpenChest");
                    }

                    // Init runs half a second later with the saved ChestData, which the closure
                    // captures.
                    Timer.Instance.Add(0.5f, 0, () =>
                    {
                        chest.Init(chestData, null);
                    });
                });
        }
    }

    /// <summary> 赏金房信息初始化 </summary>
    public virtual void BonusMapInit()
    {
        GameUtils.SendObjFsmEvent(gameObject, "BonusInit");
    }

    /// <summary> 赏金房退出 </summary>
    public virtual void BonusMapExit()
    {
        GameUtils.SendObjFsmEvent(gameObject, "BonusExit");
    }

    /// <summary> 赏金房挑战成功 </summary>
    public virtual void BonusMapSuccess()
    {
        GameUtils.SendObjFsmEvent(gameObject, "BonusSuccess");
    }

    /// <summary> 赏金房挑战失败 </summary>
    public virtual void BonusMapFail()
    {
        GameUtils.SendObjFsmEvent(gameObject, "BonusFail");
    }

    /// <summary> 清空已经完成的波次 </summary>
    public virtual void ClearWaveInfo()
    {
        // ClearedWave is an FSM variable; subclasses reset it to 0 before BonusMapInit fires
        // BonusInit.
        GameUtils.SetObjFsmVariable<int>(gameObject, "ClearedWave", 0);
    }

    /// <summary> 记录该房间UI信息 </summary>
    /// <param name="_ui"></param>
    public virtual void SetUI<T>(T _ui) where T : UIBase
    {
    }

    public virtual void SetStatus(BonusStatus _status)
    {
        debug.log(_status);
        Status = _status;
    }

    protected virtual void ChestSpawned(Tuple<string, Vector3, ChestData> _chestInfo)
    {
        //作弊测试不刷新存档 否则重新进来 紧接着打开宝箱就正常刷新了
        if (MonoSingleton<GameManager>.Instance.isDebug && MonoSingleton<GameManager>.Instance.IsTest)
            return;

        debug.log($"ChestSpawned: {_chestInfo.Item1}, {_chestInfo.Item2}");
        Singleton<SaveManager>.Instance.SaveBonusRoomStatus(SaveManager.MapSaveKey.BonusRoom,
            BonusStatus.ChestSpawned);
        // The prefab name and position are saved for GetStatus to reload the chest, and the
        // ChestData is saved separately for Chest.Init.
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.BonusChestInfo,
            new Tuple<string, Vector3>(_chestInfo.Item1, _chestInfo.Item2));
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.BonusChestData, _chestInfo.Item3);
    }

    protected virtual void ChestLooted(ChestData _chestData, GameObject go)
    {
        //作弊测试不刷新存档 否则重新进来 紧接着打开宝箱就正常刷新了
        if (MonoSingleton<GameManager>.Instance.isDebug && MonoSingleton<GameManager>.Instance.IsTest)
            return;

        debug.log($"ChestLooted");
        Singleton<SaveManager>.Instance.SaveBonusRoomStatus(SaveManager.MapSaveKey.BonusRoom,
            BonusStatus.ChestLooted);
        // Overwrites the saved ChestData with the looted state, while the prefab info from
        // ChestSpawned stays, so GetStatus can still rebuild the chest.
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.BonusChestData, _chestData);
    }
}
