/*
 * Builds a random grid of rooms for a chapter inside MapManager, and RefreshData runs the steps in
 * a fixed order. Two parts, left and right, are set up in local columns 0 to m_halfX-1. Each grows
 * by a random walk that favours the side with more room until it holds CountLimit nodes. A
 * corridor joins the parts, and both are merged into m_mgr.TotalMap and TotalList with four-way
 * neighbour indices. Entry, Boss, Bonus, Battle, Elite and Passage rooms are then assigned in that
 * order, and each pass draws only from cells that are still unoccupied.
 */
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using DG.Tweening;
using CSV;

public partial class MapGenerator
{
    /// <summary>
	/// 地图部分Struct
	/// </summary>
    public struct MapPart
    {
        /// <summary>
        /// 已分配数据
        /// </summary>
        public int[,] NodeMap;
        /// <summary>
        /// 内部节点个数
        /// </summary>
        public int NodeCount;
        /// <summary>
        /// 节点List
        /// </summary>
        public List<MapNode> NodeList;
        /// <summary>
        /// 最大节点个数
        /// </summary>
        public int CountLimit;

        /// <summary>
        /// 节点最小X
        /// </summary>
        public int MinX;
        /// <summary>
        /// 节点最大X
        /// </summary>
        public int MaxX;

        /// <summary>
        /// NodeMap holds occupancy flags, where 1 means taken. MinX starts at 9999 and MaxX at 0,
        /// so the first AddData sets both to that node's column.
        /// </summary>
        public MapPart(int _x, int _y, int _countLimit, bool _leftPart)
        {
            NodeMap = new int[_x, _y];
            NodeCount = 0;
            NodeList = new List<MapNode>();
            CountLimit = _countLimit;

            MinX = 9999;
            MaxX = 0;
        }

        /// <summary>
        /// No duplicate check is made: adding a cell that is already taken appends a second list
        /// entry and counts it again.
        /// </summary>
        public void AddData(int _x, int _y, MapNodeType _type)
        {
            NodeList.Add(new MapNode(_x, _y, _type));
            NodeMap[_x, _y] = 1;
            NodeCount++;

            if (_x < MinX)
                MinX = _x;
            if (_x > MaxX)
                MaxX = _x;
        }
    }

    /// <summary>
	/// 房间StructX
	/// </summary>
    public struct MapRoom
    {
        /// <summary>
        /// 节点信息
        /// </summary>
        public MapNode NodeData;
        public MapRoomType RoomType;

        public MapRoom(MapNode _node, MapRoomType _type)
        {
            NodeData = _node;
            RoomType = _type;
        }
    }

    /// <summary>
    /// Supplies the grid size (ExpandX, ExpandY), the shared TotalMap and TotalList, and the
    /// SetNodeData used to assign rooms.
    /// </summary>
    MapManager m_mgr;
    /// <summary>
	/// 当期左右房间数
	/// </summary>
    int m_leftNum;
    int m_rightNum;
    /// <summary>
	/// 扩大房间总数的一半
	/// </summary>
    int m_halfX;
    /// <summary>
	/// 当前被占用的房间个数
	/// </summary>
    int m_occupiedCount;
    /// <summary>
	/// 节点类型字典
	/// </summary>
    Dictionary<int, List<MapNode>> m_conCountDic;
    /// <summary>
	/// 左右分区数据
	/// </summary>
    MapPart m_nodeMapLeft;
    /// <summary>
    /// The right part keeps local columns starting at 0, and InitAllNodeData shifts them by m_halfX
    /// into TotalMap.
    /// </summary>
    MapPart m_nodeMapRight;

    public MapGenerator(MapManager _mgr)
    {
        m_mgr = _mgr;
    }

    /// <summary>
	/// 更新章节数据
	/// </summary>
    /// <param name="_curChapterData"></param>
    public void RefreshData(CSV.Chapter.line _curChapterData)
    {
        m_leftNum = _curChapterData.roomNumber[0];
        m_rightNum = _curChapterData.roomNumber[1];
        // Integer division: with ExpandX 9, m_halfX is 4, so the parts cover TotalMap columns 0–3
        // and 4–7.
        m_halfX = m_mgr.ExpandX / 2;
        m_occupiedCount = 0;

        // 左右分区dataMap （0x0是数据层起点）
        InitMapPart(ref m_nodeMapLeft, true);
        InitMapPart(ref m_nodeMapRight, false);

        // 随机一个点分别向左右边界添加节点
        InitFill(ref m_nodeMapLeft);
        InitFill(ref m_nodeMapRight);

        // 左右连接
        InitConnect();

        // 构建所有节点数据
        InitAllNodeData();

        // 初始化房间数据
        InitRooms();
    }

