/*
 * Turns rows of the "TowerInfo" table into line objects describing a level: monster, elite and
 * boss type lists with weight lists, counts, movement ranges, resistances, and monster groups.
 * getline(string) serves a row from m_datadic when present. Otherwise it performs one reader call
 * per column through Instance(), choosing the int, float, string, array or matrix reader to match
 * each field's type. Instance() loads the CSVReader from ConfigManager once, under a
 * double-checked lock. NewInstance() clears the cache and replaces the reader, so later lookups
 * rebuild rows from the new data.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    public class TowerInfo
    {
        //id
        public const string _id = "id";
        //世界环节
        public const string _Step = "Step";
        //关卡等级
        public const string _Level = "Level";
        //关卡名1
        public const string _Name = "Name";
        //debuff
        public const string _Debuff = "Debuff";
        //模块对象可能出现的怪物类型
        public const string _monsterType = "monsterType";
        //权重
        public const string _monsterWeight = "monsterWeight";
        //模块对象可能出现的精英类型
        public const string _ElitemonsterType = "ElitemonsterType";
        //权重
        public const string _ElitemonsterWeight = "ElitemonsterWeight";
        //模块对象可能出现的怪物类型-boss
        public const string _BossmonsterType = "BossmonsterType";
        //boss数量
        public const string _BossNum = "BossNum";
        //权重
        public const string _BossmonsterWeight = "BossmonsterWeight";
        //能打杀的最大怪物数
        public const string _monsterNumber = "monsterNumber";
        //怪可位移范围-w
        public const string _monsterX = "monsterX";
        //怪可位移范围-H
        public const string _monsterY = "monsterY";
        //分工类型
        public const string _DivisionType = "DivisionType";
        //全属性抗性
        public const string _baseAll = "baseAll";
        //火抗
        public const string _FirDef = "FirDef";
        //冰抗
        public const string _IceDef = "IceDef";
        //毒抗
        public const string _PoiDef = "PoiDef";
        //电抗
        public const string _EleDef = "EleDef";
        //光抗
        public const string _LigDef = "LigDef";
        //暗抗
        public const string _DarDef = "DarDef";
        //魔免
        public const string _Immune = "Immune";
        //物免
        public const string _PysImmune = "PysImmune";
        //组合id
        public const string _GroupId = "GroupId";
        //权重
        public const string _GroupWeight = "GroupWeight";
        //组合数量
        public const string _GroupContentNum = "GroupContentNum";
        //怪的配置ID
        public const string _GroupNum = "GroupNum";
        //怪的配置ID
        public const string _GroupIcon = "GroupIcon";
        //组合所需装备数量
        public const string _EquipLevel = "EquipLevel";
        //不适应效果icon
        public const string _defIcon = "defIcon";
        /// <summary>
        /// Scalar numbers are wrapped in ObscuredInt or ObscuredFloat. List columns are ArrayInt or
        /// ArrayFloat, and the two group columns are MatrixInt and MatrixString. A cached row is a
        /// single shared object, so changing a field changes it for every later caller.
        /// </summary>
        public class line
        {
            // id
            public ObscuredInt id;
            // 世界环节
            public ObscuredInt Step;
            // 关卡等级
            public ObscuredInt Level;
            // 关卡名1
            public string Name;
            // debuff
            public ArrayInt Debuff;
            // 模块对象可能出现的怪物类型
            public ArrayInt monsterType;
            // 权重
            public ArrayFloat monsterWeight;
            // 模块对象可能出现的精英类型
            public ArrayInt ElitemonsterType;
            // 权重
            public ArrayFloat ElitemonsterWeight;
            // 模块对象可能出现的怪物类型-boss
            public ArrayInt BossmonsterType;
            // boss数量
            public ObscuredInt BossNum;
            // 权重
            public ArrayFloat BossmonsterWeight;
            // 能打杀的最大怪物数
            public ArrayInt monsterNumber;
            // 怪可位移范围-w
            public ObscuredFloat monsterX;
            // 怪可位移范围-H
            public ObscuredFloat monsterY;
            // 分工类型
            public ObscuredInt DivisionType;
            // 全属性抗性
            public ObscuredFloat baseAll;
            // 火抗
            public ObscuredFloat FirDef;
            // 冰抗
            public ObscuredFloat IceDef;
            // 毒抗
            public ObscuredFloat PoiDef;
            // 电抗
            public ObscuredFloat EleDef;
            // 光抗
            public ObscuredFloat LigDef;
            // 暗抗
            public ObscuredFloat DarDef;
            // 魔免
            public ObscuredFloat Immune;
            // 物免
            public ObscuredFloat PysImmune;
            // 组合id
            public ArrayInt GroupId;
            // 权重
            public ArrayFloat GroupWeight;
            // 组合数量
            public ArrayInt GroupContentNum;
            // 怪的配置ID
            public MatrixInt GroupNum;
            // 怪的配置ID
            public MatrixString GroupIcon;
            // 组合所需装备数量
            public ObscuredInt EquipLevel;
            // 不适应效果icon
            public ArrayInt defIcon;
        }
        public TowerInfo()
        {
        }
        /// <summary>
        /// Example: getline("101") with an empty cache makes thirty-one column reads, checks the
        /// first key column, and stores the row unless that column is "-1". A second getline("101")
        /// returns the same object with no reader access.
        /// </summary>
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // id, Step and Level are plain integer columns; Name below is kept as a string.
                _data.id =          (ObscuredInt)Instance().getintById(id, _id);
                _data.Step =        (ObscuredInt)Instance().getintById(id, _Step);
                _data.Level =       (ObscuredInt)Instance().getintById(id, _Level);
                _data.Name =          Instance().getstringById(id, _Name);
                // Debuff and the monster, elite and boss type columns are integer lists read with
                // getArrayIntById.
                _data.Debuff =            Instance().getArrayIntById(id, _Debuff);
                _data.monsterType =   Instance().getArrayIntById(id, _monsterType);
                // Weight columns use getArrayFloatById, so fractional weights are kept. The reader
                // returns each list independently of its matching type list.
                _data.monsterWeight = Instance().getArrayFloatById(id, _monsterWeight);
                _data.ElitemonsterType =  Instance().getArrayIntById(id, _ElitemonsterType);
                _data.ElitemonsterWeight = Instance().getArrayFloatById(id, _ElitemonsterWeight);
                _data.BossmonsterType =   Instance().getArrayIntById(id, _BossmonsterType);
                // BossNum is a single integer, even though the boss types around it are lists.
                _data.BossNum = (ObscuredInt)Instance().getintById(id, _BossNum);
                _data.BossmonsterWeight = Instance().getArrayFloatById(id, _BossmonsterWeight);
                // monsterNumber is read as an integer list, not a single count.
                _data.monsterNumber =    Instance().getArrayIntById(id, _monsterNumber);
                // monsterX and monsterY are single floats wrapped in ObscuredFloat.
                _data.monsterX =     (ObscuredFloat)Instance().getfloatById(id, _monsterX);
                _data.monsterY =     (ObscuredFloat)Instance().getfloatById(id, _monsterY);
                _data.DivisionType = (ObscuredInt)Instance().getintById(id, _DivisionType);
                // baseAll, the six element resistances and the two immunity columns are all read
                // as floats and wrapped in ObscuredFloat.
                _data.baseAll =      (ObscuredFloat)Instance().getfloatById(id, _baseAll);
                _data.FirDef =       (ObscuredFloat)Instance().getfloatById(id, _FirDef);
                _data.IceDef =       (ObscuredFloat)Instance().getfloatById(id, _IceDef);
                _data.PoiDef =       (ObscuredFloat)Instance().getfloatById(id, _PoiDef);
                _data.EleDef =       (ObscuredFloat)Instance().getfloatById(id, _EleDef);
                _data.LigDef =       (ObscuredFloat)Instance().getfloatById(id, _LigDef);
                _data.DarDef =       (ObscuredFloat)Instance().getfloatById(id, _DarDef);
                _data.Immune =       (ObscuredFloat)Instance().getfloatById(id, _Immune);
                 _data.PysImmune =   (ObscuredFloat)Instance().getfloatById(id, _PysImmune);
                // GroupId and GroupContentNum are integer lists and GroupWeight is a float list,
                // each read from its own column.
                _data.GroupId =           Instance().getArrayIntById(id, _GroupId);
                _data.GroupWeight =   Instance().getArrayFloatById(id, _GroupWeight);
                _data.GroupContentNum =   Instance().getArrayIntById(id, _GroupContentNum);
                // GroupNum and GroupIcon are two-dimensional, read with getMatrixIntById and
                // getMatrixStringById respectively.
                _data.GroupNum =        Instance().getMatrixIntById(id, _GroupNum);
                _data.GroupIcon =     Instance().getMatrixStringById(id, _GroupIcon);
                // EquipLevel is a single integer and defIcon an integer list; these are the last
                // two columns read before the cache check.
                _data.EquipLevel = (ObscuredInt)Instance().getintById(id, _EquipLevel);
                _data.defIcon =           Instance().getArrayIntById(id, _defIcon);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                // _instance was assigned by the Instance() calls above. If the first key column
                // reads "-1", the row is returned but not stored, so every later lookup of that id
                // redoes all the column reads.
                if (!_a.Equals("-1"))
                {
                    // Dictionary.Add throws on an existing key; the cache miss at the start of
                    // this call means the id is not present on a single thread.
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// Forwards the converted string to the string overload, so int and string lookups share
        /// one cache.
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
                        // If GetCsvData returns null, _instance stays null and the next call tries
                        // the load again.
                        _instance = ConfigManager.GetCsvData("TowerInfo");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// Clears m_datadic before replacing the reader, so no row built from the old reader is
        /// returned afterwards. The new reader comes from the CSVReader constructor, not
        /// ConfigManager, and is assigned without lockHelper.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("TowerInfo");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
