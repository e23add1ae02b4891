/*
 * Caches typed rows of the scenario table keyed by string id. Each row holds a numeric id and
 * type; scene, name, content and LroR strings; a show type; time and speed floats; left and right
 * names; and isSkip and bg ints. getline builds a row from the reader that Instance supplies,
 * loaded once through ConfigManager, and keeps it unless the m_keys[0] column reads "-1".
 * NewInstance resets cache and reader together.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class scenario
    {
        public const string _id = "id";
        public const string _type = "type";
        public const string _scene = "scene";
        public const string _name = "name";
        public const string _content = "content";
        public const string _LroR = "LroR";
        public const string _showType = "showType";
        public const string _time = "time";
        public const string _speed = "speed";
        public const string _leftName = "leftName";
        public const string _rightName = "rightName";
        public const string _isSkip = "isSkip";
        public const string _bg = "bg";
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt id;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt type;
            public string scene;
            public string name;
            public string content;
            public string LroR;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt showType;
            /// <summary>
            /// time and speed are the only float columns; they are read with getfloatById and
            /// wrapped as ObscuredFloat.
            /// </summary>
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat time;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat speed;
            public string leftName;
            public string rightName;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt isSkip;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt bg;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            // A hit returns the cached row object itself, so a caller who changes content or name
            // changes it for later callers too.
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.id  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _id);
                ret.type  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _type);
                ret.scene  = Instance().getstringById(id, _scene);
                ret.name  = Instance().getstringById(id, _name);
                ret.content  = Instance().getstringById(id, _content);
                ret.LroR  = Instance().getstringById(id, _LroR);
                ret.showType  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _showType);
                ret.time  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _time);
                ret.speed  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _speed);
                ret.leftName  = Instance().getstringById(id, _leftName);
                ret.rightName  = Instance().getstringById(id, _rightName);
                ret.isSkip  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _isSkip);
                ret.bg  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _bg);

                // Storage depends on the m_keys[0] value, not on the id column read above; "-1"
                // means the row is rebuilt from the reader on every call.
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
            // Shares the string-keyed cache through StringTool.toString.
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
                        // The table name is passed in lowercase as written, and NewInstance passes
                        // the same string to the CSVReader constructor.
                        _instance = ConfigManager.GetCsvData("scenario");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Emptying the cache here keeps rows read from the old reader from being served after
            // the swap.
            m_datadic.Clear();
            _instance = new CSVReader("scenario");
            return _instance;
        }
    }
}