    /// <summary>
	/// 扩散生成
	/// </summary>
    void Expand(ref MapPart _part, int _x, int _y, bool _left, bool _up)
    {
        // Each step moves one cell sideways with probability (x+1)/(x+y+2) and otherwise one cell
        // vertically. At (3,1), weightX is 4/6≈0.67. A step that leaves the part ends the walk
        // without adding a node, and visited cells are not checked.
        if (_part.NodeCount >= _part.CountLimit)
            return;

        int x = _x;
        int y = _y;
        int dirSum = _x + 1 + _y + 1;
        float weightX = (float)(_x + 1) / dirSum;
        float weightY = (float)(_y + 1) / dirSum;
        float rand = UnityEngine.Random.Range(0.0f, 1.0f);
        // 按照比重计算左右上下哪个方向
        if (rand <= weightX)
            x += _left ? -1 : 1;
        else
            y += _up ? -1 : 1;

        // 不满足数组长度条件，计算失败
        if (x < 0 || x >= m_halfX || y < 0 || y >= m_mgr.ExpandY)
            return;

        _part.AddData(x, y, MapNodeType.Expand);
        Expand(ref _part, x, y, _left, _up);
    }

    /// <summary>
	/// 填充生成
	/// </summary>
    void InitFill(ref MapPart _part)
    {
        // 随机获得一个已生成的点
        int rndIndex = UnityEngine.Random.Range(0, _part.NodeList.Count);
        // Restarting from a random existing node keeps the part 4-connected, because Fill only
        // adds neighbours of nodes already present.
        int fillX = _part.NodeList[rndIndex].PosX;
        int fillY = _part.NodeList[rndIndex].PosY;

        Fill(ref _part, fillX, fillY);
    }

    /// <summary>
	/// 填充生成
	/// </summary>
    void Fill(ref MapPart _part, int _fillX, int _fillY)
    {
        if (_part.NodeCount >= _part.CountLimit)
            return;

        // Distance to each edge; a distance of 0 becomes 0.5. DirUnoccupied reports an off-grid
        // direction as unoccupied, so that direction keeps a small weight and can still be drawn.
        float upDis = _fillY == 0 ? 0.5f : _fillY;
        float downDis = (m_mgr.ExpandY - 1 - _fillY) == 0 ? 0.5f : (m_mgr.ExpandY - 1 - _fillY);
        float leftDis = _fillX == 0 ? 0.5f : _fillX;
        float rightDis = (m_halfX - 1 - _fillX) == 0 ? 0.5f : (m_halfX - 1 - _fillX);

        // Every weight shares one divisor, so the ratios stay the same and the side with more room
        // is favoured. For example, with m_halfX 4 and ExpandY 5, at (0,2) the raw weights are up
        // 2, down 2, left 0.5, right 3.
        float upDisDivSum = upDis / (m_halfX + m_mgr.ExpandY);
        float downDisDivSum = downDis / (m_halfX + m_mgr.ExpandY);
        float leftDisDivSum = leftDis / (m_halfX + m_mgr.ExpandY);
        float rightDisDivSum = rightDis / (m_halfX + m_mgr.ExpandY);

        // 记录权重列表
        Dictionary<MapDir, float> weightDic = new Dictionary<MapDir, float>();
        if (DirUnoccupied(_part, _fillX, _fillY, MapDir.Up))
        {
            weightDic.AddOrSet(MapDir.Up, upDisDivSum);
        }
        if (DirUnoccupied(_part, _fillX, _fillY, MapDir.Down))
        {
            weightDic.AddOrSet(MapDir.Down, downDisDivSum);
        }
        if (DirUnoccupied(_part, _fillX, _fillY, MapDir.Left))
        {
            weightDic.AddOrSet(MapDir.Left, leftDisDivSum);
        }
        if (DirUnoccupied(_part, _fillX, _fillY, MapDir.Right))
        {
            weightDic.AddOrSet(MapDir.Right, rightDisDivSum);
        }
        // 权重计算结果
        MapDir resultDir = CalcGroupWeight(weightDic);

        // Growth fails when no neighbour is free (the dictionary is empty) or the drawn direction
        // is off-grid. Control then returns to InitFill for a new random start, and the two
        // methods alternate until the limit is reached.
        if (weightDic.Count > 0 && DirAvailable(_fillX, _fillY, resultDir))
        {
            int posX = _fillX;
            int posY = _fillY;
            switch (resultDir)
            {
                case MapDir.Up:
                    posY--;
                    break;
                case MapDir.Down:
                    posY++;
                    break;
                case MapDir.Left:
                    posX--;
                    break;
                case MapDir.Right:
                    posX++;
                    break;
                default:
                    break;
            }
            // Only an in-grid, unflagged neighbour reaches this point, so Fill never adds the same
            // cell twice.
            _part.AddData(posX, posY, MapNodeType.Fill);
            Fill(ref _part, posX, posY);
        }
        else
            InitFill(ref _part);
    }

