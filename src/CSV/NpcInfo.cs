/*
 * Loads rows of the NpcInfo table into typed line objects on demand and caches them by row id.
 * getline reads every column of a row through the shared CSVReader that Instance loads once, then
 * stores the built line unless the column named by m_keys[0] reads "-1". NewInstance empties the
 * cache and swaps in a freshly constructed reader, so rows read afterwards come from the new
 * reader.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class NpcInfo
    {
        public const string _ID = "ID";
        public const string _Name = "Name";
        public const string _ShowTag = "ShowTag";
        public const string _Height = "Height";
        public const string _Xoffset = "Xoffset";
        /// <summary>
        /// BtnNum is read as its own column; getline reads all four button slots whatever its value
        /// is.
        /// </summary>
        public const string _BtnNum = "BtnNum";
        public const string _Btn1Type = "Btn1Type";
        public const string _Btn1Params = "Btn1Params";
        public const string _Btn1Icon = "Btn1Icon";
        public const string _Btn2Type = "Btn2Type";
        public const string _Btn2Params = "Btn2Params";
        public const string _Btn2Icon = "Btn2Icon";
        public const string _Btn3Type = "Btn3Type";
        public const string _Btn3Params = "Btn3Params";
        public const string _Btn3Icon = "Btn3Icon";
        public const string _Btn4Type = "Btn4Type";
        public const string _Btn4Params = "Btn4Params";
        public const string _Btn4Icon = "Btn4Icon";
        /// <summary>
        /// One row's values. The fields are public and mutable, and a cached instance is the same
        /// object handed to every later caller, so a change made by one caller is seen by all of
        /// them.
        /// </summary>
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ID;
            public string Name;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ShowTag;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Height;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Xoffset;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BtnNum;
            public ArrayInt Btn1Type;
            public string Btn1Params;
            public string Btn1Icon;
            public ArrayInt Btn2Type;
            public string Btn2Params;
            public string Btn2Icon;
            public ArrayInt Btn3Type;
            public string Btn3Params;
            public string Btn3Icon;
            public ArrayInt Btn4Type;
            public string Btn4Params;
            public string Btn4Icon;
        }

        /// <summary>
        /// Volatile so the unlocked test in Instance sees a reader published by another thread;
        /// getline also reads this field directly once Instance has set it.
        /// </summary>
        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Built rows keyed by the string id passed to getline; NewInstance clears it, and rows
        /// whose m_keys[0] column is "-1" are never stored.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            // On a miss TryGetValue leaves ret null; a null id makes it throw
            // ArgumentNullException.
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.ID  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _ID);
                ret.Name  = Instance().getstringById(id, _Name);
                ret.ShowTag  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _ShowTag);
                ret.Height  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Height);
                ret.Xoffset  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Xoffset);
                ret.BtnNum  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _BtnNum);
                ret.Btn1Type  = Instance().getArrayIntById(id, _Btn1Type);
                ret.Btn1Params  = Instance().getstringById(id, _Btn1Params);
                ret.Btn1Icon  = Instance().getstringById(id, _Btn1Icon);
                ret.Btn2Type  = Instance().getArrayIntById(id, _Btn2Type);
                ret.Btn2Params  = Instance().getstringById(id, _Btn2Params);
                ret.Btn2Icon  = Instance().getstringById(id, _Btn2Icon);
                ret.Btn3Type  = Instance().getArrayIntById(id, _Btn3Type);
                ret.Btn3Params  = Instance().getstringById(id, _Btn3Params);
                ret.Btn3Icon  = Instance().getstringById(id, _Btn3Icon);
                ret.Btn4Type  = Instance().getArrayIntById(id, _Btn4Type);
                ret.Btn4Params  = Instance().getstringById(id, _Btn4Params);
                ret.Btn4Icon  = Instance().getstringById(id, _Btn4Icon);

                // Uses _instance directly, relying on the Instance calls above to have set it.
                // Example: getline("1001") with "-1" in the m_keys[0] cell still returns the built
                // line, but it stays out of the cache, so the next call rereads every column.
                string empty = _instance.getById(id, _instance.m_keys[0]);
                if (!empty.Equals("-1"))
                {
                    m_datadic.Add(id, ret);
                }
            }
            return ret;
        }
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("NpcInfo");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("NpcInfo");
            return _instance;
        }
    }
}
