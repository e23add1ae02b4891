/*
 * Runs a dungeon session: it builds or restores a grid of rooms, moves the player between rooms by
 * reloading scenes, and writes progress through SaveManager so a run can resume. A new chapter
 * goes EnterChapter, then RefreshMapData (the generator fills the grid and every cell is saved),
 * then EnterRoom (the entry room), then SwitchMap, which loads the "Loading" scene. The public
 * DoSwitchMap and SetGameScene then take the loaded MapScene, and LoadData places scene items and
 * hands off enemy detection. Leaving by a door, UpdateGameScene follows the current node's
 * ConnectNodes to the next grid index, saves the position and calls SwitchMap again. m_curRoomInfo
 * is the shared state most methods read, so it must point at the destination before SwitchMap
 * runs.
 */
using System.Collections.Generic;
using FairyGUI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

/// <summary>
/// 地图管理器
/// </summary>
public class MapManager : IGameModule
{
    //依赖的子模块
    private MapGenerator m_generator;
    
    // 格子
    private int m_xIndex;// 地图x轴当前索引
    /// <summary>
    /// Together with m_xIndex, the grid cell of the current room, persisted as CurAxis;
    /// GetSavedMapData reads an x at or beyond ExpandX as meaning the current room is the boss
    /// node.
    /// </summary>
    private int m_yIndex;// 地图y轴当前索引

    private MapNode m_curRoomInfo;// 当前房间信息
    public MapNode CurRoomInfo { get { return m_curRoomInfo; } }
    /// <summary>
    /// Set through SetCurSceneEnterDoor and read by SetGameScene to turn the player; kept apart
    /// from m_curInDoor, which SwitchMap records.
    /// </summary>
    public MapDir CurRoomEnterDoor { get; private set; }
    
    /// <summary>
    /// True only inside a generated chapter; camp, guide and fixed levels clear it, and DoSwitchMap
    /// marks enemy-free rooms cleared only while it is true.
    /// </summary>
    private bool m_inBattle;
    /// <summary>
    /// Holds the asset bundle subscriptions made by InitMap and LoadData; ClearDisposable at the
    /// end of each room load disposes all of them.
    /// </summary>
    private CompositeDisposable disposable = new CompositeDisposable();// 添加管理

    /// <summary>
    /// Keyed by (int)MapRoomType and filled by SetNodeData; EnterRoom and RoomNumToEntry take
    /// element 0 of the Entry list, so generation must produce at least one entry room.
    /// </summary>
    private Dictionary<int, List<MapNode>> m_roomDic = new Dictionary<int, List<MapNode>>();  // 各类型的房间为字典
    public Dictionary<int, List<MapNode>> RoomDic { get { return m_roomDic; } }

    /// <summary>
    /// Indexed [x, y] with size ExpandX by ExpandY; RefreshMapData and RoomNumToEntry read every
    /// cell, so the generator must leave no cell null.
    /// </summary>
    private MapNode[,] m_totalMap;// 格子化的地图数据
    public MapNode[,] TotalMap { get { return m_totalMap;} set { m_totalMap = value; } }

    private List<MapNode> m_totalList = new List<MapNode>();// 非空的地图数据
    public List<MapNode> TotalList { get { return m_totalList; } set { m_totalList = value; } }

    /// <summary>
    /// Filled by SearchPath and emptied by RoomNumToEntry.
    /// </summary>
    private List<MapNode> m_visitList = new List<MapNode>();// 查找从路过的房间（入口=>自身）
    /// <summary>
    /// Manhattan grid distance set by RoomNumToEntry.
    /// </summary>
    public int RoomDistance { get; private set; }// （房间=>入口）的总距离

    private MapNode m_bossNode;
    public MapNode BossNode { get { return m_bossNode; } set { m_bossNode = value; } }
    
    /// <summary>
    /// The row GenericDataHolder.MapDic[chapter][difficulty]; GetLib reads its library fields when
    /// picking room ids.
    /// </summary>
    private CSV.Chapter.line m_curChapterData;// 当前章节配置数据
    public CSV.Chapter.line CurChapterData { get { return m_curChapterData; } }

    /// <summary>
    /// Per-item state for the current room, index-aligned with the map config's item list and saved
    /// under Items when the room is left.
    /// </summary>
    private SceneItemData[] m_curItems;//当前场景物件数据
    
    public int ExpandX { get; private set; }// 拓展x数
    public int ExpandY { get; private set; }// 拓展y数
    public Player Player { get; private set; }// 全局的玩家实例
    public BattleObject PlayerObj { get; set; }
    
    public MapScene GameScene { get; private set; }
    private MapDir m_curInDoor;// 当前进入场景的入口
    
