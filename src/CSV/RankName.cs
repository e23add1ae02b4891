/*
 * Exposes rows of the RankName table as typed line objects, building each from the lazily loaded
 * reader and caching it by id unless its m_keys[0] column reads "-1".
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class RankName
    {
        public const string _id = "id";
        public const string _boy = "boy";
        public const string _girl = "girl";
        public const string _word = "word";
        /// <summary>
        /// A numeric id plus three text columns, all read as strings except id.
        /// </summary>
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
            public string boy;
            public string girl;
            public string word;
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
                ret.id  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _id);
                ret.boy  = Instance().getstringById(id, _boy);
                ret.girl  = Instance().getstringById(id, _girl);
                ret.word  = Instance().getstringById(id, _word);

                // A row whose m_keys[0] value is "-1" is rebuilt and returned on every call but
                // never cached.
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
                // Only the first caller past the outer null test loads the table; the inner test
                // makes later lock holders reuse that reader.
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("RankName");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Unlike Instance, this always constructs a new reader without going through
            // ConfigManager, and it drops every cached row.
            m_datadic.Clear();
            _instance = new CSVReader("RankName");
            return _instance;
        }
    }
}
