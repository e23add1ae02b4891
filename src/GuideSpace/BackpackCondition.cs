/*
 * Completes a guide condition when the item manager holds more of an item type, or of one item,
 * than a configured count. m_parameter is split on "/" into groups of "type|id|num". The check
 * runs at Start and again on each GetItem event until it passes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GuideSpace
{
    class BackpackCondition : Condition
    {
        private List<List<int>> mbag;
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "检查背包是否有有某个类型或者某个对象", m_parameter);
            mbag = StringTool.toIntMatrixList(m_parameter, '/', '|');
            if (IsOver())
            {
                Over();
            }
            else
            {
                vp_GlobalEvent<int, int>.Register("GetItem", AddItem);
            }
        }

        /// <summary>
        /// Any one group passing is enough. Type 1 counts items of the ItemType numbered id, type 2
        /// counts item id, and other types are ignored. The count must exceed num, so "2|5|0"
        /// passes once one item 5 is held.
        /// </summary>
        bool IsOver()
        {
            bool isOver = false;
            for (int i = 0; i < mbag.Count; i++)
            {
                int type = mbag[i][0];
                int id = mbag[i][1];
                int num = mbag[i][2];
                if (type == 1)
                {
                    int count = m_mgr.itemMgr.GetItemTypeNum(MathTool.toEnum<ItemType>(id));
                    if (num < count)
                    {
                        isOver = true;
                        break;
                    }
                }
                else if (type == 2)
                {
                    int count = m_mgr.itemMgr.GetItemCount(id);
                    if (num < count)
                    {
                        isOver = true;
                        break;
                    }
                }
            }
            return isOver;
        }

        void AddItem(int arg1, int arg2)
        {
            if (IsOver())
            {
                vp_GlobalEvent<int, int>.Unregister("GetItem", AddItem);
                Over();
            }
        }

        public override void Dispose()
        {
            vp_GlobalEvent<int, int>.Unregister("GetItem", AddItem);
        }
    }
}
