/*
 * Shows a 5 by 3 window of the room grid around the current room. InitData must be called first
 * with the RoomManager, to allocate m_curMap. RefreshData does nothing outside battle. It places
 * the current room in the window, clamps the window to the map bounds, copies the nodes and
 * renders each map cell and door cell. Rooms stay hidden unless they are a boss, already explored
 * or within one step. Rendering marks shown rooms explored, so they stay visible later. Clicking
 * the panel opens MapUI on map 0.
 */
using System.Collections.Generic;
using UnityEngine;
using FairyGUI;

public class MiniMap : UISubPanel
{
    private GList m_list;
    private GList m_dirList;

    private RoomManager m_mgr;
    public NodeData[,] m_curMap;
    private int m_curRoomIndex;
    private bool m_maxLevel;

    private const int expandX = 5;
    private const int expandY = 3;

    public override void ConstructFromXML(FairyGUI.Utils.XML cxml)
    {
        base.ConstructFromXML(cxml);
        m_list = GetChild("list").asList;
        m_dirList = GetChild("dirList").asList;
    }

    public override void RegisterAllMessages()
    {
        this.onClick.Add(() =>
        {
            GameUtils.UiMgr.LoadUI<MapUI>((ui) =>
            {
                ui.ShowMap(0);
            }, null);
        });
    }

    public override void UnregisterAllMessages()
    {
        this.onClick.Clear();
    }

    public void InitData(RoomManager _mgr)
    {
        m_mgr = _mgr;
        m_curMap = new NodeData[expandX, expandY];
    }

    public void RefreshData()
    {
        if (!GameUtils.InBattle)
            return;

        //左右计算
        int distanceToLeft = m_mgr.CurRoom.X - m_mgr.Bound.MinX;
        int distanceToRight = m_mgr.Bound.MaxX - m_mgr.CurRoom.X;
        //上下计算
        int distanceToDown = m_mgr.CurRoom.Y - m_mgr.Bound.MinY;
        int distanceToUp = m_mgr.Bound.MaxY - m_mgr.CurRoom.Y;

        //计算当前房间在小地图的哪个位置
        int curX = 2;
        if (distanceToLeft < expandX / 2)
        {
            curX = distanceToLeft;
        }
        else if (distanceToRight < expandX / 2)
        {
            curX = expandX - 1 - distanceToRight;
        }
        // Row defaults to the middle; the bottom edge gives 0 and the top edge gives 2.
        int curY = 1;
        if (distanceToDown < 1)
        {
            curY = distanceToDown;
        }
        else if (distanceToUp < 1)
        {
            curY = 2;
        }
        //移动到指定位置
        int x = m_mgr.CurRoom.X - curX;
        if (x < 0)
        {
            x = 0;
        }
        else if (x + expandX > m_mgr.Bound.MaxExpandX)
        {
            int offset = x + expandX - m_mgr.Bound.MaxExpandX;
            x -= offset;
        }


        int y = m_mgr.CurRoom.Y - curY;
        if (y < 0)
        {
            y = 0;
        }
        else if (y + expandY > m_mgr.Bound.MaxExpandY)
        {
            int offset = y + expandY - m_mgr.Bound.MaxExpandY;
            y -= offset;
        }
        for (int i = 0; i < expandX; i++)
        {
            for (int j = 0; j < expandY; j++)
            {
                // Requires MaxExpandX of at least 5 and MaxExpandY of at least 3, or TotalMap is
                // indexed out of range.
                m_curMap[i, j] = m_mgr.TotalMap[x + i, y + j];

            }
        }

        var chapterDatas = GenericDataHolder.MapDic[(int)m_mgr.CurChapterData.chapter];

        // Empty cells are revealed only when the current level is the last entry of its chapter in
        // MapDic.
        m_maxLevel = m_mgr.CurChapterData.id == chapterDatas[chapterDatas.Count - 1].id;

        for (int i = 0; i < m_list.numChildren; i++)
        {
            RenderMapItem(i, m_list.GetChildAt(i));
        }
        for (int i = 0; i < m_dirList.numChildren; i++)
        {
            RenderDirItem(i, m_dirList.GetChildAt(i));
        }

    }

