/*
 * Gives cached, typed access to rows of the SignIns table, each holding an ID, a day number, an
 * explain string and a CommdityID. Rows are read lazily from one shared reader and cached by
 * string id unless the m_keys[0] column is "-1".
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class SignIns
    {
        public const string _ID = "ID";
        public const string _day = "day";
        public const string _explain = "explain";
        public const string _CommdityID = "CommdityID";
        /// <summary>
        /// Three ObscuredInt fields and one string.
        /// </summary>
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt ID;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt day;
            public string explain;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt CommdityID;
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
                ret.ID  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _ID);
                ret.day  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _day);
                ret.explain  = Instance().getstringById(id, _explain);
                ret.CommdityID  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _CommdityID);

                // The "-1" test runs after all four columns are read, so an uncached row costs
                // four column lookups plus this check on every call.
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
            // Int keys go through StringTool.toString into the same cache.
            return getline(StringTool.toString(id));
        }
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // The second check under the lock prevents a duplicate load of SignIns.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("SignIns");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Rows from the replaced reader are cleared before the swap.
            m_datadic.Clear();
            _instance = new CSVReader("SignIns");
            return _instance;
        }
    }
}
