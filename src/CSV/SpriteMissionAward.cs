/*
 * Turns rows of the "SpriteMissionAward" table into typed line objects, cached per id string in
 * m_datadic. A getline call that misses the cache reads each column from the lazily loaded
 * CSVReader behind Instance(). A row whose first key column reads "-1" is returned without being
 * cached. NewInstance() clears the cache and swaps in a freshly constructed reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class SpriteMissionAward
    {
        //目标id
        public const string _id = "id";
        //目标描述
        public const string _name = "name";
        //通关奖励万能碎片数量
        public const string _count = "count";
        //atlas图集
        public const string _atlas = "atlas";
        //icon
        public const string _icon = "icon";
        //极品概率
        public const string _quilty = "quilty";
        //精品时间加成
        public const string _time = "time";
        /// <summary>
        /// Integer columns are wrapped in ObscuredInt and text columns stay strings. Cached rows
        /// are shared objects, so changing a field affects every later caller.
        /// </summary>
        public class line
        {
            // 目标id
            public ObscuredInt id;
            // 目标描述
            public string name;
            // 通关奖励万能碎片数量
            public ObscuredInt count;
            // atlas图集
            public string atlas;
            // icon
            public string icon;
            // 极品概率
            public ObscuredInt quilty;
            // 精品时间加成
            public ObscuredInt time;
        }
        public SpriteMissionAward()
        {
        }
        /// <summary>
        /// Example: getline("2") on an empty cache reads all seven columns and stores the row.
        /// Repeat calls return the stored object until NewInstance() clears the cache.
        /// </summary>
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                _data.id =          (ObscuredInt)Instance().getintById(id, _id);
                _data.name =          Instance().getstringById(id, _name);
                _data.count =       (ObscuredInt)Instance().getintById(id, _count);
                _data.atlas =         Instance().getstringById(id, _atlas);
                _data.icon =          Instance().getstringById(id, _icon);
                _data.quilty =      (ObscuredInt)Instance().getintById(id, _quilty);
                _data.time =        (ObscuredInt)Instance().getintById(id, _time);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance was set by the Instance() calls above. A "-1" in the first key column
                // skips caching, so that id is rebuilt on each call.
                if (!_a.Equals("-1"))
                {
                    // Add throws on a duplicate key; the preceding cache miss means the id is not
                    // yet stored.
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// Forwards to the string overload, so int and string lookups share one cache.
        /// </summary>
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
                        // A null result leaves _instance null, so the next call retries the load.
                        _instance = ConfigManager.GetCsvData("SpriteMissionAward");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Clears cached rows before replacing the reader so that no row from the previous reader
        /// survives. Unlike Instance(), it does not take lockHelper.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("SpriteMissionAward");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
