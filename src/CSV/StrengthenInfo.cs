/*
 * Turns rows of the "StrengthenInfo" table into line objects, cached per id string. The column
 * names match those of Strengthen, but here only Hard, ID and Level are converted, to ObscuredInt
 * and ArrayInt. All other columns are returned as the raw strings from getstringById, and any
 * parsing is left to the caller. Lookups, caching, the "-1" check and NewInstance() work the same
 * way as in the other table classes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class StrengthenInfo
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
        //装备等级
        public const string _EquipLevel = "EquipLevel";
        //装备品阶
        public const string _EquipQuilty = "EquipQuilty";
        //累计投入
        public const string _TalentTotalPoint = "TalentTotalPoint";
        //投入
        public const string _TalentPoint = "TalentPoint";
        //人物等级
        public const string _PlayerLevel = "PlayerLevel";
        /// <summary>
        /// Apart from Hard, ID and Level, the fields are plain strings, so a numeric comparison
        /// needs the caller to parse them. A cached row is shared by every caller of getline for
        /// that id.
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
            public string Sprite;
            // 精灵数量
            public string SpriteNum;
            // 精灵等级
            public string SpriteLevel;
            // 精灵阶段
            public string SpriteStage;
            // 武器等级
            public string WeaponLevel;
            // 武器专精
            public string WeaponMaster;
            // 装备等级
            public string EquipLevel;
            // 装备品阶
            public string EquipQuilty;
            // 累计投入
            public string TalentTotalPoint;
            // 投入
            public string TalentPoint;
            // 人物等级
            public string PlayerLevel;
        }
        public StrengthenInfo()
        {
        }
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // Hard and ID are read as integers and wrapped in ObscuredInt; Level is read as an
                // integer array.
                _data.Hard =          (ObscuredInt)Instance().getintById(id, _Hard);
                _data.ID =           (ObscuredInt)Instance().getintById(id, _ID);
                _data.Level =         Instance().getArrayIntById(id, _Level);
                // From here on, each column is read with getstringById. PlayerLevel comes last,
                // matching its position in the constant list.
                _data.Sprite =          Instance().getstringById(id, _Sprite);
                _data.SpriteNum =       Instance().getstringById(id, _SpriteNum);
                _data.SpriteLevel =     Instance().getstringById(id, _SpriteLevel);
                _data.SpriteStage =     Instance().getstringById(id, _SpriteStage);
                _data.WeaponLevel =     Instance().getstringById(id, _WeaponLevel);
                _data.WeaponMaster =    Instance().getstringById(id, _WeaponMaster);
                _data.EquipLevel =      Instance().getstringById(id, _EquipLevel);
                _data.EquipQuilty =     Instance().getstringById(id, _EquipQuilty);
                _data.TalentTotalPoint =    Instance().getstringById(id, _TalentTotalPoint);
                _data.TalentPoint =     Instance().getstringById(id, _TalentPoint);
                _data.PlayerLevel =    Instance().getstringById(id, _PlayerLevel);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance is set by the Instance() calls above. A first key column equal to "-1"
                // skips caching, so such an id is rebuilt from the reader on every lookup.
                if (!_a.Equals("-1"))
                {
                    // Add throws on an existing key; the cache miss checked at the start of this
                    // call rules that out on a single thread.
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// Forwards to the string overload, so both overloads share the same cache entries.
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
                        // A null result from GetCsvData leaves _instance null, so the load is
                        // retried on the next call.
                        _instance = ConfigManager.GetCsvData("StrengthenInfo");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Empties the cache first, so no row built from the previous reader is returned after the
        /// swap. It then assigns a newly constructed reader without taking lockHelper.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("StrengthenInfo");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
