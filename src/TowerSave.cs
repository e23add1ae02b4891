/*
 * Holds the tower mode's persistent progress: step count, current layer, current room, a per-layer
 * record, run and purchase counters, and two time values. Each field is stored under its own key,
 * built from the TowerSave save key's number followed by the field's SaveKey number. Load reads
 * every key back, using the current field value as the fallback. Each setter changes memory first
 * and then calls Save, which schedules one deferred write of all fields.
 */
using System;
using System.Collections.Generic;
using BayatGames.SaveGamePro;
using CSV;
using UnityEngine;
using Random = UnityEngine.Random;

public class TowerSave : SaveManager.SaveDate
{
    public static SaveManager.SaveKey key = SaveManager.SaveKey.TowerSave;
    public enum SaveKey
    {
        Steps,
        Layer,
        CurRoom,
        AllRoom,
        TowerNum,
        BuyNum,
        ReFreshTime,
        TotalTime
    }
    /// <summary>
    /// Keys are the two enum numbers joined as text. For example, if the save key's number were 5,
    /// Steps (0) would give "50". Renumbering either enum changes the keys, and values stored under
    /// the old keys would no longer be read.
    /// </summary>
    public static string ss = string.Format("{0}{1}",(int)key,(int)SaveKey.Steps);
    public static string ll = string.Format("{0}{1}",(int)key,(int)SaveKey.Layer);
    public static string cr = string.Format("{0}{1}",(int)key,(int)SaveKey.CurRoom);
    public static string ar = string.Format("{0}{1}",(int)key,(int)SaveKey.AllRoom);
    public static string tn = string.Format("{0}{1}", (int) key, (int) SaveKey.TowerNum);
    public static string bn = string.Format("{0}{1}",(int)key,(int)SaveKey.BuyNum);
    public static string rt = string.Format("{0}{1}",(int)key,(int)SaveKey.ReFreshTime);
    public static string tt = string.Format("{0}{1}",(int)key,(int)SaveKey.TotalTime);

    public int steps;//当栈步数
    public int layer;//轮回层数
    public NodeData curRoom;//当前房间
    public Dictionary<int, NodeData> allRoom = new Dictionary<int, NodeData>();//层数,房间数据

    /// <summary>
    /// Fresh instances start from the tower config values. Load passes the current value as the
    /// fallback, so these defaults remain when nothing is stored.
    /// </summary>
    public int towernum = CustomVars.Instance.TOWER_CONFIG.Count; //闯塔次数
    public int buynum = CustomVars.Instance.TOWER_CONFIG.BuyNum;//购买次数

    public int refreshtime;
    public int totaltime;

    /// <summary>
    /// Handle of the pending write, kept so that the next Save can remove it before scheduling a
    /// new one.
    /// </summary>
    Timer.TimerProc tp;

    public static TowerSave Loads()
    {
        return Singleton<SaveManager>.Instance.GetSaveKey<TowerSave>(key);
    }

    public override void Init(){}

    public override void Load()
    {
        steps = SaveGame.Load<int>(ss, steps);
        layer = SaveGame.Load<int>(ll, layer);
        curRoom = SaveGame.Load<NodeData>(cr, curRoom);
        allRoom = SaveGame.Load(ar, allRoom);

        towernum = SaveGame.Load<int>(tn, towernum);
        buynum = SaveGame.Load<int>(bn,buynum);

        refreshtime = SaveGame.Load<int>(rt, refreshtime);
        totaltime = SaveGame.Load<int>(tt, totaltime);
    }

    /// <summary>
    /// Each call removes any pending write and adds a new timer, so several setter calls in a row
    /// end in a single write of all eight fields. When the timer fires, a PerformQueue writes one
    /// field per step, and each step schedules the next through a 0.01 s timer.
    /// </summary>
    public override void Save()
    {
        Timer.Instance.Remove(tp);
        tp = Timer.Instance.Add(1f, 1, ()=>
        {
            var pq = new Util.PerformQueue();
            pq.Add((bc) =>
            {
                SaveGame.Save(ss, steps);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(ll, layer);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(cr, curRoom);
             Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(ar, allRoom);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(tn, towernum);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(bn, buynum);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(rt, refreshtime);
                Timer.Instance.Add(.01f, 1, bc);
            });
            pq.Add((bc) =>
            {
                SaveGame.Save(tt, totaltime);
                Timer.Instance.Add(.01f, 1, bc);
            });
            // Starts the chain. Each step's bc advances the queue, so the fields are written in
            // the order they were added.
            pq.Next();
         });
    }

