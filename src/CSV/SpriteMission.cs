/*
 * Turns rows of the "SpriteMission" table into typed line objects and caches each built row under
 * its id string. getline(string) checks the static m_datadic cache first. On a miss it reads every
 * column through Instance(), which loads the CSVReader from ConfigManager on first use.
 * getline(int) converts the id and hands it to the string overload. NewInstance() empties the
 * cache and then installs a newly constructed reader, so rows built from the earlier reader stop
 * being returned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class SpriteMission
    {
        //目标id
        public const string _id = "id";
        //目标描述
        public const string _name = "name";
        //波Pass通关时精英奖励概率(0x00)
        public const string _award2rate = "award2rate";
        //波Pass通关时紫装奖励概率(0x01)
        public const string _award1rate = "award1rate";
        //波12Pass时精英怪宝箱奖励概率(0x02)
        public const string _award2time12rate = "award2time12rate";
        //波9Pass时精英怪宝箱奖励概率(0x03)
        public const string _award2time9rate = "award2time9rate";
        //波6Pass时精英怪宝箱奖励概率(0x04)
        public const string _award2time6rate = "award2time6rate";
        //波12Pass时紫装宝箱奖励概率(0x05)
        public const string _award1time12rate = "award1time12rate";
        //波9Pass时紫装宝箱奖励概率(0x06)
        public const string _award1time9rate = "award1time9rate";
        //波6Pass时紫装宝箱奖励概率(0x07)
        public const string _award1time6rate = "award1time6rate";
        //atlas图集
        public const string _atlas = "atlas";
        //icon
        public const string _icon = "icon";
        /// <summary>
        /// One table row: numeric columns are cast to ObscuredInt or ObscuredFloat and text columns
        /// stay plain strings. A cached row is one shared object, so writing to its fields changes
        /// what every later getline call for that id returns.
        /// </summary>
        public class line
        {
            // 目标id
            public ObscuredInt id;
            // 目标描述
            public string name;
            // 波Pass通关时精英奖励概率(0x00)
            public ObscuredFloat award2rate;
            // 波Pass通关时紫装奖励概率(0x01)
            public ObscuredFloat award1rate;
            // 波12Pass时精英怪宝箱奖励概率(0x02)
            public ObscuredFloat award2time12rate;
            // 波9Pass时精英怪宝箱奖励概率(0x03)
            public ObscuredFloat award2time9rate;
            // 波6Pass时精英怪宝箱奖励概率(0x04)
            public ObscuredFloat award2time6rate;
            // 波12Pass时紫装宝箱奖励概率(0x05)
            public ObscuredFloat award1time12rate;
            // 波9Pass时紫装宝箱奖励概率(0x06)
            public ObscuredFloat award1time9rate;
            // 波6Pass时紫装宝箱奖励概率(0x07)
            public ObscuredFloat award1time6rate;
            // atlas图集
            public string atlas;
            // icon
            public string icon;
        }
        public SpriteMission()
        {
        }
        /// <summary>
        /// Example: the first getline("3") misses the cache, builds the row and stores it. A second
        /// getline("3") returns that same object without touching the reader.
        /// </summary>
        public static line getline(string id)
        {
            line _data;
            // On a miss TryGetValue leaves _data null, and the null check below tests exactly
            // that.
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // Each column is looked up by its header constant, so renaming a constant without
                // changing the table header breaks that lookup.
                _data.id =          (ObscuredInt)Instance().getintById(id, _id);
                _data.name =          Instance().getstringById(id, _name);
                _data.award2rate =  (ObscuredFloat)Instance().getfloatById(id, _award2rate);
                _data.award1rate =  (ObscuredFloat)Instance().getfloatById(id, _award1rate);
                _data.award2time12rate =  (ObscuredFloat)Instance().getfloatById(id, _award2time12rate);
                _data.award2time9rate =  (ObscuredFloat)Instance().getfloatById(id, _award2time9rate);
                _data.award2time6rate =  (ObscuredFloat)Instance().getfloatById(id, _award2time6rate);
                _data.award1time12rate =  (ObscuredFloat)Instance().getfloatById(id, _award1time12rate);
                _data.award1time9rate =  (ObscuredFloat)Instance().getfloatById(id, _award1time9rate);
                _data.award1time6rate =  (ObscuredFloat)Instance().getfloatById(id, _award1time6rate);
                _data.atlas =          Instance().getstringById(id, _atlas);
                _data.icon =          Instance().getstringById(id, _icon);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance is read directly here and relies on the Instance() calls above having
                // assigned it. If the row's value in the reader's first key column is "-1", the
                // row is returned but not cached, so every later lookup of that id rebuilds it
                // from the reader.
                if (!_a.Equals("-1"))
                {
                    // Dictionary.Add throws if the key already exists. Within one thread, the
                    // cache miss checked above keeps this id absent.
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// Both overloads share the same cache, because this one only forwards the converted string
        /// key.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }
        /// <summary>
        /// volatile makes the assignment made inside the lock visible to the unlocked first check
        /// in Instance().
        /// </summary>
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
                        // If GetCsvData returns null, _instance stays null and the next call
                        // attempts the load again.
                        _instance = ConfigManager.GetCsvData("SpriteMission");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Builds the reader with the CSVReader constructor instead of ConfigManager, and does not
        /// take lockHelper. m_datadic is cleared before the swap so that rows read from the old
        /// reader are dropped.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("SpriteMission");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
