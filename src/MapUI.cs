/*
 * Displays the current chapter's room grid, or a debug view of the whole map, as chosen through
 * ShowMap. The normal view crops RoomManager.TotalMap to the box in Bound and maps each cell index
 * back to map coordinates. It renders two aligned lists, room cells in m_list and door markers in
 * m_dirList, whose scroll positions are kept in step. Rooms stay hidden until explored or within
 * one step of the current room, boss rooms are always shown, and rendering a visible room marks it
 * explored. The test view draws every map cell, coloured by type, with its number and doors.
 */
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using IconMgr = IconManager;

public class MapUI : UIBase
{
    private GObject m_name;
    private GList m_list;
    private GList m_dirList;

    private GObject m_testMapId;
    private GList m_testList;

    private RoomManager m_mgr;

    /// <summary>
    /// Width and height of the bounded area, in cells.
    /// </summary>
    private int m_expandX, m_expandY;
    /// <summary>
    /// Grid index of the current room, stored by RenderMapItem and used to scroll it into view.
    /// </summary>
    private int m_curRoomIndex;
    /// <summary>
    /// True when the current chapter row is the last in its chapter's list; only then are empty
    /// cells fogged or revealed.
    /// </summary>
    private bool m_maxLevel;

    private List<NodeData> m_showList;

    private Controller m_arrow;

    public override void OnGetComp()
    {
        SetParameters(_depthOfFieldUI: true,
            _bgType: UiBgType.Custom,
            _customBgUrl: "FairyGUI/Bg/mapBg");
        base.OnGetComp();

        m_name = mainComp.GetChild("name");
        m_list = mainComp.GetChild("list").asList;
        m_dirList = mainComp.GetChild("dirList").asList;
        m_testMapId = mainComp.GetChild("testMapId");
        m_testList = mainComp.GetChild("testList").asList;

        m_arrow = mainComp.GetController("arrow");
    }

    public override void Init()
    {
        base.Init();
        m_mgr = GameUtils.GetModule<RoomManager>();
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_dirList.scrollPane.onScroll.Add(SyncScroll);
        m_list.scrollPane.onScroll.Add(ArrowControl);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_list.scrollPane.onScroll.Clear();
    }

    public void ShowMap(int _index)
    {
        // Page 0 of the debug controller is the normal map; any other value shows the test grid.
        mainComp.GetController("debug").SetSelectedIndex(_index);
        if (_index == 0)
        {
            RefreshMapList();

        }
        else
        {
            RefreshTestList();
        }
    }

    #region Map List

    private void RefreshMapList()
    {
        m_name.text = m_mgr.CurChapterData.Name;
        var list = GenericDataHolder.MapDic[(int)m_mgr.CurChapterData.chapter];
        // Compares the current row's id with the id of the last row in the same chapter's list.
        m_maxLevel =  (int) m_mgr.CurChapterData.id ==(int) list[list.Count - 1].id;
        // Bounds are inclusive, so MinX 2 and MaxX 5 give 4 columns.
        m_expandX = m_mgr.Bound.MaxX - m_mgr.Bound.MinX + 1;
        m_expandY = m_mgr.Bound.MaxY - m_mgr.Bound.MinY + 1;

        GetShowList();

        m_list.columnCount = m_expandX;
        m_list.itemRenderer = RenderMapItem;
        m_list.numItems = m_expandX * m_expandY;

        m_dirList.columnCount = m_expandX;
        m_dirList.itemRenderer = RenderDirItem;
        m_dirList.numItems = m_expandX * m_expandY;

        // Relies on RenderMapItem having stored m_curRoomIndex while the list was filled; the door
        // list then copies the room list's scroll percentages.
        m_list.ScrollToView(m_curRoomIndex);
        m_dirList.scrollPane.SetPercX(m_list.scrollPane.percX, false);
        m_dirList.scrollPane.SetPercY(m_list.scrollPane.percY, false);
    }

    private void GetShowList()
    {
        m_showList = new List<NodeData>();
        // One entry per visible cell, in the row-major order the lists render them.
        for (int i = 0; i < (m_expandX * m_expandY); i++)
        {
            int _index = CensorToMapIndex(i);
            // TotalMap is indexed [x, y] with rows MaxExpandX wide, so a flat map index is split
            // by modulo and division.
            var node = m_mgr.TotalMap[_index % m_mgr.Bound.MaxExpandX, _index / m_mgr.Bound.MaxExpandX];
            m_showList.Add(node);
        }
    }

