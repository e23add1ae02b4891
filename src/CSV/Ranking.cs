/*
 * Reads rows of the Ranking table by id into typed objects and caches each after its first build.
 * All lookups go through one reader loaded via ConfigManager on first use; NewInstance resets both
 * reader and cache.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class Ranking
    {
        public const string _ID = "ID";
        public const string _BeginLayer = "BeginLayer";
        public const string _EndLayer = "EndLayer";
        public const string _BeginTime = "BeginTime";
        public const string _EndTime = "EndTime";
        public class line
        {

            /// <summary>
            /// ID is kept as a string, whereas the layer and time columns are converted to
            /// ObscuredInt.
            /// </summary>
            public string ID;
            /// <summary>
            /// No ordering between BeginLayer and EndLayer, or between BeginTime and EndTime, is
            /// checked when a row is built.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BeginLayer;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EndLayer;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt BeginTime;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt EndTime;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            // A cache hit returns the shared row without touching the reader.
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.ID  = Instance().getstringById(id, _ID);
                ret.BeginLayer  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _BeginLayer);
                ret.EndLayer  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _EndLayer);
                ret.BeginTime  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _BeginTime);
                ret.EndTime  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _EndTime);

                // The raw m_keys[0] value decides storage; "-1" keeps the row out of the cache.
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
            // Int ids share the string-keyed cache through StringTool.toString.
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
                        _instance = ConfigManager.GetCsvData("Ranking");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // The reset runs in this order: empty the cache, then build a new reader directly from
            // the table name.
            m_datadic.Clear();
            _instance = new CSVReader("Ranking");
            return _instance;
        }
    }
}