    /// <summary>
	/// 连接左右两部分
	/// </summary>
    void InitConnect()
    {
        // 左侧靠右边的节点
        List<MapNode> leftNodeList = new List<MapNode>();
        // Left-part nodes in its rightmost column, the edge that faces the right part.
        for (int i = 0; i < m_nodeMapLeft.NodeList.Count; i++)
        {
            if (m_nodeMapLeft.NodeList[i].PosX == m_nodeMapLeft.MaxX)
            {
                leftNodeList.Add(m_nodeMapLeft.NodeList[i]);
            }
        }

        // 右侧靠左边的节点
        List<MapNode> rightNodeList = new List<MapNode>();
        for (int i = 0; i < m_nodeMapRight.NodeList.Count; i++)
        {
            if (m_nodeMapRight.NodeList[i].PosX == m_nodeMapRight.MinX)
            {
                rightNodeList.Add(m_nodeMapRight.NodeList[i]);
            }
        }


        //判断左右是否已联通，已联通则无需再连接

        if (m_nodeMapLeft.MaxX == m_halfX - 1 && m_nodeMapRight.MinX == 0)
        {
            for (int i = 0; i < leftNodeList.Count; i++)
            {
                for (int j = 0; j < rightNodeList.Count; j++)
                {
                    if (leftNodeList[i].PosY == rightNodeList[j].PosY)
                    {
                        return;
                    }
                }
            }
        }

        // 随机选左右已存在的节点上下左右连接
        int rndLeft = 0;
        // The int Random.Range excludes its upper bound, so it yields a valid index, and a single
        // candidate keeps index 0.
        if (leftNodeList.Count > 1)
            rndLeft = UnityEngine.Random.Range(0, leftNodeList.Count);
        // The walk moves this new Connet node, not the listed one, and each step is added to the
        // part.
        MapNode nodeLeft = new MapNode(leftNodeList[rndLeft].PosX, leftNodeList[rndLeft].PosY, MapNodeType.Connet);
        int rndRight = 0;
        if (rightNodeList.Count > 1)
            rndRight = UnityEngine.Random.Range(0, rightNodeList.Count);
        MapNode nodeRight = new MapNode(rightNodeList[rndRight].PosX, rightNodeList[rndRight].PosY, MapNodeType.Connet);

        //左侧连接到最右端，右侧连接到最左端
        int leftRightDis = m_halfX - 1 - nodeLeft.PosX;
        int rightLeftDis = nodeRight.PosX;

        if (leftRightDis > 0)
        {
            for (int i = 0; i < leftRightDis; i++)
            {
                Connect(ref m_nodeMapLeft, ref nodeLeft, MapDir.Right);
            }
        }
        if (rightLeftDis > 0)
        {
            for (int i = 0; i < rightLeftDis; i++)
            {
                Connect(ref m_nodeMapRight, ref nodeRight, MapDir.Left);
            }
        }

        // 两侧Y轴相连
        int upDownNum = nodeLeft.PosY - nodeRight.PosY;
        if (Mathf.Abs(upDownNum) > 0)
        {
            bool isLeftUpDown = UnityEngine.Random.Range(0, 100) >= 50 ? true : false;
            if (isLeftUpDown)
            {
                for (int i = 0; i < Mathf.Abs(upDownNum); i++)
                {
                    Connect(ref m_nodeMapLeft, ref nodeLeft, upDownNum > 0 ? MapDir.Up : MapDir.Down);
                }
            }
            else
            {
                for (int i = 0; i < Mathf.Abs(upDownNum); i++)
                {
                    Connect(ref m_nodeMapRight, ref nodeRight, upDownNum > 0 ? MapDir.Down : MapDir.Up);
                }
            }
        }
    }

