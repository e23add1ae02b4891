/*
 * Handles item drops and the player's item bag. ItemCollect turns a drop-group id into items by
 * weighted rolls, lays out walkable points around a center, and spawns one item per timer tick
 * with a prefab and a flight animation. ItemManager keeps counts in m_Bag keyed by item id, plus a
 * per-category index holding the same ItemEntity objects, and routes AddItem by item type.
 * AddItemCount, SetItemCount and CostItem copy each changed count into ItemSave, which only marks
 * itself dirty. The disk write happens in RealSave, which ItemManager.OnModuleUpdate calls and
 * which waits while a battle is running.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;
using CodeStage.AntiCheat.ObscuredTypes;
using BayatGames.SaveGamePro;

public static class ItemCollect
{
    /// <summary>
    /// Counter behind SoleKey, shared by every caller for the life of the process.
    /// </summary>
    private static int itemSoleKey = 0;
    /// <summary>
    /// Each read advances the counter before returning it, giving 1 up to 10000; the read after
    /// 10000 gives 0, then 1 again, so keys only stay unique across 10001 consecutive reads.
    /// </summary>
    public static int SoleKey
    {
        get
        {
            itemSoleKey++;
            if (itemSoleKey > 10000)
                itemSoleKey = 0;
            return itemSoleKey;
        }
    }
    /// <summary>
    /// Gathers every DropGroup row whose dropId matches and rolls each row on its own against its
    /// weight. For each row that passes, it picks a number of indices in the row's bag group and
    /// turns each one into a DropItem of quantity 1. The result goes to CalcDropArea as a box drop
    /// (source 1).
    /// </summary>
    public static void AddDrop(int _dropId, Vector3 _pos, Vector3 _dropCenterPos, bool withDropAni = true)
    {

        List<CSV.DropGroup.line> dropDatas = new List<CSV.DropGroup.line>();
        // The whole DropGroup table is scanned on every call, so the cost grows with the table
        // size and not with the number of matches.
        foreach (var item in CSV.DropGroup.Instance().Datadic)
        {
            if (CSV.DropGroup.getline(item.Key).dropId == _dropId)
            {
                dropDatas.Add(CSV.DropGroup.getline(item.Key));
            }
        }

        // An id with no rows logs and drops nothing.
        if (dropDatas.Count <= 0)
        {
            debug.log("没有配置掉落组ID！");
            return;
        }
        // 生成道具列表
        List<ItemInfo> drops = new List<ItemInfo>();
        for (int i = 0; i < dropDatas.Count; i++)
        {
            if (GameUtils.InRand(dropDatas[i].weight))
            {
                int count = GameUtils.Range(dropDatas[i].num[0], dropDatas[i].num[1]);
                var randomIndexs = GameUtils.GetRandomIndexList(dropDatas[i].bagGroupContentNum, count);
                for (int j = 0; j < randomIndexs.Count; j++)
                {
                    // The DropItem key joins the bag group and the index with an underscore, so
                    // bag group 12 and index 3 look up "12_3".
                    var itemData = CSV.DropItem.getline(string.Format("{0}_{1}", dropDatas[i].bagGroup, randomIndexs[j]));
                    debug.log("通用掉落: ", itemData.id);
                    drops.Add(new ItemInfo((int)itemData.itemID, 1));
                }
            }
        }

        if (drops.Count > 0) CalcDropArea(drops, _pos, _dropCenterPos, 1);

    }
    /// <summary>
    /// 计算多个道具的掉落地点（不能在可活动范围地面外）
    /// </summary>
    /// <param name="source">0=Monster的掉落 1=从箱子的掉落 2=服务器购买来的（掉落类型）</param>
    public static void CalcDropArea(List<ItemInfo> _drops, Vector3 _pos, Vector3 _dropCenterPos, int source = 0)
    {
        // For box drops, type 4 items are moved into equipItems and their slot in _drops is
        // overwritten with a default ItemInfo. This keeps _drops at the same length, so the timer
        // below still runs once per original entry.
        if(source == 1)
        {
            List<ItemInfo> previewItems = new List<ItemInfo>();
            List<ItemInfo> equipItems = new List<ItemInfo>();
            for (int i = 0; i < _drops.Count; i++)
            {
                int itemType = CSV.Items.getline(_drops[i].itemId).type;
                if(itemType == 4)
                {
                    equipItems.Add(_drops[i]);
                    _drops[i] = new ItemInfo();
                }
            }

            // Merges repeats: for each i, later entries with the same id are counted and blanked,
            // and blanked entries fail the check below. For example, ids [A, B, A] preview as A×2
            // and B×1.
            for (int i = 0; i < equipItems.Count; i++)
            {
                int count = 1;
                for (int j = equipItems.Count - 1; j > i; j--)
                {
                    if (equipItems[i].itemId == equipItems[j].itemId)
                    {
                        count++;
                        equipItems[j] = new ItemInfo();
                    }
                }
                if (equipItems[i].itemId != 0)
                {
                    var info = CSV.Items.getline(equipItems[i].itemId);
                    var type = ObscuredTool.toEnum<ItemType>(info.type);
                    // AssetHeap items show the id stored in extraArgs in the reward panel, not
                    // their own id.
                    if(type == ItemType.AssetHeap)
                    {
                        previewItems.Add(new ItemInfo(StringTool.toInt(info.extraArgs), count));
                    }
                    else
                    {
                        previewItems.Add(new ItemInfo(equipItems[i].itemId, count));
                    }
                }
            }
            if(previewItems.Count != 0)
            {
                GameUtils.ShowRewardPanel(previewItems);
            }
        }
        // A negative id is only logged; the entry stays in _drops and is still scheduled.
        for (int i = 0; i < _drops.Count; i++)
        {
            if (_drops[i].itemId < 0)
            {
                debug.log(debug.Level.Error, "掉落道具不存在");
            }
        }
        DropConfig dropConfig = CustomVars.Instance.DROP_CONFIG;
        int dropLevel = 0;
        // dropLevel ends as the last index whose threshold is at or below the drop count. With
        // MaxCounts [0, 5, 10] and 7 drops, it is 1. If no threshold matches, it stays 0.
        for (int i = 0; i < dropConfig.MaxCounts.Length; i++)
        {
            if (_drops.Count >= dropConfig.MaxCounts[i])
            {
                dropLevel = i;
            }
        }
        int rangeX = dropConfig.Ranges[dropLevel].ExpandX;
        int rangeY = dropConfig.Ranges[dropLevel].ExpandY;
        float offset = dropConfig.Ranges[dropLevel].Offset;

        // The grid is sized in cells. With ExpandX 4 and offset 0.5, newWidth is 8 and x starts at
        // center − 2 + 0.25, so cell centers run from center − 1.75 to center + 1.75. newWidth / 2
        // is integer division, so an odd count such as 5 (offset 1) starts at center − 1.5 and
        // sits half a cell right of center.
        int newWidth = Mathf.RoundToInt(rangeX / offset);
        int newHigh = Mathf.RoundToInt(rangeY / offset);
        float x = _dropCenterPos.x - (newWidth / 2 * offset) + offset / 2;
        float y = _dropCenterPos.y - (newHigh / 2 * offset) + offset / 2;
        List<Vector2> posGroup = new List<Vector2>();
        for (int i = 0; i < newWidth; i++)
        {
            for (int j = 0; j < newHigh; j++)
            {
                Vector2 posVal = new Vector2(x + i * offset, y + j * offset);
                // Only points that PolyNav2D.current accepts as valid become landing spots.
                if (PolyNav2D.current.PointIsValid(posVal))
                {
                    posGroup.Add(posVal);
                }
            }
        }
        int index = 0;
        int dropCount = _drops.Count;
        float interval = CustomVars.Instance.DROP_CONFIG.DropInterval;
        // An empty list returns here without scheduling anything, although the box-drop preview
        // above may already have been shown.
        if(dropCount == 0)
        {
            return;
        }
        // dropCount is given to the timer as its repeat count. index is captured by the closure
        // and advances once per call, so each call drops the next entry of _drops in order.
        Timer.Instance.AddFixed(interval, dropCount, () =>
        {
            Vector2 pos;
            // Each landing spot is picked at random and removed, so no two drops share a cell.
            // Once the spots run out, the remaining drops land on _pos itself.
            if(posGroup.Count <= 0)
            {
                pos = _pos;
            }
            else
            {
                int randomIndex = UnityEngine.Random.Range(0, posGroup.Count);
                pos = posGroup[randomIndex];
                posGroup.RemoveAt(randomIndex);
            }

            bool successed;
            // The success flag from toScenePosRational is not read; the adjusted position is used
            // either way.
            pos = GameUtils.toScenePosRational(pos, out successed);
            var info = _drops[index];
            index++;
            ItemCollect.DoDrop(info, _pos, pos, true);
        });
    }

    /// <summary>
    /// Looks up the Items row for the id. An id missing from Items (row id −1) goes through
    /// CommodityRandoms, and only a type 6 result is spawned; any other result drops nothing. Known
    /// rows spawn their dropPrefab at _origin under the scene and go to the equipment path for type
    /// 6 or the plain item path otherwise.
    /// </summary>
    public static void DoDrop(ItemInfo _info, Vector3 _origin, Vector3 _targetPos, bool withDropAni = true, bool isItem = true, bool isDebug = false, bool IsAssign = false)
    {
        // Without a scene there is no parent for the prefab, so nothing is spawned.
        if (!GameUtils.Scene)
            return;
        var data = CSV.Items.getline(_info.itemId);
        if(data.id == -1)
        {
            var type = CommodityRandoms.SeekItemTypes(CommodityRandoms.MakeData(9, new string[] { StringTool.toString(_info.itemId) }));
            if(type ==  6)
            {
                var id = CommodityRandoms.ItemTypes(CommodityRandoms.MakeData(3, new string[] { "6", "-2", "-2", "-2" }));
                // The object returned by GameUtils.CopyOjbect gets its id replaced with the
                // requested id below, so the equipment path sees the original id with the
                // generated row's prefab and fields.
                data = GameUtils.CopyOjbect(CSV.Items.getline(id)) as CSV.Items.line;
                if (data.id == -1)
                {
                    debug.log(debug.Level.Error, "该物品 "+id +" 已经从道具表中删掉！");
                    return;
                }

                GameObject go = ObjLoadManager.LoadObj(data.dropPrefab, _origin, GameUtils.Scene.transform);
                if (go == null)
                {
                    debug.log(debug.Level.Error, "没有掉落这个预制！ID ", _info.itemId, "预设名字 ",data.id, data.dropPrefab);
                    return;
                } 
                    data.id = _info.itemId;
                DoEquipDrop(go, data, _origin, _targetPos, withDropAni, isDebug, IsAssign);
            }
        }
        else
        {
            if (data.id == -1)
            {
                debug.log(debug.Level.Error, "该物品 " + _info.itemId + " 已经从道具表中删掉！");
                return;
            }

            GameObject go = ObjLoadManager.LoadObj(data.dropPrefab, _origin, GameUtils.Scene.transform);
            if (go == null)
            {
                debug.log(debug.Level.Error, "没有掉落这个预制！ID ", _info.itemId, "预设名字", data.dropPrefab);
                return;
            }
            if (data.type == 6)
            {
                DoEquipDrop(go, data, _origin, _targetPos, withDropAni, isDebug, IsAssign);
            }
            else
            {
                DoItemDrop(go, data, _origin, _targetPos, withDropAni, isItem);
            }
        }
    }

    /// <summary>
    /// When isItem is false, no ItemBase is set up, but the DoDrop event is still raised with the
    /// table id.
    /// </summary>
    static void DoItemDrop(GameObject _go, CSV.Items.line _data, Vector3 _origin, Vector3 _targetPos, bool withDropAni,bool isItem)
    {
        if (isItem)
        {
            var itemBase = UnGfx.GetSafeComponent<ItemBase>(_go);
            itemBase.SetData(_data, _origin, _targetPos, withDropAni);
            GameUtils.ClearTrailRenderPoint(_go);
        }
        vp_GlobalEvent<GameObject, int>.Send("DoDrop", _go, _data.id);
    }

    /// <summary>
    /// IsAssign picks ArmorManager.CalcArmor over CalcRandArmor. The DoDrop event carries the
    /// armor's Id, not the table row id.
    /// </summary>
    static void DoEquipDrop(GameObject _go, CSV.Items.line _data, Vector3 _origin, Vector3 _targetPos, bool withDropAni,bool isDebug, bool IsAssign)
    {
        ArmorData equipData = GameUtils.GetModule<ArmorManager>().CalcRandArmor(_data.id, isDebug);
        if (IsAssign)
            equipData=GameUtils.GetModule<ArmorManager>().CalcArmor(_data.id);
        else
            equipData =  GameUtils.GetModule<ArmorManager>().CalcRandArmor(_data.id,isDebug);

        var itemBase = UnGfx.GetSafeComponent<ItemBase>(_go);
        itemBase.SetArmorData(_data, equipData, _origin, _targetPos, withDropAni);
        GameUtils.ClearTrailRenderPoint(_go);
        vp_GlobalEvent<GameObject, int>.Send("DoDrop", _go, equipData.Id);
    }
    /// <summary>
    /// 做原有的抛物线掉落动画
    /// </summary>
    public static void DoDropAni(GameObject go, Vector3 _origin, Vector3 _targetPos, ParabolaMotionArgs _motion, TweenCallback action = null)
    {
        // Turns the collider off so the object can't be touched while flying; it is not turned
        // back on here. Each frame advances the parabola by Time.deltaTime until it reports done,
        // then runs action and disposes com. AddTo(go) also ends the subscription if go is
        // destroyed first.
        Collider2D colli = go.GetComponent<Collider2D>();
        if (colli != null)
        {
            colli.enabled = false;
        }  
        go.transform.position = _origin;
        // com holds the subscription so the callback can dispose of its own subscription once the
        // motion ends.
        var com = new CompositeDisposable();
        var func = MotionHelper.ParabolicMove(go.transform, _targetPos, _motion);

       Observable.EveryUpdate().Subscribe(_ =>
        {
            if (func(Time.deltaTime))
            {
                if(action != null)
                {
                    action();
                }
                com.Dispose();
            }

        }).AddTo(com).AddTo(go);
    }
    /// <summary>
    /// 先直线移动到自定义位置，等待后再抛物线移动到目标位置
    /// </summary>
    public static void DoDropAniWithMove(GameObject go, Vector3 _origin, Vector3 _targetPos, ParabolaMotionArgs _motion,LineMotionArgs _lineMotion, TweenCallback moveCb = null, TweenCallback finishCb = null)
    {
        // Runs three phases in one per-frame subscription: a straight move to
        // _lineMotion.targetPos, a wait of waitDuration seconds, and then a parabola to
        // _targetPos. moveCb fires when the straight move ends and finishCb when the parabola
        // ends.
        Collider2D colli = go.GetComponent<Collider2D>();
        if (colli != null)
        {
            colli.enabled = false;
        }
        go.transform.position = _origin;
        var com = new CompositeDisposable();

        // This first parabola is replaced when the line move ends, so the arc is measured from
        // where the straight move stopped.
        var paraFunc = MotionHelper.ParabolicMove(go.transform, _targetPos, _motion);
        var moveFunc = MotionHelper.LineMove(go.transform, _lineMotion.targetPos, _lineMotion.time);
        bool startPara = false;
        bool startWait = false;
        float timer = 0;
        float waitTimer = _lineMotion.waitDuration;
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (moveFunc(Time.deltaTime))
            {
                // moveFunc is still called every frame after it finishes; these flags make the
                // setup and moveCb run once.
                if (!startWait && !startPara)
                {
                    paraFunc = MotionHelper.ParabolicMove(go.transform, _targetPos, _motion); //延后计算目标点
                    startWait = true;
                    if(moveCb != null)
                    {
                        moveCb();
                    }
                }
            }
            if (startWait)
            {
                timer += Time.deltaTime;
                // The wait is checked in the same frame it starts, so a waitDuration of 0 begins
                // the parabola in the frame the line move ends.
                if (timer >= waitTimer)
                {
                    startWait = false;
                    startPara = true;
                }
            }
            if (startPara)
            {
                if (paraFunc(Time.deltaTime))
                {
                    if (finishCb != null)
                    {
                        finishCb();
                    }
                    com.Dispose();

                }
            }
        }).AddTo(com).AddTo(go);
    }
}
/// <summary>
/// Holds the count for one item id. Every write goes through Count, which keeps m_Count between 0
/// and the item's maxStack.
/// </summary>
[Serializable]
public class ItemEntity
{
    [SerializeField]
    public int m_Id;
    [SerializeField]
    public ObscuredInt m_Count;

    /// <summary>
    /// Both constructors assign through the Count setter, so a loaded count above maxStack comes
    /// back reduced.
    /// </summary>
    public ItemEntity(int id, ObscuredInt num)
    {
        m_Id = id;
        Count = num;
    }

    public ItemEntity(int id)
    {
        m_Id = id;
        Count = 0;
    }
    public int id
    {
        get
        {
            return m_Id;
        }
    }
    public ObscuredInt Count
    {
        get
        {
            return m_Count;
        }
        set
        {
            // With maxStack 99, setting 120 stores 99 and setting −5 stores 0.
            var count = value > Data.maxStack ? Data.maxStack : value;
            if (count < 0)
                count = 0;
            this.m_Count = count;
        }
    }

    /// <summary>
    /// Looks up the table row on every access; nothing is cached.
    /// </summary>
    public CSV.Items.line Data
    {
        get
        {
            return CSV.Items.getline(id);
        }
    }
}
/// <summary>
/// Game module that owns the bag. m_Bag and m_categoryBag hold the same ItemEntity instances, so a
/// count change is seen through both.
/// </summary>
public class ItemManager : IGameModule
{
    public Dictionary<int, ItemEntity> m_Bag = new Dictionary<int, ItemEntity>();
    private Dictionary<int, List<ItemEntity>> m_categoryBag = new Dictionary<int, List<ItemEntity>>();
    public ItemUse m_itemUse;
    public ItemSave Save;

    public Dictionary<int, List<ItemEntity>> CategoryBag
    {
        get
        {
            return m_categoryBag;
        }
    }

    /// <summary>
    /// Builds a new list on every read. The list includes zero-count entries, because any lookup of
    /// an unknown id adds one.
    /// </summary>
    public List<ItemEntity> BagItems
    {
        get
        {
            List<ItemEntity> bagItems = new List<ItemEntity>();
            foreach (var item in m_Bag)
            {
                bagItems.Add(item.Value);
            }
            return bagItems;
        }
    }
    //-------------------时代的分割线---------------------
    #region module 模块
    public void OnModuleInit()
    {
        // The save must load before InitData reads Save.bag. ItemUse is created last because it
        // keeps a reference to this manager.
        Save = ItemSave.Loads();
        InitData();
        m_itemUse = new ItemUse(this);
    }

    /// <summary>
    /// Resets only item id 1, to 0.
    /// </summary>
    public void OnModuleResetData()
	{
		//重置为初始状况
		SetItemCount (1, 0);
	}

    public void OnModulePrepared()
    {
    }

    public void OnModuleInitComplete()
    {
        Singleton<CurrencyVerify>.Instance.Init();
    }

    public void OnModuleUpdate()
    {
		// Runs every update; the write only happens when the save is dirty and no battle is
		// running.
		Save.RealSave();
    }

    public void OnModuleQuit()
    {
    }
    #endregion
    /// <summary>
    /// 增加数量
    /// </summary>
    public int AddItemCount(int id,int count)
    {
        // The setter clamps the new count, so the returned count can be lower than the old count
        // plus count. CurrencyRecord still receives the requested amount, not the clamped change.
        var entity = GetItemEntity(id);
        entity.Count += count;
        Save.SetItem(entity);
        CurrencyRecord(id, count);
        if (entity.Data.type == 1)
        {
            vp_GlobalEvent.Send("CurrencyChange");
        }
        return entity.Count;
    }

    public void CurrencyRecord(int id,int count)
    {
        // Only ids 2 and 3 are recorded: a zero or positive amount as a gain from Source.Output, a
        // negative amount as spending of its absolute value.
        if (id == 2 || id ==3)
        {
            if (count >= 0)
            {
                Singleton<CurrencyVerify>.Instance.SetGetData(id, MathTool.toAbs(count), Source.Output);
            }
            else
            {
                Singleton<CurrencyVerify>.Instance.SetOutData(id, MathTool.toAbs(count));
            }
        }
    }

    /// <summary>
    /// 获取道具实体
    /// </summary>
    public ItemEntity GetItemEntity(int id)
    {
        // A miss creates a zero-count entity and registers it in both dictionaries, so read-only
        // calls such as HasItem or GetItemCount also add entries. A new entity reaches ItemSave
        // only when a count-changing method calls SetItem.
        ItemEntity entity;
        if(m_Bag.TryGetValue(id,out entity))
        {
            return entity;
        }
        else
        {
            entity = new ItemEntity(id);
            m_Bag.Add(id, entity);
            var category = CSV.Items.getline(entity.id).category;
            // Items whose category field counts as empty go only into m_Bag.
            if (GameUtils.CsvFieldNotEmpty(category))
            {
                if (!m_categoryBag.ContainsKey(category)) 
                    m_categoryBag.Add(category, new List<ItemEntity>());
                m_categoryBag[category].Add(entity);
            }

            return entity;
        }
    }

    /// <summary>
    /// 设置道具数量
    /// </summary>
    public void SetItemCount(int id,int count)
    {
        // Unlike AddItemCount, this does not call CurrencyRecord.
        var entity = GetItemEntity(id);
        entity.Count = count;
        Save.SetItem(entity);

        if (entity.Data.type == 1)
        {
            vp_GlobalEvent.Send("CurrencyChange");
        }
    }

    /// <summary>
    /// 获取道具数量
    /// </summary>
    public int GetItemCount(int id)
    {
        return GetItemEntity(id).Count;
    }
    /// <summary>
    /// 道具是否存在
    /// </summary>
    public bool HasItem(int id)
    {
        if (GetItemCount(id) > 0)
            return true;
        return false;
    }

    /// <summary>
    /// Only checks the count; nothing changes.
    /// </summary>
    public bool IsCostItem(int costItemId, int count)
    {
        var itemEntity = GetItemEntity(costItemId);
        if (itemEntity != null && itemEntity.Count >= count)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// All or nothing: if the count is too low, nothing is deducted and false is returned.
    /// CurrencyRecord is not called on this path.
    /// </summary>
    public bool CostItem(int costItemId,int count)
    {
        var itemEntity = GetItemEntity(costItemId);
        if (itemEntity != null && itemEntity.Count >= count)
        {
            itemEntity.Count -= count;
            Save.SetItem(itemEntity);

            if (itemEntity.Data.type == 1)
            {
                vp_GlobalEvent.Send("CurrencyChange");
            }
            return true;
        }


        return false;
    }
    /// <summary>
    /// 道具类型数量
    /// </summary>
    public int GetItemTypeNum(ItemType _type)
    {
        // Counts distinct ids of the given type that have a positive count, not their total
        // quantity.
        int num = 0;
        if (m_Bag.Count > 0)
        {
            ItemType itype = ItemType.Consumables;
            foreach (var item in m_Bag)
            {
                itype = ObscuredTool.toEnum<ItemType>(item.Value.Data.type);
                if (itype == _type && item.Value.Count > 0)
                {
                    num++;
                }
            }
        }
        return num;
    }
    /// <summary>
    /// 获取装备
    /// </summary>
    public void AddItem(int id,int count,ArmorData armor)
    {
        // Equipment ids use the ArmorData passed in when the bag has room; with a full bag a tip
        // is shown and the armor is not added. Other ids go to the two-argument overload.
        if (CSV.Equip.Instance().Datadic.ContainsKey(id.ToString()))
        {
            if (Singleton<BagMgr>.Instance.IsBagFull())
            {
                GameUtils.ShowTips("获取装备失败！背包已满");
            }
            else
            {
                vp_GlobalEvent<int, int>.Send("GetItem", id, count);

                GameUtils.GetModule<ArmorManager>().ObtainArmor(armor);
            }
        }
        else
        {
            AddItem(id, count);
        }
    }
    /// <summary>
    /// 获得Item
    /// </summary>
    public void AddItem(int id,int count = 1)
    {
		// The GetItem event is sent before any check, so it fires even for ids found in neither
		// table.
		vp_GlobalEvent<int,int>.Send("GetItem",id,count);
		if(CSV.Items.Instance().Datadic.ContainsKey(id.ToString()))
		{
			var itemData = CSV.Items.getline(id);
            ItemType itemType = ObscuredTool.toEnum<ItemType>(itemData.type);
            // The loot task statistic is only counted during battle.
            if (GameUtils.InBattle)
                Singleton<StatisticsMgr>.Instance.TaskData(TaskType.Loot, new ItemInfo(id, count));
            // AssetHeap, Skill, Sprite, Magic, Skin and Exp return inside the switch and never
            // reach AddItemCount, so they never appear in the bag. Consumables, Currency, Normal,
            // Special and any other type fall through and are counted.
            switch (itemType)
            {
                case ItemType.Consumables:
                    GameUtils.BattleUi.UpReHpBtn();
                    Singleton<Vitality>.Instance.AddVitality(count);
                    break;
                case ItemType.AssetHeap:
                case ItemType.Skill:
                    return;
                case ItemType.Sprite:
                    if (itemData.genre > 0 && itemData.category > 0)
                    {
                        if (!Singleton<SaveManager>.Instance.IsHaveSprite(itemData.genre))
                        {
                            Singleton<SaveManager>.Instance.GetSprite(itemData.genre, itemData.category);
                        }
                        else
                        {
                            string spriteId = ObscuredTool.toString(itemData.id);
                            // The piece index is the second-to-last character of the id, so id
                            // 3051 gives 5. Indices below 7 pass 10 to GetSpritePiece; others pass
                            // 170.
                            int pieceIndex = StringTool.toInt(spriteId.Substring(spriteId.Length - 2, 1));
                            Singleton<SaveManager>.Instance.GetSpritePiece(pieceIndex, pieceIndex < 7 ? 10 : 170);
                            GameUtils.ShowTips("已经拥有精灵");
                        }
                    }
                    GameUtils.Hero.m_PlayeAttrStrategy.CountAll();
                    return;
                case ItemType.Magic:
                    GameUtils.HeroObj.AddBuff(itemData.buffID);
                    // A use counter is kept in SaveGame under the id as a string; the load key and
                    // the save key produce the same text.
                    int itemnumber = SaveGame.Load<int>(StringTool.toString(id));
                    SaveGame.Save<int>(string.Format("{0}", id), ++itemnumber);
                    Singleton<AchievementSys>.Instance.PropAchieve(AchievementSys.PropTyp.PropUse, ItemType.Magic, id);
                    return;
                case ItemType.Skin:
                    // All but the last digit of the id form the skin name, and the last digit is
                    // the index, so 1203 gives name "120" and index 3.
                    string skinName = id.ToString();
                    string name = skinName.Substring(0, skinName.Length - 1);
                    int index = int.Parse(skinName.Substring(skinName.Length - 1, 1));
                    Singleton<SaveManager>.Instance.SaveSkinTime(name, index);
                    return;
                case ItemType.Exp:
                    // extraArgs gives the experience per unit, and MathTool.sub(id, 2, 1) gives
                    // the ExpType. The amount granted is num × count, so 50 per unit × 3 gives
                    // 150.
                    int num = StringTool.toInt(itemData.extraArgs);
                    ExpType exptype = MathTool.toEnum<ExpType>(MathTool.sub(id, 2, 1));
                    switch (exptype)
                    {
                        case ExpType.Player:
                            debug.log("角色经验", num * count);
                            GameUtils.Hero.AddExp(num * count);
                            break;
                        case ExpType.OneHandSword:
                        case ExpType.TwoHandSword:
                        case ExpType.Dagger:
                        case ExpType.Hammer:
                        case ExpType.Bow:
                        case ExpType.Staff:
                        case ExpType.Spear:
                            WeaponData weaponData;
                            // If no weapon of that type is owned, the experience is not added
                            // anywhere.
                            if (Singleton<PlayerEquipMgr>.Instance.OwnedWpns.TryGetValue((int)exptype, out weaponData))
                            {
                                weaponData.MasterExp += (num * count);
                                debug.log("武器经验", exptype, num * count);
                            }
                            break;
						case ExpType.CurWeapon:
							Singleton<PlayerEquipMgr>.Instance.CurWpn.MasterExp += num * count;
							debug.log("武器经验", exptype, num * count);
							break;
                    }
                    return;
                case ItemType.Currency:
                case ItemType.Normal:
                case ItemType.Special:
                    Singleton<AchievementSys>.Instance.PropAchieve(AchievementSys.PropTyp.PropGet, ItemType.Currency, id);
                    break;
                default: break;
            }
			AddItemCount(id,count);
        }
        else if (CSV.Equip.Instance().Datadic.ContainsKey(id.ToString()))
        {
            // Equipment with a full bag shows a tip and is not added.
            if (Singleton<BagMgr>.Instance.IsBagFull())
            {
                GameUtils.ShowTips("获取装备失败！背包已满");
                return;
            }

            // Builds the armor with new ArmorData(id), not with the random roll used for drops.
            GameUtils.GetModule<ArmorManager>().ObtainArmor(new ArmorData(id));
            debug.log("直接获得ID为: " + id +" 的装备");
        }
    }


    /// <summary>
    /// 初始化道具
    /// </summary>
    private void InitData()
    {
        // Rebuilds entities from the saved counts. Clamping in the constructor is not written back
        // to Save.bag until that item's count changes again.
        var bag = Save.bag;
        foreach (var item in bag)
        {
            var id = item.Key;
            var count = item.Value;
            var entity = new ItemEntity(id, count);
            GameUtils.AddOrSet(m_Bag,id, entity);
            var category = CSV.Items.getline(entity.id).category;
            if (GameUtils.CsvFieldNotEmpty(category))
            {
                if (!m_categoryBag.ContainsKey(category))
                    m_categoryBag.Add(category, new List<ItemEntity>());
                m_categoryBag[category].Add(entity);
            }
        }
    }

    public void OnApplicationPause(bool isfocus)
    {
    }

    public void OnApplicationFocus(bool isfocus)
    {
    }
};
/// <summary>
/// Stores the bag as a dictionary of id to count. prepare is a dirty flag that starts true, so the
/// first RealSave writes even if nothing has changed.
/// </summary>
public class ItemSave : SaveManager.SaveDate
{
    private static SaveManager.SaveKey key = SaveManager.SaveKey.ItemBagSave;
    /// <summary>
    /// The storage key joins the integer values of the save key and SaveKeys.bag as text, so key
    /// value 5 and bag 0 would give "50".
    /// </summary>
    private static string bg = string.Format("{0}{1}", (int)key, (int)ItemSave.SaveKeys.bag);//bag的存储键
    public Dictionary<int, ObscuredInt> bag = new Dictionary<int, ObscuredInt>();
    private bool prepare = true;

    public static ItemSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<ItemSave>(key);
    }

    public enum SaveKeys
    {
        bag
    }

    public override void Init()
    {
    }

    /// <summary>
    /// The current bag is passed as the default, which keeps it when nothing is stored yet.
    /// </summary>
    public override void Load()
    {
        bag = SaveGame.Load<Dictionary<int, ObscuredInt>>(bg, bag);
    }

    /// <summary>
    /// Only marks the data dirty; writing happens in RealSave or InRoot.
    /// </summary>
    public override void Save()
    {
        prepare = true;
    }

    /// <summary>
    /// During battle it returns with prepare still true, so the write happens on the first update
    /// after the battle.
    /// </summary>
    public void RealSave()
    {
        if (prepare)
        {
            if (GameUtils.InBattle)//战斗中不保存
                return;
            prepare = false;
            SaveGame.Save<Dictionary<int, ObscuredInt>>(bg, bag);
        }
    }
    /// <summary>
    /// Writes if dirty, whatever the battle state.
    /// </summary>
    public void InRoot()
    {
        if (prepare)
        {
            prepare = false;
            SaveGame.Save<Dictionary<int, ObscuredInt>>(bg, bag);
        }
    }
    /// <summary>
    /// Copies the entity's current, already clamped count into bag and marks it dirty.
    /// </summary>
    public void SetItem(ItemEntity entity)
    {
        var id = entity.id;
        var count = entity.Count;
        GameUtils.AddOrSet(bag, id, count);
        Save();
    }
}

/// <summary>
/// Pulls its object toward a target transform each frame at speed units per second. Within 0.1
/// units it stops and calls the arrive action once. The distance is measured as Vector2, so z is
/// ignored.
/// </summary>
public class ItemSuck : MonoBehaviour
{
    [SerializeField]
    private float speed;

    private Transform m_suckObj;
    private bool m_move;
    private Action m_arriveAct;

    /// <summary>
    /// Replaces any speed set in the inspector. With a positive delay, movement starts from a timer
    /// callback.
    /// </summary>
    public void Init(Transform _suckObj, Action _arriveAct, float _speed = 10f, float _delay = 0)
    {
        m_suckObj = _suckObj;
        m_arriveAct = _arriveAct;
        speed = _speed;
        if(_delay <= 0)
        {
            m_move = true;
        }
        else
        {
           Timer.Instance.Add(_delay, 0, () =>
            {
                m_move = true;
            });
        }
    }

    void Update()
    {
        if (m_move)
        {
            // m_suckObj is read every frame while moving, so it must stay alive until arrival.
            transform.position = Vector3.MoveTowards(transform.position, m_suckObj.position, speed * Time.deltaTime);
            if(Vector2.Distance(transform.position,m_suckObj.position) <= 0.1f)
            {
                m_move = false;
                if (m_arriveAct != null)
                {
                    m_arriveAct();
                }
            }
        }
    }
}
public class ItemUse
{
    ItemManager m_mgr;
    public int HpPotionId;

    /// <summary>
    /// Keeps the owning manager so potion counts go through its bag and save path.
    /// </summary>
    public ItemUse(ItemManager mgr)
    {
        m_mgr = mgr;
        init();
    }

    public void init()
    {
        HpPotionId = 4;
    }

    /// <summary>
    /// Refills the potion to its table maxStack via SetItemCount.
    /// </summary>
    public void ReHpItemNum()
    {
        m_mgr.SetItemCount(HpPotionId, CSV.Items.getline(HpPotionId).maxStack);
    }

    public bool isreHp;
    public object tp;
    static Action<bool> afm;
    /// <summary>
    /// isreHp is cleared on every path out below, so the guard only catches a call made while one
    /// is still running. That call uses no potion, never invokes its callback, and swaps the
    /// pending timer for one that clears the flag after 0.1s.
    /// </summary>
    public void ReHp(Action<bool> callBack)
    {
        if (isreHp)
        {
            Timer.Instance.Remove(tp);
            tp = Timer.Instance.Add(0.1f, 1, () =>
            {
                isreHp = false;
            });
            return;
        }
        else
        {
            isreHp = true;
        }
        var itemId = HpPotionId;

        var player = GameUtils.Hero;
        // At full HP, or with no potion, the player speaks a line, callBack(false) runs, and no
        // potion is used.
        if (player.m_PlayeAttrStrategy.IsMaxHp())
        {
            player.Talk("我是满血的诶", 1f, Vector2.zero);
            isreHp = false;
            callBack(false);
            return;
        }
        if (!m_mgr.HasItem(itemId))
        {
            player.Talk("没有了诶!", 1f, Vector2.zero);
            isreHp = false;
            callBack(false);
            return;
        }
        // Cancels any pending flag-clearing timer before the potion is spent.
        Timer.Instance.Remove(tp);
        // HasItem above has already confirmed at least one potion, so this deduction goes through.
        m_mgr.CostItem(itemId, 1);
        // Increments the same SaveGame use counter that AddItem keeps for Magic items.
        var itemnumber = SaveGame.Load<int>(StringTool.toString(itemId));
        SaveGame.Save<int>(string.Format("{0}", itemId), ++itemnumber);
        Singleton<AchievementSys>.Instance.PropAchieve(AchievementSys.PropTyp.PropUse, ItemType.Consumables, itemId);
        isreHp = false;
        callBack(true);
        // The recovered HP amount is shown as a heal number over the player.
        var num = player.m_PlayeAttrStrategy.AttributeRecoverHp();
        EmitManager.inst.Emit(player.transform, EmitManager.EmitType.Heal, MathTool.toLong(num));
        // Receivers of OnUseItem report success through the passed delegate; on success the hero
        // returns to normal action.
        vp_GlobalEvent<int, Action<bool>>.Send("OnUseItem", itemId, (Action<bool>)((bool succ) => 
        {
            if (succ)
            {
                GameUtils.Hero.InNormalAction();
            }
        }
        )
        );

    }

}