    private void RenderMapItem(int index, GObject obj)
    {
        var nodedata = m_showList[index];
        var item = obj.asLabel;
        var exploreCtrl = item.GetController("exploreCtrl");
        var passCtrl = item.GetController("passCtrl");
        // The controllers and icon are reset first because list cells are reused between renders.
        exploreCtrl.SetSelectedIndex(0);
        passCtrl.SetSelectedIndex(0);
        item.icon = string.Empty;
        if (nodedata.NodeType == NodeEnum.Null)
        {
            // Empty cells get the fog or revealed state only on the max level; elsewhere they keep
            // state 0.
            if (m_maxLevel)
            {
                if (!nodedata.Explored && !InSightRange(nodedata))
                {
                    exploreCtrl.SetSelectedIndex(1);
                }
                else
                {
                    exploreCtrl.SetSelectedIndex(3);
                    nodedata.SetExplored();
                }
            }

            return;
        }
        // Boss rooms skip the fog check and are always shown.
        if (nodedata.NodeType != NodeEnum.Boss)
        {
            if (!nodedata.Explored && !InSightRange(nodedata))
            {
                exploreCtrl.SetSelectedIndex(1);
                return;
            }
        }

        // Marking the room explored here keeps it visible after the player moves away.
        nodedata.SetExplored();

        bool ischessPiece = nodedata.X == m_mgr.CurRoom.X && nodedata.Y == m_mgr.CurRoom.Y;
        bool isEntry = nodedata.X == m_mgr.EntryRoom.X && nodedata.Y == m_mgr.EntryRoom.Y;
        exploreCtrl.SetSelectedIndex(2);
        // Cleared rooms show the pass state, except the room the player stands in.
        passCtrl.SetSelectedIndex(!ischessPiece && nodedata.IsSuccess ? 1 : 0);
        // Icon priority is current room, entry, boss, other special types by enum name, then
        // uncleared battle or extra rooms; a cleared battle or extra room keeps no icon.
        if (ischessPiece)
        {
            item.icon = IconMgr.GetUrlByFairyAtals(uiName, "Cur");
            m_curRoomIndex = index;
        }
        else if (isEntry)
        {
            item.icon = IconMgr.GetUrlByFairyAtals(uiName, "Entry");
        }
        else if (nodedata.NodeType == NodeEnum.Boss)
        {
            item.icon = IconMgr.GetUrlByFairyAtals(uiName, "Boss");
        }
        else if (nodedata.NodeType != NodeEnum.Battle && nodedata.NodeType != NodeEnum.Extra)
        {
            item.icon = IconMgr.GetUrlByFairyAtals(uiName, nodedata.NodeType.ToString());
        }
        else if (!nodedata.IsSuccess)
        {
            item.icon = IconMgr.GetUrlByFairyAtals(uiName, "Unexplored");
        }
    }

    private void RenderDirItem(int index, GObject obj)
    {
        var nodedata = m_showList[index];
        var item = obj.asCom;
        var dirs = new List<GObject>();
        // All four door markers are hidden first, so reused cells don't keep old doors.
        for (int i = 0; i < 4; i++)
        {
            dirs.Add(item.GetChild($"dir{i}"));
            dirs[dirs.Count-1].visible = false;
        }
       if (nodedata.NodeType == NodeEnum.Null)
            return;
        
        if (nodedata.NodeType != NodeEnum.Boss&& !nodedata.Explored && !InSightRange(nodedata))
                return;
        
        // Doors are drawn only for cleared rooms, and each door value is an index 0 to 3 into dir0
        // to dir3.
        if (nodedata.IsSuccess)
        {
            for (int i = 0; i < nodedata.Doors.Count; i++)
            {
                dirs[(int) nodedata.Doors[i]].visible = true;
            }
            
        }
      
    }

