/*
 * Manages one room scene. Awake stores the active scene name and registers messages. Start then
 * hands the map to the tower system, the room manager, or, in debug test mode, the room manager's
 * test setup. Init builds the door lookup from child MapDoor components, shows the doors that lead
 * to existing rooms, builds enemy spawn candidates from the map's CSV row, may restore the room's
 * chest, and returns where the hero enters. GetSpawnPos later draws positions from those
 * candidates. MapSuccess opens doors and spawns the chest through a two-step queue, with m_curRoom
 * and m_doorDic shared across all of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using PathologicalGames;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using Util;
using Debug = System.Diagnostics.Debug;

public class MapScene : MonoBehaviour
{
    /// <summary>
    /// Grid of candidate spawn points inside one collider's bounds. Columns start at a random X and
    /// step by monsterX in both directions. Example: minX 0, maxX 10, firstX 4, monsterX 3 gives
    /// columns 4, 7, 10, then 1 (−2 is out), before shuffling.
    /// </summary>
    public class SpawnArea
    {
        public Bounds Area;                             //区域
        public List<AxisX> Xs;                          //X轴上的所有位置

        public SpawnArea(Collider2D _area, CSV.Maps.line _mapData)
        {
            // Bounds is a struct, so the area is fixed when the constructor runs; moving the
            // collider later does not change this grid.
            Area = _area.bounds;
            Xs = new List<AxisX>();

            var minX = Area.center.x - Area.extents.x;                     //区域X的最小值
            var maxX = Area.center.x + Area.extents.x;                     //区域X的最大值
            var firstX = UnityEngine.Random.Range(minX, maxX);             //保证X轴上至少有一个位置可用

            Xs.Add(new AxisX(firstX, Area, _mapData));         

            int i = 0;
            var newX = firstX;
            while (true)
            {
                // Walks right from the first column until a step passes maxX; the loop below walks
                // left until a step drops under minX.
                newX = firstX + (_mapData.monsterX * (++i));
                if (newX <= maxX)
                {
                    Xs.Add(new AxisX(newX, Area, _mapData));
                }
                else
                {
                    break;
                }
            }
            
            i = 0;
            while (true)
            {
                newX = firstX - (_mapData.monsterX * (++i));
                if (newX >= minX)
                {
                    Xs.Add(new AxisX(newX, Area, _mapData));
                }
                else
                {
                    break;
                }
            }
            
            // Only the column order is randomised; each column's Y slots keep their generated
            // order.
            GameUtils.GetDisorderedList(ref Xs);             //将集合打乱顺序

        }

        /// <summary>
        /// One column of Y slots. Item2 is false while a slot is free; GetSingleAreaPos flips it to
        /// true when it hands the slot out.
        /// </summary>
        public class AxisX
        {
            public float X;                                     //X坐标值
            public List<UniRx.Tuple<float, bool>> Ys;                //Y轴 包含当前坐标值 和是否可用


            public AxisX(float _x, Bounds _area, CSV.Maps.line _mapData)
            {
                X = _x;
                
                Ys = new List<UniRx.Tuple<float, bool>>();

                var maxY = _area.center.y + _area.extents.y;                     //区域Y的最大值
                var minY = _area.center.y - _area.extents.y;                     //区域Y的最小值
                var firstY = UnityEngine.Random.Range(minY, maxY);               //保证Y轴上至少有一个位置可用

                Ys.Add(new UniRx.Tuple<float, bool>(firstY, false)); //默认都是可用的
                // a1 is never positive and a2 never negative. The steps go toward whichever edge
                // is farther, and only in that direction.
                var a1 = firstY - maxY;
                var a2 = firstY - minY;
                var sign = true;                                 //默认先加

                // Example: minY 0, maxY 10, firstY 7, monsterY 2. |a2| = 7 ≥ |a1| = 3, so it steps
                // down: 7, 5, 3, 1, then −1 stops. The 7–10 side gets no extra slots.
                if (Mathf.Abs(a2) >= Mathf.Abs(a1))
                    sign = false;

                int i = 0;
                // Despite its name, newX holds each Y candidate of this column.
                var newX = firstY;
                while (true)
                {
                    newX = firstY + (_mapData.monsterY * (++i) * (sign ? 1 : -1));
                    if (newX <= maxY && newX >= minY)
                    {
                        Ys.Add(new UniRx.Tuple<float, bool>(newX, false)); //默认都是可用的
                    }
                    else
                    {
                        break;
                    }
                }


            }
        }
   
    }

    /// <summary>
    /// Parsed from the map row's DivisionType field in CountEnemInitPos. Vertical uses the
    /// SpawnArea grids, Balance uses one position list per area, and Rand uses one merged list.
    /// </summary>
    public enum DivisionType
    {
        Vertical = 1,
        Balance = 2,
        Rand = 3,
    }

    #region serializedField
    /// <summary>
    /// The bounds of these colliders are the only sources of enemy spawn candidates in every
    /// layout.
    /// </summary>
    [SerializeField] private Collider2D[] spawnAreas;
    /// <summary>
    /// Offset from this map's transform, used as the entry point for Camp and Boss rooms and when
    /// the entry door is not found. In test mode a non-zero value is instead passed to the test
    /// setup as the player position.
    /// </summary>
    [SerializeField] protected Vector2 defaultPos;
    [SerializeField] public Transform towerPos;
    [SerializeField] public GameObject Doors;
    /// <summary>
    /// Offset from the map's transform where the chest and the end-of-chapter door are placed.
    /// </summary>
    [SerializeField] protected Vector3 chestPos = new Vector3(10f,0,0);
    #endregion

    #region publicField

    /// <summary>
    /// Set in Awake from the active scene's name; SetCameraFollow uses it as the key into the audio
    /// table.
    /// </summary>
    [HideInInspector] public string MapName { get; private set; }
    public Collider2D bounceArea;

    public float camViewSize = 4.8f;
    /// <summary>
    /// Assigned in SetCameraFollow. The MapArea setter calls it, so the setter needs
    /// SetCameraFollow to have run first.
    /// </summary>
    [HideInInspector] public CameraFollow camFollow;

    public Vector3 bossPos = Vector3.zero;
    public BoxCollider2D AvatarArea;
    public List<Vector3> enemPos = new List<Vector3>();

    #endregion

    #region protectField

    /// <summary>
    /// Filled only for the Vertical layout. GetSingleAreaPos removes used-up columns from it.
    /// </summary>
    protected List<SpawnArea> m_spawnAreaData = new List<SpawnArea>(); //生成区域
    protected List<int> m_monsters = new List<int>() { }; //本场景敌人ID      
    /// <summary>
    /// Looked up through GameUtils on every access rather than stored.
    /// </summary>
    protected RoomManager m_mgr { get { return GameUtils.GetModule<RoomManager>(); } }
    //所有的门
    protected Dictionary<int,MapDoor> m_doorDic;
    protected NodeData m_curRoom;
    protected MapDir m_enterDoor;
    /// <summary>
    /// If set, SetCameraFollow places a copy under the main camera under the same name, and
    /// OnDestroy finds that copy by name to destroy it.
    /// </summary>
    protected GameObject camAttachment;
    /// <summary>
    /// Recorded by OnOpenDoor. At chapter end SpawnChest places the chest here instead of at
    /// chestPos.
    /// </summary>
    protected Vector3 m_lastMonsterPos;
    #endregion

    #region privateField

    public MapChest chest;

    #endregion


    /// <summary>
    /// The getter returns the nav map's collider. The setter copies another collider's size and
    /// world-space centre into it, rebounds the camera, and regenerates the nav map; a null value
    /// falls back to this object's collider. Example: offset (1,0) at position (10,2) with size
    /// (20,10) becomes offset (11,2), so the camera's follow area runs from (1,−3) to (21,7).
    /// </summary>
    public BoxCollider2D MapArea
    {
        get
        {
            var area = PolyNav2D.current.GetComponent<BoxCollider2D>();
            return area;
        }
        set
        {
            var area = PolyNav2D.current.GetComponent<BoxCollider2D>();
            value = value ?? this.GetComponent<BoxCollider2D>();
            area.size = value.size;
            area.offset = value.offset + (Vector2) value.transform.position;
            
            var min = area.offset - area.size / 2;
            camFollow.SetFollowArea(min,min+area.size);
            PolyNav2D.current.GenerateMap(true);
        }
    }

    protected virtual void Awake()
    {
        // Debug test runs have no loading flow, so this creates the camera under GameManager and
        // requests the SceneTestRunner that Start looks up.
        if (MonoSingleton<GameManager>.Instance.isDebug && MonoSingleton<GameManager>.Instance.IsTest)
        {
            var resCamera = Resources.Load("Main Camera") as GameObject;
            var cam = Instantiate(resCamera, new Vector3(0,0,-7), Quaternion.identity, MonoSingleton<GameManager>.Instance.gameObject.transform);
            cam.name = "Main Camera";
            MonoSingleton<GameManager>.Instance.gameObject.GetSafeComponent<SceneTestRunner>();
        }

        MapName = GetMapName();
        // Virtual hook for subclasses; OnDestroy calls the matching unregister hook.
        RegisterAllMessages();
    }

    protected virtual void Start()
    {
        // In test mode the normal map switch is skipped entirely. The position comes from
        // defaultPos unless that is zero, then from the scene runner.
        if (MonoSingleton<GameManager>.Instance.isDebug && MonoSingleton<GameManager>.Instance.IsTest)
        {
            Vector2 pos = Vector3.zero;
            if (defaultPos != Vector2.zero)
            {
                pos = defaultPos;
            }
            else
            {
                pos = GameObject.FindObjectOfType<SceneTestRunner>().playerPos;
            }
            GameUtils.GetModule<RoomManager>().SetTestScene(this,pos);
            return;
        }

        if (GameUtils.InTower)
        {
            Singleton<TowerSys>.Instance.DoSwitchMap(this);
        }
        else
        {
            m_mgr.DoSwitchMap(this);    
        }
        
    }


   
    protected virtual void OnDestroy()
    {
        if (camAttachment != null && camFollow != null)
        {
            // Looks the camera child up by camAttachment.name, which relies on SetCameraFollow
            // having given the copy that same name.
            Destroy(camFollow.transform.Find(camAttachment.name).gameObject);
            camAttachment = null;
            camFollow = null;
        }

        m_spawnAreaData = null;
        m_monsters.Clear();
        m_monsters = null;

        UnregisterAllMessages();

    }

    protected virtual void RegisterAllMessages()
    {
    }

    protected virtual void UnregisterAllMessages() { }

    /// <summary>
    /// Sets up the main camera to follow the hero inside the nav collider. It folds the collider's
    /// transform position into its offset and then zeroes the position, so the offset is in world
    /// space; this is the same convention the MapArea setter uses. On a repeat call the position is
    /// already zero, so the offset does not shift again.
    /// </summary>
    public void SetCameraFollow()
    {
        Camera cam = Camera.main;
        camFollow = cam.GetComponent<CameraFollow>();

        var area = PolyNav2D.current.GetComponent<BoxCollider2D>();
        //地编设置好的碰撞器位置确定。
        area.offset = area.offset + (Vector2) area.transform.position;

        area.transform.position = Vector3.zero;

        // The follow area is the collider's rectangle: from offset − size/2 to that corner plus
        // size.
        var min = area.offset - area.size / 2;
        cam.orthographicSize = camViewSize;
        camFollow.Init(GameUtils.Hero.transform, cam, min, min + area.size);
        camFollow.lookAheadPos = 0;

        // If the map has a PlayMaker FSM called "main", its cameraFollow variable is pointed at
        // the camera.
        var fsm = PlayMakerFSM.FindFsmOnGameObject(gameObject, "main");
        if (fsm != null)
        {
            fsm.Fsm.GetFsmGameObject("cameraFollow").Value = cam.gameObject;
        }
            
        
        if (camAttachment != null)
        {
            var go = Instantiate(camAttachment, Camera.main.transform);
            go.name = camAttachment.name;
        }

        // Music starts 0.1 s later. It uses the default track name unless the audio table has a
        // row keyed by this scene's name.
        Timer.Instance.Add(0.1f, 1, () =>
        {
            string audio = "zhandoubeijing";
            if (CSV.Audio.Instance().Datadic.ContainsKey(MapName))
                audio = CSV.Audio.getline(MapName).audio;

            GameUtils.PlayMusic(audio, false);
            
        });
    }

    /// <summary>
    /// Prepares the room for entry and returns the hero's spawn position. It also tells the room
    /// manager which door was used, falling back to Left.
    /// </summary>
    public virtual Vector3 Init(MapDir _indoor,NodeData _curRoom)
    {
        m_curRoom = _curRoom;

        // Camp and Boss rooms skip the door setup, spawn candidates and chest, and enter at
        // defaultPos relative to the map.
        if (_curRoom.NodeType == NodeEnum.Camp || _curRoom.NodeType == NodeEnum.Boss)
        {
            m_mgr.SetCurSceneEnterDoor(MapDir.Left);
            return defaultPos + this.transform.position.toVector2();
        }

        //教学关的默认处理
        if (_curRoom.NodeType == NodeEnum.Fix)
        {
            // Fixed rooms keep every door in its default visibility. Each child MapDoor needs a
            // distinct pos, or Add throws, and _indoor must be one of them, or the indexer throws.
            m_doorDic = new Dictionary<int, MapDoor>();
            MapDoor[] doors = this.GetComponentsInChildren<MapDoor>();
            for (int i = 0; i < doors.Length; i++)
            {
                m_doorDic.Add((int)doors[i].pos, doors[i]);
            }
            m_enterDoor = _indoor;
            return m_doorDic[(int)m_enterDoor].GetEnterPos();
        }

        //初始化数据
        m_doorDic = new Dictionary<int, MapDoor>();
        MapDoor[] doorss = this.GetComponentsInChildren<MapDoor>();
        for (int i = 0; i < doorss.Length; i++)
        {
            m_doorDic.Add((int)doorss[i].pos,doorss[i]);
        }

        //隐藏全部入口
        foreach (var v in m_doorDic)
        {
             v.Value.SetVisibleStatus(false);
        }

        //显示当前房间存在的入口
        for (int j = 0; j < m_curRoom.Doors.Count; j++)
        {
            // A door is shown only if the room manager finds a room behind it, and it is tagged
            // with that room's type.
            var next = m_mgr.GetRoomByDoor(m_curRoom, m_curRoom.Doors[j]);
            if (next != null)
            {
                MapDoor curDoor;
                if (m_doorDic.TryGetValue((int) m_curRoom.Doors[j], out curDoor))
                {
                    curDoor.SetRoomType(next.NodeType);
                    curDoor.SetVisibleStatus(true);
                }
            }
        }

        //当前房间不需要生成敌人，则出口使用常开动画
        if (!m_mgr.NeedEnemySpawn() && !m_mgr.IsChapterEnd())
        {
            for (int i = 0; i < m_curRoom.Doors.Count; i++)
            {
                MapDoor _curDoor;
                if (m_doorDic.TryGetValue((int) m_curRoom.Doors[i], out _curDoor))
                    _curDoor.PlayStayOpenAnim(true);
            }
        }
        
        //初始化敌人生成位置
        CountEnemInitPos();

        //是否需要生成宝箱
        if (m_curRoom.IsSuccess)
        {
            // A room already won gets its chest back in the already-spawned form.
            SpawnChest(true);
        }

        //是否能够找到指定门
        m_enterDoor = _indoor;
        MapDoor doors1;
        // An entry door not found in this map falls back to the Left direction and defaultPos.
        if (m_doorDic.TryGetValue((int)m_enterDoor, out doors1))
        {
            m_mgr.SetCurSceneEnterDoor(m_enterDoor);
            return doors1.GetEnterPos();
        }
        else
        {
            m_mgr.SetCurSceneEnterDoor(MapDir.Left);
            return defaultPos + this.transform.position.toVector2();
        }
    }

    /// <summary>
    /// Reset from the CSV row on each CountEnemInitPos call; GetSpawnPos switches on it right after
    /// that call.
    /// </summary>
    private DivisionType curDivisionType = DivisionType.Vertical;
    private List<List<Vector3>> BalanceAllPos;
    private List<Vector3> RandAllPos;

    /// <summary>
    /// Builds spawn candidates for the layout rule in the map's CSV row. Every call rebuilds the
    /// areas from scratch (Vertical clears m_spawnAreaData first).
    /// </summary>
    private void CountEnemInitPos()
    {
        var data = CSV.Maps.getline(m_curRoom.MapId);
        curDivisionType = data.DivisionType.toEnum<DivisionType>();

        //根据区域分布初始化所有位置数据
        if (curDivisionType == DivisionType.Vertical)  //垂直分布
        {
            m_spawnAreaData.Clear();
            for (int i = 0; i < spawnAreas.Length; i++)
            {
                // Reads the same CSV row as data above.
                m_spawnAreaData.Add(new SpawnArea(spawnAreas[i], CSV.Maps.getline(m_curRoom.MapId)));
            }
        }
        else if (curDivisionType == DivisionType.Balance)   //平均分布
        {
            BalanceAllPos = new List<List<Vector3>>();
            for (int i = 0; i < spawnAreas.Length; i++)
            {
                // GameUtils.AreaPos produces the candidate list for one area, using monsterX and
                // monsterY as spacing; each area keeps its own list.
                BalanceAllPos.Add(GameUtils.AreaPos(spawnAreas[i].bounds, data.monsterX, data.monsterY));
            }
        }
        else if (curDivisionType == DivisionType.Rand)  //完全随机分布
        {
            RandAllPos = new List<Vector3>();
            for (int i = 0; i < spawnAreas.Length; i++)
            {
                //将每个生成区域里所有位置放到一起
                var poss = GameUtils.AreaPos(spawnAreas[i].bounds, data.monsterX, data.monsterY);      
                RandAllPos.AddRange(poss);                          
            }
        }
    }

    /// <summary>
    /// When combat starts, only the entry door closes. Camp rooms, Boss rooms and rooms without
    /// enemies are left alone, and so is a missing or Null entry door.
    /// </summary>
    public void DoorTrigger()
    {
        if (m_curRoom.NodeType == NodeEnum.Camp || m_curRoom.NodeType == NodeEnum.Boss || !m_mgr.NeedEnemySpawn())
            return;

        //第一扇门要播动画 其余门，当第一扇门动画播完之后才播动画
        MapDoor enterDoor;
        if (m_enterDoor != MapDir.Null && m_doorDic.TryGetValue((int)m_enterDoor, out enterDoor))
            enterDoor.PlayCloseAnim();

    }

    /// <summary>
    /// Runs when the room is cleared. A fixed room opens only its Right door. At chapter end the
    /// clear is saved, statistics are sent, and the end-of-chapter door is loaded. A Boss room that
    /// is not the chapter end opens nothing, and every other room opens all its listed doors.
    /// </summary>
    protected virtual void OnOpenDoor(Vector3 _lastMonsterPos)
    {
        if (MonoSingleton<GameManager>.Instance.IsTest)
            return;
        m_lastMonsterPos = _lastMonsterPos;

        if (m_curRoom.NodeType == NodeEnum.Fix)
        {
            m_doorDic[(int) MapDir.Right].PlayOpenAnim();
            return;
        }

        //播放所有门的动作
        if (m_mgr.IsChapterEnd())
        {
            debug.log("本章节已经全部打通！");
            var diff = Singleton<SaveManager>.Instance.GetMapData<UniRx.Tuple<int ,int>>(SaveManager.MapSaveKey.Diff);
            
            //记录通关信息
            SaveManager.Instance.SaveChapterMax(diff.Item1, diff.Item2);
            
            SendEndChapterStatistics(diff,_lastMonsterPos);
            Singleton<StatisticsMgr>.Instance.AddData(
                new StatisticsChapter(diff.Item1,diff.Item2),
                new StatisticsWeapon("Sta_Wpn_Cp"
                    ,Singleton<PlayerEquipMgr>.Instance.CurWpn.Type)
            );
            
            //当前显示结束门动画
            AssetBundleMgr.LoadAssetBundleAsync("sceneitem", "EndChapterDoor")
                .Subscribe(go =>
                    {
                        // MapSuccess looks for this exact child name and returns early once it
                        // exists, so later success calls in this scene do nothing.
                        go.name = "EndChapterDoor";
                        go.transform.SetParent(transform);
                        bool flag;
                        // Placed at chestPos relative to the map; the flag returned by
                        // toScenePosRational is not used.
                        go.transform.position = GameUtils.toScenePosRational(
                            chestPos + transform.position,out flag);
                    });
        }
        else
        {
            if (m_curRoom.NodeType == NodeEnum.Boss)
            {
                return;
            }

            for (int i = 0; i < m_curRoom.Doors.Count; i++)
            {
                MapDoor openDoor;
                if (m_doorDic.TryGetValue((int) m_curRoom.Doors[i], out openDoor))
                    openDoor.PlayOpenAnim();
            }
        }
    }

    /// <summary>
    /// Returns the enemy positions for one wave. The count is a roll between the first two
    /// monsterNumber entries plus _eliteNum. An empty entry list gives no positions. Candidates are
    /// rebuilt first, so every call starts with all Vertical slots free again.
    /// </summary>
    public List<Vector3> GetSpawnPos(int _eliteNum, NodeData _curRoom = null)
    {
        var ret = new List<Vector3>();
        if (_curRoom!=null)
            m_curRoom = _curRoom;

        var i = CSV.Maps.getline(m_curRoom.MapId).monsterNumber;
        if (i.Count <= 0)
        {
            return new List<Vector3>();
        }

        // A non-empty monsterNumber is indexed at 0 and 1, so it needs at least two entries.
        var num = GameUtils.Range(i[0], i[1]) + _eliteNum;
        debug.log("地图" + m_curRoom.MapId + "敌人生成数量: " + num);

        CountEnemInitPos();

        switch (curDivisionType)
            {
                case DivisionType.Vertical:
                    // This check only logs; the call below still runs.
                    if (m_spawnAreaData == null)
                        debug.log("该地图没有配置怪物生成区！");

                    ret = GetSingleAreaPos(num);
                    break;
                case DivisionType.Balance:
                    // Example: 9 enemies over 4 areas gives 2.25, so average is 2. floatNum is 9 %
                    // 4 = 1, so the first area is asked for 3 and the others for 2 each.
                    var average = (num / (float)BalanceAllPos.Count).toInt();
                    if (average == 0)
                    {
                        // Used when there are fewer enemies than about half the areas. Example: 1
                        // enemy over 3 areas asks for one position from the first area and then
                        // stops.
                        for (int j = 0; j < BalanceAllPos.Count; j++)
                        {
                            ret.AddRange(BalanceAllPos[j].CopyList(1));
                            if (ret.Count >= num)
                                break;
                        }
                    }
                    else
                    {
                        var floatNum = num % BalanceAllPos.Count;
                        for (int j = 0; j < BalanceAllPos.Count; j++)
                        {
                            var comNum = average;
                            if (j == 0)
                                comNum += floatNum;
                            ret.AddRange(BalanceAllPos[j].CopyList(comNum));
                        }
                    }

                    break;

                case DivisionType.Rand:
                    ret.AddRange(RandAllPos.CopyList(num));
                    break;
            }

        return ret;
    }

    /// <summary>
    /// Each pass picks a random area that still has columns, then a random column, and takes that
    /// column's free slots in order. This is why enemies cluster vertically. The result can be
    /// shorter than _totalNum once every column is used up.
    /// </summary>
    private List<Vector3> GetSingleAreaPos(int _totalNum)
    {
        var posList = new List<Vector3>();
        while (posList.Count < _totalNum)
        {
            var index = -1;

            var vaildList = new List<int>();
            for (var i = 0; i < m_spawnAreaData.Count; i++)
            {
                if(m_spawnAreaData[i].Xs.Count > 0)
                    vaildList.Add(i);
            }

            if (vaildList.Count > 0)
                index = vaildList[UnityEngine.Random.Range(0, vaildList.Count)];

            if (index < 0)
                return posList;

            var data = m_spawnAreaData[index];
            var xIndex = UnityEngine.Random.Range(0, data.Xs.Count);                        
            var invaildNum = 0;
            var yList = data.Xs[xIndex].Ys;
            // Example: 3 needed, column slots 7, 5, 3, 1 all free. It takes 7, 5 and 3 and
            // returns; the column keeps slot 1 free.
            for (int i = 0; i < yList.Count; i++)
            {
                invaildNum++;
                if (!yList[i].Item2)
                {
                    posList.Add(new Vector3(data.Xs[xIndex].X, yList[i].Item1, 0));
                    // The tuple is immutable, so a new one replaces it to mark the slot taken.
                    yList[i] = new UniRx.Tuple<float, bool>(yList[i].Item1, true);
                    
                }
               

                if (posList.Count >= _totalNum)
                    return posList;
            }

            // invaildNum counts every slot visited. It reaches the column's length only after a
            // full walk, and that column is then dropped.
            if (invaildNum >= yList.Count)
                data.Xs.RemoveAt(xIndex);

        }
        return posList;
    }

    public void MapSuccess(Vector3 _lastMonPos)
    {
        // Once the end-of-chapter door exists, success has already been handled in this scene.
        var obj = gameObject.FindNode("EndChapterDoor");
        if(obj)return;
        // The door opening runs first; 0.1 s later the callback moves the queue on to spawning the
        // chest.
        var perform = new PerformQueue();
        
        perform.Add((bc) =>
        {
            OnOpenDoor(_lastMonPos);             
            Timer.Instance.Add(0.1f, 1, bc);
        });

        perform.Add((bc) =>
        {
            SpawnChest(false);
            Timer.Instance.Add(0.1f, 1, bc);

        });

        perform.Next();

        m_mgr.SetCurRoomSuccess();

        GameUtils.BattleUi.m_boxeff.Play();

        if (SpriteEmo.m_spriteEmo != null)
        {
            SpriteEmo.m_spriteEmo.ShowEmo();            
        }
        
    }

    /// <summary>
    /// Loads the chest prefab for this room. Chest data is saved per room coordinates on first use,
    /// so re-entering a won room rebuilds the same chest. With _spawned the MapChest sits on the
    /// root object. Otherwise the "OpenChest" FSM event is sent and the MapChest comes from the
    /// "baoxiang" child.
    /// </summary>
    private void SpawnChest(bool _spawned)
    {
        if (m_mgr.NoEnemyRoom())
            return;

        ChestData chestData =
            Singleton<SaveManager>.Instance.GetRoomData<ChestData>(SaveManager.MapSaveKey.Chest, m_curRoom.X, m_curRoom.Y);
        if (chestData == null)
        {
            chestData = new ChestData(m_curRoom);
            Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.Chest, m_curRoom.X, m_curRoom.Y, chestData);
        }

        var name = GetChestName(chestData,_spawned);
        if (String.IsNullOrEmpty(name))
        {
            return;
        }

        AssetBundleMgr.LoadAssetBundleAsync("sceneitem", name)
            .Subscribe(go =>
                {
                    go.transform.SetParent(transform);
                    bool flag;
                    // At chapter end the chest appears where the last monster was; otherwise it
                    // appears at chestPos relative to the map.
                    var pos = m_mgr.IsChapterEnd()?m_lastMonsterPos:chestPos + transform.position;
                    go.transform.position = GameUtils.toScenePosRational(pos, out flag);
                    if (_spawned)
                    {
                        chest = go.GetSafeComponent<MapChest>();
                    }
                    else
                    {
                    //打开宝箱改为开关形式
                    GameUtils.SendObjFsmEvent(go, "OpenChest", "main");
                    chest = go.transform.Find("baoxiang").GetSafeComponent<MapChest>();
                    }
                    chest.Init(chestData);
                });
    }

    /// <summary>
    /// Bonus chests always use the first name set, and Normal chests use it only when _spawned.
    /// Every other case uses the second set. Null, Qua_Max and unlisted qualities return an empty
    /// name, and SpawnChest then loads nothing.
    /// </summary>
    public string GetChestName(ChestData _data,bool _spawned = false)
    {
        
        if (_data.Type == ChestType.Bonus || (_data.Type == ChestType.Normal && _spawned) )
        {
            switch (_data.Qua)
            {
                case ChestQuality.Null:
                case ChestQuality.Qua_Max:
                    return String.Empty;

                case ChestQuality.Qua_1:
                    return "mapbaoxiangxiao";
                case ChestQuality.Qua_2:
                    return "mapbaoxiang";
                case ChestQuality.Qua_3:
                    return "mapbaoxiangda";
                default:
                    return String.Empty;
            }
        }
        else
        {
            switch (_data.Qua)
            {
                case ChestQuality.Null:
                case ChestQuality.Qua_Max:
                    return String.Empty;

                case ChestQuality.Qua_1:
                    return "mapchestPoint1";
                case ChestQuality.Qua_2:
                    return "mapchestPoint2";
                case ChestQuality.Qua_3:
                    return "mapchestPoint3";
                default:
                    return String.Empty;
            }
        }
    }

    private string GetMapName()
    {
        return SceneManager.GetActiveScene().name;
    }

    /// <summary>
    /// 开房间当前所有门或开某一个门
    /// </summary>
    public void OpenOrCloseDoor(bool _all,bool _open,MapDir _dir = MapDir.Null)
    {
        // With _all the _dir argument is ignored and only the doors listed for the current room
        // are affected; a listed door missing from the map is skipped.
        if (_all)
        {
            for (int i = 0; i < m_curRoom.Doors.Count; i++)
            {
                MapDoor roomDoor;
                if (!m_doorDic.TryGetValue((int)m_curRoom.Doors[i], out roomDoor))
                    continue;
                if(_open)
                    roomDoor.PlayOpenAnim();
                else
                    roomDoor.PlayCloseAnim();
            }
        }
        else
        {
            
            MapDoor door;
            if (m_doorDic.TryGetValue((int) _dir, out door))
            {
                if(_open)
                    door.PlayOpenAnim();
                else
                    door.PlayCloseAnim();
            }
            else
            {
                debug.log("该地图中没有这个门!");
            }
        }
    }

    public MapDoor GetDoor(MapDir mapDir)
    {
        // Null before Init has built the lookup, which includes Camp and Boss rooms, and also when
        // this map has no door in that direction.
        if (m_doorDic == null)
        {
            return null;
        }

        MapDoor mapDoor;
        m_doorDic.TryGetValue((int) mapDir, out mapDoor);
        return mapDoor;
    }

    private void Saves(Scene _scene)
    {
        debug.log(_scene.name);
    }
    
    /// <summary>
    /// 爬塔模式下的地图成功功能
    /// </summary>
    public void TowerSuccess()
    {
        Singleton<TowerSys>.Instance.SetCurRoomSuccess();
    }

    /// <summary>
    /// 发送结束本章的事件统计
    /// </summary>
    private void SendEndChapterStatistics(UniRx.Tuple<int, int> _diff,Vector3 _lastMonsterPos)
    {
        //本章节的统计
        var chapter = _diff.Item1;
        // Level labels are one-based, so a diff of (3, 0) is reported as "3_1".
        var lv = _diff.Item2 + 1;
        //通过章节统计上报
		MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelUse",
            new object[]
            {
                "completed",
                string.Format("{0}_{1}", chapter, lv)
            });
		//通过关卡使用武器的等级
        var curWpn = Singleton<PlayerEquipMgr>.Instance.CurWpn;
        MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("WeaponLevelPass",
            new object[]
            {
                curWpn.Type,
                string.Format("{0}_{1}", chapter, lv),
                curWpn.Level
            });
        //精灵使用率统计
        int fightSpriteNum = Singleton<SaveManager>.Instance.GetFightSpriteNum(0);
        // The sprite event is sent only when the count is non-zero.
        if (fightSpriteNum != 0)
        {
            MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelPassSprite",
                new object[]
                {
                    string.Format("{0}_{1}", chapter, lv),
                    fightSpriteNum
                });
        }

        //怪物杀敌统计
        for (var i = 1; i <= 2; i++)
        {
            var type = i;
            var num = Singleton<SaveManager>.Instance.GetMonsterKill(type);
            MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("MonsterKill",
                new object[]
                {
                    type,               //怪物类型
                    string.Format("{0}_{1}", chapter, lv),      //当前章节关卡
                    num             //杀敌数量
                });
        }

        if (Singleton<SaveManager>.Instance.IsFistPass(chapter, lv))
        {
            debug.log("第一次通过" + chapter + "_" + lv + "关卡");
            //第一次通关统计
			MonoSingleton<GameManager>.Instance.platformGateway.SendEvent("LevelFirstPass",
                new object[]
                {
								string.Format("{0}_{1}", chapter, lv),
                    GameUtils.Hero.m_PlayeAttrStrategy.Attr.m_Level
                });
            //掉落boss首杀道具
            var list = m_mgr.CurChapterData.bossDrop.toList()[0];
            for (int i = 0; i < list.Count; i++)
            {
                var itemId = list[i];
                ItemCollect.AddDrop(itemId, _lastMonsterPos, _lastMonsterPos,true);
                debug.log("Boss首杀单独掉落ID: " + itemId);
            }
        }
        else
        {
            //掉落boss非首杀道具
            var list = m_mgr.CurChapterData.bossDrop.toList()[1];
            for (int i = 0; i < list.Count; i++)
            {
                var itemId = list[i];
                ItemCollect.AddDrop(itemId, _lastMonsterPos, _lastMonsterPos, true);
                debug.log("Boss非首杀单独掉落ID: " + itemId);
            }
        }
    }
}
