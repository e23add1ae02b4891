/*
 * Holds one cell of the room grid: its grid coordinates, map id, room type, doors, and
 * won/explored flags. SetNodeType keeps Occupied in step with the type, so any non-Null type
 * counts as occupied. AssignMapId widens a shared bounds struct and picks a random map id from the
 * library for the room type. AssignTowerMapId picks from the library keyed by the tower chapter's
 * name.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NodeData
{
    public int X;  //数组X
    public int Y;  //数组Y

    public string MapId;

    public bool IsWall;  //是否为地图边界
    public bool Occupied; //是否已经使用
    public bool IsSuccess; //本房间战斗是否胜利  
    public bool Explored; //是否已探索
    public int Num;
    public NodeEnum NodeType;

    public List<MapDir> Doors; //地图上的出口
    public MapDir InDoor;//进入该地图的入口
    
    public int Layer; //楼层
    public int Time; //遍历次数
    public Dictionary<string, int> def; //自定义属性集合
    
    /// <summary>
    /// Num −1 marks a cell with no number; Layer, Time and def keep their defaults.
    /// </summary>
    public NodeData(int _x, int _y, bool _isWall)
    {
        X = _x;
        Y = _y;
        MapId = String.Empty;
        IsWall = _isWall;
        Occupied = false;
        Num = -1;
        NodeType = NodeEnum.Null;
        Doors = new List<MapDir>();
        InDoor = MapDir.Null;
        IsSuccess = false;
        Explored = false;
    }

    /// <summary>
    /// X, Y and Num stay 0, Occupied stays false, and InDoor keeps default(MapDir).
    /// </summary>
    public NodeData(string _id,NodeEnum _type)
    {
        MapId = _id;
        NodeType = _type;
        Doors = new List<MapDir>();
        IsSuccess = false;
        Explored = false;
    }

    //数据库使用的构造函数
    public NodeData(string _id,NodeEnum _type,int lay)
    {
        MapId = _id;
        NodeType = _type;
        Doors = new List<MapDir>();
        IsSuccess = false;
        Explored = false;
        Layer = lay;
        Time = 0;
        def = null;        
    }

    public override string ToString()
    {
        return X + " " + Y + " MapId " + MapId + " 墙壁 " + IsWall + " 门 " + debug.vlistvdic(Doors) + " 房间类型 " + NodeType;
    }

    public void SetNodeType(NodeEnum _type,int _num)
    {
        NodeType = _type;
        Num = _num;

        if (_type == NodeEnum.Null)
            Occupied = false;
        else
            Occupied = true;
    }

    public void SetNodeType(NodeEnum _type)
    {
        NodeType = _type;

        if (_type == NodeEnum.Null)
            Occupied = false;
        else
            Occupied = true;
    }

    /// <summary>
    /// Skips Null cells. A typed cell with a negative Num is reset to Null and appended to _list.
    /// The bounds update and map-id pick below still run after that reset.
    /// </summary>
    public void AssignMapId(ref MapBound _bound,ref List<NodeData> _list)
    {
        if (NodeType == NodeEnum.Null)
            return;

        if (Num < 0)
        {
            debug.log(RoomManager.isdebug, "格子[" + X + "," + Y + "]生成有问题，进行清理！");
            Clear();
            _list.Add(this);
        }
            
        
        // Widens the bounds passed by ref. Example: MinX 2 and MaxX 5 with X 7 gives MaxX 7.
        if (X < _bound.MinX)
            _bound.MinX = X;
        if(X > _bound.MaxX)
            _bound.MaxX = X;
        
        if(Y < _bound.MinY)
            _bound.MinY = Y;
        if(Y > _bound.MaxY)
            _bound.MaxY = Y;

        int lib = MapGeneratorNew.ins.GetLib(NodeType);
        List<string> mapLib;
        if (GenericDataHolder.MapLibDic.TryGetValue(lib, out mapLib))
        {
            // If no library exists for this lib, MapId keeps its previous value.
            MapId = mapLib[UnityEngine.Random.Range(0, mapLib.Count)];
        }
    }

    public void Clear()
    {
        NodeType = NodeEnum.Null;
        Occupied = false;
        Num = -1;
    }

    public void SetExplored()
    {
        // Saves only the first time the room is explored.
        if (Explored)
            return;

        Explored = true;
        Singleton<SaveManager>.Instance.SaveRoomData(SaveManager.MapSaveKey.RoomData, X, Y, this);

    }

    //获取塔地图key
    public void AssignTowerMapId()
    {
        // The library key is the chapter name parsed as an int.
        int lib = StringTool.toInt(TowerMapGenerator.ins.ChapterData.Name);

        List<string> mapLib;
        if (GenericDataHolder.MapLibDic.TryGetValue(lib, out mapLib))
        {
            MapId = mapLib[UnityEngine.Random.Range(0, mapLib.Count)];
        }
    }
}