    /// <summary>
	/// 连接指定方向点
	/// </summary>
    void Connect(ref MapPart _part, ref MapNode _node, MapDir _dir)
    {
        // Moves the node one cell and records it in the part. A cell already in the part is
        // recorded again, and InitAllNodeData then overwrites that cell's type with Connet.
        switch (_dir)
        {
            case MapDir.Up:
                _node.PosY--;
                break;
            case MapDir.Down:
                _node.PosY++;
                break;
            case MapDir.Left:
                _node.PosX--;
                break;
            case MapDir.Right:
                _node.PosX++;
                break;
            default:
                break;
        }
        _part.AddData(_node.PosX, _node.PosY, _node.NodeType);
    }

    /// <summary>
	/// 根据左右部分数据，初始化地图上所有节点数据
	/// </summary>
    void InitAllNodeData()
    {
        // Cells are indexed column by column: with ExpandY 5, cell (2,3) gets index 13.
        m_conCountDic = new Dictionary<int, List<MapNode>>();
        m_mgr.TotalMap = new MapNode[m_mgr.ExpandX, m_mgr.ExpandY];
        int index = 0;
        for (int i = 0; i < m_mgr.ExpandX; i++)
        {
            for (int j = 0; j < m_mgr.ExpandY; j++)
            {
                m_mgr.TotalMap[i, j] = new MapNode(i, j, MapNodeType.Empty, index++);
            }
        }

        // 左侧
        for (int i = 0; i < m_nodeMapLeft.NodeList.Count; i++)
        {
            MapNode node = m_nodeMapLeft.NodeList[i];
            m_mgr.TotalMap[node.PosX, node.PosY].NodeType = node.NodeType;
        }
        // 右侧
        for (int i = 0; i < m_nodeMapRight.NodeList.Count; i++)
        {
            MapNode node = m_nodeMapRight.NodeList[i];
            // Right-part columns are offset by m_halfX to place them after the left part.
            m_mgr.TotalMap[node.PosX + m_halfX, node.PosY].NodeType = node.NodeType;
        }

        // 根据左右分部数据，获得有效的数据节点
        for (int i = 0; i < m_mgr.ExpandX; i++)
        {
            for (int j = 0; j < m_mgr.ExpandY; j++)
            {
                if (m_mgr.TotalMap[i, j].NodeType != MapNodeType.Empty)
                    m_mgr.TotalList.Add(m_mgr.TotalMap[i, j]);
            }
        }

        // 数据节点连接信息
        for (int i = 0; i < m_mgr.TotalList.Count; i++)
        {
            int x = m_mgr.TotalList[i].PosX;
            int y = m_mgr.TotalList[i].PosY;
            // 上下左右按顺序加入
            for (int k = 0; k < 4; k++)
            {
                switch ((MapDir)k)
                {
                    case MapDir.Up:
                        if (y > 0 && m_mgr.TotalMap[x, y - 1].NodeType != MapNodeType.Empty)
                            m_mgr.TotalList[i].ConnectNodes.AddOrSet(0, m_mgr.XYtoIndex(x, y - 1));
                        break;

                    case MapDir.Down:
                        if (y < m_mgr.ExpandY - 1 && m_mgr.TotalMap[x, y + 1].NodeType != MapNodeType.Empty)
                            m_mgr.TotalList[i].ConnectNodes.AddOrSet(1, m_mgr.XYtoIndex(x, y + 1));
                        break;

                    case MapDir.Left:
                        if (x > 0 && m_mgr.TotalMap[x - 1, y].NodeType != MapNodeType.Empty)
                            m_mgr.TotalList[i].ConnectNodes.AddOrSet(2, m_mgr.XYtoIndex(x - 1, y));
                        break;

                    case MapDir.Right:
                        if (x < m_mgr.ExpandX - 1 && m_mgr.TotalMap[x + 1, y].NodeType != MapNodeType.Empty)
                            m_mgr.TotalList[i].ConnectNodes.AddOrSet(3, m_mgr.XYtoIndex(x + 1, y));
                        break;

                    default:
                        break;
                }
            }

            // 记录连接数字典
            int conNum = m_mgr.TotalList[i].ConnectNodes.Count;
            List<MapNode> conList;
            if(!m_conCountDic.TryGetValue(conNum, out conList))
            {
                conList = new List<MapNode>();
                m_conCountDic.AddOrSet(conNum, conList);
            }
            conList.Add(m_mgr.TotalList[i]);
            m_conCountDic.AddOrSet(conNum, conList);
        }
    }

