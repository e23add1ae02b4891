/*
 * Reads rows of the DropGroup table into typed line objects on demand and caches them by string
 * id. getline gets each column by name from the shared CSVReader that Instance returns. Instance
 * loads that reader once, on first use. NewInstance empties the cache and replaces the reader, so
 * lookups after it read from the new reader.
 */
namespace CSV
{
    using System;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class DropGroup
    {
        /// <summary>
        /// One parsed row. Its int and float columns are held as ObscuredInt and ObscuredFloat,
        /// converted from the reader's plain values by explicit casts.
        /// </summary>
        public class line
        {
            public ObscuredInt id;
            public ObscuredInt dropId;
            public string bagGroup;
            public ObscuredInt bagGroupContentNum;
            public ObscuredFloat weight;
            public ArrayInt num;
            public string remark;
        }

        public static line getline(string id)
        {
            // A cache hit hands every caller the same line object, so edits to its fields are seen
            // by later lookups.
            m_datadic.TryGetValue(id, out line line);
            if (line == null)
            {
                line = new line();
                line.id = (ObscuredInt)Instance().getintById(id, _id);
                line.dropId = (ObscuredInt)Instance().getintById(id, _dropId);
                line.bagGroup = Instance().getstringById(id, _bagGroup);
                line.bagGroupContentNum = (ObscuredInt)Instance().getintById(id, _bagGroupContentNum);
                line.weight = (ObscuredFloat)Instance().getfloatById(id, _weight);
                line.num = Instance().getArrayIntById(id, _num);
                line.remark = Instance().getstringById(id, _remark);
                // This can use _instance directly because the Instance() calls above have already
                // set it. The value in the reader's first key column decides caching: "-1" leaves
                // the line uncached, so it is rebuilt on every later call.
                string checkstr = _instance.getById(id, _instance.m_keys[0]);
                if (!checkstr.Equals("-1"))
                {
                    m_datadic.Add(id, line);
                }
            }
            return line;
        }

        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        public static CSVReader Instance()
        {
            // Double-checked locking: thanks to the volatile field, the unlocked check skips the
            // lock once the reader is loaded. The second check inside the lock stops two threads
            // from both loading it.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("DropGroup");
                    }
                }
            }
            return _instance;
        }

        public static CSVReader NewInstance()
        {
            // The cache is cleared first so no line built from the old reader is returned after
            // the swap. This path builds the reader with new CSVReader, not through ConfigManager.
            m_datadic.Clear();
            _instance = new CSVReader("DropGroup");
            return _instance;
        }

        private static volatile CSVReader _instance = null;
        private static readonly System.Object lockHelper = new System.Object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
        public const string _id = "id";
        public const string _dropId = "dropId";
        public const string _bagGroup = "bagGroup";
        public const string _bagGroupContentNum = "bagGroupContentNum";
        public const string _weight = "weight";
        public const string _num = "num";
        public const string _remark = "remark";
    }
}
