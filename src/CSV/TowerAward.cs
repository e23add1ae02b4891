/*
 * Turns rows of the "TowerAward" table into line objects (id string, itemID integer, remark
 * string), cached per id string in m_datadic. getline(string) reads the three columns through
 * Instance() on a cache miss. It stores the row unless the first key column reads "-1".
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class TowerAward
    {
        //id
        public const string _id = "id";
        //图标spriteId
        public const string _itemID = "itemID";
        //描述
        public const string _remark = "remark";
        /// <summary>
        /// id is held as a string, and only itemID is wrapped in ObscuredInt. A cached row is one
        /// shared object.
        /// </summary>
        public class line
        {
            // id
            public string id;
            // 图标spriteId
            public ObscuredInt itemID;
            // 描述
            public string remark;
        }
        public TowerAward()
        {
        }
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // The id column is read back with getstringById, so the stored id is the table's
                // text, not the lookup key passed in.
                _data.id =              Instance().getstringById(id, _id);
                _data.itemID =        (ObscuredInt)Instance().getintById(id, _itemID);
                _data.remark =          Instance().getstringById(id, _remark);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance was set by the Instance() calls above. A "-1" value skips caching, so
                // the id is rebuilt on every call.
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
                        _instance = ConfigManager.GetCsvData("TowerAward");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Clears the cache before swapping in a newly constructed reader, so no row from the
        /// earlier reader is returned afterwards.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("TowerAward");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
