/*
 * Turns rows of the Activity table into cached line objects, including four DateTime columns that
 * the reader parses from slash-separated numbers. Each getline call fetches every column through
 * the shared CSVReader, where missing values become -1, "-1" or a default DateTime. The result is
 * stored only when the id is present in the table. Instance loads the reader once under a lock.
 * NewInstance reloads it and clears the cache.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{

    public class Activity
    {
        #region _变量名
        public const string _id = "id";
        public const string _type = "type";
        public const string _activityID = "activityID";
        public const string _name = "name";
        public const string _explain = "explain";
        public const string _ShowTime = "ShowTime";
        public const string _StartTime = "StartTime";
        public const string _OverTime = "OverTime";
        public const string _HideTime = "HideTime";
        public const string _basal = "basal";
        #endregion

        #region 获取数据
        public class line
        {
            public ObscuredInt id;
            public ObscuredInt type;
            public ObscuredInt activityID;
            public string name;
            public string explain;
            /// <summary>
            /// Filled by getDateTimeById from a cell of year/month/day or year/month/day/hour
            /// parts; any other cell gives new DateTime() plus an error log.
            /// </summary>
            public System.DateTime ShowTime;
            public System.DateTime StartTime;
            public System.DateTime OverTime;
            public System.DateTime HideTime;
            public string basal;

        }
        /// <summary>
        /// Keyed by id string; entries exist only for ids found in the table, so an unknown id is
        /// read from the reader again on each call.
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
                temp.type = Instance().getintById(id, _type);
                temp.activityID = Instance().getintById(id, _activityID);
                temp.name = Instance().getstringById(id, _name);
                temp.explain = Instance().getstringById(id, _explain);
                temp.ShowTime = Instance().getDateTimeById(id, _ShowTime);
                temp.StartTime = Instance().getDateTimeById(id, _StartTime);
                temp.OverTime = Instance().getDateTimeById(id, _OverTime);
                temp.HideTime = Instance().getDateTimeById(id, _HideTime);
                temp.basal = Instance().getstringById(id, _basal);

                // _instance is non-null here because the Instance calls above created it. A "-1"
                // in the first column means the id was absent, and such a placeholder line is
                // returned without being cached.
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
        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Double-checked locking: the outer check skips the lock once loaded, and the inner check
        /// stops two threads that both saw null from loading twice.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Activity");
                    }
                }
            }
            return _instance;
        }
        /// <summary>
        /// Clears the cache first so lines built from the previous reader are dropped, then loads
        /// the table directly from resources rather than through ConfigManager.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Activity");
            return _instance;
        }
        #endregion
    }
}