    /// <summary>
    /// 设置当前等级
    /// </summary>
    /// <param name="_level"></param>
    public void SetLevel(int _level)
    {
        layer = _level;
        Save();
    }

    public void SetcurRoom(NodeData cur)
    {
        curRoom = cur;
        Save();
    }

    /// <summary>
    /// 每层的数据一永久保存最好数据
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    public void SetAllRoom(int id, NodeData data)
    {
        // Keeps the best result per layer: an unfinished record is always replaced, a finished one
        // only by a finished attempt with an equal or shorter time.
        if (allRoom.ContainsKey(id))
        {
            // Example: the stored record is cleared in 40 s. A cleared 35 s or 40 s attempt
            // replaces it; a cleared 45 s attempt or any failed attempt does not.
            if (allRoom[id].IsSuccess)
            {
                // Only a cleared attempt with a time no greater than the cleared record replaces it.
                if (data.IsSuccess && allRoom[id].Time >= data.Time)
                    allRoom[id] = data;
            }
            else
            {
                allRoom[id] = data;
            }           
        }
        else allRoom.Add(id, data);
        // Save runs even when the record was kept, which only restarts the pending write.
        Save();
    }

    /// <summary>
    /// 获取最好数据
    /// </summary>
    /// <param name="id">层数</param>
    /// <returns></returns>
    public NodeData GetAllRoom(int id)
    {
        // Returns null for a layer with no record, so callers must check before reading fields.
        if (allRoom.ContainsKey(id))
        {
            return allRoom[id];
        }
        return null;
    }

    /// <summary>
    /// 改变一个层的难易度
    /// </summary>
    /// <param name="id">层号</param>
    /// <param name="d"></param>
    public void SetDef(int id, Dictionary<string,int> d)
    {
        // A null map is replaced by a three-entry default, each entry set to 1.
        if (d == null)
        {
            d = new Dictionary<string, int>();
            d.Add("11",1);
            d.Add("22",1);
            d.Add("33",1);
        }
        NodeData oldData;
        // Only an existing layer record is changed, and it receives its own copy of d, so later
        // edits to the caller's dictionary do not reach it. An unknown id changes nothing and is
        // not saved.
        if (allRoom.TryGetValue(id, out oldData))
        {
            oldData.def = new Dictionary<string, int>(d);
            Save();
            debug.logs(false, () =>
            {
                var AllRoomEnum = allRoom.GetEnumerator();
                while (AllRoomEnum.MoveNext())
                {
                    debug.log(AllRoomEnum.Current.Value.def);
                }
            });
        }
    }

    /// <summary>
    /// Sums Time over cleared layers only. Example: cleared layers of 30 s and 45 s plus one failed
    /// layer give 75.
    /// </summary>
    public void CalculateTotalTime()
    {
        totaltime = 0;
        var AllRoomEnum = allRoom.GetEnumerator();
        while (AllRoomEnum.MoveNext())
        {
            if (AllRoomEnum.Current.Value.IsSuccess)
                totaltime += AllRoomEnum.Current.Value.Time;
        }
        Save();
    }

    /// <summary>
    /// 上传服务器数据
    /// </summary>
    /// <param name="data"></param>
    public void UprankData(NodeData data)
    {
        // Recomputes totaltime the same way as CalculateTotalTime and tracks whether every stored
        // layer is cleared. GameUtils.Update runs when all are cleared; an empty allRoom also
        // counts as all cleared. Nothing is saved here.
        bool allover = true;
        int ot = 0;
        totaltime = 0;
        var AllRoomEnum = allRoom.GetEnumerator();
        while (AllRoomEnum.MoveNext())
        {
            if (!AllRoomEnum.Current.Value.IsSuccess)
                allover = false;
            if (AllRoomEnum.Current.Value.IsSuccess)
                totaltime += AllRoomEnum.Current.Value.Time;
        }
        if (allover || ot > totaltime)
        {
            GameUtils.Update();        
        }
    }

    /// <summary>
    /// Joins the layer and time of each cleared layer into one log line, in dictionary enumeration
    /// order.
    /// </summary>
    public void DebugLog()
    {
        string log = string.Empty;
        var AllRoomEnum = allRoom.GetEnumerator();
        while (AllRoomEnum.MoveNext())
        {
            if (AllRoomEnum.Current.Value.IsSuccess)
                log = string.Format("{0}{1}{2}{3}{4}", log, "/层:", AllRoomEnum.Current.Key, "时间:", AllRoomEnum.Current.Value.Time);
        }
        debug.log(log);
    }
}
