/*
 * Gives the DropItem table the same on-demand row lookup as DropGroup: a lazily loaded CSVReader,
 * a string-keyed line cache, and a reload that clears both.
 */
namespace CSV
{
    using System;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class DropItem
    {
        public class line
        {
            /// <summary>
            /// Unlike DropGroup's id, this id is read with getstringById and kept as text.
            /// </summary>
            public string id;
            public ObscuredInt itemID;
            public string remark;
        }

        public static line getline(string id)
        {
            m_datadic.TryGetValue(id, out line line);
            if (line == null)
            {
                line = new line();
                line.id = Instance().getstringById(id, _id);
                line.itemID = (ObscuredInt)Instance().getintById(id, _itemID);
                line.remark = Instance().getstringById(id, _remark);
                // A line is cached only when the reader's first key column for this id does not
                // read "-1". Otherwise it is returned but rebuilt on each call.
                string checkstr = _instance.getById(id, _instance.m_keys[0]);
                if (!checkstr.Equals("-1"))
                {
                    m_datadic.Add(id, line);
                }
            }
            return line;
        }

        /// <summary>
        /// Converts through StringTool.toString, so int and string lookups share one string-keyed
        /// cache.
        /// </summary>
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
                        _instance = ConfigManager.GetCsvData("DropItem");
                    }
                }
            }
            return _instance;
        }

        public static CSVReader NewInstance()
        {
            // Clearing before the reader is replaced keeps lines parsed from the old data from
            // outliving a reload.
            m_datadic.Clear();
            _instance = new CSVReader("DropItem");
            return _instance;
        }

        private static volatile CSVReader _instance = null;
        private static readonly System.Object lockHelper = new System.Object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
        public const string _id = "id";
        public const string _itemID = "itemID";
        public const string _remark = "remark";
    }
}