    /// <summary>
    /// Both stay -1 until EnterFixLevel; the room index points into the fixed level's levels and
    /// entryDoors lists.
    /// </summary>
    private int m_fixLevelId = -1;
    private int m_fixRoomIndex = -1;
    
    public void OnModuleInit() { }
   
    public void OnModuleResetData() { }

    public void OnModulePrepared()
    {
        m_generator = new MapGenerator(this);
    }
    
    public void OnModuleInitComplete() { }

    public void OnModuleUpdate() { }

    public void OnModuleQuit() { }
    
    // 初次进入关卡时刷新地图数据
    private void RefreshMapData(CSV.Chapter.line _data)
    {
        // Counters, boss node and lists are reset before generation because SetNodeData appends to
        // m_roomDic; without the Clear calls the previous chapter's rooms would remain and
        // Entry[0] would be stale.
        m_curChapterData = _data;

        ExpandX = (int)m_curChapterData.axisX;
        ExpandY = (int)m_curChapterData.axisY;

        m_curRoomInfo = null;
        m_bossNode = null;
      
        m_totalList.Clear();
        m_roomDic.Clear();

        // The generator runs after ExpandX and ExpandY are set and must have filled m_totalMap
        // before the loop below saves each cell.
        m_generator.RefreshData(m_curChapterData);

        // 本地缓存数据
        for (int i = 0; i < ExpandX; i++)
        {
            for (int j = 0; j < ExpandY; j++)
            {
                // 保存的数据不需要清空房间idleMaxTime信息
                Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, i, j, m_totalMap[i,j]);
            }
        }
        // Grid size, room dictionary and room list are saved so GetSavedMapData can rebuild the
        // same state under the same keys.
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.MaxAxis, new Tuple<int,int>(ExpandX, ExpandY));
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.RoomDic, m_roomDic);
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.RoomList,m_totalList);
    }
    
    // 获取本地保存的地图数据
    private void GetSavedMapData()
    {
        // Rebuilds a run from the keys RefreshMapData, EnterRoom and EnterChapter wrote; InitMap
        // calls it only when SaveManager reports an active battle.
        Tuple<int, int> maxAxis = Singleton<SaveManager>.Instance.GetMapData<Tuple<int, int>>(SaveManager.MapSaveKey.MaxAxis);
        Tuple<int, int> curAxis = Singleton<SaveManager>.Instance.GetMapData<Tuple<int, int>>(SaveManager.MapSaveKey.CurAxis);

        ExpandX = maxAxis.Item1;
        ExpandY = maxAxis.Item2;

        m_xIndex = curAxis.Item1;
        m_yIndex = curAxis.Item2;

        m_totalMap = new MapNode[ExpandX, ExpandY];
        for (int i = 0; i < ExpandX; i++)
        {
            for (int j = 0; j < ExpandY; j++)
            {
                m_totalMap[i, j] = Singleton<SaveManager>.Instance.GetRoomData<MapNode>(SaveManager.MapSaveKey.RoomData, i, j);
            }
        }
       
        m_roomDic = Singleton<SaveManager>.Instance.GetMapData<Dictionary<int, List<MapNode>>>(SaveManager.MapSaveKey.RoomDic);
        m_totalList = Singleton<SaveManager>.Instance.GetMapData<List<MapNode>>(SaveManager.MapSaveKey.RoomList);
        m_bossNode = Singleton<SaveManager>.Instance.GetMapData<MapNode>(SaveManager.MapSaveKey.BossRoom);
        
        Tuple<int, int> diffKV = Singleton<SaveManager>.Instance.GetMapData<Tuple<int, int>>(SaveManager.MapSaveKey.Diff);
        // Diff holds (chapter, difficulty) as saved by EnterChapter, and it selects the same
        // config row the run started with.
        m_curChapterData = GenericDataHolder.MapDic[diffKV.Item1][diffKV.Item2];
      
        m_inBattle = true;
        
        // Example: with ExpandX 5 and a saved x of 5, no grid cell exists, so the boss node is
        // restored as the current room.
        if (m_xIndex < ExpandX)
        {
            m_curRoomInfo = m_totalMap[m_xIndex, m_yIndex];
        }
        else
        {
            m_curRoomInfo = m_bossNode;
        }

        // Same setup as EnterRoom, except that LevelDrop.InLevel gets false here where a fresh
        // chapter passes true.
        GameUtils.CreatePool(PoolType.Monster.ToString());
        GameUtils.GetModule<PlayerManager>().InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();
        
        LevelDrop.Instance.InLevel((int)m_curChapterData.chapter, false);
        
        WpnTriggerMgr.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));
        
        // 进入上次房间
        SwitchMap(m_curRoomInfo.InDoor);
    }
    
    // 初始化地图
    public void InitMap()
    {
        // 加载AB包资源
        string[] packageNames = {"player","audios","skills","releaseobjs","sprites"};
        // bundles[0] and bundles[4] are read as the player and sprites packages, so they depend on
        // results arriving in packageNames order; reordering the array breaks those lookups.
        AssetBundleMgr.LoadAssetBundlesAsync(packageNames).Subscribe((bundles) =>
        {
            // 全局玩家实例
            Player = bundles[0].LoadAsset("Player").GetComponent<Player>();
            // Player must exist before any room switch, since PlayerSwitchMap, NewMapDataHandle
            // and SetGameScene all use it.
            Player.Init();
            
            GameUtils.UiMgr.LoadUI<BattleUI>((ui) =>
            {
                ui.OnPlayerInited(Player);
            });

            // 出战精灵
            if (Singleton<SaveManager>.Instance.GetFightSpriteNum(0) != 0)
            {
                // A fight sprite number of 0 means none; any other value is cast to SpriteName and
                // its name is used as the asset name.
                string spriteName = ((SpriteName)Singleton<SaveManager>.Instance.GetFightSpriteNum(0)).ToString();
                SpriteAssistant sprite = bundles[4].LoadAsset(spriteName).GetComponent<SpriteAssistant>();
                sprite.Init(Singleton<SaveManager>.Instance.GetFightSpriteNum(0));
                Player.SpriteTrans = sprite.transform;
            }
            
            // A saved run resumes; otherwise the debug skip flag or a finished guide leads to
            // camp, and an unfinished guide starts fixed level 1.
            if (Singleton<SaveManager>.Instance.IsInBattle())
            {
                GetSavedMapData();
            }
            else
            {
                // 测试用：进入营地
                if (MonoSingleton<GameManager>.Instance.isDebug && MonoSingleton<GameManager>.Instance.SkipGuide)
                {
                    EnterCamp();
                }
                // 仅在没通关引导关的情况下，进入引导关
                else if (GameUtils.GetModule<GuideManager>().m_save.isGuidLevel)
                {
                    EnterFixLevel(1);
                }
                else
                {
                    EnterCamp();
                }
            }
        }).AddTo(disposable);
    }

    // 进入营地
    public void EnterCamp()
    {
        // The camp is room "100" of type Camp, which NoEnemyRoom covers; with m_inBattle false,
        // DoSwitchMap will not mark it cleared.
        m_inBattle = false;
        m_curRoomInfo = new MapNode("100", MapRoomType.Camp);
        MonoSingleton<GameManager>.Instance.ResetAllModules();
        GameUtils.DestroyPool(PoolType.Monster.ToString());
        GameUtils.BattleUi.SwitchBtns(true);
        SwitchMap(MapDir.Null);
    }

    // 进入引导关卡
    public void EnterGuide()
    {
        // Enters fixed room "900" by the left door; unlike EnterFixLevel it leaves the fix-level
        // counters and the monster pool untouched.
        m_inBattle = false;
        m_curRoomInfo = new MapNode("900", MapRoomType.Fix);
        SwitchMap(MapDir.Left);
    }

    // 进入章节
    public void EnterChapter(int _chapter, int _difficulty)
    {
        // Example: a chapter with three difficulty rows accepts indices 0 to 2, so _difficulty 3
        // is logged and rejected before anything is saved.
        List<CSV.Chapter.line> difficultyList;
        if (!GenericDataHolder.MapDic.TryGetValue(_chapter, out difficultyList))
        {
            debug.log("CSV配置表中没有该章节的信息！");
            return;
        }
        if (_difficulty >= difficultyList.Count)
        {
            debug.log("章节难度索引错误！");
            return;
        }
        
        // 设置二维数组记录的难度
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.Diff, new Tuple<int, int>(_chapter, _difficulty));
        
        // 开始关卡记录
        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelUse", "begin", string.Format("{0}_{1}", _chapter, (_difficulty + 1)));
        
        // Diff is saved before this call so that a resume can find the chapter row; the analytics
        // label above is 1-based, so chapter 2 at difficulty 0 sends "2_1".
        RefreshMapData(difficultyList[_difficulty]);
        EnterRoom();
    }

    // 进入地图房间
    private void EnterRoom()
    {
        // 排除入口房数据接下来进入的房间
        m_inBattle = true;
        
        // The room and CurAxis are saved before SaveManager.InBattle, so a resumed run always
        // finds a position for the entry room.
        GameUtils.CreatePool(PoolType.Monster.ToString());
        GameUtils.GetModule<PlayerManager>().InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();
        
        LevelDrop.Instance.InLevel((int)m_curChapterData.chapter, true);

        m_curRoomInfo = m_roomDic[(int)MapRoomType.Entry][0];
        m_xIndex = m_curRoomInfo.PosX;
        m_yIndex = m_curRoomInfo.PosY;
        
        m_curRoomInfo.InDoor = MapDir.Null;
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, m_xIndex, m_yIndex, m_curRoomInfo);
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.CurAxis, new Tuple<int, int>(m_xIndex, m_yIndex));

        GameUtils.BattleUi.SwitchBtns(false);
        
        Singleton<SaveManager>.Instance.InBattle();
        
        WpnTriggerMgr.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));
        
        // 进入入口房
        SwitchMap(m_curRoomInfo.InDoor);
    }
    
    // 跳转地图方向
    private void SwitchMap(MapDir _inDoor)
    {
        // Stores the door for DoSwitchMap, shows the loading UI, drops the GameScene reference,
        // disables the player, then sets GlobalConfig.NextScene from the Maps CSV prefab of
        // m_curRoomInfo and loads "Loading".
        m_curInDoor = _inDoor;

        if (GameUtils.BattleUi != null)
        {
            GameUtils.BattleUi.InLoading();
        }
        GameUtils.UiMgr.LoadUI<LoadingScreen>();
        
        UnloadCurrentScene();
        
        PlayerSwitchMap();
        debug.log("7切换下一个场景 ID ", m_curRoomInfo.Id, "name", CSV.Maps.getline(m_curRoomInfo.Id).prefab);

        GlobalConfig.NextScene = CSV.Maps.getline(m_curRoomInfo.Id).prefab;
        SceneManager.LoadScene("Loading");
    }

    // 执行地图跳转
    public void DoSwitchMap(MapScene _scene)
    {
        // During a run, rooms without enemies are marked cleared on arrival, before their data
        // loads.
        GameUtils.BattleUi.GetMiniMap().RefreshData();
        GameUtils.BattleUi.SwitchMiniMapShow(false);
        
        if (NoEnemyRoom() && m_inBattle)
        {
            SetCurRoomSuccess();
        }
        
        LoadData(_scene, m_curInDoor);
    }

    // 加载对应方向房间数据
    private void LoadData(MapScene _scene, MapDir _inDoor)
    {
        // An empty prefab name for the room calls Quit, which deletes the map save and returns to
        // camp.
        GameUtils.ClearAllPools();
        
        string assetName = CSV.Maps.getline(m_curRoomInfo.Id).prefab;
        if (string.IsNullOrEmpty(assetName))
        {
            debug.log("地图不存在啊！亲！");
            Quit();
            return;
        }
        
        string[] packageNames = {"sceneitem"};
        AssetBundleMgr.LoadAssetBundlesAsync(packageNames).Subscribe((bundles) =>
        {
            // Runs once the room is ready: it sends the load events, records statistics, closes
            // the loading screen after 0.5 seconds and then clears every subscription, this one
            // included.
            NewMapDataHandle(bundles, _scene, _inDoor, assetName, () =>
            {
                vp_GlobalEvent.Send("RoomLoadFinish");

                GameUtils.SendObjFsmEvent(GameScene.gameObject, "RoomLoadFinish");
                vp_GlobalEvent<string>.Send("EnterRoom", m_curRoomInfo.Id);
                
                // 记录房间
                Singleton<StatisticsMgr>.Instance.AddData(new StatisticsRoom(m_curRoomInfo.Id));
                
                Timer.Instance.Add(0.5f, 0, () =>
                {
                    GameUtils.UiMgr.CloseUI<LoadingScreen>(10f);
                    if (GameUtils.BattleUi != null)
                    {
                        GameUtils.BattleUi.OutLoading();
                    }
                });
                ClearDisposable();
            });
        }).AddTo(disposable);
    }

    private void NewMapDataHandle(GameAssetBundle[] _bundles, MapScene _scene, MapDir _inDoor, string _assetName, System.Action _cb)
    {
        // When NeedEnemySpawn is true the callback runs at once; otherwise
        // EnemyMgr.DetectWaveEnemies receives the callback.
        EffectsMgr.ins.UpdateEffShow(m_curRoomInfo.Id);
        Singleton<EnemyMgr>.Instance.Clear();
        
        LoadSceneItems(_bundles, _scene, _assetName);
        Player.OnEnterRoom();
     
        if (NeedEnemySpawn())
        {
            _cb();
        }
        else
        {
            Singleton<EnemyMgr>.Instance.DetectWaveEnemies(_cb);
        }
    }

    private void LoadSceneItems(GameAssetBundle[] _bundles, MapScene _scene, string _assetName)
    {
        MapConfig.MapInfo mapInfo;
        // Items load only when the map config lists some; saved state for this cell is reused, or
        // an empty array is made with one slot per config item.
        if (MonoSingleton<GameManager>.Instance.GetMapDic().TryGetValue(_assetName, out mapInfo) && mapInfo.items != null && mapInfo.items.Count > 0)
        {
            m_curItems = Singleton<SaveManager>.Instance.GetRoomData<SceneItemData[]>(SaveManager.MapSaveKey.Items, m_curRoomInfo.PosX, m_curRoomInfo.PosY);
            if (m_curItems == null)
            {
                m_curItems = new SceneItemData[mapInfo.items.Count];
            }

            for (int i = 0; i < m_curItems.Length; i++)
            {
                // A saved array longer than the config skips the extra slots.
                if (i >= mapInfo.items.Count)
                {
                    continue;
                }
                
                // Used items of type Destroy stay gone; example: config of 3 and saved [used
                // Destroy, null, other] spawns only items 1 and 2.
                if (m_curItems[i] != null && m_curItems[i].ItemUsed && m_curItems[i].ItemType == ControllerType.Destroy)
                {
                    continue;
                }
                
                GameObject go = _bundles[0].LoadAsset(mapInfo.items[i].name);
                go.transform.SetParent(_scene.transform);
                go.transform.localPosition = mapInfo.items[i].pos;
                go.transform.localScale = mapInfo.items[i].scale;
                
                PrefabConfig prefabConfig = go.GetComponent<PrefabConfig>();
                // Each spawned item gets fresh state that replaces its saved entry.
                prefabConfig.ItemStatus = new SceneItemData(i, prefabConfig.StatusType);
                m_curItems[i] = prefabConfig.ItemStatus;
            }
        }
    }

    // 从某个方向出发，去读取并生成新的地图数据
    public void UpdateGameScene(MapDir _outDoor)
    {
        // 如果是固定关卡
        if (m_curRoomInfo.RoomType == MapRoomType.Fix)
        {
            NextFixLevel();
            return;
        }
        
        GameUtils.GetModule<PlayerManager>().OutRoom();

        if (m_curItems != null && m_curItems.Length > 0)
        {
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.Items, m_curRoomInfo.PosX, m_curRoomInfo.PosY, m_curItems);
        }
        
        int roomIndex;
        // ConnectNodes maps (int)exit door to a grid index; the new room's InDoor is the opposite
        // door, so leaving Right enters Left. A missing connection quits to camp.
        if (m_curRoomInfo.ConnectNodes.TryGetValue((int)_outDoor, out roomIndex))
        {
            m_curRoomInfo = GetNodeByIndex(roomIndex);
            m_xIndex = m_curRoomInfo.PosX;
            m_yIndex = m_curRoomInfo.PosY;
            
            m_curRoomInfo.InDoor = GetOppositeDoor(_outDoor);
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, m_xIndex, m_yIndex, m_curRoomInfo);
            Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.CurAxis, new Tuple<int, int>(m_xIndex, m_yIndex));

            SwitchMap(m_curRoomInfo.InDoor);
        }
        else
        {
            debug.log("地图读取出错！回到初始营地！");
            Quit();
        }
    }

    /// <summary>
    /// Unloads level drops and deletes all saved map data before returning to camp.
    /// </summary>
    public void Quit()
    {
        LevelDrop.Instance.Uinit();
        Singleton<SaveManager>.Instance.DeleteAllMapData();
        EnterCamp();
    }

    // 玩家切换场景处理
    public void PlayerSwitchMap()
    {
        // Collider and trail stay off for the switch; SetGameScene turns them back on.
        Player.transform.GetComponent<BoxCollider2D>().enabled = false;
        Player.Trail.SetActive(false);
        GameUtils.SendPlayerFsmEvent("SwitchRoom");
        vp_GlobalEvent.Send("SwitchRoom");
    }

    // 场景加载完成，设置MapScene信息
    public void SetGameScene(MapScene scene, Vector3 playerPos)
    {
        // Places and turns the player using CurRoomEnterDoor, then binds the camera and door
        // triggers before the collider and trail are turned back on.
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

    public void SetCurSceneEnterDoor(MapDir _pos) { CurRoomEnterDoor = _pos;}
    public void ClearDisposable() { disposable.Clear(); }

    // 卸载当前场景
    public void UnloadCurrentScene()
    {
        // Only drops the reference; the Unity scene itself is replaced by SceneManager.LoadScene.
        if (GameScene != null)
        {
            GameScene = null;
        }
    }

    public bool InBattle() { return m_inBattle; }
    public bool IsChapterEnd() { return m_curRoomInfo.RoomType == MapRoomType.Boss;}
    /// <summary>
    /// Camp, Fix, Bonus, Passage and Null rooms count as having no enemies.
    /// </summary>
    public bool NoEnemyRoom() { return m_curRoomInfo.RoomType == MapRoomType.Camp || m_curRoomInfo.RoomType == MapRoomType.Fix || m_curRoomInfo.RoomType == MapRoomType.Bonus || m_curRoomInfo.RoomType == MapRoomType.Passage || m_curRoomInfo.RoomType == MapRoomType.Null; }
    /// <summary>
    /// True for enemy room types not yet cleared.
    /// </summary>
    public bool NeedEnemySpawn() { return !NoEnemyRoom() && !m_curRoomInfo.Success; }

    // 设置房间过关
    public void SetCurRoomSuccess()
    {
        // A PosX inside the grid updates and saves that cell; otherwise the boss node is marked
        // and saved under BossRoom.
        if (m_curRoomInfo.PosX < ExpandX)
        {
            m_totalMap[m_curRoomInfo.PosX, m_curRoomInfo.PosY].Success = true;
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, m_curRoomInfo.PosX, m_curRoomInfo.PosY ,m_totalMap[m_curRoomInfo.PosX, m_curRoomInfo.PosY]);
        }
        else
        {
            m_bossNode.Success = true;
            Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.BossRoom, m_bossNode);
        }
        Singleton<StatisticsMgr>.Instance.SaveRoomKilledMonsters();
    }

    // 获取单元格的对面门
    public MapDir GetOppositeDoor(MapDir _pos)
    {
        // The default branch maps Right, and also Null, to Left.
        switch (_pos)
        {
            case MapDir.Up:
                return MapDir.Down;
            case MapDir.Down:
                return MapDir.Up;
            case MapDir.Left:
                return MapDir.Right;
            default:
                return MapDir.Left;
        }
    }

    // 设置初始化的节点信息
    public void SetNodeData(int _x, int _y, MapRoomType _type, int _assignedNum = 0)
    {
        // Marks the cell Occupied and picks a random id from the library GetLib chooses; if the
        // library is missing, Id keeps its previous value. Each call appends to m_roomDic, so
        // repeating it lists a node twice.
        m_totalMap[_x, _y].SetType(_type);
        List<string> lstRoomIDs;
        if (GenericDataHolder.MapLibDic.TryGetValue(GetLib(_type, _assignedNum), out lstRoomIDs))
        {
            m_totalMap[_x, _y].Id = lstRoomIDs[Random.Range(0, lstRoomIDs.Count)];
        }

        List<MapNode> roomList;
        int roomType = (int)_type;
        if (!m_roomDic.TryGetValue(roomType, out roomList))
        {
            roomList = new List<MapNode>();
            GameUtils.AddOrSet(m_roomDic, roomType, roomList);
        }
        m_roomDic[roomType].Add(m_totalMap[_x, _y]);
    }

    /// <summary>
    /// For a node that is not set through a grid cell: it neither changes its type nor marks it
    /// Occupied, and it calls GetLib with no assigned number.
    /// </summary>
    public void SetNodeData(MapNode _node)
    {
        List<string> lstRoomIDs;
        if (GenericDataHolder.MapLibDic.TryGetValue(GetLib(_node.RoomType), out lstRoomIDs))
        {
            _node.Id = lstRoomIDs[Random.Range(0, lstRoomIDs.Count)];
        }

        List<MapNode> roomList;
        int roomType = (int)_node.RoomType;
        if (!m_roomDic.TryGetValue(roomType, out roomList))
        {
            roomList = new List<MapNode>();
            GameUtils.AddOrSet(m_roomDic, roomType, roomList);
        }
        m_roomDic[roomType].Add(_node);
    }

    // 根据不同节点类型获取库的id
    private int GetLib(MapRoomType _roomType, int _assignedNum = 0)
    {
        // Null rooms use library 99, Boss uses bossLibrary, Bonus uses the weighted list below,
        // and every other type uses battleLibrary.
        switch (_roomType)
        {
            case MapRoomType.Null:
                return 99;
            case MapRoomType.Entry:
                return (int)CurChapterData.battleLibrary;
            case MapRoomType.Battle:
                return (int)CurChapterData.battleLibrary;
            case MapRoomType.Passage:
                return (int)CurChapterData.battleLibrary;
            case MapRoomType.Elite:
                return (int)CurChapterData.battleLibrary;
            case MapRoomType.Boss:
                return (int)CurChapterData.bossLibrary;
            case MapRoomType.Bonus:
                List<int> awardLibs = new List<int>();
                // awardLibrary rows are [library, count]; [[7,2],[8,1]] expands to [7,7,8], and
                // the 1-based _assignedNum 3 picks 8.
                List<List<int>> lstAwardsInfo = CurChapterData.awardLibrary.toList();
                for (int i = 0; i < lstAwardsInfo.Count; i++)
                {
                    for (int j = 0; j < lstAwardsInfo[i][1]; j++)
                    {
                        awardLibs.Add(lstAwardsInfo[i][0]);
                    }
                }
                return awardLibs[_assignedNum - 1];
            case MapRoomType.Special:
                return (int)CurChapterData.battleLibrary;
            default:
                return (int)CurChapterData.battleLibrary;
        }
    }
    
    // 当前房屋数据中Y坐标的最小最大值
    public Tuple<int, int> GetMinMaxY()
    {
        // With an empty room list the result is (9999, 0).
        int maxY = 0;
        int minY = 9999;
        for (int i = 0; i < m_totalList.Count; i++)
        {
            if (m_totalList[i].PosY > maxY)
            {
                maxY = m_totalList[i].PosY;
            }
            if (m_totalList[i].PosY < minY)
            {
                minY = m_totalList[i].PosY;
            }
        }
        return new Tuple<int, int>(minY, maxY);
    }

    // 转换索引，返回(x, y)
    public Tuple<int, int> IndexToXY(int _index)
    {
        // Row-major with row width ExpandX; with ExpandX 4, index 9 gives (1, 2), and XYtoIndex(1,
        // 2) returns 9 again.
        return new Tuple<int, int> (_index % ExpandX, _index / ExpandX);
    }

    // 转换索引
    public int XYtoIndex(int _x, int _y)
    {
        return _y * ExpandX + _x;
    }
     
    public MapNode GetNodeByIndex(int _index)
    {
        Tuple<int, int> xy = IndexToXY(_index);
        return m_totalMap[xy.Item1,xy.Item2];
    }
    
    // 计算当前房间到入口房间的距离
    public void RoomNumToEntry()
    {
        // Resets Visited on every non-null room, then sets RoomDistance to the grid Manhattan
        // distance; entry (0,2) and current (3,0) give 5.
        m_visitList.Clear();
        for (int i = 0; i < ExpandX; i++)
        {
            for (int j = 0; j < ExpandY; j++)
            {
                // 还原非空房间未读取过状态
                if (m_totalMap[i, j].RoomType != MapRoomType.Null)
                {
                    m_totalMap[i, j].Visited = false;
                }
            }
        }
        
        // 入口到自身的距离
        MapNode entryNode = m_roomDic[(int)MapRoomType.Entry][0];
        MapNode curNode = m_curRoomInfo;
        RoomDistance = Mathf.Abs(curNode.PosX - entryNode.PosX) + Mathf.Abs(curNode.PosY - entryNode.PosY);
        
        Debug.Log("离入口房距离: " + RoomDistance);
    }

    // 递归查询最短路径
    private void SearchPath(MapNode _entry, MapNode _cur, MapDir _yDir = MapDir.Up)
    {
        // Walks from _cur toward _entry and records the rooms in m_visitList. While x differs it
        // tries Left first, then moves along _yDir and flips to the opposite direction when
        // blocked; once x matches it steps Up or Down by the sign of disY and stops on the entry
        // cell.
        int dis = _cur.PosX - _entry.PosX;
        int disY = _cur.PosY - _entry.PosY;
        
        // 先一直查找左边是否有分岔路
        bool right = false;
        if (dis != 0)
        {
            if (_cur.ConnectNodes.ContainsKey((int)MapDir.Left))
            {
                m_visitList.Add(_cur);
                _cur.Visited = true;
                
                right = true;
                SearchPath(_entry, GetNode(_cur, MapDir.Left));
            }
            if (!right)
            {
                if (_cur.Visited && m_visitList.Count > 0)
                {
                    m_visitList.RemoveAt(m_visitList.Count - 1);   
                }

                if (_cur.ConnectNodes.ContainsKey((int) _yDir))
                {
                    if (!_cur.Visited)
                    {
                        m_visitList.Add(_cur);
                        _cur.Visited = true;
                    }
                    SearchPath(_entry, GetNode(_cur, _yDir), _yDir);
                }
                else
                {
                    if (!_cur.Visited)
                    {
                        m_visitList.Add(_cur);
                        _cur.Visited = true;
                    }
                 
                    _yDir = GetOppositeDoor(_yDir);
                    if (_cur.ConnectNodes.ContainsKey((int) _yDir))
                    {
                        SearchPath(_entry, GetNode(_cur, _yDir), _yDir);
                    }
                    else
                    {
                        return;
                    }
                }
            }
        }
        else
        {
            if (disY == 0)
            {
                return;
            }
            
            m_visitList.Add(_cur);
            _cur.Visited = true;
            
            MapDir dir = disY > 0 ? MapDir.Up : MapDir.Down;
            SearchPath(_entry, GetNode(_cur, dir));
        }
    }

    // 获取方向门连接的节点
    private MapNode GetNode(MapNode _cur, MapDir _dir)
    {
        // Up lowers y and Down raises it, matching SearchPath; any other direction returns the
        // same cell.
        int x = _cur.PosX;
        int y = _cur.PosY;
        switch (_dir)
        {
            case MapDir.Up:
                y -= 1;
                break;
            case MapDir.Down:
                y += 1;
                break;
            case MapDir.Left:
                x -= 1;
                break;
            case MapDir.Right:
                x += 1;
                break;
        }
        return m_totalMap[x, y];
    }

    // 进入固定关卡
    public void EnterFixLevel(int _id)
    {
        // Starts at room 0 of the fixed level, entering by entryDoors[0] cast to MapDir, and
        // creates the monster pool.
        m_fixLevelId = _id;
        m_fixRoomIndex = 0;
        
        m_inBattle = false;
        CSV.FixLevels.line fixLevelData = CSV.FixLevels.getline(_id);
        string roomId = fixLevelData.levels[0];
        m_curRoomInfo = new MapNode(roomId, MapRoomType.Fix);
        
        GameUtils.CreatePool(PoolType.Monster.ToString());
        SwitchMap((MapDir)fixLevelData.entryDoors[0]);
    }

    // 下一个固定房间
    public void NextFixLevel()
    {
        // Example: with 3 levels and index 2, the last room is done and the player returns to
        // camp.
        CSV.FixLevels.line fixLevelData = CSV.FixLevels.getline(m_fixLevelId);
        if (m_fixRoomIndex >= fixLevelData.levels.Count - 1)
        {    
            debug.log("没有固定房间了");
            EnterCamp();
        }
        else
        {
            m_fixRoomIndex++;
            string roomId = fixLevelData.levels[m_fixRoomIndex];
            m_curRoomInfo = new MapNode(roomId, MapRoomType.Fix);
            SwitchMap((MapDir)fixLevelData.entryDoors[m_fixRoomIndex]);   
        }
    }

    public void OnApplicationPause(bool isfocus) { }
    
    public void OnApplicationFocus(bool isfocus) { }
}

