using UnityEngine;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
    /// <summary>
    /// Lookup table for the Task sheet. Its ID column is a string, not an int.
    /// </summary>
    public class Task
    {
        //任务ID(String)
        public const string _ID = "ID";
        //Desc
        public const string _Desc = "Desc";
        //任务类型 1 每日任务 2 周期任务 3 成就任务
        public const string _Type = "Type";
        //任务阶段 1 低级阶段 2 中级阶段 3 高级阶段 4 巅峰阶段 高级从全体任务中抽取,完成即删除
        public const string _Hard = "Hard";
        //解锁该任务条件 -1 表示初始解锁 1 完成指定任务 2 通关指定关卡 3 等级到达指定数值 4 拥有指定武器 5 拥有指定天赋
        public const string _UnlockCon = "UnlockCon";
        //解锁该任务所需条件配合达成
        public const string _UnlockArg = "UnlockArg";
        //任务触发条件 -1 有条件解锁 1 等级达到指定数值 2 累计杀敌数量 3 累计玩家点击精灵次数 4 消耗指定数量的金币 5 消耗指定数量的金条 6 出生地通过指定关卡 7 争霸之路通过\n指定关卡 8 无尽试炼通过指定关卡 9 出生地重复刷图指定关卡 10 争霸之路重复刷图指\n定关卡 11 无尽试炼重复通关指定关卡 12 修练之路通过指定关卡 15 实时活动活动目标 17 完\n成指定任务 19 魔幻星球指定星球指定难度 20 实时活动盘面活动期间 21 获取指定类型为\n指定数量的材料 23 游戏出生地指定难度 24 完成指定挑战 25 击败若干个指定类型敌\n人 26 挑战者试炼指定波数
        public const string _Con = "Con";
        //触发条件参数配合Con字段
        public const string _ConArg = "ConArg";
        //成功奖励id
        public const string _RewardID = "RewardID";
        //数量
        public const string _RewardNum = "RewardNum";
        /// <summary>
        /// One task row. UnlockArg and ConArg are int arrays whose meaning depends on UnlockCon and
        /// Con respectively.
        /// </summary>
        public class line
        {
            // 任务ID(String)
            public string ID;
            // Desc
            public string Desc;
            // 任务类型 1 每日任务 2 周期任务 3 成就任务
            public ObscuredInt Type;
            // 任务阶段 1 低级阶段 2 中级阶段 3 高级阶段 4 巅峰阶段 高级从全体任务中抽取,完成即删除
            public ObscuredInt Hard;
            // 解锁该任务条件 -1 表示初始解锁 1 完成指定任务 2 通关指定关卡 3 等级到达指定数值 4 拥有指定武器 5 拥有指定天赋
            public ObscuredInt UnlockCon;
            // 解锁该任务所需条件配合达成
            public ArrayInt UnlockArg;
            // 任务触发条件 -1 有条件解锁 1 等级达到指定数值 2 累计杀敌数量 3 累计玩家点击精灵次数 4 消耗指定数量的金币 5 消耗指定数量的金条 6 出生地通过指定关卡 7 争霸之路通过
// 指定关卡 8 无尽试炼通过指定关卡 9 出生地重复刷图指定关卡 10 争霸之路重复刷图指
// 定关卡 11 无尽试炼重复通关指定关卡 12 修练之路通过指定关卡 15 实时活动活动目标 17 完
// 成指定任务 19 魔幻星球指定星球指定难度 20 实时活动盘面活动期间 21 获取指定类型为
// 指定数量的材料 23 游戏出生地指定难度 24 完成指定挑战 25 击败若干个指定类型敌
// 人 26 挑战者试炼指定波数
            public ObscuredInt Con;
            // 触发条件参数配合Con字段
            public ArrayInt ConArg;
            // 成功奖励id
            public ObscuredInt RewardID;
            // 数量
            public ObscuredInt RewardNum;
        }
        public Task()
        {
        }
        /// <summary>
        /// Reads all task columns on a cache miss. A line is always returned, but it is cached only
        /// if the first column does not read "-1".
        /// </summary>
        public static line getline(string id)
        {
            line _data;
            m_datadic.TryGetValue(id, out _data);
            if (_data == null)
            {
                _data = new line();
                // ID is read as a string because task ids are strings in this sheet.
                _data.ID =              Instance().getstringById(id, _ID);
                _data.Desc =            Instance().getstringById(id, _Desc);
                _data.Type =          (ObscuredInt)Instance().getintById(id, _Type);
                _data.Hard =          (ObscuredInt)Instance().getintById(id, _Hard);
                _data.UnlockCon =     (ObscuredInt)Instance().getintById(id, _UnlockCon);
                // UnlockArg is interpreted according to UnlockCon, so the two must be edited
                // together.
                _data.UnlockArg =         Instance().getArrayIntById(id, _UnlockArg);
                _data.Con =           (ObscuredInt)Instance().getintById(id, _Con);
                // ConArg is interpreted according to Con.
                _data.ConArg =            Instance().getArrayIntById(id, _ConArg);
                _data.RewardID =      (ObscuredInt)Instance().getintById(id, _RewardID);
                _data.RewardNum =     (ObscuredInt)Instance().getintById(id, _RewardNum);
                //建议测试关卡的同学处理 而不是发布游戏去处理
                string _a = _instance.getById(id, _instance.m_keys[0]);
                if (!_a.Equals("-1"))
                {
                    m_datadic.Add(id, _data);
                }
            }
            return _data;
        }
        /// <summary>
        /// The int overload stringifies the id, which only matches tasks whose string ids are plain
        /// numbers.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }
        volatile static CSVReader _instance = null;
        static readonly object lockHelper = new object();
        /// <summary>
        /// Double-checked lazy load of the Task sheet.
        /// </summary>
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
                        _instance = ConfigManager.GetCsvData("Task");
                    }
                }
            }

            return _instance;
        }
        /// <summary>
        /// New reader with an emptied cache. Lines taken before the call keep their old values.
        /// </summary>
        static public CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Task");
            return _instance;
        }
        /// <summary>
        /// 创建.冗余数据（多次引用读取表数据时使用这个字典可以提高效率，本字典内的数据可以随意增删）
        /// </summary>
        static private Dictionary<string, line> m_datadic = new Dictionary<string, line>();

    }
}