    /// <summary>
	/// 根据节点数据初始化房间数据
	/// </summary>
    void InitRooms()
    {
        //RoomEntry
        List<int> listEntry = new List<int>();
        for (int i = 0; i < m_mgr.TotalList.Count; i++)
        {
            // Left-part columns are already global, so MinX is the leftmost map column. Because
            // TotalList is sorted by X, the scan stops once it passes that column.
            if (m_mgr.TotalList[i].PosX == m_nodeMapLeft.MinX)
            {
                listEntry.Add(m_mgr.TotalList[i].PosY);
            }
            if (m_mgr.TotalList[i].PosX > m_nodeMapLeft.MinX)
            {
                break;
            }
        }
        int rndEntry = 0;
        if (listEntry.Count > 1)
            rndEntry = UnityEngine.Random.Range(0, listEntry.Count);
        SetNodeData(m_nodeMapLeft.MinX, listEntry[rndEntry], MapRoomType.Entry);

        //RoomBoss
        listEntry = new List<int>();
        // Rightmost column of the right part in TotalMap coordinates.
        int rightMaxX = m_nodeMapRight.MaxX + m_halfX;
        // The Boss room prefers a dead end in that column.
        if (m_conCountDic.ContainsKey(1))
        {
            for (int i = 0; i < m_conCountDic[1].Count; i++)
            {
                if (m_conCountDic[1][i].PosX == rightMaxX)
                {
                    listEntry.Add(m_conCountDic[1][i].PosY);
                }
            }
        }
        // 如果只有一个连通节点
        if (listEntry.Count > 0)
        {
            rndEntry = 0;
            if (listEntry.Count > 1)
                rndEntry = UnityEngine.Random.Range(0, listEntry.Count);
            SetNodeData(rightMaxX, listEntry[rndEntry], MapRoomType.Boss);
            m_mgr.BossNode = m_mgr.TotalMap[rightMaxX, listEntry[rndEntry]];
        }
        else
        {
            // Otherwise it scans TotalList from the end, where X is largest, and collects every
            // row in column rightMaxX.
            for (int i = m_mgr.TotalList.Count - 1; i >= 0; i--)
            {
                if (m_mgr.TotalList[i].PosX == rightMaxX)
                {
                    listEntry.Add(m_mgr.TotalList[i].PosY);
                }
                if (m_mgr.TotalList[i].PosX < rightMaxX)
                {
                    break;
                }
            }
            rndEntry = 0;
            if (listEntry.Count > 1)
                rndEntry = UnityEngine.Random.Range(0, listEntry.Count);
            // 如果在右边界，需要往右走再加一个boss节点
            if (rightMaxX == m_mgr.ExpandX - 1)
            {
                m_mgr.BossNode.ConnectNodes.AddOrSet(2, m_mgr.XYtoIndex(rightMaxX, listEntry[rndEntry]));
                m_mgr.BossNode.SetType(MapRoomType.Boss);
                m_mgr.SetNodeData(m_mgr.BossNode);
                m_mgr.TotalMap[rightMaxX, listEntry[rndEntry]].ConnectNodes.AddOrSet(3, m_mgr.BossNode.Index);
            }
            else
            {
                // Turns the cell to the right into an Addition node that becomes the Boss. Its
                // links are set here by hand because it was empty when InitAllNodeData linked the
                // nodes, and it is appended to the end of TotalList.
                m_mgr.TotalMap[rightMaxX + 1, listEntry[rndEntry]].NodeType = MapNodeType.Addition;
                m_mgr.TotalMap[rightMaxX + 1, listEntry[rndEntry]].ConnectNodes.AddOrSet(2, m_mgr.XYtoIndex(rightMaxX, listEntry[rndEntry]));
                SetNodeData(rightMaxX + 1, listEntry[rndEntry], MapRoomType.Boss);
                m_mgr.TotalList.Add(m_mgr.TotalMap[rightMaxX + 1, listEntry[rndEntry]]);
                m_mgr.BossNode = m_mgr.TotalMap[rightMaxX + 1, listEntry[rndEntry]];
                m_mgr.TotalMap[rightMaxX, listEntry[rndEntry]].ConnectNodes.AddOrSet(3, m_mgr.XYtoIndex(rightMaxX + 1, listEntry[rndEntry]));
            }
        }

        // Saves the boss node through SaveManager under the BossRoom key.
        Singleton<SaveManager>.Instance.SaveMapData(SaveManager.MapSaveKey.BossRoom, m_mgr.BossNode);


        //RoomBonus
        if (m_conCountDic.ContainsKey(1) && m_conCountDic[1].Count > 0)
        {
            // Bonus rooms take dead ends that are not yet occupied, which leaves out the Entry and
            // Boss rooms, in shuffled order.
            List<MapNode> listBonus = new List<MapNode>();
            for (int i = 0; i < m_conCountDic[1].Count; i++)
            {
                int x = m_conCountDic[1][i].PosX;
                int y = m_conCountDic[1][i].PosY;
                if (m_mgr.TotalMap[x, y].Occupied)
                    continue;
                listBonus.Add(m_mgr.TotalMap[x, y]);
            }
            if (listBonus.Count > 1)
                GameUtils.GetDisorderedList(ref listBonus);
            var bonusNum = 0;

            var awardLibrary = m_mgr.CurChapterData.awardLibrary.toList();
            for (int i = 0; i < awardLibrary.Count; i++)
            {
                // The number of Bonus rooms is the sum of the second value of each awardLibrary
                // row: rows [a,2] and [b,3] give 5. assignNum numbers the rooms 1..n.
                bonusNum += awardLibrary[i][1];
            }
            int assignNum = 0;
            if (listBonus.Count >= bonusNum)
            {
                for (int i = 0; i < bonusNum; i++)
                {
                    SetNodeData(listBonus[i].PosX, listBonus[i].PosY, MapRoomType.Bonus, ++assignNum);
                }
            }
            else
            {
                for (int i = 0; i < listBonus.Count; i++)
                {
                    SetNodeData(listBonus[i].PosX, listBonus[i].PosY, MapRoomType.Bonus, ++assignNum);
                }
                var listUnoccupied = GetUnoccupiedList();
                GameUtils.GetDisorderedList(ref listUnoccupied);
                // If there are too few dead ends, the shortfall is filled from shuffled unoccupied
                // nodes. The loop stops when the shortfall reaches 0 or the list runs out.
                var disorderedCount = bonusNum - listBonus.Count;
                for (int i = 0; i < listUnoccupied.Count; i++)
                {
                    SetNodeData(listUnoccupied[i].PosX, listUnoccupied[i].PosY, MapRoomType.Bonus, ++assignNum);
                    if (--disorderedCount <= 0)
                        break;
                }
            }
        }


        //RoomBattle
        List<MapNode> listBattle = GetUnoccupiedList();
        GameUtils.GetDisorderedList(ref listBattle);
        int battleNum = (int)m_mgr.CurChapterData.battleNumber;
        if (battleNum > listBattle.Count)
            battleNum = listBattle.Count;
        for (int i = 0; i < battleNum; i++)
        {
            SetNodeData(listBattle[i].PosX, listBattle[i].PosY, MapRoomType.Battle);
        }
        // 从所有战斗节点数据中随机指定一部分为精英战斗
        List<Tuple<int, int>> listElite = new List<Tuple<int, int>>();
        for (int i = 0; i < battleNum; i++)
        {
            listElite.Add(new Tuple<int, int>(listBattle[i].PosX, listBattle[i].PosY));
        }
        GameUtils.GetDisorderedList(ref listElite);
        for (int i = 0; i < (int)m_mgr.CurChapterData.eliteNumber && i < listElite.Count; i++)
        {
            Tuple<int, int> tuple = listElite[i];
            m_mgr.TotalMap[tuple.Item1, tuple.Item2].SetType(MapRoomType.Elite);
        }


        //RoomPassage
        int passageNum = m_mgr.TotalList.Count - m_occupiedCount;
        if (passageNum <= 0)
            return;
        List<MapNode> listPassage = GetUnoccupiedList();
        GameUtils.GetDisorderedList(ref listPassage);
        for (int i = 0; i < passageNum; i++)
        {
            SetNodeData(listPassage[i].PosX, listPassage[i].PosY, MapRoomType.Passage);
        }
    }

