/*
 * Turns rows of the EnemAttr table into line objects, one field per column, and caches them by
 * string id. getline reads every column from the CSVReader returned by Instance. Instance loads
 * the reader once through ConfigManager, under a lock. Until NewInstance clears the cache and
 * swaps in a freshly constructed reader, a cached line is handed back unchanged. Column names live
 * in the string constants at the bottom. Each must match its header in the table, or that column's
 * getter gets nothing for it.
 */
namespace CSV
{
    using System;
    using System.Collections.Generic;
    using CodeStage.AntiCheat.ObscuredTypes;

    public class EnemAttr
    {
        /// <summary>
        /// Holds 57 fields: 4 ints, 47 floats, 4 strings and two array columns. Ints and floats are
        /// kept as ObscuredInt and ObscuredFloat.
        /// </summary>
        public class line
        {
            /// <summary>
            /// Id is read as an int column. The cache key is still the id string passed to getline,
            /// not this value.
            /// </summary>
            public ObscuredInt Id;
            public string Name;
            public string Prefab;
            public ObscuredInt SpawnGroup;
            public ObscuredInt Type;
            public ObscuredFloat Scale;
            /// <summary>
            /// Fsms is parsed into an ArrayString and Color into an ArrayFloat. How many entries
            /// they get depends on the cell contents the reader splits.
            /// </summary>
            public ArrayString Fsms;
            public ArrayFloat Color;
            public string Icon;
            /// <summary>
            /// From here the stats mostly come in pairs, a base column and a matching ...Add
            /// column, both read as floats. There are nine such pairs, from Hp through MoSpd.
            /// </summary>
            public ObscuredFloat Hp;
            public ObscuredFloat HpAdd;
            public ObscuredFloat Atk;
            public ObscuredFloat AtkAdd;
            public ObscuredFloat Def;
            public ObscuredFloat DefAdd;
            public ObscuredFloat Acc;
            public ObscuredFloat AccAdd;
            public ObscuredFloat Dod;
            public ObscuredFloat DodAdd;
            public ObscuredFloat AtkSpd;
            public ObscuredFloat AtkSpdAdd;
            public ObscuredFloat Cthr;
            public ObscuredFloat CthrAdd;
            public ObscuredFloat Cthd;
            public ObscuredFloat CthdAdd;
            public ObscuredFloat MoSpd;
            public ObscuredFloat MoSpdAdd;
            /// <summary>
            /// HpRes is the one float in this block without an ...Add partner.
            /// </summary>
            public ObscuredFloat HpRes;
            /// <summary>
            /// Six attack pairs follow, prefixed Fir, Ice, Poi, Ele, Lig and Dar. The defence pairs
            /// after them use the same six prefixes in the same order.
            /// </summary>
            public ObscuredFloat FirAtk;
            public ObscuredFloat FirAtkAdd;
            public ObscuredFloat IceAtk;
            public ObscuredFloat IceAtkAdd;
            public ObscuredFloat PoiAtk;
            public ObscuredFloat PoiAtkAdd;
            public ObscuredFloat EleAtk;
            public ObscuredFloat EleAtkAdd;
            public ObscuredFloat LigAtk;
            public ObscuredFloat LigAtkAdd;
            public ObscuredFloat DarAtk;
            public ObscuredFloat DarAtkAdd;
            public ObscuredFloat FirDef;
            public ObscuredFloat FirDefAdd;
            public ObscuredFloat IceDef;
            public ObscuredFloat IceDefAdd;
            public ObscuredFloat PoiDef;
            public ObscuredFloat PoiDefAdd;
            public ObscuredFloat EleDef;
            public ObscuredFloat EleDefAdd;
            public ObscuredFloat LigDef;
            public ObscuredFloat LigDefAdd;
            public ObscuredFloat DarDef;
            public ObscuredFloat DarDefAdd;
            /// <summary>
            /// Weight, Immune and PysImmune are single float columns with no ...Add partner.
            /// </summary>
            public ObscuredFloat Weight;
            public ObscuredFloat Immune;
            public ObscuredFloat PysImmune;
            /// <summary>
            /// immue_sign is kept as the raw string from its column, under this exact spelling.
            /// </summary>
            public string immue_sign;
            public ObscuredInt dropId;
        }

