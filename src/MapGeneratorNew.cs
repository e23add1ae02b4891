/*
 * Builds a random room grid for one chapter: a main road of battle rooms from a random start to a
 * boss room, side branches of extra, elite, merchant and amusement rooms hung off that road, and
 * doors linking neighbouring rooms. It then checks the result and rebuilds when the check fails.
 * RefreshData drives RefreshDatas, which sizes and resets TotalMap from the chapter row, runs
 * DoNodeSpawn and then Verify; Verify records failure in VerifyResult, which RefreshData reads to
 * decide whether to try again. The road and every branch are grown by one recursive walker,
 * SelfExpand, which backtracks through BackSearch at dead ends and reports completion or giving up
 * through callbacks each caller passes in. All steps work on the same NodeData cells in TotalMap,
 * so door lists and types written by one step are seen by the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图生成器
/// </summary>
public class MapGeneratorNew
{
    /// <summary>
    /// Points at the most recently constructed generator; each constructor call overwrites it.
    /// </summary>
    public static MapGeneratorNew ins;

    /// <summary>
    /// Chapter table row supplying grid size, room limits, gaps, pre-room counts and library ids
    /// read throughout generation.
    /// </summary>
    private CSV.Chapter.line ChapterData;

    /// <summary>
    /// Running step count of the road being grown; DoNodeSpawn(x, y, ...) increments it and stamps
    /// it into each cell as Num.
    /// </summary>
    private int TotalCount;
    /// <summary>
    /// Target main-road length, axisX + axisY - 1; for a 5 by 4 chapter the road must reach 8
    /// cells.
    /// </summary>
    private int NeedNum;
    /// <summary>
    /// Interior width from the chapter row; the start column is drawn with GameUtils.Range(1,
    /// ExpandX).
    /// </summary>
    private int ExpandX;
    private int ExpandY;
    private int StartX;
    private int StartY;

    /// <summary>
    /// Every route tried while growing the main road; a backtrack appends a new route that repeats
    /// the prefix up to the branch point, so the last entry is the one that reached NeedNum.
    /// </summary>
    private List<List<NodeData>> RoadList;
    /// <summary>
    /// Finished road: the first cell is the start room returned by RefreshDatas, the last is the
    /// boss room where Verify starts its search.
    /// </summary>
    private List<NodeData> MainRoad;
    /// <summary>
    /// Grid indexed [x, y]; rooms, door lists and types all live on these shared cells, which are
    /// cleared and reused between attempts.
    /// </summary>
    public NodeData[,] TotalMap;
    public MapBound Bound;

    /// <summary>
    /// Visited marks for Verify's breadth-first walk, same shape as TotalMap.
    /// </summary>
    private int[,] passBy;

    // 是否生成失败, 如果生成失败则需要重新生成地图
    private bool VerifyResult;

    /// <summary>
    /// Number of amusement rooms GetLib has served this generation, used as a 1-based index into
    /// the expanded award list.
    /// </summary>
    private int m_amuseAssignedNum;

    public MapGeneratorNew()
    {
        ins = this;
    }

    /// <summary>
    /// Generates once and regenerates while VerifyResult reports failure, giving up after ten extra
    /// attempts with an error log and still returning the last attempt's start cell.
    /// </summary>
    public NodeData RefreshData(CSV.Chapter.line _curChapterData)
    {
        NodeData node = RefreshDatas(_curChapterData);
        int count = 0;
        while (VerifyResult)
        {
            node = RefreshDatas(_curChapterData);
            count++;
            if (count >= 10)
            {
                debug.log(debug.Level.Error, "表格出现 严重 错误 ,无法生产正常的地图!!!!!!!!!!!!!!!!!!");
                break;
            }
        }
        return node;
    }

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="_curChapterData"></param>
    /// <returns>地图起始点</returns>
    public NodeData RefreshDatas(CSV.Chapter.line _curChapterData)
    {
        // Reset before generation so GetLib hands out award libraries from the first slot again.
        this.m_amuseAssignedNum = 0;
        this.ChapterData = _curChapterData;
        this.ExpandX = (int)this.ChapterData.axisX;
        this.ExpandY = (int)this.ChapterData.axisY;
        // The bound is built from sizes two larger than the chapter axes so a ring of border cells
        // surrounds the playable area; axisX 5 and axisY 4 give 7 and 6.
        this.Bound = new MapBound((int)ExpandX + 2, (int)ExpandY + 2);
        TotalCount = 0;
        NeedNum = (int)ExpandX + (int)ExpandY - 1;
        debug.log(RoomManager.isdebug, "需要总格子数: " + NeedNum);

        TotalMap = new NodeData[Bound.MaxExpandX, Bound.MaxExpandY];
        for (int x = 0; x < Bound.MaxExpandX; x++)
        {
            for (int y = 0; y < Bound.MaxExpandY; y++)
            {
                // Border cells are created with the flag set and interior cells without it;
                // DoNodeSpawn later calls Clear on each cell rather than replacing it.
                if (x == 0 || y == 0 || x == Bound.MaxExpandX - 1 || y == Bound.MaxExpandY - 1)
                {
                    TotalMap[x, y] = new NodeData(x, y, true);
                }
                else
                {
                    TotalMap[x, y] = new NodeData(x, y, false);
                }
            }
        }
        // Grows the road, fills side rooms, assigns map ids and trims doors; it may restart itself
        // internally before returning.
        this.DoNodeSpawn();

        debug.log(RoomManager.isdebug, "地图生成完毕");
        // Read before Verify so the start cell is returned even when the check fails; RefreshData
        // decides whether to discard it.
        NodeData node = this.MainRoad[0];
        Verify();
        return node;
    }
    /// <summary>
    /// 附近可用的格子 方向
    /// </summary>
    /// <param name="cur"></param>
    /// <returns></returns>
    private List<NodeData> DirNode(NodeData cur)
    {
        // For each door on cur, resolves the neighbouring cell and returns those with a valid map
        // id; a door leading off the grid or into a cell without a map id sets VerifyResult
        // instead of throwing.
        var dirs = cur.Doors;
        List<NodeData> list = new List<NodeData>();
        for (int i = 0; i < dirs.Count; i++)
        {
            MapDir dir = dirs[i];
            int x =cur.X;
            int y = cur.Y;
            // Up decreases Y and Down increases it, matching SelfExpand and GetDoors.
            switch ((MapDir)dir)
            {
                case MapDir.Left:
                    x = cur.X - 1;
                    y = cur.Y;
                    break;
                case MapDir.Right:
                    x = cur.X + 1;
                    y = cur.Y;
                    break;
                case MapDir.Up:
                    x = cur.X;
                    y = cur.Y - 1;
                    break;
                case MapDir.Down:
                    x = cur.X;
                    y = cur.Y + 1;
                    break;
                default:
                    break;
            }
            int max_x = TotalMap.GetLength(0);
            int max_y = TotalMap.GetLength(1);
            // The bad door is logged with the chapter name and id, flagged as a failure and
            // skipped, so the remaining doors are still examined.
            if (x < 0 || x >= max_x || y < 0 || y >= max_y) // 出界
            {
                debug.log(new object[] { ChapterData.Name, ChapterData.id });
                debug.log("房间", cur, "超出地图 ID", "方向", dir, x, y, max_x, max_y);
                VerifyResult = true;
                continue;
            }
            var node = TotalMap[x, y];
            // A neighbour without a valid map id means a door opens into an empty cell, which also
            // fails verification.
            if (StringTool.isValid(node.MapId))
            {
                list.Add(node);
            }
            else
            {
                debug.log(new object[] { ChapterData.Name, ChapterData.id });
                debug.log("房间 ", cur,"下一个房间错误   方向",dir,x,y,max_x,max_y);
                VerifyResult = true;
            }
        }
        return list;
    }
    public bool exist(List<NodeData> list,NodeData node)
    {
        // Matches by map id rather than by reference; a miss also sets VerifyResult, so calling
        // this is itself part of verification.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].MapId == node.MapId)
            {
                return true;
            }
        }
        VerifyResult = true;
        return false;
    }
    // 出现商人格子 大于 上限
    public bool VerifyNum()
    {
        // Counts only cells with a valid map id whose type is Merchant; returns true when that
        // count is above the chapter's mercMax, which Verify turns into a failure.
        int merchants = 0;
        for (int x = 0; x < Bound.MaxExpandX; x++)
        {
            for (int y = 0; y < Bound.MaxExpandY; y++)
            {
                var node = TotalMap[x, y];
                if (StringTool.isValid(node.MapId))
                {
                    if (node.NodeType == NodeEnum.Merchant)
                    {
                        merchants++;
                    }
                }
            }
        }
        if (merchants > ChapterData.mercMax)
        {
            debug.log("检查出商人房间超出最大值");
            return true;
        }
        else
        {
            return false;
        }
    }
    public void Verify()
    {
        // Cleared first so only problems found in this pass count; DirNode and exist set it again
        // as they hit errors.
        this.VerifyResult = false;
        NodeData root = MainRoad[MainRoad.Count- 1];
        passBy = new int[Bound.MaxExpandX, Bound.MaxExpandY];
        List<NodeData> array = new List<NodeData>();
        array.Add(root);
        // array is used as a FIFO queue via RemoveAt(0), making this breadth-first; passBy stops a
        // cell from being expanded twice when several neighbours lead back to it.
        while (array.Count > 0)
        {
            // Stops the walk at the first recorded error; the merchant count below is then
            // skipped, since one failure already forces regeneration.
            if (VerifyResult)
            {
                return;
            }
            var cur = array[0];
            array.RemoveAt(0);
            if (passBy[cur.X, cur.Y] == 0)
            {
                passBy[cur.X, cur.Y] = 1;
                List<NodeData> list = this.DirNode(cur);
                for (int i = 0; i < list.Count; i++)
                {
                    var sub = list[i];
                    // A neighbour is followed only if its own doors lead back to cur, so every
                    // crossed door must be mirrored on both cells; otherwise exist flags the
                    // failure and the neighbour is logged.
                    var slist = this.DirNode(sub);
                    if (exist(slist, cur))
                    {
                        array.Add(sub);
                    }
                    else
                    {
                        debug.log("错误的房间",sub);
                    }
                }
            }
        }
        // Reached only when the door walk found no error; too many merchants fails the map just as
        // a broken door does.
        bool fail = VerifyNum();
        if (fail)
        {
            VerifyResult = true;
        }
    }
    /// <summary>
    /// Incremented on every full spawn so an outer call can tell that ExpandNoNodeAct restarted
    /// generation underneath it.
    /// </summary>
    private int m_spawnRun;
    /// <summary>
    /// 生成完整的节点地图
    /// </summary>
    private void DoNodeSpawn()
    {
        int run = ++m_spawnRun;
        TotalCount = 0;
        for (int x = 0; x < Bound.MaxExpandX; x++)
        {
            for (int y = 0; y < Bound.MaxExpandY; y++)
            {
                // Cells are cleared in place, keeping the shared NodeData objects that routes and
                // doors refer to.
                TotalMap[x, y].Clear();
            }
        }
        // Route 0 receives the start cell below; backtracks append further routes.
        this.RoadList = new List<List<NodeData>>();
        this.RoadList.Add(new List<NodeData>());
        this.MainRoad = new List<NodeData>();
        // The start lies at index 1 or more on each axis, off the border row and column at 0,
        // because DirAnalyze's strict checks read x - 1 and y - 1 of the walker's cell.
        this.StartX = GameUtils.Range(1, this.ExpandX);
        this.StartY = GameUtils.Range(1, this.ExpandY);
        debug.log(RoomManager.isdebug, "起始点: [" , this.StartX,",",this.StartY,"]" );
        // Stamps the start as Battle with Num 1 before expansion, so the first step SelfExpand
        // takes becomes cell 2.
        this.DoNodeSpawn(this.StartX, this.StartY, NodeEnum.Battle, ref TotalCount, NeedNum);
        this.RoadList[0].Add(TotalMap[this.StartX, this.StartY]);
        // true selects DirAnalyze's strict mode for the main road; reaching NeedNum runs
        // ExpandFinish, and a dead end with nowhere to backtrack runs ExpandNoNodeAct, which
        // starts over.
        this.SelfExpand(this.StartX, this.StartY, true, NodeEnum.Battle, RoadList, ref TotalCount, NeedNum, new Action(ExpandNoNodeAct), new Action(ExpandFinish));
        // A restart (ExpandNoNodeAct) has built the whole map inside SelfExpand; this older run stops here.
        if (run != m_spawnRun)
            return;

        // Side rooms come only after the main road exists, since DoFill anchors every branch on
        // MainRoad indices.
        DoFill();

        // AssignMapId may add cells to nullNodes; doors on cells around those are then stripped
        // below.
        List<NodeData> nullNodes = new List<NodeData>();
        for (int x = 0; x < Bound.MaxExpandX; x++)
        {
            for (int y = 0; y < Bound.MaxExpandY; y++)
            {
                TotalMap[x, y].AssignMapId(ref Bound,ref nullNodes);
            }
        }
        if (nullNodes.Count > 0)
        {
            for (int i = 0; i < nullNodes.Count; i++)
            {
                var node = nullNodes[i];
                int sx = node.X;
                int sy = node.Y;
                // Four probe steps, one per k; a step that would leave the grid hits continue,
                // which inside the switch moves on to the next k, and at each remaining step the
                // cell there loses door (MapDir)k if it has it.
                for (int k = 0; k < 4; k++)
                {
                    switch (k)
                    {
                        case 0: //left
                            sy -= 1;
                            if (sy < 0)
                            {
                                continue;
                            }
                            break;
                        case 1: //right
                            sy += 1;
                            if (sy > Bound.MaxExpandY - 1)
                            {
                                continue;
                            }
                            break;
                        case 2: //down
                            sx -= 1;
                            if (sx < 0)
                            {
                                continue;
                            }
                            break;
                        case 3: //up
                            sx += 1;
                            if (sx > Bound.MaxExpandX - 1)
                            {
                                continue;
                            }
                            break;
                        default:
                            break;
                    }
                    var sub = TotalMap[sx, sy];
                    if (sub.Doors.Contains((MapDir)k))
                    {
                        sub.Doors.Remove((MapDir)k);
                        debug.log(RoomManager.isdebug, "格子[", sub.X, ",", sub.Y, "]的", k, "方向有问题，进行移除！");
                    }
                }
            }
        }
    }

    // 填充完成后需要删除填充路线周边 的（陷阱1）格子，不然会出现主路长度异常
    /// <summary>
    /// 节点扩张
    /// </summary>
    /// <param name="_list"></param>
    /// <param name="_isExpand">true左右；false上下</param>
    private void SelfExpand(int _x, int _y, bool _isExpand, NodeEnum _nodeType, List<List<NodeData>> _list, ref int _count, int _needNum, Action _noNodeAct, Action _finishAct)
    {
        // 查找可能存在的方位
        var dirs = DirAnalyze(_x, _y, _isExpand);
        // A dead end hands over to ExpandAnalyze, which backtracks along the newest route or gives
        // up through _noNodeAct.
        if (dirs.Count <= 0) // 没有可用的方位, 执行无节点方法
        {
            ExpandAnalyze(_isExpand, _nodeType, _list, ref _count, _needNum, _noNodeAct, _finishAct);
            return;
        }
        //方位随机
        MapDir newDir;
        if (dirs.Count > 0)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so each listed
            // direction can be picked.
            newDir = dirs[UnityEngine.Random.Range(0, dirs.Count)];
        }
        else
        {
            newDir = dirs[0];
        }
        switch (newDir)
        {
            case MapDir.Up:
                _y -= 1;
                break;
            case MapDir.Down:
                _y += 1;
                break;
            case MapDir.Left:
                _x -= 1;
                break;
            case MapDir.Right:
                _x += 1;
                break;
            default:
                break;
        }
        debug.log(RoomManager.isdebug, "新方向: ", newDir, ", 新点: [", _x, ",", _y + "], 计数: ", TotalCount + 1);
        // The cell joins the newest route before it is stamped, so Num rises by exactly one per
        // route position, which the finish callbacks rely on when they compare routes position by
        // position.
        _list[_list.Count - 1].Add(TotalMap[_x, _y]);
        // True once the step count reaches _needNum; _finishAct then picks the winning route and
        // the recursion unwinds without further steps.
        if (DoNodeSpawn(_x, _y, _nodeType, ref _count, _needNum)) //生成成功
        {
            debug.log(RoomManager.isdebug, "格子数生成已满，不再生成！");
            if (_finishAct != null)
            {
                _finishAct();
            }
            return;
        }
        // One recursion frame per placed cell, plus further frames for each backtrack.
        SelfExpand(_x, _y, _isExpand,_nodeType, _list, ref _count, _needNum, _noNodeAct, _finishAct);
    }

    private void ExpandAnalyze(bool _isExpand,NodeEnum _nodeType, List<List<NodeData>> _list, ref int _count, int _needNum, Action _noNodeAct, Action _finishAct)
    {
        // When the count already meets the target nothing happens and neither callback runs.
        if (_count < _needNum)
        {
            int index = BackSearch(_list[_list.Count - 1], _isExpand);
            if (index < 0)
            {
                if (_noNodeAct != null)
                {
                    _noNodeAct();
                }
                return;
            }
            NodeData cur = _list[_list.Count - 1][index];
            // Rewinds the step count to the branch point's Num so numbering stays tied to
            // position; e.g. with route cells numbered 1 to 4 and a free direction only at cell 2,
            // index is 1, count becomes 2 and the next cell gets 3.
            _count = cur.Num;
            // 回退成功并生成新的道路，直接新增一条路线进行生成
            List<NodeData> newList = GameUtils.CopyList(_list[_list.Count - 1], index + 1);
            _list.Add(newList);
            debug.log(RoomManager.isdebug, "新生成一条回退路线！");
            SelfExpand(cur.X, cur.Y, _isExpand, _nodeType, _list, ref _count, _needNum, _noNodeAct, _finishAct);
        }
    }
    /// <summary>
    /// Walks the route from its newest cell toward its first and returns the index of the latest
    /// cell that still has a free direction in the same mode; -1 means nothing on the route can
    /// grow.
    /// </summary>
    private int BackSearch(List<NodeData> _list, bool _isExpand)
    {
        for (int i = _list.Count - 1; i >=0 ; i--)
        {
            int x = _list[i].X;
            int y = _list[i].Y;
            var dirs = DirAnalyze(x, y, _isExpand);
            if (dirs.Count > 0)
            {
                debug.log(RoomManager.isdebug, "回退至[",x,",",y,"]的时候发现可走方向！");
                return i;
            }
        }
        return -1;
    }

    private bool DoNodeSpawn(int _x, int _y, NodeEnum _type, ref int _count, int _needNum)
    {
        // Type and incremented count are stamped together, so Num records the cell's step on its
        // road.
        TotalMap[_x, _y].SetNodeType(_type, ++_count);
        return _count >= _needNum;
    }
    /// <summary>
    /// Runs deep inside SelfExpand's recursion and regenerates the whole map there; the run counter
    /// in the outer DoNodeSpawn makes the abandoned caller return instead of filling a second time.
    /// </summary>
    private void ExpandNoNodeAct()
    {
        //重开
        DoNodeSpawn();
    }
    /// <summary>
    /// 扩展完成，此时取最后一条线路作为主路，并保证主路的其他线路几点类型为Empty
    /// 3的陷阱 -》 0 空间
    /// </summary>
    private void ExpandFinish()
    {
        this.MainRoad = RoadList[RoadList.Count - 1];
        if (RoadList.Count > 1)
        {
            // Cells from abandoned routes become Null unless the main road holds the same cell at
            // the same position; with route 0 as A B C D and a main road A B E ..., C and D are
            // cleared while A and B stay. Earlier routes are shorter than NeedNum, so MainRoad[j]
            // is in range.
            for (int i = 0; i < RoadList.Count - 1; i++)
            {
                for (int j = 0; j < RoadList[i].Count; j++)
                {
                    if (RoadList[i][j].NodeType != NodeEnum.Null && (RoadList[i][j].X != MainRoad[j].X || RoadList[i][j].Y != MainRoad[j].Y))
                    {
                        RoadList[i][j].SetNodeType(NodeEnum.Null);
                    }
                }
            }
            debug.log(RoomManager.isdebug, "主路长度: ", MainRoad.Count);
        }
        // Boss overwrites the Battle stamp on the last cell; the loop after it gives consecutive
        // road cells doors onto each other in both directions.
        this.MainRoad[MainRoad.Count - 1].SetNodeType(NodeEnum.Boss);
        for (int i = 0; i < MainRoad.Count - 1; i++)
        {
            GetDoors(MainRoad[i], MainRoad[i + 1]);
        }
    }

    /// <summary>
    /// 生成健壮的数据
    /// </summary>
    private void DoFill()
    {
        debug.log(RoomManager.isdebug, "开始填充房间！");
        // 依据当前章节赋值当前最大值
        var _elitePre = ChapterData.elitePre[0];
        var _elitePreMax = ChapterData.elitePre[1];
        var _elitePreColum = ChapterData.elitePre[2];
        var _merchantPro = ChapterData.eliteMerc[0];
        var _merchantProUp = ChapterData.eliteMerc[1];
        // Each pass starts before the first cell and jumps forward by a random gap, ending once
        // the anchor would be the last cell, so the boss never gets a branch; with 8 road cells
        // and gaps of 2, anchors fall at 1, 3 and 5, and 7 stops the pass.
        int index = -1;
        int num = 0;
        bool isMerchant = false;
        int count_merchant = 0;
        int count_elite = 0;
        int count_amuse = 0;
        List<NodeEnum> nodetype = new List<NodeEnum>();
        debug.log(RoomManager.isdebug, "--------------进行精英房间填充！--------------");
        while (true)
        {
            index = index + GameUtils.Range(ChapterData.eliteGap[0], ChapterData.eliteGap[1]);
            if (index >= MainRoad.Count - 1)
            {
                break;
            }
            debug.log(RoomManager.isdebug, "精英填充前房间号: ", index + 1);
            nodetype.Clear();
            // 随机新增几个额外房间
            debug.log(RoomManager.isdebug, "前置上限: " + _elitePreMax);
            num = GameUtils.Range(_elitePre, _elitePreMax);
            // The maximum changes by elitePre[2] after each elite and is held at zero; a maximum
            // of 2 with a step of -1 gives 2 for the first elite, 1 for the second and 0 from the
            // third on.
            _elitePreMax += _elitePreColum;
            if (_elitePreMax < 0)
            {
                _elitePreMax = 0;
            }
            debug.log(RoomManager.isdebug, "前置房间数量: ", num,", 前置上限递减为: ",_elitePreMax);
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    nodetype.Add(NodeEnum.Extra);
                }
            }
            count_elite++;
            // Branch order is the extra rooms, then the elite, then an optional merchant at the
            // far end.
            nodetype.Add(NodeEnum.Elite);
            // 精英房间连接商人房间
            if (count_merchant < ChapterData.mercMax)
            {
                // The chance grows by eliteMerc[1] on each miss and returns to eliteMerc[0] on a
                // hit; no roll happens once mercMax merchants exist.
                isMerchant = GameUtils.InRand(_merchantPro);
                debug.log(RoomManager.isdebug, "RoomManager.isdebug,当前精英房间连接商人房间概率: ", _merchantPro, ", 本次是否出现商人房间: ", isMerchant);
                // 如果这次没有那下一次商人房出现概率提高
                if (!isMerchant)
                {
                    _merchantPro = _merchantPro + _merchantProUp;
                    debug.log(RoomManager.isdebug, "因为没有随机到商人房间，商人房出现概率递增为: ", _merchantPro);
                }
                else
                {
                    _merchantPro = ChapterData.eliteMerc[0];
                    debug.log(RoomManager.isdebug, "已随机到商人房间，商人房出现概率恢复为: ", _merchantPro);
                }
                if (isMerchant)
                {
                    nodetype.Add(NodeEnum.Merchant);
                    count_merchant += 1;
                    debug.log(RoomManager.isdebug, "商人房间总数: ", count_merchant);
                }
            }
            // NodeFill may return the anchor moved by one when it had to use a neighbouring road
            // cell, and the next gap is measured from there.
            index = NodeFill(index, nodetype);
            debug.log(RoomManager.isdebug, "精英填充后房间号: ", index + 1);
        }
        
        debug.log(RoomManager.isdebug, "--------------进行商人房间填充！--------------");
        index = -1;
        while (true)
        {
            // Runs only while room is left under mercMax, counting merchants already placed beside
            // elites.
            if (count_merchant >= ChapterData.mercMax)
            {
                debug.log(RoomManager.isdebug, "商人房间总数已满！不再生成！");
                break;
            }
            index = index + GameUtils.Range(ChapterData.mercGap[0], ChapterData.mercGap[1]);
            if (index >= MainRoad.Count - 1)
            {
                break;
            }
            debug.log(RoomManager.isdebug, "商人填充前房间号: " + (index + 1));
            nodetype.Clear();
            // Merchant branches take their pre-room count from mercPre.
            num = GameUtils.Range(ChapterData.mercPre[0], ChapterData.mercPre[1]);
            debug.log(RoomManager.isdebug, "商人前置房间数量: ", num);
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    nodetype.Add(NodeEnum.Extra);
                }
            }
            nodetype.Add(NodeEnum.Merchant);
            count_merchant++;
            debug.log(RoomManager.isdebug, "商人房间总数: ", count_merchant);
            index = NodeFill(index, nodetype);
            debug.log(RoomManager.isdebug, "商人填充后房间号: " , index + 1);
        }

        debug.log("--------------进行游乐场房间填充！--------------");
        index = -1;
        while (true)
        {
            // Amusement branches are limited only by gaps along the road length; each one ends in
            // an Amuse cell.
            index = index + GameUtils.Range(ChapterData.amuseGap[0], ChapterData.amuseGap[1]);
            if (index >= MainRoad.Count - 1)
            {
                break;
            }
            debug.log(RoomManager.isdebug, "游乐场填充前房间号: ", index + 1);
            nodetype.Clear();
            num = GameUtils.Range(ChapterData.amusePre[0], ChapterData.amusePre[1]);
            debug.log(RoomManager.isdebug, "游乐场前置房间数量: ", num);
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
                {
                    nodetype.Add(NodeEnum.Extra);
                }
            }
            count_amuse++;
            nodetype.Add(NodeEnum.Amuse);
            index = NodeFill(index, nodetype);
            debug.log(RoomManager.isdebug, "游乐场填充后房间号: ", index + 1);
        }
    }

    /// <summary>
    /// 填容按照指定类型
    /// </summary>
    /// <param name="_index"></param>
    /// <param name="_fillTypes"></param>
    /// <returns></returns>
    private int NodeFill(int _index, List<NodeEnum> _fillTypes)
    {
        // Grows a branch of _fillTypes.Count cells from MainRoad[_index] in loose mode, where
        // DirAnalyze needs only the adjacent cell free. Counting starts at the anchor's Num, so an
        // anchor numbered 3 with types Extra, Elite, Merchant gets target 6 and new cells numbered
        // 4, 5 and 6.
        NodeData node = MainRoad[_index];
        debug.log(RoomManager.isdebug, "填充房间: " + node.Num);
        List<List<NodeData>> fillList = new List<List<NodeData>>();
        fillList.Add(new List<NodeData>());
        fillList[0].Add(node);
        int count = node.Num;
        int needcount = node.Num + _fillTypes.Count;
        // On giving up, every new cell is cleared while the anchor at position 0 is kept, then the
        // road cell after the anchor is tried and then the one before; the lambda captures _index,
        // so a successful retry changes the returned value.
        SelfExpand(node.X, node.Y, false, NodeEnum.Extra, fillList, ref count, needcount, () => 
        {
            debug.log(RoomManager.isdebug, node.Num, "房间旁边没有足够的空间可供填充");
            for (int i = 0; i < fillList.Count; i++)
            {
                for (int j = 1; j < fillList[i].Count; j++)
                {
                    fillList[i][j].SetNodeType(NodeEnum.Null, -1);
                    debug.log(RoomManager.isdebug, "清除[", fillList[i][j].X, ",", fillList[i][j].Y, "处的格子信息！");
                }
            }
            // 右边
            if (ExtraNodeFill(_index + 1, _fillTypes))
            {
                _index += 1;
            }
            // 左边
            else if (ExtraNodeFill(_index - 1, _fillTypes))
            {
                _index -= 1;
            }
            return;
        }, () =>
        {
            if (fillList.Count > 1)
            {
                for (int i = 0; i < fillList.Count - 1; i++)
                {
                    for (int j = 0; j < fillList[i].Count; j++)
                    {
                        if (fillList[i][j].NodeType != NodeEnum.Null 
                            && (fillList[i][j].X != fillList[fillList.Count - 1][j].X || fillList[i][j].Y != fillList[fillList.Count - 1][j].Y))
                        {
                            fillList[i][j].SetNodeType(NodeEnum.Null, -1);
                        }
                    }
                }
                debug.log(RoomManager.isdebug, "从", node.Num, "房间开始的填充长度: ", fillList[fillList.Count - 1].Count - 1);
            }
            return;
        });

        // Links consecutive cells of the last fill route with doors and types cell i with
        // _fillTypes[i - 1]; the loop starts at 1 so the anchor keeps its road type.
        List<NodeData> datas = fillList[fillList.Count - 1];
        for (int i = 0; i < datas.Count - 1; i++)
        {
            GetDoors(datas[i], datas[i + 1]);
        }
        if (datas.Count > 0)
        {
            for (int i = 1; i < datas.Count; i++)
            {
                datas[i].SetNodeType(_fillTypes[i - 1]);
            }
        }

        return _index;
    }
    private bool ExtraNodeFill(int _index, List<NodeEnum> _fillTypes)
    {
        // Rejects indices off the road and the last road cell, so the boss never anchors a branch.
        if (_index < 0 || _index >= MainRoad.Count - 1)
        {
            return false;
        }
        // Set only by the finish callback, so doors and types are written only when the whole
        // branch fit.
        bool fillable = false;
        NodeData node = MainRoad[_index];
        debug.log(RoomManager.isdebug, "额外填充房间: ", node.Num);
        List<List<NodeData>> fillList = new List<List<NodeData>>();
        fillList.Add(new List<NodeData>());
        fillList[0].Add(node);
        int count = node.Num;
        int needcount = node.Num + _fillTypes.Count;
        SelfExpand(node.X, node.Y, false, NodeEnum.Extra, fillList, ref count, needcount, () =>
        {
            debug.log(RoomManager.isdebug, node.Num, "房间旁边没有足够的空间可供填充");
            for (int i = 0; i < fillList.Count; i++)
            {
                for (int j = 1; j < fillList[i].Count; j++)
                {
                    fillList[i][j].SetNodeType(NodeEnum.Null, -1);
                }
            }
            return;
        }, () =>
        {
            fillable = true;
            if (fillList.Count > 1)
            {
                for (int i = 0; i < fillList.Count - 1; i++)
                {
                    for (int j = 0; j < fillList[i].Count; j++)
                    {
                        if (fillList[i][j].NodeType != NodeEnum.Null
                            && (fillList[i][j].X != fillList[fillList.Count - 1][j].X || fillList[i][j].Y != fillList[fillList.Count - 1][j].Y))
                        {
                            fillList[i][j].SetNodeType(NodeEnum.Null, -1);
                        }
                    }
                }
                debug.log(RoomManager.isdebug, "从", node.Num, "房间开始的填充长度: ", fillList[fillList.Count - 1].Count - 1);
            }
            return;
        });
        if (fillable)
        {
            List<NodeData> datas = fillList[fillList.Count - 1];
            for (int i = 0; i < datas.Count - 1; i++)
            {
                GetDoors(datas[i], datas[i + 1]);
            }
            if (datas.Count > 0)
            {
                for (int i = 1; i < datas.Count; i++)
                {
                    datas[i].SetNodeType(_fillTypes[i - 1]);
                }
            }
        }
        return fillable;
    }

    /// <summary>
    /// 方向分析
    /// </summary>
    /// <param name="_x"></param>
    /// <param name="_y"></param>
    /// <param name="_isExpand">true左右；false上下</param>
    /// <returns></returns>
    private List<MapDir> DirAnalyze(int _x, int _y, bool _isExpand)
    {
        // Lists steps a walker at (_x, _y) may take, casting each index below the MapDir count to
        // MapDir. In strict mode the step cell, the cell beyond it and both cells beside the step
        // cell must be unoccupied, keeping a path from running alongside itself; Right from (3, 3)
        // needs (4, 3), (5, 3), (4, 2) and (4, 4) free. Loose mode checks only the step cell.
        List<MapDir> dirs = new List<MapDir>();
        for (int i = 0; i < GameUtils.GetEnumCount<MapDir>(); i++)
        {
            MapDir dir = (MapDir)i;
            switch (dir)
            {
                case MapDir.Up:
                    if (_isExpand)
                    {
                        if (_y >= 2 && !TotalMap[_x, _y - 1].Occupied && !TotalMap[_x - 1, _y - 1].Occupied && !TotalMap[_x, _y - 2].Occupied && !TotalMap[_x + 1, _y - 1].Occupied)
                            dirs.Add(dir);
                    }
                    else
                    {
                        if (_y >= 1 && !TotalMap[_x, _y - 1].Occupied)
                            dirs.Add(dir);
                    }
                    break;
                case MapDir.Down:
                    if (_isExpand)
                    {
                        if (_y <= Bound.MaxExpandY - 3 && !TotalMap[_x, _y + 1].Occupied && !TotalMap[_x, _y + 2].Occupied && !TotalMap[_x - 1, _y + 1].Occupied && !TotalMap[_x + 1, _y + 1].Occupied)
                            dirs.Add(dir);
                    }
                    else
                    {
                        if (_y <= Bound.MaxExpandY - 2 && !TotalMap[_x, _y + 1].Occupied)
                            dirs.Add(dir);
                    }
                    break;
                case MapDir.Left:
                    if (_isExpand)
                    {
                        if (_x >= 2 && !TotalMap[_x - 1, _y].Occupied && !TotalMap[_x - 2, _y].Occupied && !TotalMap[_x - 1, _y - 1].Occupied && !TotalMap[_x - 1, _y + 1].Occupied)
                            dirs.Add(dir);
                    }
                    else
                    {
                        if (_x >= 1 && !TotalMap[_x - 1, _y].Occupied)
                            dirs.Add(dir);
                    }
                    break;
                case MapDir.Right:
                    if (_isExpand)
                    {
                        if (_x <= Bound.MaxExpandX - 3 && !TotalMap[_x + 1, _y].Occupied && !TotalMap[_x + 2, _y].Occupied && !TotalMap[_x + 1, _y - 1].Occupied && !TotalMap[_x + 1, _y + 1].Occupied)
                            dirs.Add(dir);
                    }
                    else
                    {
                        if (_x <= Bound.MaxExpandX - 2 && !TotalMap[_x + 1, _y].Occupied)
                            dirs.Add(dir);
                    }
                    break;
                default:
                    break;
            }
        }
        return dirs; 
    }
    // 陷阱2 切记所有房间必须使用同一个数据格子 TotalMap 中取出来的，不能new
    private void GetDoors(NodeData _cur, NodeData _next)
    {
        // Same X means the cells are stacked; the one with the smaller Y is above, matching Up as
        // Y - 1 elsewhere, and each cell receives the door facing the other.
        if (_cur.X == _next.X)
        {
            if (_cur.Y > _next.Y)
            {
                _cur.Doors.Add(MapDir.Up);
                _next.Doors.Add(MapDir.Down);
            }
            else
            {
                _cur.Doors.Add(MapDir.Down);
                _next.Doors.Add(MapDir.Up);
            }
        }
        else
        {
            if (_cur.X > _next.X)
            {
                _cur.Doors.Add(MapDir.Left);
                _next.Doors.Add(MapDir.Right);
            }
            else
            {
                _cur.Doors.Add(MapDir.Right);
                _next.Doors.Add(MapDir.Left);
            }
        }
    }

    /// <summary>
    /// 获取库
    /// </summary>
    /// <param name="_roomType"></param>
    /// <returns></returns>
    public int GetLib(NodeEnum _roomType)
    {
        // Maps a room type to a chapter library id, with Null fixed at 99 and battle, extra and
        // elite rooms sharing battleLibrary.
        switch (_roomType)
        {
            case NodeEnum.Null: return 99;
            case NodeEnum.Battle:
            case NodeEnum.Extra:
            case NodeEnum.Elite: return (int)ChapterData.battleLibrary;
            case NodeEnum.Boss: return (int)ChapterData.bossLibrary;
            case NodeEnum.Merchant: return (int)ChapterData.mercLibrary;
            case NodeEnum.Amuse:
                // awardLibrary rows read as [id, count]; the list repeats each id count times and
                // the n-th amusement request gets entry n - 1, so [[5, 2], [7, 1]] expands to 5,
                // 5, 7 and the third request returns 7.
                List<int> list = new List<int>();
                List<List<int>> numLibrary = ChapterData.awardLibrary.toList();
                for (int i = 0; i < numLibrary.Count; i++)
                {
                    for (int j = 0; j < numLibrary[i][1]; j++)
                    {
                        list.Add(numLibrary[i][0]);
                    }
                }
                // Reset only in RefreshDatas, so the order of Amuse requests decides which room
                // gets which library.
                m_amuseAssignedNum++;
                debug.log(RoomManager.isdebug, "第", m_amuseAssignedNum, "个奖励房，库：", list[m_amuseAssignedNum - 1]);
                return list[m_amuseAssignedNum - 1];
            default: return (int)ChapterData.battleLibrary;
        }
    }
}
