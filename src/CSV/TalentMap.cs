/*
 * Turns rows of the "TalentMap" table into line objects holding an id, a weapon type, a talent
 * string list and a level list, cached per id string. A getline call that misses the cache reads
 * each column from the lazily loaded CSVReader behind Instance(). A row whose first key column
 * reads "-1" is not cached. NewInstance() clears the cache and replaces the reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class TalentMap
    {
        //天赋表Id
        public const string _id = "id";
        //武器类型
        public const string _wpnType = "wpnType";
        //天赋List
        public const string _talents = "talents";
        //等级上限
        public const string _levels = "levels";
        /// <summary>
        /// talents is an ArrayString and levels an ArrayInt, both returned as-is by the reader. A
        /// cached row is shared by every caller.
        /// </summary>
        public class line
        {
            // 天赋表Id
            public ObscuredInt id;
            // 武器类型
            public ObscuredInt wpnType;
            // 天赋List
            public ArrayString talents;
            // 等级上限
            public ArrayInt levels;
        }
        public TalentMap()
        {
        }
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                _data.id =          (ObscuredInt)Instance().getintById(id, _id);
                _data.wpnType =     (ObscuredInt)Instance().getintById(id, _wpnType);
                // talents uses getArrayStringById and levels uses getArrayIntById, so the two
                // lists come from different parsers.
                _data.talents =         Instance().getArrayStringById(id, _talents);
                _data.levels =        Instance().getArrayIntById(id, _levels);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance was assigned by the Instance() calls above. A "-1" in the first key
                // column means the row is returned uncached and rebuilt each time.
                if (!_a.Equals("-1"))
                {
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }
        volatile static CSVReader _instance = null;
        static readonly object lockHelper = new object();
        public static CSVReader Instance()
        {
            // 双重锁定 只有在_instance为null的情况下才会进入lock代码 避免了每次访问实例都会执行lock操作
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // 线程安全：在lock代码块中，再次检查_instance是否为null 确保只有第一次访问的线程才会创建新实例
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("TalentMap");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Clears m_datadic before installing a constructor-built reader, so rows from the old data
        /// are dropped. No lock is taken here.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("TalentMap");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