    /// <summary>
    /// Every room assigned here adds to m_occupiedCount, which sets the Passage count in InitRooms.
    /// </summary>
    void SetNodeData(int _x, int _y, MapRoomType _type,int _assignedNum = 0)
    {
        m_mgr.SetNodeData(_x, _y, _type, _assignedNum);
        m_occupiedCount++;
    }

    List<MapNode> GetUnoccupiedList()
    {
        List<MapNode> list = new List<MapNode>();
        foreach (MapNode node in m_mgr.TotalList)
        {
            // The Occupied flag is read from the TotalMap cell, and the TotalList entry is
            // returned in TotalList order.
            MapNode dataNode = m_mgr.TotalMap[node.PosX, node.PosY];
            if (dataNode.Occupied)
                continue;
            list.Add(node);
        }
        return list;
    }

    #region 工具函数
    bool DirUnoccupied(MapPart _part, int _x, int _y, MapDir _dir)
    {
        // An off-grid direction counts as unoccupied, so Fill must also call DirAvailable before
        // stepping.
        if (!DirAvailable(_x, _y, _dir))
            return true;
        switch (_dir)
        {
            case MapDir.Up:
                if (_part.NodeMap[_x, _y - 1] == 1)
                    return false;
                return true;
            case MapDir.Down:
                if (_part.NodeMap[_x, _y + 1] == 1)
                    return false;
                return true;
            case MapDir.Left:
                if (_part.NodeMap[_x - 1, _y] == 1)
                    return false;
                return true;
            case MapDir.Right:
                if (_part.NodeMap[_x + 1, _y] == 1)
                    return false;
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// Bounds use the part width m_halfX, because callers pass part-local coordinates.
    /// </summary>
    bool DirAvailable(int _x, int _y, MapDir _dir)
    {
        switch (_dir)
        {
            case MapDir.Up:
                if (_y == 0)
                    return false;
                return true;
            case MapDir.Down:
                if (_y == m_mgr.ExpandY - 1)
                    return false;
                return true;
            case MapDir.Left:
                if (_x == 0)
                    return false;
                return true;
            case MapDir.Right:
                if (_x == m_halfX - 1)
                    return false;
                return true;
            default:
                return false;
        }
    }
    /// <summary>
    /// Roulette pick over running totals, in dictionary enumeration order. For weights Up 0.2 and
    /// Right 0.3, the totals are 0.2 and 0.5, so a draw of 0.35 returns Right. Left is returned
    /// when the dictionary is empty.
    /// </summary>
    MapDir CalcGroupWeight(Dictionary<MapDir, float> weightDic)
    {
        float totalWeight = 0.0f;
        List<float> tempWeightList = new List<float>();
        List<MapDir> tempDirList = new List<MapDir>();
        var iter = weightDic.GetEnumerator();
        while (iter.MoveNext())
        {
            totalWeight += iter.Current.Value;
            tempWeightList.Add(totalWeight);
            tempDirList.Add(iter.Current.Key);
        }
        float rand = UnityEngine.Random.Range(0.0f, totalWeight);
        for (int i = 0; i < tempWeightList.Count; i++)
        {
            if (rand <= tempWeightList[i])
                return tempDirList[i];
        }
        return MapDir.Left;
    }
    #endregion
}
