/*
 * Spawns enemies into a map room and keeps the alive counts that decide when a room or a wave is
 * cleared. SpawnEnemies and TowerSpawnEnemies read the room's monster types and weights. They
 * either spawn a boss at once or fill DoSpawnList with type and position pairs, which DoSpawnAll
 * drains one enemy per LateUpdate before running the stored callback. DoSpawn turns a type into a
 * random model id from GenericDataHolder.MonsterSpawnDic, and Creation loads and initialises that
 * prefab. DetectWaveEnemies preloads inactive wave enemies that DoSpawnEnemyWave later switches
 * on, while the Add and Delete methods keep placeholder counts and fire success or wave-clear
 * events when a count drops to zero.
 */
using System.Collections.Generic;
using CSV;
using UnityEngine;
using UniRx;
using System;

/// <summary>
/// 敌人生成管理器
/// </summary>
public class EnemyMgr : Singleton<EnemyMgr>
{
    /// <summary>
    /// 回调：刷怪结束
    /// </summary>
    private Action OnSpawnEnemies;
    private Camera main;
    /// <summary>
    /// Caches Camera.main on first use; a destroyed Unity object compares equal to null, so the
    /// getter queries Camera.main again once the cached camera is gone.
    /// </summary>
    private Camera Main
    {
        get
        {
            if (main == null)
            {
                main = Camera.main;
            }
            return main;
        }
    }

    /////////////////////////////////////////////////////////

    private List<Monster> curMonstersInfo = new List<Monster>();
    /// <summary>
    /// Each read rebuilds the list without entries that test false, as destroyed Unity objects do,
    /// and stores that copy back in the field. The copy is built from the last element to the
    /// first, so every read also reverses the order of the survivors. Add or Remove on the returned
    /// list changes the stored list, since both are the same object.
    /// </summary>
    public List<Monster> CurMonstersInfo
    {
        get
        {
            var t = new List<Monster>();
            for (var i = curMonstersInfo.Count - 1; i >= 0; i--)
            {
                if (curMonstersInfo[i])
                {
                    t.Add(curMonstersInfo[i]);
                }
            }
            curMonstersInfo = t;
            return curMonstersInfo;
        }
        set { curMonstersInfo = value; }
    }

    /// <summary>
    /// Holds one placeholder per live enemy; only Count is read, as the room's alive total that
    /// DeleteMonster drives down to zero.
    /// </summary>
    private List<int> m_curMonsters = new List<int>(); //当前房间存活敌人Ids
    /// <summary>
    /// Keys are wave numbers starting at 1, filled by DetectWaveEnemies with deactivated objects
    /// that DoSpawnEnemyWave switches on.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_waveEnemies = new Dictionary<int, List<GameObject>>(); //当前地图需要到达某波次时才激活的敌人
    /// <summary>
    /// Per-wave alive counters in the same placeholder style; each wave's entry is created on its
    /// first AddWaveMonster.
    /// </summary>
    private Dictionary<int, List<int>> m_waveMonsters = new Dictionary<int, List<int>>(); //当前地图按波进行刷怪的敌人Ids
    private List<int> m_curFriends = new List<int>(); //当前房间存活的友军Ids

    /////////////////////////////////////////////////////////