    private void RenderMapItem(int index, GObject obj)
    {
        // Children map row-major, five per row: child 7 reads column 2, row 1.
        NodeData data = m_curMap[index % expandX, index / expandX];
        var icon = obj.asLabel;
        var showCtrl = icon.GetController("exploreCtrl");
        var passCtrl = icon.GetController("passCtrl");
        showCtrl.SetSelectedIndex(0);
        passCtrl.SetSelectedIndex(0);
        icon.icon = string.Empty;
        if (data.NodeType == NodeEnum.Null)
        {
            if (m_maxLevel)
            {
                if (!data.Explored && !InSightRange(data))
                {
                    showCtrl.SetSelectedIndex(1);
                }
                else
                {
                    showCtrl.SetSelectedIndex(3);
                    // Empty cells seen on the last level are marked explored, so they stay
                    // revealed after the player moves.
                    data.SetExplored();
                }
            }

            return;
        }

        if (data.NodeType != NodeEnum.Boss && !data.Explored && !InSightRange(data))
        {
            showCtrl.SetSelectedIndex(1);
            return;
        }

        // Marked explored when drawn, so later refreshes show it even when out of sight.
        data.SetExplored();

        bool isCur = data.X == m_mgr.CurRoom.X && data.Y == m_mgr.CurRoom.Y;
        bool isEntry = data.X == m_mgr.EntryRoom.X && data.Y == m_mgr.EntryRoom.Y;

        showCtrl.SetSelectedIndex(2);
        // Cleared rooms other than the current one get the pass marker.
        passCtrl.SetSelectedIndex(!isCur && data.IsSuccess ? 1 : 0);
        if (isCur)
        {
            icon.icon = IconManager.GetUrlByFairyAtals("BattleUI", "MiniMap_Cur");
            m_curRoomIndex = index;
        }
        else if (isEntry)
        {
            icon.icon = IconManager.GetUrlByFairyAtals("BattleUI", "MiniMap_Entry");
        }
        else if (data.NodeType == NodeEnum.Boss)
        {
            icon.icon = IconManager.GetUrlByFairyAtals("BattleUI", "MiniMap_Boss");
        }
        else if (data.NodeType == NodeEnum.Battle || data.NodeType == NodeEnum.Extra)
        {
            // Uncleared battle and extra rooms use the unexplored icon; cleared ones keep the
            // empty icon.
            if (!data.IsSuccess)
            {
                icon.icon = IconManager.GetUrlByFairyAtals("BattleUI", "MiniMap_Unexplored");
            }
        }
        else
        {
            // Other types use an icon named after the enum value.
            icon.icon = IconManager.GetUrlByFairyAtals("BattleUI", "MiniMap_" + data.NodeType.ToString());
        }
    }

    private void RenderDirItem(int index, GObject obj)
    {
        NodeData data = m_curMap[index % expandX, index / expandX];

        GComponent icon = obj.asCom;
        List<GObject> dirs = new List<GObject>();
        // All four door markers are hidden on every render before the rules below reveal any.
        for (int i = 0; i < 4; i++)
        {
            dirs.Add(icon.GetChild(string.Format("dir{0}", i)));
            dirs[dirs.Count - 1].visible = false;
        }

        if (data.NodeType == NodeEnum.Null)
        {
            return;
        }

        if (data.NodeType != NodeEnum.Boss && !data.Explored && !InSightRange(data))
        {
            return;
        }

        if (data.IsSuccess)
        {
            for (int i = 0; i < data.Doors.Count; i++)
            {
                // Each door value, cast to int, selects dir0 to dir3; doors show only for cleared
                // rooms.
                dirs[(int)data.Doors[i]].visible = true;
            }
        }
    }

    private bool InSightRange(NodeData _data)
    {
        // Counts diagonal neighbours as in sight, so up to nine rooms qualify.
        if (Mathf.Abs(_data.X - m_mgr.CurRoom.X) <= 1 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) <= 1)
            return true;

        return false;
    }

    private bool IsConnectRange(NodeData _data)
    {
        // Admits only the current room and its four orthogonal neighbours, excluding diagonals.
        return (Mathf.Abs(_data.X - m_mgr.CurRoom.X) <= 1 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) == 0)
            || (Mathf.Abs(_data.X - m_mgr.CurRoom.X) == 0 && Mathf.Abs(_data.Y - m_mgr.CurRoom.Y) <= 1);
    }

}