        /// <summary>
        /// Builds a line on a cache miss with one reader call per column, 57 in all, so a miss
        /// costs far more than a hit.
        /// </summary>
        public static line getline(string id)
        {
            // On a hit, none of the reader calls below run, so column changes made in a reloaded
            // reader appear only after NewInstance clears the cache.
            m_datadic.TryGetValue(id, out line line);
            if (line == null)
            {
                line = new line();
                // Every getter goes through Instance(), so the first getline loads the table even
                // if Instance was never called directly.
                line.Id = (ObscuredInt)Instance().getintById(id, _Id);
                line.Name = Instance().getstringById(id, _Name);
                line.Prefab = Instance().getstringById(id, _Prefab);
                line.SpawnGroup = (ObscuredInt)Instance().getintById(id, _SpawnGroup);
                line.Type = (ObscuredInt)Instance().getintById(id, _Type);
                line.Scale = (ObscuredFloat)Instance().getfloatById(id, _Scale);
                // Array columns use their own getters and need no cast, since ArrayString and
                // ArrayFloat are assigned as returned.
                line.Fsms = Instance().getArrayStringById(id, _Fsms);
                line.Color = Instance().getArrayFloatById(id, _Color);
                line.Icon = Instance().getstringById(id, _Icon);
                line.Hp = (ObscuredFloat)Instance().getfloatById(id, _Hp);
                line.HpAdd = (ObscuredFloat)Instance().getfloatById(id, _HpAdd);
                line.Atk = (ObscuredFloat)Instance().getfloatById(id, _Atk);
                line.AtkAdd = (ObscuredFloat)Instance().getfloatById(id, _AtkAdd);
                line.Def = (ObscuredFloat)Instance().getfloatById(id, _Def);
                line.DefAdd = (ObscuredFloat)Instance().getfloatById(id, _DefAdd);
                line.Acc = (ObscuredFloat)Instance().getfloatById(id, _Acc);
                line.AccAdd = (ObscuredFloat)Instance().getfloatById(id, _AccAdd);
                line.Dod = (ObscuredFloat)Instance().getfloatById(id, _Dod);
                line.DodAdd = (ObscuredFloat)Instance().getfloatById(id, _DodAdd);
                line.AtkSpd = (ObscuredFloat)Instance().getfloatById(id, _AtkSpd);
                line.AtkSpdAdd = (ObscuredFloat)Instance().getfloatById(id, _AtkSpdAdd);
                line.Cthr = (ObscuredFloat)Instance().getfloatById(id, _Cthr);
                line.CthrAdd = (ObscuredFloat)Instance().getfloatById(id, _CthrAdd);
                line.Cthd = (ObscuredFloat)Instance().getfloatById(id, _Cthd);
                line.CthdAdd = (ObscuredFloat)Instance().getfloatById(id, _CthdAdd);
                line.MoSpd = (ObscuredFloat)Instance().getfloatById(id, _MoSpd);
                line.MoSpdAdd = (ObscuredFloat)Instance().getfloatById(id, _MoSpdAdd);
                line.HpRes = (ObscuredFloat)Instance().getfloatById(id, _HpRes);
                line.FirAtk = (ObscuredFloat)Instance().getfloatById(id, _FirAtk);
                line.FirAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _FirAtkAdd);
                line.IceAtk = (ObscuredFloat)Instance().getfloatById(id, _IceAtk);
                line.IceAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _IceAtkAdd);
                line.PoiAtk = (ObscuredFloat)Instance().getfloatById(id, _PoiAtk);
                line.PoiAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _PoiAtkAdd);
                line.EleAtk = (ObscuredFloat)Instance().getfloatById(id, _EleAtk);
                line.EleAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _EleAtkAdd);
                line.LigAtk = (ObscuredFloat)Instance().getfloatById(id, _LigAtk);
                line.LigAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _LigAtkAdd);
                line.DarAtk = (ObscuredFloat)Instance().getfloatById(id, _DarAtk);
                line.DarAtkAdd = (ObscuredFloat)Instance().getfloatById(id, _DarAtkAdd);
                line.FirDef = (ObscuredFloat)Instance().getfloatById(id, _FirDef);
                line.FirDefAdd = (ObscuredFloat)Instance().getfloatById(id, _FirDefAdd);
                line.IceDef = (ObscuredFloat)Instance().getfloatById(id, _IceDef);
                line.IceDefAdd = (ObscuredFloat)Instance().getfloatById(id, _IceDefAdd);
                line.PoiDef = (ObscuredFloat)Instance().getfloatById(id, _PoiDef);
                line.PoiDefAdd = (ObscuredFloat)Instance().getfloatById(id, _PoiDefAdd);
                line.EleDef = (ObscuredFloat)Instance().getfloatById(id, _EleDef);
                line.EleDefAdd = (ObscuredFloat)Instance().getfloatById(id, _EleDefAdd);
                line.LigDef = (ObscuredFloat)Instance().getfloatById(id, _LigDef);
                line.LigDefAdd = (ObscuredFloat)Instance().getfloatById(id, _LigDefAdd);
                line.DarDef = (ObscuredFloat)Instance().getfloatById(id, _DarDef);
                line.DarDefAdd = (ObscuredFloat)Instance().getfloatById(id, _DarDefAdd);
                line.Weight = (ObscuredFloat)Instance().getfloatById(id, _Weight);
                line.Immune = (ObscuredFloat)Instance().getfloatById(id, _Immune);
                line.PysImmune = (ObscuredFloat)Instance().getfloatById(id, _PysImmune);
                line.immue_sign = Instance().getstringById(id, _immue_sign);
                line.dropId = (ObscuredInt)Instance().getintById(id, _dropId);
                // This check uses the reader's first key column, m_keys[0], which need not be the
                // Id constant. It reads through _instance, which the calls above have already set.
                string checkstr = _instance.getById(id, _instance.m_keys[0]);
                // A "-1" here keeps the line out of the cache but still returns it, with whatever
                // values the getters produced. Callers get a non-null line either way.
                if (!checkstr.Equals("-1"))
                {
                    // Add is keyed by the id string as given. A lookup like "7" and one whose
                    // string differs in form are separate entries even if they name the same row.
                    m_datadic.Add(id, line);
                }
            }
            return line;
        }

        /// <summary>
        /// Converts through StringTool.toString, so the int overload shares the string-keyed cache
        /// and its check with getline(string).
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        public static CSVReader Instance()
        {
            // This first check runs without the lock. Once the reader is set, later calls return
            // at once.
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    // Re-checked inside the lock so that two threads racing past the outer check
                    // load the table only once.
                    if (_instance == null)
                    {
                        // ConfigManager.GetCsvData supplies the reader for the first load.
                        // NewInstance instead constructs one directly.
                        _instance = ConfigManager.GetCsvData("EnemAttr");
                    }
                }
            }
            return _instance;
        }

        public static CSVReader NewInstance()
        {
            // Emptied before the reader is replaced so no line built from the old reader is served
            // afterwards.
            m_datadic.Clear();
            // This assignment happens outside lockHelper, so it replaces whatever reader Instance
            // had loaded.
            _instance = new CSVReader("EnemAttr");
            return _instance;
        }

        /// <summary>
        /// volatile makes a write here visible to the unlocked check in Instance.
        /// </summary>
        private static volatile CSVReader _instance = null;
        private static readonly System.Object lockHelper = new System.Object();
        /// <summary>
        /// Shared by both getline overloads. It only grows, through Add, until NewInstance clears
        /// it.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
        /// <summary>
        /// These constants are the header names passed to the reader getters. Renaming a value
        /// without the matching header breaks that column's read.
        /// </summary>
        public const string _Id = "Id";
        public const string _Name = "Name";
        public const string _Prefab = "Prefab";
        public const string _SpawnGroup = "SpawnGroup";
        public const string _Type = "Type";
        public const string _Scale = "Scale";
        public const string _Fsms = "Fsms";
        public const string _Color = "Color";
        public const string _Icon = "Icon";
        public const string _Hp = "Hp";
        public const string _HpAdd = "HpAdd";
        public const string _Atk = "Atk";
        public const string _AtkAdd = "AtkAdd";
        public const string _Def = "Def";
        public const string _DefAdd = "DefAdd";
        public const string _Acc = "Acc";
        public const string _AccAdd = "AccAdd";
        public const string _Dod = "Dod";
        public const string _DodAdd = "DodAdd";
        public const string _AtkSpd = "AtkSpd";
        public const string _AtkSpdAdd = "AtkSpdAdd";
        public const string _Cthr = "Cthr";
        public const string _CthrAdd = "CthrAdd";
        public const string _Cthd = "Cthd";
        public const string _CthdAdd = "CthdAdd";
        public const string _MoSpd = "MoSpd";
        public const string _MoSpdAdd = "MoSpdAdd";
        public const string _HpRes = "HpRes";
        public const string _FirAtk = "FirAtk";
        public const string _FirAtkAdd = "FirAtkAdd";
        public const string _IceAtk = "IceAtk";
        public const string _IceAtkAdd = "IceAtkAdd";
        public const string _PoiAtk = "PoiAtk";
        public const string _PoiAtkAdd = "PoiAtkAdd";
        public const string _EleAtk = "EleAtk";
        public const string _EleAtkAdd = "EleAtkAdd";
        public const string _LigAtk = "LigAtk";
        public const string _LigAtkAdd = "LigAtkAdd";
        public const string _DarAtk = "DarAtk";
        public const string _DarAtkAdd = "DarAtkAdd";
        public const string _FirDef = "FirDef";
        public const string _FirDefAdd = "FirDefAdd";
        public const string _IceDef = "IceDef";
        public const string _IceDefAdd = "IceDefAdd";
        public const string _PoiDef = "PoiDef";
        public const string _PoiDefAdd = "PoiDefAdd";
        public const string _EleDef = "EleDef";
        public const string _EleDefAdd = "EleDefAdd";
        public const string _LigDef = "LigDef";
        public const string _LigDefAdd = "LigDefAdd";
        public const string _DarDef = "DarDef";
        public const string _DarDefAdd = "DarDefAdd";
        public const string _Weight = "Weight";
        public const string _Immune = "Immune";
        public const string _PysImmune = "PysImmune";
        /// <summary>
        /// Its value matches the field name spelling, immue_sign, so the constant and the header
        /// must stay identical.
        /// </summary>
        public const string _immue_sign = "immue_sign";
        public const string _dropId = "dropId";
    }
}
