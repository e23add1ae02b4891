/*
 * Builds and caches typed rows of the PoolPrefabs table, reading each one lazily from a reader
 * loaded once on first use. Rows are keyed by string id, and the int overload funnels into the
 * string one so both share the cache.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class PoolPrefabs
    {
        public const string _model = "model";
        public const string _pool = "pool";
        public const string _preLoadNum = "preLoadNum";
        public const string _cullAbove = "cullAbove";
        public const string _cullDelay = "cullDelay";
        public const string _folder = "folder";
        public const string _nameRemark = "nameRemark";
        public const string _typeRemark = "typeRemark";
        /// <summary>
        /// The row stores no id column; the key comes from the caller, and the caching test reads
        /// the m_keys[0] column instead.
        /// </summary>
        public class line
        {

            public string model;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt pool;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt preLoadNum;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cullAbove;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt cullDelay;
            public string folder;
            public string nameRemark;
            public string typeRemark;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.model  = Instance().getstringById(id, _model);
                // The four pool settings are read as ints and converted into ObscuredInt wrappers
                // on assignment.
                ret.pool  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _pool);
                ret.preLoadNum  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _preLoadNum);
                ret.cullAbove  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _cullAbove);
                ret.cullDelay  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _cullDelay);
                ret.folder  = Instance().getstringById(id, _folder);
                ret.nameRemark  = Instance().getstringById(id, _nameRemark);
                ret.typeRemark  = Instance().getstringById(id, _typeRemark);

                // Only a value other than "-1" adds the row. m_datadic.Add would throw on an
                // existing key, which the failed TryGetValue above rules out for this call.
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
            // Converts with StringTool.toString and reuses the string path, so the cache key is
            // whatever text that call produces.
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
                        _instance = ConfigManager.GetCsvData("PoolPrefabs");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Clearing goes with the reader swap because cached rows hold values read from the
            // previous reader.
            m_datadic.Clear();
            _instance = new CSVReader("PoolPrefabs");
            return _instance;
        }
    }
}
