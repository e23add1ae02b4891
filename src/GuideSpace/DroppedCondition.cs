/*
 * Condition that finishes when an item is dropped or obtained. Its parameter parses into triples
 * of (mode, value, kind): kind 1 rows watch "DoDrop", kind 2 rows watch "GetItem", and any other
 * kind is ignored. Mode 1 compares value with the item's type from the CSV Items table, and mode 2
 * compares it with the item id itself. Both events are registered in Start, and the first matching
 * event calls Over. The handlers are not removed on success, only in Dispose.
 */
using CSV;
using System.Collections.Generic;
using UnityEngine;

namespace GuideSpace
{
    public class DroppedCondition : Condition
    {
        /// <summary>
        /// Holds indexes of rows in mbag, not item ids.
        /// </summary>
        List<int> Droplist;
        List<int> Getlist;
        List<List<int>> mbag;
        /// <summary>
        /// Every row must have at least three values, because index 2 is read for each one.
        /// </summary>
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "获得or掉落 监听", m_parameter);
            mbag = StringTool.toIntMatrixList(m_parameter, '/', '|');
            Droplist = new List<int>();
            Getlist = new List<int>();
            for (int i = 0; i < mbag.Count; i++)
            {
                if (mbag[i][2] == 1)
                {
                    Droplist.Add(i);
                }
                else if(mbag[i][2] == 2)
                {
                    Getlist.Add(i);
                }
            }

            vp_GlobalEvent<GameObject, int>.Register("DoDrop", OnDoDrop);
            vp_GlobalEvent<int,int>.Register("GetItem", OnGetItem);
        }        

        public override void Dispose()
        {
            vp_GlobalEvent<int, int>.Unregister("GetItem", OnGetItem);
            vp_GlobalEvent<GameObject, int>.Unregister("DoDrop", OnDoDrop);
        }

        private void OnGetItem(int id,int Num)
        {
            debug.log(isdebug, m_steps.m_id, "获得 监听", id, m_parameter);
            
            bool ok = false;
            // The search stops at the first matching row, so one match is enough; for example the
            // row (2,1001,2) finishes on obtaining item 1001.
            for (int i = 0; i < Getlist.Count; i++)
            {
                if (mbag[Getlist[i]][0] == 1)
                {
                    int type = mbag[Getlist[i]][1];
                    // The table line is looked up only for type-mode rows; the Num argument of the
                    // event is never checked.
                    CSV.Items.line data = CSV.Items.getline(id);
                    if (type == (int)data.type)
                    {
                        ok = true;
                        break;
                    }
                }
                else if (mbag[Getlist[i]][0] == 2)
                {
                    int Id = mbag[Getlist[i]][1];

                    if (id == Id)
                    {
                        ok = true;
                        break;
                    }
                }
            }

            if(ok)
            {
                Over();
            }
        }

        private void OnDoDrop(GameObject go, int id)
        {
            debug.log(isdebug, m_steps.m_id, "掉落 监听", id, m_parameter);
            bool ok = false;
            // For example, the row (1,3,1) finishes when any dropped item's CSV type equals 3.
            for (int i = 0; i < Droplist.Count; i++)
            {
                if (mbag[Droplist[i]][0] == 1)
                {
                    int type = mbag[Droplist[i]][1];
                    CSV.Items.line data = CSV.Items.getline(id);
                    if (type == (int)data.type)
                    {
                        ok = true;
                        break;
                    }
                }
                else if (mbag[Droplist[i]][0] == 2)
                {
                    int Id = mbag[Droplist[i]][1];

                    if (id == Id)
                    {
                        ok = true;
                        break;
                    }
                }
            }

            if(ok)
            {
                Over();
            }

        }
    }
}
