/*
 * Condition that finishes when a matching enemy is created or killed. Its parameter parses into
 * triples of (mode, value, kind): kind 1 rows watch "EnemCreate", kind 2 rows watch "EnemKilled",
 * and any other kind is ignored. Mode 1 compares value with the Type of the enemy's EnemAttr line,
 * and mode 2 compares it with the enemy id. Both events stay registered until Dispose. Because of
 * that, each handler returns early once isOver is set, so later events cannot finish the step
 * again.
 */
using CSV;
using System;
using System.Collections.Generic;

namespace GuideSpace
{
    /// <summary>
    /// 监听敌人生成or死亡 [type|n] if(N>0)
    /// </summary>
    public class EnemiesCondition:Condition
    {
        /// <summary>
        /// Index of rows in mbag whose kind is 1; these are checked on creation.
        /// </summary>
        List<int> Createlist;
        /// <summary>
        /// Index of rows in mbag whose kind is 2; these are checked on death.
        /// </summary>
        List<int> Killedlist;
        List<List<int>> mbag;
        
        public override void Start()
        {
            debug.log(isdebug, m_steps.m_id, "敌人死亡 创建 监听", m_parameter);
            mbag =StringTool.toIntMatrixList(m_parameter,'/','|');
            Createlist = new List<int>();
            Killedlist = new List<int>();
            for (int i = 0; i < mbag.Count; i++)
            {
                int type = mbag[i][2];
                if (type == 1)
                {
                    Createlist.Add(i);
                }
                else if (type == 2)
                {
                    Killedlist.Add(i);
                }
            }
           
            vp_GlobalEvent<int>.Register("EnemCreate", OnEnemCreate);
            vp_GlobalEvent<int>.Register("EnemKilled", OnEnemKilled);
        }
       
        public override void Dispose()
        {
            vp_GlobalEvent<int>.Unregister("EnemCreate", OnEnemCreate);
            vp_GlobalEvent<int>.Unregister("EnemKilled", OnEnemKilled);
        }
      

        private void OnEnemKilled(int id)
        {
            debug.log(isdebug, m_steps.m_id, "敌人死亡 监听", id, m_parameter, "监听死亡列表", Killedlist, isOver);
            // Guards against the death event arriving after the condition has already finished.
            if (isOver) return;
            bool ok = false;
            for (int i = 0; i < Killedlist.Count; i++)
            {
                int type = mbag[Killedlist[i]][0];
                int monId = mbag[Killedlist[i]][1];
                // For example, the row (1,2,2) finishes when any enemy whose EnemAttr Type
                // converts to 2 dies, while (2,50,2) needs exactly enemy id 50.
                if (type == 1)
                {
                    int c = monId;
                    // The table is read only for type-mode rows, using the id the event passed.
                    int playid = (int)CSV.EnemAttr.getline(id).Type;
                    if (c == playid)
                    {
                        ok = true;
                        break;
                    }
                }
                else if (type == 2)
                {
                    if (id == monId)
                    {
                        ok = true;
                        break;
                    }
                }
            }
            debug.log(isdebug, m_steps.m_id, "敌人死亡", ok);
            if(ok)
            {
                this.Over();
            }
        }

        private void OnEnemCreate(int id)
        {
            // Same early exit as the death handler, so creation events after finishing are
            // ignored.
            if (isOver) return;
            bool ok = false;
            for (int i = 0; i < Createlist.Count; i++)
            {
                int type = mbag[Createlist[i]][0];
                int monId = mbag[Createlist[i]][1];

                if (type == 1)
                {
                    int c = monId;
                    int playid=(int)CSV.EnemAttr.getline(id).Type;
                    if (c == playid)
                    {
                        ok = true;
                        break;
                    }
                }
                else if (type == 2)
                {
                    
                    // For example, the row (2,50,1) finishes as soon as enemy 50 is created.
                    if (id == monId)
                    {
                        ok = true;
                        break;
                    }
                }
            }
            debug.log(isdebug, m_steps.m_id, "敌人创建 监听", id, m_parameter, "监听创建列表", Createlist, ok);
            if (ok)
            {
                this.Over();
            }
        }
    }
}
