/*
 * Turns rows of the Achievement table into typed line objects, cached by id string. getline reads
 * each column through the shared CSVReader's by-id getters, so a missing cell or unknown id comes
 * back as -1. It caches the result only when the id exists in the table. Instance creates the
 * reader once behind a double-checked lock. NewInstance rebuilds the reader from the resource and
 * empties the cache, so lines built from the old data are not served.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
    public class Achievement
    {
        #region _变量名
        /// <summary>
        /// Column header names exactly as they appear in the table's key row; getline passes them
        /// to the reader as the typeName argument.
        /// </summary>
        public const string _id = "id";
        public const string _Type1 = "Type1";
        public const string _Type2 = "Type2";
        public const string _Type3 = "Type3";
        public const string _Num = "Num";
        public const string _explain = "explain";
        public const string _scenarioID = "scenarioID";
        public const string _CommoditysID = "CommoditysID";
        public const string _recommend = "recommend";
        #endregion

        #region 获取数据
        public class line
        {
            public ObscuredInt id;
            public ObscuredInt Type1;
            public ObscuredInt Type2;
            public ObscuredInt Type3;
            public ObscuredInt Num;
            public string explain;
            public ObscuredInt scenarioID;
            public ObscuredInt CommoditysID;
            public ObscuredInt recommend;

        }
        /// <summary>
        /// Built lines keyed by the id string; only ids found in the table are ever stored here.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line temp;
            m_datadic.TryGetValue(id, out temp);

            if (temp == null)
            {
                temp = new line();

                temp.id = Instance().getintById(id, _id);
                temp.Type1 = Instance().getintById(id, _Type1);
                temp.Type2 = Instance().getintById(id, _Type2);
                temp.Type3 = Instance().getintById(id, _Type3);
                temp.Num = Instance().getintById(id, _Num);
                temp.explain = Instance().getstringById(id, _explain);
                temp.scenarioID = Instance().getintById(id, _scenarioID);
                temp.CommoditysID = Instance().getintById(id, _CommoditysID);
                temp.recommend = Instance().getintById(id, _recommend);

                // This step must come after the Instance calls above, which guarantee _instance is
                // set. An unknown id yields "-1" for the first (id) column, so the placeholder
                // line, whose int fields are all -1, is returned but not cached and is rebuilt on
                // every later call.
                string value = _instance.getById(id, _instance.m_keys[0]);
                if (!(value.Equals("-1")))
                {
                    m_datadic.Add(id, temp);
                }
            }
            return temp;
        }

        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }
        #endregion

        #region 实例化
        /// <summary>
        /// volatile so the unlocked null check in Instance sees a reader fully published by another
        /// thread.
        /// </summary>
        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Achievement");
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// Clears the cache before swapping readers, since cached lines hold values read from the
        /// previous table.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Achievement");
            return _instance;
        }
        #endregion
    }
}
