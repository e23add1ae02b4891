/*
 * Condition that waits until the player is in a given room, using a "type|ids|num" parameter and
 * the RoomManager's current room. Type 1 matches ids against a room's map id, and type 2 matches
 * it against the current room's node type as an integer string. Start finishes at once only when
 * num is 0 and the current room already matches. Otherwise it registers Checkpoint on "EnterRoom",
 * which re-tests each entry, unregisters itself when the test passes, and then finishes.
 */
using UnityEngine;
namespace GuideSpace
{
    /// <summary>
    /// 监听关卡完成（进入地图）
    /// </summary>
    public class CheckpointCondition : Condition
    {
        /// <summary>
        /// Holds the raw '|' fields, so the parameter needs at least three of them or the parsing
        /// below fails.
        /// </summary>
        string[] arr;   //id | n
        string ids;
        /// <summary>
        /// For type 1, this is the visit count to reach, and 0 means any visit counts.
        /// </summary>
        int num;
        NodeData mapNode;
        int type;
        bool ODispose = true;
        public CheckpointCondition(  ) : base(  )
        {
        }


        public override void Start()
        {

            ODispose = false;
            debug.log(this.isdebug, m_steps.m_id, "监听进入场景", m_parameter);
            arr = StringTool.toSplit(m_parameter, '|');
            RoomManager m_RoomMgr = GameUtils.GetModule<RoomManager>();
            mapNode = m_RoomMgr.CurRoom;
            type = StringTool.toInt(arr[0]);
            ids = arr[1];
            num = StringTool.toInt(arr[2]);
            if (type == 1)
            {
                // A non-zero num always waits for a new room entry, even when the player is
                // already in the target room.
                if (num == 0 && mapNode != null)
                {
                    if (mapNode.MapId == ids)
                    {
                        Over();
                    }
                    else
                    {
                        ODispose = true;
                        vp_GlobalEvent<string>.Register("EnterRoom", Checkpoint);
                    }
                }
                else
                {
                    ODispose = true;
                    vp_GlobalEvent<string>.Register("EnterRoom", Checkpoint);
                }
            }
            else if (type == 2)
            {
                if (num == 0 && mapNode != null)
                {
                    // The enum's integer is compared as a string, so ids must be written as a
                    // plain number; for example "2|4|0" matches a room whose NodeType value is 4.
                    if (StringTool.toString((int)mapNode.NodeType) == ids)
                    {
                        Over();
                    }
                    else
                    {
                        ODispose = true;
                        vp_GlobalEvent<string>.Register("EnterRoom", Checkpoint);
                    }
                }
                else
                {
                    ODispose = true;
                    vp_GlobalEvent<string>.Register("EnterRoom", Checkpoint);
                }
            }

        }

        /// <summary>
        /// Receives the id of the room just entered.
        /// </summary>
        private void Checkpoint(string id)
        {
            debug.log(this.isdebug, m_steps.m_id, "进入场景", id, type, ids);
            if (type == 1)
            {
                // For example, with "1|12|3" the step finishes on entering room "12" once the Room
                // statistic for "12" is 3 or more.
                int c = Singleton<StatisticsMgr>.Instance.GetStatsData(StatisticsType.Room, id);
                if (ids == id)
                {
                    if (num <= c || num == 0)
                    {
                        vp_GlobalEvent<string>.Unregister("EnterRoom", Checkpoint);
                        this.Over();
                    }
                }
                return;
            }
            else if (type == 2)
            {
                // Type 2 ignores the event argument and re-reads the current room, because the
                // node type comes from the room data and not from the id.
                RoomManager m_RoomMgr = GameUtils.GetModule<RoomManager>();
                mapNode = m_RoomMgr.CurRoom;
                if (StringTool.toString((int)mapNode.NodeType) == ids)
                {
                    vp_GlobalEvent<string>.Unregister("EnterRoom", Checkpoint);
                    this.Over();
                }
                return;
            }

        }

        public override void Dispose()
        {
            vp_GlobalEvent<string>.Unregister("EnterRoom", Checkpoint);
        }
    }
}
