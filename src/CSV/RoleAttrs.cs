/*
 * Turns rows of the RoleAttrs table into typed attribute lines, one per key. Each line holds a
 * level, experience, talent points, stat and resource values, elemental attack and defense values
 * and a weight. getline reads all 25 columns through the reader from Instance, converts them into
 * ObscuredInt or ObscuredFloat wrappers and caches the finished line by its string key. Instance
 * loads the table once via ConfigManager; NewInstance clears cached lines and replaces the reader
 * so later reads use fresh data.
 */
using System;
using System.Collections.Generic;
using CSV;

namespace CSV
{
    public class RoleAttrs
    {
        public const string _Level = "Level";
        public const string _Exp = "Exp";
        public const string _TalentPoint = "TalentPoint";
        /// <summary>
        /// These keys carry trailing spaces ("Str " here, two spaces on Hp and Mp) and are passed
        /// to the reader unchanged. They therefore only match headers spelled with the same
        /// padding, and trimming them changes the column requested.
        /// </summary>
        public const string _Str = "Str ";
        public const string _Agi = "Agi ";
        public const string _Sta = "Sta ";
        /// <summary>
        /// Elem has no padding, unlike the three stat keys before it.
        /// </summary>
        public const string _Elem = "Elem";
        public const string _Hp = "Hp  ";
        public const string _Mp = "Mp  ";
        public const string _MoSpd = "MoSpd";
        public const string _HpRes = "HpRes";
        public const string _MpRes = "MpRes";
        /// <summary>
        /// The six attack and six defense columns list the elements in the same order: Fir, Ice,
        /// Poi, Ele, Lig, Dar.
        /// </summary>
        public const string _FirAtk = "FirAtk";
        public const string _IceAtk = "IceAtk";
        public const string _PoiAtk = "PoiAtk";
        public const string _EleAtk = "EleAtk";
        public const string _LigAtk = "LigAtk";
        public const string _DarAtk = "DarAtk";
        public const string _FirDef = "FirDef";
        public const string _IceDef = "IceDef";
        public const string _PoiDef = "PoiDef";
        public const string _EleDef = "EleDef";
        public const string _LigDef = "LigDef";
        public const string _DarDef = "DarDef";
        public const string _Weight = "Weight";
        /// <summary>
        /// Level and TalentPoint are the only integer fields; every other attribute, Exp included,
        /// is a float.
        /// </summary>
        public class line
        {

            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Level;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Exp;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt TalentPoint;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Str;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Agi;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Sta;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Elem;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Hp;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Mp;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat MoSpd;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat HpRes;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat MpRes;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat FirAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat IceAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat PoiAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat EleAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LigAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat DarAtk;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat FirDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat IceDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat PoiDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat EleDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat LigDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat DarDef;
            public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat Weight;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Lines cached here are shared objects. A caller changing a field alters what every later
        /// getline for that key returns, until NewInstance clears the cache.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        public static line getline(string id)
        {
            line ret;
            // A null key throws from TryGetValue before any column is read.
            m_datadic.TryGetValue(id, out ret);
            if (ret == null)
            {
                ret = new line();
                ret.Level  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _Level);
                // Each column is a separate reader lookup by key and column name, and these
                // lookups run only on a cache miss.
                ret.Exp  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Exp);
                ret.TalentPoint  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)Instance().getintById(id, _TalentPoint);
                ret.Str  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Str);
                ret.Agi  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Agi);
                ret.Sta  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Sta);
                ret.Elem  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Elem);
                ret.Hp  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Hp);
                ret.Mp  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Mp);
                ret.MoSpd  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _MoSpd);
                ret.HpRes  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _HpRes);
                ret.MpRes  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _MpRes);
                ret.FirAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _FirAtk);
                ret.IceAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _IceAtk);
                ret.PoiAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _PoiAtk);
                ret.EleAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _EleAtk);
                ret.LigAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _LigAtk);
                ret.DarAtk  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _DarAtk);
                ret.FirDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _FirDef);
                ret.IceDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _IceDef);
                ret.PoiDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _PoiDef);
                ret.EleDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _EleDef);
                ret.LigDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _LigDef);
                ret.DarDef  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _DarDef);
                ret.Weight  = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)Instance().getfloatById(id, _Weight);

                // The m_keys[0] check comes only after all columns are read. A key whose cell
                // there is "-1" still yields a line filled with whatever the reader returned for
                // each column, and that line is rebuilt on every call.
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
            // Numeric keys reach the string-keyed cache through StringTool.toString.
            return getline(StringTool.toString(id));
        }
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Re-testing under the lock stops two threads that both saw null from loading
                    // RoleAttrs twice; volatile on _instance makes the published reader visible to
                    // the outer, unlocked test.
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("RoleAttrs");
                    }
                }
            }
            return _instance;
        }
        public static CSVReader NewInstance()
        {
            // Clearing first discards lines built from the old reader; the new reader comes from
            // the CSVReader constructor, not ConfigManager.
            m_datadic.Clear();
            _instance = new CSVReader("RoleAttrs");
            return _instance;
        }
    }
}
