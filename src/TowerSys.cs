/*
 * Runs the tower mode: choosing the current layer and room, switching scenes, spawning enemies and
 * recording clears. A room change goes through SwitchMap, which defers LoadScene by one frame;
 * LoadScene opens the Loading scene with the map prefab as the next scene. After the map has
 * loaded, DoSwitchMap marks enemy-free rooms cleared, and LoadData loads the scene item bundle,
 * places the player, and over two more frames applies a debuff and either spawns enemies or checks
 * waves. m_towerSave must be loaded by InitMap or EnterTower before rooms are entered or cleared,
 * and m_curRoom and CurStepsData are shared by all of these steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using CSV;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UniRx;

public class TowerSys: Singleton<TowerSys>
{
    /// <summary>
    /// Read through RoomMgr on every access, so it always follows the current room manager's
    /// player.
    /// </summary>
    public Player player { get { return GameUtils.RoomMgr.Player; } }
    private TowerMapGenerator m_generator = new TowerMapGenerator();
    private TowerSave m_towerSave;
    private CompositeDisposable disposable = new CompositeDisposable();

    #region 数据部分

    /// <summary>
    /// 轮回玩法的当前层地图数据（单元数据）
    /// </summary>
    public TowerInfo.line CurStepsData { get; private set; }
    /// <summary>
    /// 轮回玩法的当前房间房间数据
    /// </summary>
    public NodeData m_curRoom;

    /// <summary>
    /// Debuff id rolled for the current room. 0 means none, and it is set back to 0 after the tower
    /// panel is shown.
    /// </summary>
    public int m_bufID = 0;

    #endregion
    public bool IsCommandos = false;
    /// <summary>
    /// Seconds taken to clear the current room, never less than 10 once set by SetCurRoomSuccess.
    /// OnTime sets it to 30 minutes when the network time fails.
    /// </summary>
    public int Time = 0;
    static System.Action ags;
    public DateTime m_beginTime;
    public UIBase Ui;

    /// <summary>
    /// 初始化轮回数据
    /// </summary>
    public void InitMap()
    {
        TowerAward.Instance();
        TowerInfo.Instance();
        m_towerSave = TowerSave.Loads();
        // Continues from the saved current room instead of generating a new layer.
        GetSavedTowerData();
    }

    #region 进入/切换/退出场景

    public void EnterCamp()
    {
        // A Camp node is in NoEnemyRoom, so it never spawns enemies.
        m_curRoom = new NodeData("100", NodeEnum.Camp);   
        Loading.ExecuteGC = true;
        GameManager.Instance.ResetAllModules();
        GameUtils.DestroyPool(PoolType.Monster.ToString());
        GameUtils.DestroyPool(PoolType.Release.ToString());
        GameUtils.BattleUi.SwitchBtns(true);
        SwitchMap();
    }

    /// <summary>
    /// 从基地进入轮回塔时调用
    /// </summary>
    public void EnterTower(int _layer)
    {
        TowerAward.Instance();
        m_towerSave = TowerSave.Loads();
        //生成地图数据
        TowerInfo.line layerData = TowerInfo.getline(NewLayer(_layer));
        layerData.Level = _layer;
        m_towerSave.SetLevel(NewLayer(_layer));
        
        
        // Replaces m_curRoom with the generator's room for this layer, so it must run before
        // EnterRoom saves and loads that room.
        RefreshMapData(layerData);
        
        EnterRoom();
    }

    public void EnterRoom()
    {
        Singleton<SaveManager>.Instance.InTower();
        Singleton<SaveManager>.Instance.InBattle();
        GameUtils.CreatePool(PoolType.Monster.ToString());
        GameUtils.CreatePool(PoolType.Release.ToString());
        GameUtils.PlayerMgr.InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();

        // The room is saved before loading, which is the room GetSavedTowerData later resumes
        // from.
        m_towerSave.SetcurRoom(m_curRoom);
        GameUtils.BattleUi.SwitchBtns(false);

        Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));

        Loading.ExecuteGC = true;
        SwitchMap();
    }

    /// <summary>
    /// 得到存档Data
    /// </summary>
    public void GetSavedTowerData()
    {
        m_curRoom = m_towerSave.curRoom;
        // A resumed room is forced back to uncleared, so an enemy room spawns its enemies again.
        m_curRoom.IsSuccess = false;
        CurStepsData = TowerInfo.getline(NewLayer(m_curRoom.Layer));
        CurStepsData.Level = m_curRoom.Layer;
        GameUtils.CreatePool(PoolType.Monster.ToString());
        GameUtils.CreatePool(PoolType.Release.ToString());
        GameUtils.PlayerMgr.InLevel();
        GameUtils.GetModule<TaskManager>().StartObserveTask();
        GameUtils.BattleUi.SwitchBtns(false);
        Singleton<WpnTriggerMgr>.Instance.DirectTrigger(new TrigArg(WpnTrigCon.InBattle));
        SwitchMap();

    }

    public void SwitchMap()
    {
        // Room timing starts here; SetCurRoomSuccess measures the clear time from this value.
        m_beginTime = TimeTool.CutTime();
        if (GameUtils.BattleUi != null)
            debug.tryCatch(GameUtils.BattleUi.InLoading);

        GameUtils.UiMgr.LoadUI<LoadingScreen>();
        UnloadCurrentScene();
        PlayerSwitchMap();
        debug.log("1切换下一个场景 ID ", m_curRoom.MapId,"name",Maps.getline(m_curRoom.MapId).prefab);
        // An empty or single-space map id sends the player back to camp instead of loading.
        if (m_curRoom.MapId == string.Empty|| m_curRoom.MapId ==" ")
        {
            debug.log(debug.Level.ERR,"1切换下一个场景错误,回城", m_curRoom);
            Quit();
            return;
        }
        // Loading waits one frame after the loading screen is requested and the old scene
        // reference is cleared.
        Observable.NextFrame(FrameCountType.Update).Subscribe(_ =>
        {
            LoadScene();
        });
    }

    public void LoadScene()
    {
        GlobalConfig.NextScene = Maps.getline(m_curRoom.MapId).prefab;
        SceneManager.LoadScene("Loading");    
    }

    //加载完成后执行
    public void DoSwitchMap(MapScene _scene)
    {
        GameUtils.BattleUi.SwitchMiniMapShow(false);
        GameUtils.DestroyPool(PoolType.Monster.ToString());
        GameUtils.DestroyPool(PoolType.Release.ToString());
        // NoEnemyRoom rooms count as cleared on arrival, but only while GameUtils.InBattle holds.
        if (NoEnemyRoom()&& GameUtils.InBattle)
        {   
            SetCurRoomSuccess();
        }
        LoadData(_scene);
    }

    private void LoadData(MapScene _scene)
    {
        GameUtils.ClearAllPools();
        GameUtils.CreatePool(PoolType.Monster.ToString());
        GameUtils.CreatePool(PoolType.Release.ToString());
        string assetName = Maps.getline(m_curRoom.MapId).prefab;
        if (string.IsNullOrEmpty(assetName))
        {
            debug.log("地图不存在啊！亲！");
            Quit();
            return;
        }

        // The subscription is added to disposable, and ClearDisposable runs inside the completion
        // callback, which releases it once the room has loaded.
        AssetBundleMgr.LoadAssetBundlesAsync(new string[]
        {
            "sceneitem",
        }
        ).Subscribe(bundles =>
        {
            NewMapDataHandle(bundles, _scene, assetName, () =>
            {
                vp_GlobalEvent.Send("RoomLoadFinish");
                GameUtils.SendObjFsmEvent(GameUtils.Scene.gameObject, "RoomLoadFinish");
                Singleton<StatisticsMgr>.Instance.AddData(new StatisticsRoom(m_curRoom.MapId));
                // Half a second after the room reports loaded, the EnterRoom event fires and the
                // loading UI closes.
                Timer.Instance.Add(0.5f, 0, () =>
                {
                    vp_GlobalEvent<string>.Send("EnterRoom", m_curRoom.MapId);
                    GameUtils.UiMgr.CloseUI<LoadingScreen>(10);
                    if (GameUtils.BattleUi != null)
                        GameUtils.BattleUi.OutLoading();
                });
                ClearDisposable();
            });
        }).AddTo(disposable);
    }

    void NewMapDataHandle(GameAssetBundle[] _bundles, MapScene _scene, string _assetName, Action _cb)
    {
        // The player starts at towerPos only when the scene has both towerPos and Doors; otherwise
        // the start is the origin. Each door child must have Anim and Item children: Anim is
        // hidden and Item is shown.
        var playerPos = _scene.towerPos != null && _scene.Doors != null ? _scene.towerPos.position : Vector3.zero;
        if (_scene.towerPos != null && _scene.Doors != null)
        {
            for (var i = 0; i < _scene.Doors.transform.childCount; i++)
            {
                _scene.Doors.transform.GetChild(i).Find("Anim").gameObject.SetActive(false);
                _scene.Doors.transform.GetChild(i).Find("Item").gameObject.SetActive(true);
            }
        }

        SetGameScene(_scene, playerPos);
        Singleton<EnemyMgr>.Instance.Clear();
        // The first deferred frame applies the debuff and entry effects after the scene is set.
        // The second frame then either spawns enemies or checks waves.
        Observable.NextFrame(FrameCountType.Update).Subscribe(_1 =>
        { 
            m_bufID = RanBuff(CurStepsData.Debuff.toList()); //加载debuff 目前策划只加载一个
            EffectsMgr.ins.UpdateTowerEffShow(m_bufID.toString());
            player.OnEnterRoom(); //进入房间计算

            if(m_bufID != 0)
            GameUtils.HeroObj.AddBuff(m_bufID);

            Observable.NextFrame(FrameCountType.Update).Subscribe(_2 =>
            {

                if (NeedEnemySpawn())
                {
                    // Layer 1 keeps its existing def. Other layers roll a difficulty from the
                    // layer number and keep a copy of GameUtils.CurDef in the room.
                    if (m_curRoom.Layer != 1)
                    {
                        GameUtils.RangDef(m_curRoom.Layer);
                        m_curRoom.def = new Dictionary<string, int>(GameUtils.CurDef);
                    }//设置怪物品质
                        // _cb, which sends RoomLoadFinish and closes loading, is handed to the
                        // spawner here and to the wave check in the other branch.
                        Singleton<EnemyMgr>.Instance.TowerSpawnEnemies(_scene, m_curRoom, CurStepsData, _cb);

                        Timer.Instance.Add(.1f, 0, ()=>
                        {
                            // The tower panel is loaded once, and on later rooms the existing
                            // panel is refreshed with SetData.
                            if (Ui == null)
                            {
                                Ui = GameUtils.UiMgr.LoadUI<TowerPanel>();
                            }
                            else
                            {
                                GameUtils.UiMgr.GetUI<TowerPanel>().SetData();
                            }
                            m_bufID = 0;
                        });
                }
                else
                {
                    Singleton<EnemyMgr>.Instance.DetectWaveEnemies(_cb);//检测敌人Wave
                }
            });
        });
    }
///移除当前场景对象
    public void UnloadCurrentScene()
    {
        if (GameUtils.RoomMgr.GameScene != null)
        {
            GameUtils.RoomMgr.GameScene = null;
        }
    }

    public void PlayerSwitchMap()
    {
        player.transform.GetComponent<BoxCollider2D>().enabled = false;
        player.Trail.SetActive(false);
        GameUtils.SendPlayerFsmEvent("SwitchRoom");
        vp_GlobalEvent.Send("SwitchRoom");
    }

    public void UpdateGameScene()
    {
        GameUtils.PlayerMgr.ResetLayer();
        GameUtils.PlayerMgr.OutRoom();
        // Moves to the generator's next room for the current layer and reloads that layer's table
        // row with the same NewLayer clamp that EnterTower uses.
        NodeData next = GetRoom(m_curRoom);
        m_curRoom = next;
        CurStepsData = TowerInfo.getline(NewLayer(m_curRoom.Layer));
        CurStepsData.Level = m_curRoom.Layer;

        SwitchMap();
    }

    public void Quit()
    {
        if (Ui != null)
        {
            Ui.Close();
            Ui = null;
        }
        // Stored map data is deleted before returning to camp.
        Singleton<SaveManager>.Instance.DeleteAllMapData();
        GameUtils.RoomMgr.EnterCamp();
        Singleton<WpnTriggerMgr>.Instance.CloseEffect = false;
    }

    public void SetGameScene(MapScene scene, Vector3 playerPos)
    {
        GameUtils.RoomMgr.GameScene = scene;
        player.SetFaceDirection(MapDir.Null);
        player.transform.position = playerPos;
        player.SetSpriteTransPos();

        scene.SetCameraFollow();
        player.transform.GetComponent<BoxCollider2D>().enabled = true;

        player.Trail.SetActive(true);
        player.InLevelEffectsFlow();

        player.InLayerEffectsFlow(); 
    }
    #endregion

    #region 怪物生成

    /// <summary>
    /// 房间节点不生成怪物
    /// </summary>
    /// <returns></returns>
    public bool NoEnemyRoom()
    {
        return m_curRoom.NodeType == NodeEnum.Camp || m_curRoom.NodeType == NodeEnum.Fix || m_curRoom.NodeType == NodeEnum.Amuse || m_curRoom.NodeType == NodeEnum.Merchant;
    }

    public bool NeedEnemySpawn()
    {
        // Only an enemy room that is not yet cleared spawns enemies.
        return !NoEnemyRoom() && !m_curRoom.IsSuccess;
    }

    public void SetCurRoomSuccess()
    {
        m_curRoom.IsSuccess = true;
        Time = TimeTool.GetSecondsDelta(TimeTool.CutTime(), m_beginTime);
        // Example: 7 s elapsed becomes 10, while 42 s stays 42. This floor also reaches the saved
        // Time and the per-layer best records.
        if (Time <= 10) Time = 10;
        m_curRoom.Time = Time;
        m_towerSave.SetcurRoom(m_curRoom);
        // The clear is stored before UprankData and CalculateTotalTime read allRoom. After that, a
        // room from GetRoom is also recorded under its own layer.
        m_towerSave.SetAllRoom(m_curRoom.Layer, m_curRoom);
        m_towerSave.UprankData(m_curRoom);
        m_towerSave.CalculateTotalTime();
        m_towerSave.SetAllRoom(GetRoom(m_curRoom).Layer, GetRoom(m_curRoom));
        // Drops are rolled from the current layer row's group id, weight, content count and group
        // count lists.
        Singleton<DropTower>.Instance.DropList(CurStepsData.GroupId.toList(), CurStepsData.GroupWeight.toList(), CurStepsData.GroupContentNum.toList(), CurStepsData.GroupNum.toList());
        Timer.Instance.Add(.5f, 0, () =>
        {
            GameUtils.UiMgr.LoadUI<TowerLayerAward>();
        });
        Singleton<StatisticsMgr>.Instance.SaveRoomKilledMonsters();
        Singleton<StatisticsMgr>.Instance.SaveKilledMonsters();
    }
    #endregion

    #region 得到下一个门数据
    private NodeData GetRoom(NodeData room)
    {
        NodeData next = null;
        next = m_generator.NextRoom(room.Layer);
        return next;
    }
    #endregion

    #region 统计处理
    public void ClearDisposable()
    {
        disposable.Clear();
    }
    #endregion

    #region 设置新的一层

    public void RefreshMapData(TowerInfo.line _data)
    {
        CurStepsData = _data;
        m_curRoom = m_generator.RefreshData(CurStepsData);
    }
    
    #endregion

    #region 返回系统时间计算秒数
    private void OnTime(NetTimeBag obj)
    {
        // On success, the network time replaces the local start time. On failure, the room time is
        // fixed at 1800 seconds.
        if (obj._netState == NetState.Succeed)
        {
            m_beginTime = obj._dateTime;
        }
        else
        {
            Time = 30 * 60;
            GameUtils.ShowTips("网络连接失败");
            GameUtils.ShowTips("时间信息上传失败");
        }
    }

    #endregion

    /// <summary>
    /// Maps layers above 100 onto rows 91–100: the last digit picks 91–99, and multiples of ten
    /// give 100. Examples: 101 → 91, 157 → 97, 130 → 100, while 100 and below pass through
    /// unchanged.
    /// </summary>
    public int NewLayer(int _layer)
    {
        int temp = _layer;
        if (temp > 100)
        {
            if (temp % 10 != 0)
            {
                temp = 90 + temp % 10;
            }
            else temp = 100;
        }
        return temp;
    }

    /// <summary>
    /// lst must be non-empty. A first entry of 0 means the layer has no debuff; otherwise one entry
    /// is picked by GameUtils.Range over indices 0 to Count-1.
    /// </summary>
    public int RanBuff(List<int> lst)
    {
        if (lst[0] == 0)
        {
            return 0;
        }
        int rt = GameUtils.Range(0, lst.Count-1); ;
        return lst[rt];
    }
}