    //是否在视野范围
    private bool InSightRange(NodeData _data)
    {
        // True within one step on both axes: the current room and its eight neighbours. Example:
        // from (4,4), (5,5) is in sight but (6,4) is not.
        return Mathf.Abs(_data.X - m_mgr.CurRoom.X) <= 1 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) <= 1;
    }

    //是否在连通范围
    private bool IsConnectRange(NodeData _data)
    {
        // Unlike InSightRange, only the current room and its four orthogonal neighbours count.
        if (Mathf.Abs(_data.X - m_mgr.CurRoom.X) <= 1 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) == 0)
            return true;
        if (Mathf.Abs(_data.X - m_mgr.CurRoom.X) == 0 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) <= 1)
            return true;
        return false;
    }

    private int CensorToMapIndex(int _index)
    {
        // Adds the columns skipped on each row and the bound's origin. Example: MaxExpandX 10,
        // MinX 2, MinY 3 and m_expandX 4 turn index 5 (row 1, column 1) into 5 + 1*6 + 2 + 30 =
        // 43, which is x 3, y 4.
        int mapIndex = _index + ((_index / m_expandX) * (m_mgr.Bound.MaxExpandX - m_expandX) + m_mgr.Bound.MinX) + (m_mgr.Bound.MinY *
                       m_mgr.Bound.MaxExpandX);
        return mapIndex;
    }

    private void SyncScroll()
    {
        // The door list drives the scroll, and the room list follows without animation.
        m_list.scrollPane.SetPercX(m_dirList.scrollPane.percX, false);
        m_list.scrollPane.SetPercY(m_dirList.scrollPane.percY, false);
    }

    private void ArrowControl()
    {
        // Vertical arrow state is 0 at the top, 2 in between and 1 at the bottom.
        if (m_list.scrollPane.percY <= 0)
            m_arrow.SetSelectedIndex(0);
        else if (m_list.scrollPane.percY > 0 && m_list.scrollPane.percY < 1)
            m_arrow.SetSelectedIndex(2);
        else
            m_arrow.SetSelectedIndex(1);
    }

    #endregion
    #region Test List

    private void RefreshTestList()
    {
        m_testMapId.text = string.Format("当前地图ID: "+GameUtils.Scene.MapName); 
        // The test grid shows the whole map without cropping.
        m_testList.columnCount = m_mgr.Bound.MaxExpandX;
        m_testList.itemRenderer = RenderTestItem;
        m_testList.numItems = m_mgr.Bound.MaxExpandX * m_mgr.Bound.MaxExpandY;
    }

    private void RenderTestItem(int index, GObject obj)
    {
        var node = m_mgr.TotalMap[index % m_mgr.Bound.MaxExpandX, index / m_mgr.Bound.MaxExpandX];
        var item = obj.asCom;
        var showCtrl = item.GetController("show");
        if(node.NodeType == NodeEnum.Null)
        {
            showCtrl.SetSelectedIndex(0);
            return;
        }
        bool ischessPiece = node.X == m_mgr.CurRoom.X && node.Y == m_mgr.CurRoom.Y;
        // Show page 2 marks the current room, and page 1 any other non-empty room.
        showCtrl.SetSelectedIndex(ischessPiece ? 2 : 1);
        var type = item.GetChild("nodeType").asGraph;
        switch (node.NodeType)
        {
            case NodeEnum.Null:
                type.color = (!node.IsWall) ? Color.white : Color.red;
                break;
            case NodeEnum.Battle:
                type.color = Color.yellow;
                break;
            case NodeEnum.Boss:
                type.color = Color.red;
                break;
            case NodeEnum.Extra:
                type.color = new Color(0, 160f / 255f, 1);
                break;
            case NodeEnum.Elite:
                type.color = Color.green;
                break;
            case NodeEnum.Merchant:
                type.color = Color.cyan;
                break;
            case NodeEnum.Amuse:
                type.color = Color.magenta;
                break;
        }
        item.GetChild("num").text = StringTool.toString(node.Num);
        // Door markers are cleared before showing the ones the node has, since cells are reused.
        for (int i = 0; i < 4; i++)
        {
            item.GetChild($"dir{i}").visible = false;
        }
        for (int i = 0; i < node.Doors.Count; i++)
        {
            item.GetChild($"dir{(int)node.Doors[i]}").visible = true;
        }
    }
    #endregion

}
