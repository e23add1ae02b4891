/*
 * Turns rows of the "Strengthen" table into typed line objects, cached per id string in m_datadic.
 * On a cache miss, getline(string) reads each requirement column as an integer, and the Level
 * column as an integer array, through Instance(). Instance() loads the CSVReader from
 * ConfigManager once, under a double-checked lock. A row whose first key column reads "-1" is
 * returned but not stored. NewInstance() clears the cache and replaces the reader, so later
 * lookups read from the new data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class Strengthen
    {
        //难度类型 难度 1 普通 2 困难 3 地狱 留待后续拓展
        public const string _Hard = "Hard";
        //天赋ID
        public const string _ID = "ID";
        //达到计量所需的等级
        public const string _Level = "Level";
        //精灵类型
        public const string _Sprite = "Sprite";
        //精灵数量
        public const string _SpriteNum = "SpriteNum";
        //精灵等级
        public const string _SpriteLevel = "SpriteLevel";
        //精灵阶段
        public const string _SpriteStage = "SpriteStage";
        //武器等级
        public const string _WeaponLevel = "WeaponLevel";
        //武器专精
        public const string _WeaponMaster = "WeaponMaster";
        //人物等级
        public const string _PlayerLevel = "PlayerLevel";
        //装备等级
        public const string _EquipLevel = "EquipLevel";
        //装备品阶
        public const string _EquipQuilty = "EquipQuilty";
        //累计投入
        public const string _TalentTotalPoint = "TalentTotalPoint";
        //投入
        public const string _TalentPoint = "TalentPoint";
        /// <summary>
        /// Every scalar column is wrapped in ObscuredInt; Level is kept as the ArrayInt the reader
        /// returns. A cached row is a single shared object, so edits to its fields reach every
        /// later caller.
        /// </summary>
        public class line
        {
            // 难度类型 难度 1 普通 2 困难 3 地狱 留待后续拓展
            public ObscuredInt Hard;
            // 天赋ID
            public ObscuredInt ID;
            // 达到计量所需的等级
            public ArrayInt Level;
            // 精灵类型
            public ObscuredInt Sprite;
            // 精灵数量
            public ObscuredInt SpriteNum;
            // 精灵等级
            public ObscuredInt SpriteLevel;
            // 精灵阶段
            public ObscuredInt SpriteStage;
            // 武器等级
            public ObscuredInt WeaponLevel;
            // 武器专精
            public ObscuredInt WeaponMaster;
            // 人物等级
            public ObscuredInt PlayerLevel;
            // 装备等级
            public ObscuredInt EquipLevel;
            // 装备品阶
            public ObscuredInt EquipQuilty;
            // 累计投入
            public ObscuredInt TalentTotalPoint;
            // 投入
            public ObscuredInt TalentPoint;
        }
        public Strengthen()
        {
        }
        /// <summary>
        /// Example: getline("10") with nothing cached performs fourteen column reads, checks the
        /// first key column, and stores the row unless that column is "-1". The next getline("10")
        /// skips the reader entirely.
        /// </summary>
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // Columns are read one by one in the declared order. Each value depends only on
                // the id and its header constant, so the order carries no meaning.
                _data.Hard =          (ObscuredInt)Instance().getintById(id, _Hard);
                _data.ID =           (ObscuredInt)Instance().getintById(id, _ID);
                // Level goes through getArrayIntById instead of getintById, because the field
                // holds several integers.
                _data.Level =         Instance().getArrayIntById(id, _Level);
                _data.Sprite =       (ObscuredInt)Instance().getintById(id, _Sprite);
                _data.SpriteNum =    (ObscuredInt)Instance().getintById(id, _SpriteNum);
                _data.SpriteLevel =  (ObscuredInt)Instance().getintById(id, _SpriteLevel);
                _data.SpriteStage =  (ObscuredInt)Instance().getintById(id, _SpriteStage);
                _data.WeaponLevel =  (ObscuredInt)Instance().getintById(id, _WeaponLevel);
                _data.WeaponMaster = (ObscuredInt)Instance().getintById(id, _WeaponMaster);
                _data.PlayerLevel =  (ObscuredInt)Instance().getintById(id, _PlayerLevel);
                _data.EquipLevel =   (ObscuredInt)Instance().getintById(id, _EquipLevel);
                _data.EquipQuilty =  (ObscuredInt)Instance().getintById(id, _EquipQuilty);
                _data.TalentTotalPoint =  (ObscuredInt)Instance().getintById(id, _TalentTotalPoint);
                _data.TalentPoint = (ObscuredInt)Instance().getintById(id, _TalentPoint);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance is used directly; the Instance() calls above have already assigned it.
                // A "-1" value means the row is returned uncached and is rebuilt on each call.
                if (!_a.Equals("-1"))
                {
                    // Dictionary.Add throws on a duplicate key; reaching here means TryGetValue
                    // found none for this id.
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// Delegates to the string overload, so an int id and its string form land in the same
        /// cache.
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
                        // When GetCsvData returns null, _instance stays null and a later call
                        // tries again.
                        _instance = ConfigManager.GetCsvData("Strengthen");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Clearing m_datadic before installing the new reader drops rows built from the old one.
        /// The reader is built with the constructor, not through ConfigManager, and without the
        /// lock used by Instance().
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Strengthen");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