/// <summary>
/// 地图结点
/// </summary>
public class MapNode
{
    /// <summary>
    /// Map config and CSV id of the room.
    /// </summary>
    public string Id;// 房间id
    public int Index;// 房间序号
    public int PosX;// 网格坐标x
    public int PosY;// 网格坐标y
    public MapNodeType NodeType;// 节点类型
    public MapRoomType RoomType;// 房间类型
    /// <summary>
    /// Key is (int)MapDir of the exit door; value is the grid index of the linked room, as read by
    /// GetNodeByIndex.
    /// </summary>
    public Dictionary<int, int> ConnectNodes;// 连接的门
    public bool Occupied;// 是否被占用
    public bool Success;// 房间怪物是否已清除
    public bool Viewed;// 房间已加载过
    /// <summary>
    /// Reset by RoomNumToEntry and set by SearchPath.
    /// </summary>
    public bool Visited;// 房间已读过（加载地图时为查找最短路径服务）
    /// <summary>
    /// Saved with the room and passed to SwitchMap on resume.
    /// </summary>
    public MapDir InDoor;// 进入时的门的位置
    
    /// <summary>
    /// A grid cell at (_x, _y), starting as an unoccupied Null room.
    /// </summary>
    public MapNode(int _x, int _y, MapNodeType _type, int _index = 0)
    {
        Id = string.Empty;
        Index = _index;
        PosX = _x;
        PosY = _y;
        NodeType = _type;
        ConnectNodes = new Dictionary<int, int>();
        RoomType = MapRoomType.Null;
        Occupied = false;
        Success = false;
        Viewed = false;
    }

    /// <summary>
    /// A room with no grid position, used for camp and fixed rooms; PosX and PosY stay 0.
    /// </summary>
    public MapNode(string _id, MapRoomType _type)
    {
        Id = _id;
        RoomType = _type;
        ConnectNodes = new Dictionary<int, int>();
    }

    /// <summary>
    /// Leaves every field at its default except ConnectNodes.
    /// </summary>
    public MapNode()
    {
        ConnectNodes = new Dictionary<int, int>();
    }
    /// <summary>
    /// Setting a type is what marks the cell Occupied.
    /// </summary>
    public void SetType(MapRoomType _roomType)
    {
        RoomType = _roomType;
        Occupied = true;
    }
}
