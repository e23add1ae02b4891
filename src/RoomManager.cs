/*
 * Manages a run through a grid of rooms. It loads the player and UI assets, then either resumes a
 * saved battle (tower or chapter), starts the scripted fixed level, or goes to the camp. Every
 * room change goes through SwitchMap, which stores the entry door, unloads the scene and loads the
 * "Loading" scene. DoSwitchMap, given the loaded MapScene, places the player, restores scene items
 * and spawns or detects enemies over several frames. The grid, entry room, bound, current
 * coordinates and per-room state are written to SaveManager as they change, so GetSavedMapData can
 * rebuild the run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using FairyGUI;
using CSV;
using Util;

public class RoomManager : IGameModule
{
    /// <summary>
    /// TotalMap and Bound read from and write to this generator. Replacing it in RefreshMapData
    /// replaces both, and they can't be used before OnModulePrepared creates it.
    /// </summary>
    private MapGeneratorNew m_generator;
    public NodeData[,] TotalMap
    {
        get { return m_generator.TotalMap; }
        private set { m_generator.TotalMap = value; }
    }
    public MapBound Bound
    {
        get { return m_generator.Bound; }
        private set { m_generator.Bound = value; }
    }
    public CSV.Chapter.line CurChapterData { get; private set; }
    public NodeData CurRoom { get; private set; }
    public MapDir CurRoomEnterDoor { get; private set; }
    public NodeData EntryRoom { get; private set; }
    public Player Player { get; private set; }
    public BattleObject PlayerObj { get; set; }
    public MapScene GameScene { get; set; }
    /// <summary>
    /// Set to CurRoom.Num - 1 each time the player goes through a door.
    /// </summary>
    public int RoomDistance { get; private set; }
    public static bool isdebug = false;
    /// <summary>
    /// Row of CSV.FixLevels being played and the index into its levels list. Both stay -1 until
    /// EnterFixLevel.
    /// </summary>
    int m_fixLevelId = -1;
    int m_fixRoomIndex = -1;

    /// <summary>
    /// Item states for the current room, indexed like the map config's items. They are saved under
    /// the room's coordinates when the room is left.
    /// </summary>
    private SceneItemData[] m_curItems;
    /// <summary>
    /// Door handed to SwitchMap, kept until DoSwitchMap runs after the scene has loaded.
    /// </summary>
    private MapDir m_curInDoor;
    private int m_amuseAssignedNum = 0;
    /// <summary>
    /// Holds the asset bundle subscriptions; it is cleared once a room has finished loading.
    /// </summary>
    private CompositeDisposable disposable = new CompositeDisposable();
    /// <summary>
    /// Set when a Boss room is cleared; reset when a chapter starts or the run is quit.
    /// </summary>
    public bool IsCommandos = false;

    public void OnModuleInit()
    { }
    public void OnModuleResetData()
    { }
    public void OnModulePrepared()
    {
        m_generator = new MapGeneratorNew();
    }
    public void OnModuleInitComplete()
    { }
    public void OnModuleUpdate()
    {
        Singleton<EnemyMgr>.Instance.isLook();
        Singleton<VillagerManager>.Instance.isLook();
    }
    public void OnModuleQuit()
    { }

    /// <summary>
    /// The bundle indices used below follow _names: 0 is "player" and 3 is "sprites".
    /// </summary>
    public void InitMap()
    {
        string[] _names = { "player", "audios", "releaseobjs", "sprites" };
        AssetBundleMgr.LoadAssetBundlesAsync(_names)
        .Subscribe(_bundles =>
        {
            Player = _bundles[0].LoadAsset("Player").GetComponent<Player>();
            Player.Init();
            Singleton<SaveManager>.Instance.SetDefaultName();
            GameUtils.UiMgr.LoadUI<BattleUI>(ui =>
            {
                ui.OnPlayerInited(Player);
            });

            Singleton<SkinManeger>.Instance.Init();

            // If the saved "phoneOnly" value differs from this device's id, input is blocked and
            // Times(0) is called straight away, and again when the box is confirmed.
            if (BayatGames.SaveGamePro.SaveGame.Load<string>("phoneOnly") != SystemInfo.deviceUniqueIdentifier)
            {
                GameUtils.ShowConfirmBox("友情提示", string.Format("{0}", "文件已损坏"), delegate
                {
                    GameUtils.BlockInputSwitch(true);
                    GameUtils.Times(0);
                }, "确定");
                GameUtils.BlockInputSwitch(true);
                GameUtils.Times(0);
            }

            // A fight sprite number of 0 means none. Otherwise the number is cast to SpriteName to
            // get the asset name. The whole step is wrapped so that a failure here doesn't stop
            // the start-up choice below.
            debug.tryCatch(() =>
            {
                if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
                {
                    var _name = ((SpriteName)Singleton<SaveManager>.Instance.GetFightSpriteNum(0)).ToString();
                    var assistant = _bundles[3].LoadAsset(_name).GetComponent<SpriteAssistant>();
                    assistant.Init(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
                    Player.SpriteTrans = assistant.transform;
                }
            });

            // The order of the checks sets priority: saved battle, debug skip of the guide, guide
            // level, then camp. If restoring the saved battle throws, a tip is shown and the camp
            // is loaded. The guide branch alone leaves m_login unset.
            if (Singleton<SaveManager>.Instance.IsInBattle())
            {
                try
                {
                    if (Singleton<SaveManager>.Instance.IsInTower())
                    {
                        Singleton<TowerSys>.Instance.InitMap();
                    }
                    else
                    {
                        GetSavedMapData();
                    }
                }
                catch (Exception)
                {
                    GameUtils.ShowTips("关卡异常!!! 请正常操作!!!");
                    EnterCamp();
                }
                GameUtils.BattleUi.m_login = true;
            }
            else if (MonoSingleton<GameManager>.Instance.isDebug &&
                MonoSingleton<GameManager>.Instance.SkipGuide)
            {
                EnterCamp();
                GameUtils.BattleUi.m_login = true;
            }
            else if (GameUtils.GetModule<GuideManager>().m_save.isGuidLevel)
            { EnterFixLevel(1); }
            else
            {
                EnterCamp();
                GameUtils.BattleUi.m_login = true;
            }
        }).AddTo(disposable);

    }
    /// <summary>
    /// Camp is a fresh node with map id "100" and no entry door. All modules are reset and the
    /// monster and release pools destroyed before the switch.
    /// </summary>
    public void EnterCamp()
    {
        CurRoom = new NodeData("100", NodeEnum.Camp);
        Loading.ExecuteGC = true;
        MonoSingleton<GameManager>.Instance.ResetAllModules();
        GameUtils.DestroyPool(PoolType.Monster.ToString());
        GameUtils.DestroyPool(PoolType.Release.ToString());
        GameUtils.BattleUi.SwitchBtns(true);

        SwitchMap(MapDir.Null);
    }

    public void EnterGuide()
    {
        CurRoom = new NodeData("900", NodeEnum.Fix);
        SwitchMap(MapDir.Left);
    }

    /// <summary>
    /// Rejects chapters missing from MapDic and difficulty indices past the end of its list. The
    /// (chapter, difficulty) pair saved here is what GetSavedMapData uses to find CurChapterData.
    /// The event name is 1-based: chapter 3, difficulty 0 sends "3_1".
    /// </summary>
    public void EnterChapter(int _chapter, int _difficulty)
    {
        List<CSV.Chapter.line> _chapterDiffs;
        if (!GenericDataHolder.MapDic.TryGetValue(_chapter, out _chapterDiffs))
        {
            debug.log("CSV配置表中没有该章节的信息！");
            return;
        }
        if (_difficulty >= _chapterDiffs.Count)
        {
            debug.log("章节难度索引错误！");
            return;
        }

        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.Diff, new UniRx.Tuple<int, int>(_chapter, _difficulty));
        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelUse", new object[] {"begin", string.Format("{0}_{1}",_chapter,_difficulty+1) });
        RefreshMapData(_chapterDiffs[_difficulty]);

        EnterRoom();
    }

    /// <summary>
    /// Must follow RefreshMapData, which sets EntryRoom and CurChapterData. The entry room and the
    /// current axis are saved before switching, so a resume lands in this room.
    /// </summary>
    private void EnterRoom()
    {
        IsCommandos = false;
        Singleton<SaveManager>.Instance.InBattle();
        GameUtils.CreatePool(PoolType.Monster.ToString(), true);
        GameUtils.CreatePool(PoolType.Release.ToString(), true);
        GameUtils.GetModule<PlayerManager>().InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();
        Singleton<LevelDrop>.Instance.InLevel((int)CurChapterData.id, true);
        CurRoom = EntryRoom;
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, CurRoom.X, CurRoom.Y, CurRoom);
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.CurAxis, new UniRx.Tuple<int, int>(CurRoom.X, CurRoom.Y));
        GameUtils.BattleUi.GetMiniMap().InitData(this);
        GameUtils.BattleUi.SwitchBtns(false);
        Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));
        Loading.ExecuteGC = true;

        SwitchMap(CurRoom.InDoor);
    }

    /// <summary>
    /// Starts at index 0. The levels and entryDoors lists of the row are read as parallel, so each
    /// room is entered through the door at the same index.
    /// </summary>
    public void EnterFixLevel(int _id)
    {
        m_fixLevelId = _id;
        m_fixRoomIndex = 0;
        GameUtils.BattleUi.SwitchBtns(false);
        CSV.FixLevels.line _levelData = CSV.FixLevels.getline(_id);
        string _mapId = _levelData.levels[0];
        CurRoom = new NodeData(_mapId, NodeEnum.Fix);
        GameUtils.CreatePool(PoolType.Monster.ToString(), true);
        GameUtils.CreatePool(PoolType.Release.ToString(), true);
        SwitchMap((MapDir)_levelData.entryDoors[0]);
    }
    /// <summary>
    /// When the last room is done, returns to camp. With 3 levels the index runs 0, 1, 2, and at 2
    /// the test 2 &gt;= 2 holds.
    /// </summary>
    public void NextFixLevel()
    {
        CSV.FixLevels.line _levelData = CSV.FixLevels.getline(m_fixLevelId);
        if (m_fixRoomIndex >= _levelData.levels.Count - 1)
        {
            debug.log("没有固定房间了");
            GameUtils.BattleUi.m_login = true;
            EnterCamp();
            return;
        }
        m_fixRoomIndex++;
        string _mapId = _levelData.levels[m_fixRoomIndex];
        CurRoom = new NodeData(_mapId, NodeEnum.Fix);
        SwitchMap((MapDir)_levelData.entryDoors[m_fixRoomIndex]);
    }

    /// <summary>
    /// Builds a new grid and takes its entry room. CurRoom is null until EnterRoom sets it. Saving
    /// is spread over three frames: every grid cell first, then the entry room, then the bound.
    /// </summary>
    private void RefreshMapData(CSV.Chapter.line _data)
    {
        m_generator = new MapGeneratorNew();
        CurChapterData = _data;
        CurRoom = null;
        EntryRoom = m_generator.RefreshData(CurChapterData);
        Observable.NextFrame().Subscribe(_ =>
            {
                for (int _x = 0; _x < Bound.MaxExpandX; _x++)
                {
                    for (int _y = 0; _y < Bound.MaxExpandY; _y++)
                    {
                        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, _x, _y, TotalMap[_x, _y]);
                    }
                }
                Observable.NextFrame().Subscribe(_1 =>
                {
                    Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.EntryRoom, EntryRoom);
                    Observable.NextFrame().Subscribe(_2 =>
                    {
                        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.Bound, Bound);
                    });
                });
            });
    }

    /// <summary>
    /// Bound has to be read before the array can be sized. The saved Diff pair indexes MapDic, and
    /// CurAxis picks the room to resume in. Unlike EnterRoom, this passes false to
    /// LevelDrop.InLevel and doesn't call SaveManager.InBattle again.
    /// </summary>
    private void GetSavedMapData()
    {
        EntryRoom = Singleton<SaveManager>.Instance.GetMapData<NodeData>(SaveManager.MapSaveKey.EntryRoom);
        Bound = Singleton<SaveManager>.Instance.GetMapData<MapBound>(SaveManager.MapSaveKey.Bound);
        TotalMap = new NodeData[Bound.MaxExpandX, Bound.MaxExpandY];

        for (int _x = 0; _x < Bound.MaxExpandX; _x++)
        {
            for (int _y = 0; _y < Bound.MaxExpandY; _y++)
            {
                TotalMap[_x, _y] = Singleton<SaveManager>.Instance.GetRoomData<NodeData>(SaveManager.MapSaveKey.RoomData, _x, _y);
            }
        }

        UniRx.Tuple<int, int> _diffIndex = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
        CurChapterData = GenericDataHolder.MapDic[_diffIndex.Item1][_diffIndex.Item2];
        UniRx.Tuple<int, int> _curAxis = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int, int>>(SaveManager.MapSaveKey.CurAxis);
        CurRoom = TotalMap[_curAxis.Item1, _curAxis.Item2];

        GameUtils.CreatePool(PoolType.Monster.ToString(), true);
        GameUtils.CreatePool(PoolType.Release.ToString(), true);
        GameUtils.GetModule<PlayerManager>().InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();
        GameUtils.BattleUi.GetMiniMap().InitData(this);
        GameUtils.BattleUi.SwitchBtns(false);
        Singleton<LevelDrop>.Instance.InLevel((int)CurChapterData.id, false);
        Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));

        SwitchMap(CurRoom.InDoor);
    }

    /// <summary>
    /// The door is kept for DoSwitchMap. A map id that is empty or a single space makes Quit return
    /// to camp, which calls SwitchMap again with the camp room. The "Loading" scene is loaded one
    /// frame later.
    /// </summary>
    private void SwitchMap(MapDir _inDoor)
    {
        m_curInDoor = _inDoor;
        if (GameUtils.BattleUi != null)
        {
            debug.tryCatch(() =>
            {
                GameUtils.BattleUi.InLoading();
            });
        }
        GameUtils.UiMgr.LoadUI<LoadingScreen>();
        UnloadCurrentScene();
        PlayerSwitchMap();
        debug.log("1切换下一个场景 ID ", CurRoom.MapId, "name", CSV.Maps.getline(CurRoom.MapId).prefab);
        if (CurRoom.MapId == string.Empty || CurRoom.MapId == " ")
        {
            debug.log(debug.Level.ERROR, "1切换下一个场景错误,回城", CurRoom.MapId);
            Quit();
            return;
        }
        Observable.NextFrame().Subscribe(__ =>
        {
            LoadScene();
        });
    }

    private void LoadScene()
    {
        GlobalConfig.NextScene = CSV.Maps.getline(CurRoom.MapId).prefab;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Loading");
    }

    /// <summary>
    /// Rooms without enemies are marked successful on arrival during a battle, before their data is
    /// loaded.
    /// </summary>
    public void DoSwitchMap(MapScene _scene)
    {
        GameUtils.BattleUi.SwitchMiniMapShow(false);
        GameUtils.DestroyPool(PoolType.Monster.ToString());
        GameUtils.DestroyPool(PoolType.Release.ToString());
        if (NoEnemyRoom())
        {
            if (GameUtils.InBattle)
            {
                SetCurRoomSuccess();
            }
        }
        LoadData(_scene, m_curInDoor);
    }

    /// <summary>
    /// All pools are cleared and made again, so each room starts empty. A map row with no prefab
    /// quits to camp. The callback runs after the enemy step. It closes the loading screen, shows
    /// the minimap only when nothing is left to spawn, then clears the bundle subscriptions.
    /// </summary>
    private void LoadData(MapScene _scene, MapDir _inDoor)
    {
        GameUtils.ClearAllPools();
        GameUtils.CreatePool(PoolType.Monster.ToString(), true);
        GameUtils.CreatePool(PoolType.Release.ToString(), true);
        string _assetName = CSV.Maps.getline(CurRoom.MapId).prefab;
        if (string.IsNullOrEmpty(_assetName))
        {
            debug.log("地图不存在啊！亲！");
            Quit();
            return;
        }
        // 读取AssetBundle和地图数据
        string[] _names = { "sceneitem" };
        AssetBundleMgr.LoadAssetBundlesAsync(_names)
        .Subscribe(_bundles =>
        {
            NewMapDataHandle(_bundles, _scene, _inDoor, _assetName, () =>
            {
                vp_GlobalEvent.Send("RoomLoadFinish");
                GameUtils.SendObjFsmEvent(GameScene.gameObject, "RoomLoadFinish", "main");
                Singleton<StatisticsMgr>.Instance.AddData(new StatisticsRoom(CurRoom.MapId));
                vp_GlobalEvent<string>.Send("EnterRoom", CurRoom.MapId);
                GameUtils.UiMgr.CloseUI<LoadingScreen>(10);
                if (GameUtils.BattleUi != null)
                {
                    GameUtils.BattleUi.OutLoading();
                }
                if (GameUtils.InBattle)
                {
                    if (!NeedEnemySpawn())
                    {
                        GameUtils.BattleUi.SwitchMiniMapShow(true);
                        GameUtils.BattleUi.GetMiniMap().RefreshData();
                    }
                    else if (NeedEnemySpawn())
                    {
                        GameUtils.BattleUi.SwitchMiniMapShow(false);
                    }
                }
                ClearDisposable();

            });
        }).AddTo(disposable);
    }

    /// <summary>
    /// Runs in consecutive frames. Scene and player are placed and the enemy list cleared; then
    /// effects and Player.OnEnterRoom run; then scene items load; then enemies are spawned, or wave
    /// enemies detected for rooms already cleared or without enemies. _cb is handed to EnemyMgr in
    /// both cases.
    /// </summary>
    private void NewMapDataHandle(GameAssetBundle[] _bundles, MapScene _scene, MapDir _inDoor, string _assetName, Action _cb)
    {
        Vector3 _playerPos = _scene.Init(_inDoor, CurRoom);
        SetGameScene(_scene, _playerPos);
        // 清空敌人列表
        Singleton<EnemyMgr>.Instance.Clear();
        Observable.NextFrame().Subscribe(_1 =>
        {
            EffectsMgr.ins.UpdateEffShow(CurRoom.MapId);
            Player.OnEnterRoom();
            Observable.NextFrame().Subscribe(_2 =>
            {
                LoadSceneItems(_bundles, _scene, _assetName);

                Observable.NextFrame().Subscribe(_3 =>
                {
                    if (NeedEnemySpawn())
                    {
                        Singleton<EnemyMgr>.Instance.SpawnEnemies(_scene, CurRoom, CurChapterData, _cb);
                    }
                    else
                    {
                        Singleton<EnemyMgr>.Instance.DetectWaveEnemies(_cb);
                    }
                });
            });
        });
    }

    /// <summary>
    /// Uses the item states saved for this room's coordinates, or a new array sized to the config.
    /// Each created prefab gets a new SceneItemData with its index, which replaces the stored
    /// entry.
    /// </summary>
    private void LoadSceneItems(GameAssetBundle[] _bundles, MapScene _scene, string _assetName)
    {
        MapConfig.MapInfo _mapData;
        if (MonoSingleton<GameManager>.Instance.GetMapDic().TryGetValue(_assetName, out _mapData))
        {
            if (_mapData.items != null && _mapData.items.Count > 0)
            {
                m_curItems = Singleton<SaveManager>.Instance.GetRoomData<SceneItemData[]>(SaveManager.MapSaveKey.Items, CurRoom.X, CurRoom.Y);

                if (m_curItems == null)
                {
                    // Entries of the new array are null, so every configured item is created on
                    // the first visit.
                    m_curItems = new SceneItemData[_mapData.items.Count];
                }

                for (int _index = 0; _index < m_curItems.Length; _index++)
                {
                    // Indices past the config length are skipped. An item that has been used and
                    // is destroyed when used is not made again, so it stays consumed when the room is
                    // re-entered.
                    if (_index >= _mapData.items.Count || m_curItems[_index] != null && m_curItems[_index].ItemUsed && m_curItems[_index].ItemType == ControllerType.Destroy)
                    {
                        continue;
                    }

                    debug.tryCatch(() =>
                    {
                        GameObject _go = _bundles[0].LoadAsset(_mapData.items[_index].name);
                        _go.transform.SetParent(_scene.transform);
                        _go.transform.localPosition = _mapData.items[_index].pos;
                        _go.transform.localScale = _mapData.items[_index].scale;
                        PrefabConfig _pc = _go.GetComponent<PrefabConfig>();
                        _pc.ItemStatus = new SceneItemData(_index, _pc.StatusType);
                        m_curItems[_index] = _pc.ItemStatus;
                    });
                }
            }
        }
    }

    /// <summary>
    /// Fixed rooms step through their sequence, and Boss rooms ignore doors. Otherwise the item
    /// states of the room being left are saved, the neighbour through _outDoor becomes CurRoom, and
    /// it is entered through the opposite door: leaving Right means entering by Left. A missing
    /// door or neighbour quits to camp.
    /// </summary>
    public void UpdateGameScene(MapDir _outDoor)
    {
        if (this.CurRoom.NodeType == NodeEnum.Fix)
        {
            NextFixLevel();
            return;
        }
        if (CurRoom.NodeType == NodeEnum.Boss)
        {
            debug.log("Boss房间 门无效");
            return;
        }
        GameUtils.GetModule<PlayerManager>().OutRoom();
        if (m_curItems != null && m_curItems.Length > 0)
        {
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.Items, CurRoom.X, CurRoom.Y, m_curItems);
        }
        if (CurRoom.Doors.Contains(_outDoor))
        {
            CurRoom = GetRoomByDoor(CurRoom, _outDoor);
            if (CurRoom == null)
            {
                debug.log(debug.Level.ERROR, "切换场景判断1地图读取出错！回到初始营地！");
                Quit();
                return;
            }
            // Num counts the entry room as 1, so Num 4 gives a distance of 3.
            RoomDistance = (int)CurRoom.Num - 1;
            debug.log("切换场景判断 当前房间到入口房的距离为: " + RoomDistance);
            CurRoom.InDoor = GetOppositeDoor(_outDoor);
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, CurRoom.X, CurRoom.Y, CurRoom);
            Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.CurAxis, new UniRx.Tuple<int, int>(CurRoom.X, CurRoom.Y));
            SwitchMap(CurRoom.InDoor);
        }
        else
        {
            debug.log("切换场景判断2地图读取出错！回到初始营地！");
            Quit();
            return;
        }
    }
    /// <summary>
    /// Clears level drops and every saved map entry before going to camp, so the run can't be
    /// resumed.
    /// </summary>
    public void Quit()
    {
        IsCommandos = false;
        Singleton<LevelDrop>.Instance.Uinit();
        Singleton<SaveManager>.Instance.DeleteAllMapData();
        EnterCamp();
        Singleton<WpnTriggerMgr>.Instance.CloseEffect = false;
    }

    /// <summary>
    /// Collider and trail stay off during the switch; SetGameScene turns them back on.
    /// </summary>
    public void PlayerSwitchMap()
    {
        Player.transform.GetComponent<BoxCollider2D>().enabled = false;
        Player.Trail.SetActive(false);
        GameUtils.SendPlayerFsmEvent("SwitchRoom");
        vp_GlobalEvent.Send("SwitchRoom");
    }

    /// <summary>
    /// Facing comes from CurRoomEnterDoor, which only SetCurSceneEnterDoor sets.
    /// </summary>
    public void SetGameScene(MapScene scene, Vector3 playerPos)
    {
        GameScene = scene;
        Player.SetFaceDirection(CurRoomEnterDoor);
        Player.transform.position = playerPos;
        Player.SetSpriteTransPos();
        scene.SetCameraFollow();
        scene.DoorTrigger();
        Player.transform.GetComponent<BoxCollider2D>().enabled = true;
        Player.Trail.SetActive(true);
        Player.InLevelEffectsFlow();
    }

    public void SetCurSceneEnterDoor(MapDir _pos)
    {
        CurRoomEnterDoor = _pos;
    }

    #region === Asset Bundle Operation Handle ===
    public void ClearDisposable()
    {
        disposable.Clear();
    }
    #endregion

    public void UnloadCurrentScene()
    {
        if (GameScene != null)
        {
            GameScene = null;
        }
    }
    #region === 判断房间Chopper ===
    public bool IsChapterEnd()
    {
        return CurRoom.NodeType == NodeEnum.Boss;
    }

    /// <summary>
    /// Camp, Fix, Amuse, Merchant and Null rooms have no enemies. NeedEnemySpawn is true for any
    /// other type that isn't yet marked successful.
    /// </summary>
    public bool NoEnemyRoom()
    {
        return CurRoom.NodeType == NodeEnum.Camp
            || CurRoom.NodeType == NodeEnum.Fix
            || CurRoom.NodeType == NodeEnum.Amuse
            || CurRoom.NodeType == NodeEnum.Merchant
            || CurRoom.NodeType == NodeEnum.Null;
    }

    public bool NeedEnemySpawn()
    {
        return !NoEnemyRoom() && !CurRoom.IsSuccess;
    }
    #endregion

    /// <summary>
    /// Saves the success flag right away. The queue saves room kills and then total kills, and each
    /// step calls the next through a one-shot 0.01 s timer. The minimap is shown only in rooms that
    /// have enemies.
    /// </summary>
    public void SetCurRoomSuccess()
    {
        CurRoom.IsSuccess = true;
        if (CurRoom.NodeType == NodeEnum.Boss)
        {
            IsCommandos = true;
        }
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, CurRoom.X, CurRoom.Y, CurRoom);
        PerformQueue q = new PerformQueue(null);
        q.Add((Action bc) => { Singleton<StatisticsMgr>.Instance.SaveRoomKilledMonsters(); Timer.Instance.Add(0.01f, 1, bc); });
        q.Add((Action bc) => { Singleton<StatisticsMgr>.Instance.SaveKilledMonsters(); Timer.Instance.Add(0.01f, 1, bc); });
        q.Next();
        if (GameUtils.InBattle)
        {
            if (!NoEnemyRoom())
            {
                GameUtils.BattleUi.SwitchMiniMapShow(true);
                GameUtils.BattleUi.GetMiniMap().RefreshData();
            }
            else if (NoEnemyRoom())
            {
                GameUtils.BattleUi.SwitchMiniMapShow(false);
            }
        }
    }

    #region === 判断 ===
    /// <summary>
    /// Up lowers y and Down raises it. A step off the grid returns null, and so does a neighbour of
    /// type Null or with a blank map id. From (2,1), Up gives (2,0); from (2,0), Up gives null.
    /// </summary>
    public NodeData GetRoomByDoor(NodeData _room, MapDir _dir)
    {
        int _x = (int)_room.X;
        int _y = (int)_room.Y;
        switch (_dir)
        {
            case MapDir.Up:
                if (_y <= 0)
                {
                    return null;
                }
                _y--;
                break;
            case MapDir.Down:
                if (_y >= Bound.MaxExpandY - 1)
                {
                    return null;
                }
                _y++;
                break;
            case MapDir.Left:
                if (_x <= 0)
                {
                    return null;
                }
                _x--;
                break;
            case MapDir.Right:
                if (_x >= Bound.MaxExpandX - 1)
                {
                    return null;
                }
                _x++;
                break;
            case MapDir.Null:
            default:
                return null;
        }

        debug.log(isdebug, "当前房间位置", _room.X, ":", _room.Y, "下一个房间位置", _x, ":", _y);
        if (TotalMap[_x, _y].NodeType != NodeEnum.Null
            && TotalMap[_x, _y].MapId != string.Empty
            && TotalMap[_x, _y].MapId != " ")
        {
            return TotalMap[_x, _y];
        }
        return null;
    }

    /// <summary>
    /// Null and any other value give Left.
    /// </summary>
    public MapDir GetOppositeDoor(MapDir _dir)
    {
        switch (_dir)
        {
            case MapDir.Up:
                return MapDir.Down;
            case MapDir.Down:
                return MapDir.Up;
            case MapDir.Left:
                return MapDir.Right;
            case MapDir.Right:
                return MapDir.Left;
            default:
                return MapDir.Left;
        }
    }
    #endregion

    // ============= Scene Test Handle ================
    public void SetTestScene(MapScene scene, Vector3 playerPos)
    {
        GameScene = scene;
        if (!GlobalConfig.JumpToTest)
        {
            Player = AssetBundleMgr.LoadAssetBundle("player", "player").GetComponent<Player>();
            Player.Init();
            GameUtils.UiMgr.LoadUI<BattleUI>(ui =>
            {
                ui.OnPlayerInited(Player);
                ui.SwitchRainBg(false);
            });
        }
        GameUtils.CreatePool(GameUtils.GetPoolName(PoolType.Prefab), true);
        GameUtils.CreatePool(GameUtils.GetPoolName(PoolType.Monster), true);
        GameUtils.CreatePool(GameUtils.GetPoolName(PoolType.Release), true);
        Singleton<EnemyMgr>.Instance.DetectWaveEnemies(null);

        Player.transform.position = playerPos;
        scene.SetCameraFollow();

        vp_GlobalEvent.Send("RoomLoadFinish");
        GameUtils.SendObjFsmEvent(GameScene.gameObject, "RoomLoadFinish", "main");
    }

    public void OnApplicationPause(bool isfocus)
    {
    }

    public void OnApplicationFocus(bool isfocus)
    {
    }

    /// <summary>
    /// Returns the first door whose neighbour has a higher Num in Battle rooms, or a lower Num in
    /// other rooms, and Null if there is none. For a Battle room with Num 3, Left to Num 2 and
    /// Right to Num 4, this gives Right; a room of another type gives Left. Ties go to the earlier
    /// door in Doors.
    /// </summary>
    public MapDir GetMainDir()
    {
        MapDir _mainDir = MapDir.Null;
        bool _isReverseCheck = (CurRoom.NodeType == NodeEnum.Battle);
        for (int _i = 0; _i < CurRoom.Doors.Count; _i++)
        {
            MapDir _doorDir = CurRoom.Doors[_i];
            NodeData _nextRoom = GetRoomByDoor(CurRoom, _doorDir);
            if (_nextRoom != null)
            {
                if ((_isReverseCheck ? (_nextRoom.Num > CurRoom.Num) : (_nextRoom.Num < CurRoom.Num)))
                {
                    _mainDir = _doorDir;
                    break;
                }
            }
        }
        return _mainDir;
    }
}