    /// <summary>
    /// 开始刷新敌人
    /// </summary>
    /// 根据房间类型、怪物种类、怪物权重计算刷怪数量
    /// 如果房间为boss，则刷一个boss
    /// 不是boss则根据权重计算份数，再分配到房间内的刷怪位置
    /// 没有权重则每个位置随机选择怪物种类
    /// 精英房间再独立刷出对应的精英怪
    /// <param name="_curRoom">房间信息</param>
    /// <param name="_curChapterData">章节信息</param>
    /// <param name="_cb">刷完怪之后的回调</param>
    public void SpawnEnemies(MapScene _scene, NodeData _curRoom, CSV.Chapter.line _curChapterData, Action _cb)
    {
        // The callback is stored rather than passed on, because DoSpawnAll runs it after the last
        // deferred spawn; the early exits below call _cb directly instead.
        OnSpawnEnemies = _cb;
        var spawnType = Maps.getline(_curRoom.MapId).monsterType;
        if (spawnType.Count <= 0)
        {
            debug.log("该地图没有配置刷怪种类集合！", 0);
            if (_cb != null)
            {
                _cb();
            }
            return;
        }
        int randomDataId;
        int enemyType;
        //boss房直接生成boss
        if (_curRoom.NodeType == NodeEnum.Boss)
        {
            // A boss room spawns one enemy of a random configured type at the boss offset from the
            // scene's position, synchronously and without DoSpawnList, so the callback runs before
            // this call returns.
            var randomId = UnityEngine.Random.Range(0, spawnType.Count);
            enemyType = spawnType[randomId];
            m_DoInit.Clear();
            DoSpawn(_scene, enemyType, _scene.bossPos + _scene.transform.position);
            DoInit();
            if (_cb != null)
            {
                _cb();
            }
            return;
        }
        var elite = 0; //精英怪数量，如果房间类型为精英房则为1
        if (_curRoom.NodeType == NodeEnum.Elite)
        {
            elite = 1;
        }

        // Both branches below treat the first elite entries of the returned list as elite slots
        // and the rest as normal positions.
        var randomList = _scene.GetSpawnPos(elite, null); //获取所有怪物刷新位置
        if (randomList.Count <= 0)
        {
            if (_cb != null)
            {
                _cb();
            }
            return;
        }

        //当前地图已配置的权重列表，由怪物生成的集合决定，如果怪物生成类型只有一种，则不需要配置权重
        var spawnWeight = Maps.getline(_curRoom.MapId).monsterWeight;
        //所配的怪物种类必须与怪物权重列表。如果怪物种类超过一种且与权重数量正常，则设置为true，否则按一个怪的计算
        var needCalculation = spawnType.Count > 1 && spawnType.Count == spawnWeight.Count;

        // Maps each weighted type to the number of non-elite positions it gets; filled only when
        // needCalculation holds.
        var typeWeights = new Dictionary<int, int>();
        if (needCalculation)
        {
            var allWeights = 0f;
            var curWeight = 0f;
            var curSpawnNum = 0;

            for (var i = 0; i < spawnWeight.Count; i++)
            {
                // The weights are summed into a float, so the share below is fractional: weights 2
                // and 3 give shares of 0.4 and 0.6 of the non-elite slots.
                allWeights += spawnWeight[i];
            }

            // The last type takes whatever remains, so the counts always add up to the non-elite
            // slots. Example: 5 slots, weights 1,1,1 → 1.67 rounds to 2, 2 again, last gets 1. A
            // count is capped at the remaining slots when roundings would exceed the total, and
            // then the last type spawns none.
            var spawnNum = randomList.Count - elite;
            for (var i = 0; i < spawnType.Count; i++)
            {
                if (i < spawnType.Count - 1)
                {
                    curWeight = spawnWeight[i] / allWeights * (randomList.Count - elite);
                    curSpawnNum = Mathf.Min(Mathf.RoundToInt(curWeight), spawnNum);
                    typeWeights.AddOrSet(spawnType[i], curSpawnNum);
                    spawnNum -= curSpawnNum;
                }
                else
                {
                    typeWeights.AddOrSet(spawnType[i], spawnNum);
                }
            }
        }
        else
        {
            debug.log("敌人种类数量与敌人权重数量不匹配！不进行按照权重计算！", 0);
        }


        if (needCalculation)
        {
            // The index starts at elite, so weighted enemies fill positions after the elite
            // slots. The elite loop below uses positions 0 to elite-1.
            var index = elite;
            // Positions are handed out type by type in dictionary enumeration order and are
            // consumed from randomList in sequence. The counts add up to at most randomList.Count
            // - elite, so index stays inside the list.
            var typeEnum = typeWeights.GetEnumerator();
            DoSpawnList.Clear();
            while (typeEnum.MoveNext())
            {
                for (var i = 0; i < typeEnum.Current.Value; i++)
                {
                    DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(typeEnum.Current.Key, randomList[index++]));
                }
            }

            if (_curRoom.NodeType == NodeEnum.Elite)
            {
                for (var i = 0; i < elite; i++)
                {
                    // Elite types come from the chapter's eliteMonType list, not from the map's
                    // monsterType, and take the positions that index skipped above.
                    randomDataId = UnityEngine.Random.Range(0, _curChapterData.eliteMonType.Count);
                    enemyType = _curChapterData.eliteMonType[randomDataId];
                    DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(enemyType, randomList[i]));
                }
            }
        }
        else
        {
            DoSpawnList.Clear();
            // Without weights, each position draws a uniformly random type on its own, so a single
            // configured type fills every non-elite slot.
            for (var i = 0; i < randomList.Count; i++)
            {
                if (_curRoom.NodeType == NodeEnum.Elite && i < elite)
                {
                    randomDataId = UnityEngine.Random.Range(0, _curChapterData.eliteMonType.Count);
                    enemyType = _curChapterData.eliteMonType[randomDataId];
                }
                else
                {
                    randomDataId = UnityEngine.Random.Range(0, spawnType.Count);
                    enemyType = spawnType[randomDataId];
                }
                DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(enemyType, randomList[i]));
            }
        }

        // DoSpawnAll runs the completion callback once the last enemy has been placed.
        DoSpawnAll(_scene);
    }
    #region 爬塔相关
    /// <summary>
    /// Follows the same flow as SpawnEnemies, but the types, weights and boss count come from the
    /// TowerInfo row for the room's tower layer. The elite and boss pools come from
    /// _curChapterData, and the room itself is passed to GetSpawnPos.
    /// </summary>
    public void TowerSpawnEnemies(MapScene _scene, NodeData _curRoom, CSV.TowerInfo.line _curChapterData, Action _cb)
    {
        OnSpawnEnemies = _cb;
        var spawnType = TowerInfo.getline(GameUtils.GetTowerLayer(_curRoom.Layer)).monsterType;
        if (spawnType.Count <= 0)
        {
            debug.log("该地图没有配置刷怪种类集合！", 0);
            if (_cb != null)
            {
                _cb();
            }
            return;
        }
        int randomDataId;
        int enemyType;
        //boss房直接生成boss
        if (_curRoom.NodeType == NodeEnum.Boss)
        {
            // Each picked type is removed from bossList, so the BossNum picks do not repeat a
            // type; all bosses share the same boss position.
            var bossList = _curChapterData.BossmonsterType.toList();
            for (int i = 0; i < (int)TowerInfo.getline(GameUtils.GetTowerLayer(_curRoom.Layer)).BossNum; i++)
            {
                randomDataId = UnityEngine.Random.Range(0, bossList.Count);
                enemyType = bossList[randomDataId];
                bossList.RemoveAt(randomDataId);

                m_DoInit.Clear();
                DoSpawn(_scene, enemyType, _scene.bossPos + _scene.transform.position);
            }
            DoInit();
            if (_cb != null)
            {
                _cb();
            }
            return;
        }
        var elite = 0; //精英怪数量，如果房间类型为精英房则为1
        if (_curRoom.NodeType == NodeEnum.Elite)
        {
            elite = 1;
        }

        #region 爬塔的敌人生成为新的规则

        var randomList = _scene.GetSpawnPos(elite, _curRoom); //获取所有怪物刷新位置

        if (randomList.Count <= 0)
        {
            if (_cb != null)
            {
                _cb();
            }
            return;
        }

        //当前地图已配置的权重列表，由怪物生成的集合决定，如果怪物生成类型只有一种，则不需要配置权重
        var spawnWeight = TowerInfo.getline(GameUtils.GetTowerLayer(_curRoom.Layer)).monsterWeight;
        //所配的怪物种类必须与怪物权重列表。如果怪物种类超过一种且与权重数量正常，则设置为true，否则按一个怪的计算
        var needCalculation = spawnType.Count > 1 && spawnType.Count == spawnWeight.Count;

        var typeWeights = new Dictionary<int, int>();
        if (needCalculation)
        {
            var allWeights = 0f;
            var curWeight = 0f;
            var curSpawnNum = 0;

            for (var i = 0; i < spawnWeight.Count; i++)
            {
                allWeights += spawnWeight[i];
            }

            var spawnNum = randomList.Count - elite;
            for (var i = 0; i < spawnType.Count; i++)
            {
                if (i < spawnType.Count - 1)
                {
                    curWeight = spawnWeight[i] / allWeights * (randomList.Count - elite);
                    curSpawnNum = Mathf.Min(Mathf.RoundToInt(curWeight), spawnNum);
                    typeWeights.AddOrSet(spawnType[i], curSpawnNum);
                    spawnNum -= curSpawnNum;
                }
                else
                {
                    typeWeights.AddOrSet(spawnType[i], spawnNum);
                }
            }
        }
        else
        {
            debug.log("敌人种类数量与敌人权重数量不匹配！不进行按照权重计算！", 0);
        }


        if (needCalculation)
        {
            // As in SpawnEnemies, weighted enemies start after the elite positions, which the
            // elite loop below fills.
            var index = elite;
            var typeEnum = typeWeights.GetEnumerator();
            DoSpawnList.Clear();
            while (typeEnum.MoveNext())
            {
                for (var i = 0; i < typeEnum.Current.Value; i++)
                {
                    DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(typeEnum.Current.Key, randomList[index++]));
                }
            }

            if (_curRoom.NodeType == NodeEnum.Elite)
            {
                for (var i = 0; i < elite; i++)
                {
                    randomDataId = UnityEngine.Random.Range(0, _curChapterData.ElitemonsterType.Count);
                    enemyType = _curChapterData.ElitemonsterType[randomDataId];
                    DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(enemyType, randomList[i]));
                }
            }
        }
        else
        {
            DoSpawnList.Clear();
            for (var i = 0; i < randomList.Count; i++)
            {
                if (_curRoom.NodeType == NodeEnum.Elite && i < elite)
                {
                    randomDataId = UnityEngine.Random.Range(0, _curChapterData.ElitemonsterType.Count);
                    enemyType = _curChapterData.ElitemonsterType[randomDataId];
                }
                else
                {
                    randomDataId = UnityEngine.Random.Range(0, spawnType.Count);
                    enemyType = spawnType[randomDataId];
                }
                DoSpawnList.Add(new UniRx.Tuple<int, Vector3>(enemyType, randomList[i]));
            }
        }

        #endregion

        DoSpawnAll(_scene);
    }
    #endregion
    /// <summary>
    /// 每次刷怪的条件。
    /// </summary>
    private List<UniRx.Tuple<int, Vector3>> DoSpawnList = new List<UniRx.Tuple<int, Vector3>>(); //怪物队列保存

    /// <summary>
    /// 分不同帧刷怪，防止卡顿。
    /// </summary>
    /// <param name="_scene"></param>
    private void DoSpawnAll(MapScene _scene)
    {
        // The LateUpdate closure captures index and number and reads DoSpawnList by index each
        // frame, so the list must not be rebuilt before OnSpawnEnemies runs for this batch.
        var index = 0;
        m_DoInit.Clear();

        var number = DoSpawnList.Count; //最终数量
        // An empty queue completes immediately, without subscribing to any frame updates.
        if (number == 0)
        {
            if (OnSpawnEnemies != null)
            {
                OnSpawnEnemies();
            }
            return;
        }

        var cd = new CompositeDisposable();
        // Spawns one queued enemy per LateUpdate to spread the load: with 3 entries, the spawns
        // land on three successive frames and the callback fires on the third.
        Observable.EveryLateUpdate().Subscribe(l =>
        {
            if (index >= number)
            {
                cd.Dispose();
            }

            DoSpawn(_scene, DoSpawnList[index].Item1, DoSpawnList[index].Item2);

            index++;
            // After the last spawn, the subscription is disposed, DoInit is handed to Timer, and
            // OnSpawnEnemies fires in the same frame as that spawn.
            if (index == number)
            {
                cd.Dispose();

                Timer.Instance.Add(0.05f, 1, DoInit);

                if (OnSpawnEnemies != null)
                {
                    OnSpawnEnemies();
                }
            }
        }).AddTo(cd);
    }

    public List<Monster> m_DoInit = new List<Monster>();
    private void DoInit()
    {
    }

    /// <summary>
    /// 监测当前地图是否有需要			
    /// 到达某波次再刷新的敌人
    /// </summary>
    public void DetectWaveEnemies(Action _cb = null)
    {
        // The wave setup is skipped only when the saved bonus-room status is at least active and a
        // callback was given; with a null callback, the method goes on to build the waves.
        var status = Singleton<SaveManager>.Instance.GetBonusRoomStatus<BonusStatus>(SaveManager.MapSaveKey.BonusRoom);
        if (status >= BonusStatus.active && _cb != null)
        {
            _cb();
            return;
        }

        MapConfig.MapInfo mapInfo;
        // A missing or null config for the current scene's map, or one without enemyWaves, just
        // reports completion.
        if (!MonoSingleton<GameManager>.Instance.GetMapDic().TryGetValue(GameUtils.Scene.MapName, out mapInfo) || mapInfo == null)
        {
            if (_cb != null)
            {
                _cb();
            }
            return;
        }

        if (mapInfo.enemyWaves == null)
        {
            if (_cb != null)
            {
                _cb();
            }
            return;
        }

        // Wave keys are 1-based, so enemyWaves[0] becomes wave 1, matching the numbers passed to
        // DoSpawnEnemyWave. Dictionary.Add throws on an existing key, so Clear must run before
        // this is called again.
        var lenExcept = mapInfo.enemyWaves.Count;
        for (var i = 0; i < lenExcept; i++)
        {
            m_waveEnemies.Add(i + 1, new List<GameObject>());
            var data = mapInfo.enemyWaves[i].enemies;
            for (var j = 0; j < data.Count; j++)
            {
                var info = EnemAttr.getline(data[j].id);
                // Each configured enemy is taken from the monster pool at its stored position and
                // scale, tagged with its wave on PrefabConfig, and initialised with true as Init's
                // second argument. A null load is skipped.
                var go = ObjLoadManager.LoadObj(info.Prefab, data[j].pos, null, "monsters", PoolType.Monster);
                if (go != null)
                {
                    go.transform.localScale = data[j].scale;
                    go.GetComponent<PrefabConfig>().Wave = data[j].wave;
                    go.GetComponent<Monster>().Init(data[j].id, true);
                    m_waveEnemies[i + 1].Add(go);
                }
            }
        }
        // All preloaded objects are deactivated only after every wave is built, so none stays
        // visible until its wave is spawned.
        var enumeratorB = m_waveEnemies.GetEnumerator();
        while (enumeratorB.MoveNext())
        {
            for (var i = 0; i < enumeratorB.Current.Value.Count; i++)
            {
                enumeratorB.Current.Value[i].SetActive(false);
            }
        }

        if (_cb != null)
        {
            _cb();
        }
    }

    /// <summary>
    /// 刷新不同波次的怪物
    /// </summary>
    /// <param name="_wave"></param>
    public void SpawnEnemyWave(int _wave, bool _isTimeControl = false)
    {
        // With time control, nothing is activated here; only the TimeEnemyWaveSpawn event is sent
        // with the wave number.
        if (_isTimeControl)
        {
            vp_GlobalEvent<int>.Send("TimeEnemyWaveSpawn", _wave);
        }
        else
        {
            DoSpawnEnemyWave(_wave);
        }
    }

    /// <summary>
    /// 刷新不同波次的怪物
    /// </summary>
    /// <param name="_wave"></param>
    public void DoSpawnEnemyWave(int _wave)
    {
        List<GameObject> enemyList;
        // Activates every preloaded object of the wave and announces RefreshWave; an unknown wave
        // number only logs how many waves exist.
        if (m_waveEnemies.TryGetValue(_wave, out enemyList))
        {
            for (var i = 0; i < enemyList.Count; i++)
            {
                enemyList[i].SetActive(true);
            }
            vp_GlobalEvent<int>.Send("RefreshWave", _wave);
        }
        else
        {
            debug.log("当前地图配置信息中只有" + m_waveEnemies.Count + "波，没有所需的第" + _wave + "波信息！", 0);
        }
    }
    #region 刷怪功能代码

    /// <summary>
    /// _type is a spawn-group key: MonsterSpawnDic lists every EnemAttr row id in that group, and
    /// one is picked uniformly. GenericDataHolder.Init must therefore have run before the first
    /// spawn.
    /// </summary>
    private void DoSpawn(MapScene _scene, int _type, Vector3 _pos)
    {
        List<string> list;
        if (GenericDataHolder.MonsterSpawnDic.TryGetValue(_type, out list))
        {
            var ran = UnityEngine.Random.Range(0, list.Count);
            var model = list[ran];
            Creation(model, _pos);
        }
        else
        {
            debug.log("种类" + _type + ": 没有配在怪物表中！", 0);
        }
    }
    /// <summary>
    /// 创建单个怪
    /// </summary>
    /// <param name="model">怪物的ID</param>
    /// <param name="_pos">怪物的位置</param>
    public void Creation(string model, Vector3 _pos)
    {
        // model is an EnemAttr row key that must parse as an int for Monster.Init. A parse failure
        // or a missing Monster component throws inside the try and is logged with the model and
        // prefab instead of propagating.
        CSV.EnemAttr.line line = EnemAttr.getline(model);
        try
        {
            GameObject go = ObjLoadManager.LoadObj(line.Prefab, _pos, null, "monsters", PoolType.Monster);
            if (go != null)
            {
                go.GetComponent<Monster>().Init(int.Parse(model), false);
            }
        }
        catch (System.Exception)
        {
            debug.log(debug.Level.Error, model, line.Prefab);
        }

    }

    #endregion

    public void AddMonster(Monster monster)
    {
        // Each call adds one placeholder to the alive count and the monster to the tracked list;
        // DeleteMonster undoes both.
        m_curMonsters.Add(0);
        CurMonstersInfo.Add(monster);
    }

    public void DeleteMonster(Vector3 _lastMonPos, Monster monster)
    {
        // Deleting from an empty count only logs, so the success call below fires once each time
        // the count drops from one to zero.
        if (m_curMonsters.Count <= 0)
        {
            debug.log("敌人队列为空！", 0);
            return;
        }

        // Reaching zero ends the room: tower runs go to TowerSuccess, other maps go to MapSuccess
        // with the last enemy's position. The monster leaves the tracked list only after that
        // call.
        m_curMonsters.RemoveAt(0);
        if (m_curMonsters.Count <= 0)
        {
            debug.log("通关成功", 0);
            if (GameUtils.InTower)
            {
                GameUtils.Scene.TowerSuccess();
            }
            else
            {
                GameUtils.Scene.MapSuccess(_lastMonPos);
            }
        }
        CurMonstersInfo.Remove(monster);
    }

    public void AddWaveMonster(int _wave)
    {
        // The counter for a wave is created on demand, so any wave number can be counted without
        // setup.
        if (!m_waveMonsters.ContainsKey(_wave))
        {
            m_waveMonsters.Add(_wave, new List<int>());
        }
        m_waveMonsters[_wave].Add(0);
    }

    public void DeleteWaveMonster(int _wave)
    {
        // A wave that is unknown or already empty returns early, without sending WaveEnemyKill.
        if (!m_waveMonsters.ContainsKey(_wave))
        {
            return;
        }
        if (m_waveMonsters[_wave].Count <= 0)
        {
            debug.log("波次" + _wave + "的敌人队列为空！", 0);
            return;
        }

        m_waveMonsters[_wave].RemoveAt(0);

        // When a wave's count reaches zero, the scene's FSM gets ClearedWave set to that wave
        // before the WaveClear FSM event and global event are sent. WaveEnemyKill below still
        // fires for that final kill.
        if (m_waveMonsters[_wave].Count <= 0)
        {
            debug.log("波次" + _wave + "的敌人已清空！", 0);
            //地图波次计数		
            GameUtils.SetObjFsmVariable(GameUtils.Scene.gameObject, "ClearedWave", _wave);			
            GameUtils.SendObjFsmEvent(GameUtils.Scene.gameObject, "WaveClear");
			vp_GlobalEvent<int>.Send("WaveClear", _wave);
		}
        vp_GlobalEvent.Send("WaveEnemyKill");
    }


    /// <summary>
    /// Friends are counted with placeholders like enemies, but emptying this count triggers
    /// nothing.
    /// </summary>
    public void AddFriend()
    {
        m_curFriends.Add(0);
    }

    public void DeleteFriend()
    {
        if (m_curFriends.Count <= 0)
        {
            debug.log("友军队列为空！", 0);
            return;
        }

        m_curFriends.RemoveAt(0);
    }


    public int GetMonsterNum()
    {
        return m_curMonsters.Count;
    }

    public int GetFriendNum()
    {
        return m_curFriends.Count;
    }

	/// <summary>			
	/// 覆盖 ： 2个大boss同时活着
	/// </summary>
	public bool IsTwoBoss()
	{
		// Counts tracked monsters whose monsterType is Princes_3 and reports true for two or more;
		// each CurMonstersInfo access in the loop filters the list again.
		var count = 0;
		for (var i = 0; i < Singleton<EnemyMgr>.Instance.CurMonstersInfo.Count; i++)
		{
			if (Singleton<EnemyMgr>.Instance.CurMonstersInfo[i].monsterType == MonsterType.Princes_3)
			{
				count++;
			}
		}
		if (count >= 2)
		{
			return true;
		}
		return false;
	}

	public void Clear()
    {
        // Resets the alive counters and wave tables; CurMonstersInfo, DoSpawnList and the wave
        // GameObjects themselves are left as they are.
        if (m_curMonsters.Count > 0)
        {
            m_curMonsters.Clear();
        }

        if(m_waveEnemies.Count >0)
        {
            m_waveEnemies.Clear();
        }

        if(m_waveMonsters.Count > 0)
        {
            m_waveMonsters.Clear();
        }

        if (m_curFriends.Count > 0)
        {
            m_curFriends.Clear();
        }
    }
    int isLocki = 0;
    /// <summary>
    /// Walks the raw field rather than CurMonstersInfo, so no filtering pass runs, and skips
    /// destroyed entries. Each position is projected to viewport space through the cached camera,
    /// and the monster's isLook receives the opposite of GameUtils.isLook's answer for that point.
    /// </summary>
    public void isLook()
    {
        int len = curMonstersInfo.Count;
        isLocki = 0;
        while (isLocki < len)
        {
            if (curMonstersInfo[isLocki])
            {
                Vector3 vt = Main.WorldToViewportPoint(curMonstersInfo[isLocki].tran.position);
                if (GameUtils.isLook(vt))
                {
                    curMonstersInfo[isLocki].isLook(false);
                }
                else
                {
                    curMonstersInfo[isLocki].isLook(true);
                }
            }
            isLocki++;
        }
    }
}
