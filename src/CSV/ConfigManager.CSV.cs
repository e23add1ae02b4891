/*
 * Six static accessors each turn rows of one named CSV table into typed line objects when a caller
 * asks for them. A caller passes an id to getline. The accessor checks its own dictionary first.
 * On a miss it reads every column of that row through the table's CSVReader, keeps numbers in
 * anti-cheat Obscured types, and caches the line only when the row's first key cell is not "-1".
 * Instance loads the reader lazily through ConfigManager.GetCsvData, and NewInstance throws away
 * both the cache and the reader. Each class has its own reader, lock and cache, so no state
 * crosses between tables.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using CSV;
using UnityEngine;

namespace CSV
{
    /// <summary>
    /// Accessor for the GenreMaster table. The constant strings below are the column keys passed to
    /// the CSVReader getters in getline, so each value must match a header in that table exactly,
    /// including case.
    /// </summary>
    public class GenreMaster
    {
        public const string _id = "id";
        public const string _wpnType = "wpnType";
        public const string _genre = "genre";
        public const string _core = "core";
        public const string _desc = "desc";
        public const string _attrs = "attrs";
        public const string _point = "point";
        public const string _mapID = "mapID";
        public const string _adv = "adv";
        public const string _disadv = "disadv";
        /// <summary>
        /// One decoded row. Integer cells are kept as ObscuredInt, list cells as ArrayInt or
        /// MatrixInt, and text as plain strings. A line built for an id that fails the "-1" check
        /// is still a full object holding whatever the reader returned for each column.
        /// </summary>
        public class line
        {
            public ObscuredInt id;
            public ObscuredInt wpnType;
            public string genre;
            /// <summary>
            /// core is parsed by getArrayIntById and attrs by getMatrixIntById, so the cell text in
            /// those two columns must fit those parsers.
            /// </summary>
            public ArrayInt core;
            public string desc;
            public MatrixInt attrs;
            public ObscuredInt point;
            public ObscuredInt mapID;
            public string adv;
            public string disadv;
        }

        /// <summary>
        /// The table's reader, created on first use. volatile makes a reference written by one
        /// thread visible to threads that read it outside the lock in Instance.
        /// </summary>
        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Cache of built lines, keyed by the exact id string given to getline. "7" and "07" would
        /// be separate keys, and each would be built from the reader on its own.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// Returns the cached line for id, or builds one column by column. Each column read calls
        /// Instance(), so the first call here also loads the table.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            // Only rows that pass the "-1" check below are ever stored. An id that fails it misses
            // here every time and is rebuilt on each call.
            if (p == null)
            {
                p = new line();
                p.id = Instance().getintById(id, GenreMaster._id);
                p.wpnType = Instance().getintById(id, GenreMaster._wpnType);
                p.genre = Instance().getstringById(id, GenreMaster._genre);
                p.core = Instance().getArrayIntById(id, GenreMaster._core);
                p.desc = Instance().getstringById(id, GenreMaster._desc);
                p.attrs = Instance().getMatrixIntById(id, GenreMaster._attrs);
                p.point = Instance().getintById(id, GenreMaster._point);
                p.mapID = Instance().getintById(id, GenreMaster._mapID);
                p.adv = Instance().getstringById(id, GenreMaster._adv);
                p.disadv = Instance().getstringById(id, GenreMaster._disadv);
                // Reads the row's cell in the reader's first key column. _instance can be used
                // directly because the Instance() calls above have already assigned it.
                string str = _instance.getById(id, _instance.m_keys[0]);
                // If that cell is "-1", the line is returned but not cached. Add cannot meet an
                // existing key here, because TryGetValue just missed and nothing in between adds
                // to the dictionary.
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// Converts the number with StringTool.toString and goes through the string overload, so
        /// both overloads share m_datadic and follow the same caching rule.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Double-checked lazy load. The unlocked test skips the lock once the reader exists. The
        /// second test inside the lock stops two threads that both saw null from loading the table
        /// twice.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("GenreMaster");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Drops every cached line and replaces the reader with a new CSVReader built from the
        /// table name, not through ConfigManager.GetCsvData. The cache is cleared first so lines
        /// built from the old reader are not returned afterwards. Later getline calls rebuild from
        /// the new reader.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("GenreMaster");

            return _instance;
        }
    }
}
namespace CSV
{
    /// <summary>
    /// Accessor for the GuideInfo table. Its rows hold five condition slots, nine execute slots and
    /// three end-condition slots, each slot a type column plus a value column. The key constants
    /// follow the same names as the fields.
    /// </summary>
    public class GuideInfo
    {
        public const string _id = "id";
        public const string _type = "type";
        public const string _SubType = "SubType";
        public const string _Steps = "Steps";
        public const string _UpId = "UpId";
        public const string _SkipUpId = "SkipUpId";
        public const string _save = "save";
        public const string _conditionClusterType = "conditionClusterType";
        public const string _isconditionAll = "isconditionAll";
        public const string _conditionNum = "conditionNum";
        public const string _conditionType1 = "conditionType1";
        public const string _condition1 = "condition1";
        public const string _conditionType2 = "conditionType2";
        public const string _condition2 = "condition2";
        public const string _conditionType3 = "conditionType3";
        public const string _condition3 = "condition3";
        public const string _conditionType4 = "conditionType4";
        public const string _condition4 = "condition4";
        public const string _conditionType5 = "conditionType5";
        public const string _condition5 = "condition5";
        public const string _explain = "explain";
        public const string _executeClusterType = "executeClusterType";
        public const string _isexecuteAll = "isexecuteAll";
        public const string _executeNum = "executeNum";
        public const string _executeType1 = "executeType1";
        public const string _execute1 = "execute1";
        public const string _executeType2 = "executeType2";
        public const string _execute2 = "execute2";
        public const string _executeType3 = "executeType3";
        public const string _execute3 = "execute3";
        public const string _executeType4 = "executeType4";
        public const string _execute4 = "execute4";
        public const string _executeType5 = "executeType5";
        public const string _execute5 = "execute5";
        public const string _executeType6 = "executeType6";
        public const string _execute6 = "execute6";
        public const string _executeType7 = "executeType7";
        public const string _execute7 = "execute7";
        public const string _executeType8 = "executeType8";
        public const string _execute8 = "execute8";
        public const string _executeType9 = "executeType9";
        public const string _execute9 = "execute9";
        public const string _conditionEndClusterType = "conditionEndClusterType";
        public const string _isconditionEndAll = "isconditionEndAll";
        public const string _conditionEndNum = "conditionEndNum";
        public const string _conditionEndType1 = "conditionEndType1";
        public const string _conditionEnd1 = "conditionEnd1";
        public const string _conditionEndType2 = "conditionEndType2";
        public const string _conditionEnd2 = "conditionEnd2";
        public const string _conditionEndType3 = "conditionEndType3";
        public const string _conditionEnd3 = "conditionEnd3";
        /// <summary>
        /// Row of GuideInfo. The Num, ClusterType and is...All fields sit beside the slots, but
        /// nothing here uses them to limit which slots are read, so every slot column is read for
        /// every row.
        /// </summary>
        public class line
        {
            public ObscuredInt id;
            public ObscuredInt type;
            public ObscuredInt SubType;
            public ObscuredInt Steps;
            public ObscuredInt UpId;
            public ObscuredInt SkipUpId;
            public ObscuredInt save;
            public ObscuredInt conditionClusterType;
            public ObscuredInt isconditionAll;
            public ObscuredInt conditionNum;
            public ObscuredInt conditionType1;
            public string condition1;
            /// <summary>
            /// conditionType2 and conditionType4 are strings filled by getstringById, while
            /// conditionType1, 3 and 5 are ObscuredInt filled by getintById. Code that reads these
            /// slots gets text for the first pair and numbers for the others.
            /// </summary>
            public string conditionType2;
            public string condition2;
            public ObscuredInt conditionType3;
            public string condition3;
            public string conditionType4;
            public string condition4;
            public ObscuredInt conditionType5;
            public string condition5;
            public string explain;
            public ObscuredInt executeClusterType;
            public ObscuredInt isexecuteAll;
            public ObscuredInt executeNum;
            public ObscuredInt executeType1;
            public string execute1;
            public ObscuredInt executeType2;
            public string execute2;
            public ObscuredInt executeType3;
            public string execute3;
            public ObscuredInt executeType4;
            public string execute4;
            public ObscuredInt executeType5;
            public string execute5;
            public ObscuredInt executeType6;
            public string execute6;
            public ObscuredInt executeType7;
            public string execute7;
            public ObscuredInt executeType8;
            public string execute8;
            public ObscuredInt executeType9;
            public string execute9;
            public ObscuredInt conditionEndClusterType;
            public ObscuredInt isconditionEndAll;
            public ObscuredInt conditionEndNum;
            public ObscuredInt conditionEndType1;
            public string conditionEnd1;
            public ObscuredInt conditionEndType2;
            public string conditionEnd2;
            public ObscuredInt conditionEndType3;
            public string conditionEnd3;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// This cache is separate from every other class's cache, so reloading GuideInfo through
        /// NewInstance leaves the other tables untouched.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// On a miss this builds a line with 51 column reads, one Instance() call each. Once the
        /// reader is loaded, each of those calls only performs the unlocked null test.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            if (p == null)
            {
                p = new line();
                p.id = Instance().getintById(id, GuideInfo._id);
                p.type = Instance().getintById(id, GuideInfo._type);
                p.SubType = Instance().getintById(id, GuideInfo._SubType);
                p.Steps = Instance().getintById(id, GuideInfo._Steps);
                p.UpId = Instance().getintById(id, GuideInfo._UpId);
                p.SkipUpId = Instance().getintById(id, GuideInfo._SkipUpId);
                p.save = Instance().getintById(id, GuideInfo._save);
                p.conditionClusterType = Instance().getintById(id, GuideInfo._conditionClusterType);
                p.isconditionAll = Instance().getintById(id, GuideInfo._isconditionAll);
                p.conditionNum = Instance().getintById(id, GuideInfo._conditionNum);
                p.conditionType1 = Instance().getintById(id, GuideInfo._conditionType1);
                p.condition1 = Instance().getstringById(id, GuideInfo._condition1);
                // Read as text, matching the string type declared for this field.
                p.conditionType2 = Instance().getstringById(id, GuideInfo._conditionType2);
                p.condition2 = Instance().getstringById(id, GuideInfo._condition2);
                p.conditionType3 = Instance().getintById(id, GuideInfo._conditionType3);
                p.condition3 = Instance().getstringById(id, GuideInfo._condition3);
                p.conditionType4 = Instance().getstringById(id, GuideInfo._conditionType4);
                p.condition4 = Instance().getstringById(id, GuideInfo._condition4);
                p.conditionType5 = Instance().getintById(id, GuideInfo._conditionType5);
                p.condition5 = Instance().getstringById(id, GuideInfo._condition5);
                p.explain = Instance().getstringById(id, GuideInfo._explain);
                p.executeClusterType = Instance().getintById(id, GuideInfo._executeClusterType);
                p.isexecuteAll = Instance().getintById(id, GuideInfo._isexecuteAll);
                p.executeNum = Instance().getintById(id, GuideInfo._executeNum);
                p.executeType1 = Instance().getintById(id, GuideInfo._executeType1);
                p.execute1 = Instance().getstringById(id, GuideInfo._execute1);
                p.executeType2 = Instance().getintById(id, GuideInfo._executeType2);
                p.execute2 = Instance().getstringById(id, GuideInfo._execute2);
                p.executeType3 = Instance().getintById(id, GuideInfo._executeType3);
                p.execute3 = Instance().getstringById(id, GuideInfo._execute3);
                p.executeType4 = Instance().getintById(id, GuideInfo._executeType4);
                p.execute4 = Instance().getstringById(id, GuideInfo._execute4);
                p.executeType5 = Instance().getintById(id, GuideInfo._executeType5);
                p.execute5 = Instance().getstringById(id, GuideInfo._execute5);
                p.executeType6 = Instance().getintById(id, GuideInfo._executeType6);
                p.execute6 = Instance().getstringById(id, GuideInfo._execute6);
                p.executeType7 = Instance().getintById(id, GuideInfo._executeType7);
                p.execute7 = Instance().getstringById(id, GuideInfo._execute7);
                p.executeType8 = Instance().getintById(id, GuideInfo._executeType8);
                p.execute8 = Instance().getstringById(id, GuideInfo._execute8);
                p.executeType9 = Instance().getintById(id, GuideInfo._executeType9);
                p.execute9 = Instance().getstringById(id, GuideInfo._execute9);
                p.conditionEndClusterType = Instance().getintById(id, GuideInfo._conditionEndClusterType);
                p.isconditionEndAll = Instance().getintById(id, GuideInfo._isconditionEndAll);
                p.conditionEndNum = Instance().getintById(id, GuideInfo._conditionEndNum);
                p.conditionEndType1 = Instance().getintById(id, GuideInfo._conditionEndType1);
                p.conditionEnd1 = Instance().getstringById(id, GuideInfo._conditionEnd1);
                p.conditionEndType2 = Instance().getintById(id, GuideInfo._conditionEndType2);
                p.conditionEnd2 = Instance().getstringById(id, GuideInfo._conditionEnd2);
                p.conditionEndType3 = Instance().getintById(id, GuideInfo._conditionEndType3);
                p.conditionEnd3 = Instance().getstringById(id, GuideInfo._conditionEnd3);
                // Caching is decided by the reader's first key column, not by the _id constant, so
                // the check depends on the reader's key order rather than on the id header name.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// The int overload routes through the string overload, so numeric and string lookups share
        /// one cache entry when they produce the same string.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Loads GuideInfo through ConfigManager.GetCsvData on first use, then returns the same
        /// reader until NewInstance replaces it.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("GuideInfo");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Resets GuideInfo only. Cached lines are cleared and a fresh CSVReader is assigned, so
        /// the next getline reads from the new data.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("GuideInfo");

            return _instance;
        }
    }
}
namespace CSV
{
    /// <summary>
    /// Accessor for the Items table. Apart from its column set, it follows the same load, build and
    /// cache steps as the other tables in this file.
    /// </summary>
    public class Items
    {
        public const string _id = "id";
        public const string _name = "name";
        public const string _type = "type";
        public const string _genre = "genre";
        public const string _category = "category";
        public const string _level = "level";
        public const string _describe = "describe";
        public const string _background = "background";
        public const string _atlas = "atlas";
        public const string _icon = "icon";
        public const string _dropPrefab = "dropPrefab";
        public const string _effect = "effect";
        public const string _dropShowName = "dropShowName";
        public const string _suck = "suck";
        public const string _isStack = "isStack";
        public const string _maxStack = "maxStack";
        public const string _buffID = "buffID";
        public const string _isSpriteGet = "isSpriteGet";
        public const string _extraArgs = "extraArgs";
        public const string _currencyRange = "currencyRange";
        public const string _specialIcon = "specialIcon";
        /// <summary>
        /// Row of Items. currencyRange is the only list column and is parsed by getArrayIntById.
        /// Every other cell is a single int or a string.
        /// </summary>
        public class line
        {
            public ObscuredInt id;
            public string name;
            public ObscuredInt type;
            public ObscuredInt genre;
            public ObscuredInt category;
            public ObscuredInt level;
            public string describe;
            public string background;
            public string atlas;
            public string icon;
            public string dropPrefab;
            public string effect;
            public ObscuredInt dropShowName;
            public ObscuredInt suck;
            public ObscuredInt isStack;
            public ObscuredInt maxStack;
            public ObscuredInt buffID;
            public ObscuredInt isSpriteGet;
            public string extraArgs;
            public ArrayInt currencyRange;
            public string specialIcon;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        /// <summary>
        /// Holds only lines whose first key cell was not "-1"; it is emptied only by NewInstance.
        /// </summary>
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// On a miss, reads all 21 columns in declaration order. Each read names its column
        /// explicitly, so adding a column means adding a constant, a field and a read line here.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            if (p == null)
            {
                p = new line();
                p.id = Instance().getintById(id, Items._id);
                p.name = Instance().getstringById(id, Items._name);
                p.type = Instance().getintById(id, Items._type);
                p.genre = Instance().getintById(id, Items._genre);
                p.category = Instance().getintById(id, Items._category);
                p.level = Instance().getintById(id, Items._level);
                p.describe = Instance().getstringById(id, Items._describe);
                p.background = Instance().getstringById(id, Items._background);
                p.atlas = Instance().getstringById(id, Items._atlas);
                p.icon = Instance().getstringById(id, Items._icon);
                p.dropPrefab = Instance().getstringById(id, Items._dropPrefab);
                p.effect = Instance().getstringById(id, Items._effect);
                p.dropShowName = Instance().getintById(id, Items._dropShowName);
                p.suck = Instance().getintById(id, Items._suck);
                p.isStack = Instance().getintById(id, Items._isStack);
                p.maxStack = Instance().getintById(id, Items._maxStack);
                p.buffID = Instance().getintById(id, Items._buffID);
                p.isSpriteGet = Instance().getintById(id, Items._isSpriteGet);
                p.extraArgs = Instance().getstringById(id, Items._extraArgs);
                p.currencyRange = Instance().getArrayIntById(id, Items._currencyRange);
                p.specialIcon = Instance().getstringById(id, Items._specialIcon);
                // The check runs after the build, not before it, so an id that fails it still
                // costs a full set of column reads on every call.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// Converts the number with StringTool.toString and reuses the string path and its cache.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Same double-checked load as the other tables, bound to the "Items" table name.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Items");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Clears the Items cache before swapping in a new reader, so no line from the old reader
        /// survives the reload.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Items");

            return _instance;
        }
    }
}
namespace CSV
{
    /// <summary>
    /// Accessor for the Mail table. Goods, Weight and Num are list columns, each read with
    /// getArrayIntById.
    /// </summary>
    public class Mail
    {
        public const string _ID = "ID";
        public const string _Type = "Type";
        public const string _Quality = "Quality";
        public const string _Goods = "Goods";
        public const string _Weight = "Weight";
        public const string _Num = "Num";
        public const string _Desc = "Desc";
        public const string _Name = "Name";
        /// <summary>
        /// Row of Mail. The ID column is capitalised, so its key constant is "ID", not "id" as in
        /// the other tables.
        /// </summary>
        public class line
        {
            public ObscuredInt ID;
            public ObscuredInt Type;
            public ObscuredInt Quality;
            public ArrayInt Goods;
            public ArrayInt Weight;
            public ArrayInt Num;
            public string Desc;
            public string Name;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// On a miss, reads eight columns and then applies the "-1" check before caching.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            if (p == null)
            {
                p = new line();
                p.ID = Instance().getintById(id, Mail._ID);
                p.Type = Instance().getintById(id, Mail._Type);
                p.Quality = Instance().getintById(id, Mail._Quality);
                p.Goods = Instance().getArrayIntById(id, Mail._Goods);
                p.Weight = Instance().getArrayIntById(id, Mail._Weight);
                p.Num = Instance().getArrayIntById(id, Mail._Num);
                p.Desc = Instance().getstringById(id, Mail._Desc);
                p.Name = Instance().getstringById(id, Mail._Name);
                // m_keys[0] is read from the reader directly, so this check uses whatever key the
                // reader lists first, even though the id column here is named "ID".
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// The numeric id is turned into a string first, so it hits the same cache entries as
        /// string lookups.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Lazily loads the Mail table once; later calls return the stored reader.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Mail");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Reloads Mail by clearing its cache and building a new CSVReader for it.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Mail");

            return _instance;
        }
    }
}
namespace CSV
{
    /// <summary>
    /// Accessor for the Maps table, the only table here that reads float cells.
    /// </summary>
    public class Maps
    {
        public const string _id = "id";
        public const string _prefab = "prefab";
        public const string _library = "library";
        public const string _name = "name";
        public const string _chapterName = "chapterName";
        public const string _type = "type";
        public const string _monsterType = "monsterType";
        public const string _monsterWeight = "monsterWeight";
        public const string _monsterNumber = "monsterNumber";
        public const string _monsterX = "monsterX";
        public const string _monsterY = "monsterY";
        public const string _DivisionType = "DivisionType";
        public const string _effectName = "effectName";
        /// <summary>
        /// Row of Maps. monsterWeight is parsed by getArrayFloatById into ArrayFloat, and monsterX
        /// and monsterY by getfloatById into ObscuredFloat. type is kept as a string, and
        /// effectName is an int list.
        /// </summary>
        public class line
        {
            public ObscuredInt id;
            public string prefab;
            public ObscuredInt library;
            public string name;
            public string chapterName;
            public string type;
            public ArrayInt monsterType;
            public ArrayFloat monsterWeight;
            public ArrayInt monsterNumber;
            public ObscuredFloat monsterX;
            public ObscuredFloat monsterY;
            public ObscuredInt DivisionType;
            public ArrayInt effectName;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// On a miss, reads 13 columns, mixing int, float, string and list getters, before deciding
        /// whether to cache.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            if (p == null)
            {
                p = new line();
                p.id = Instance().getintById(id, Maps._id);
                p.prefab = Instance().getstringById(id, Maps._prefab);
                p.library = Instance().getintById(id, Maps._library);
                p.name = Instance().getstringById(id, Maps._name);
                p.chapterName = Instance().getstringById(id, Maps._chapterName);
                p.type = Instance().getstringById(id, Maps._type);
                p.monsterType = Instance().getArrayIntById(id, Maps._monsterType);
                p.monsterWeight = Instance().getArrayFloatById(id, Maps._monsterWeight);
                p.monsterNumber = Instance().getArrayIntById(id, Maps._monsterNumber);
                // Each coordinate comes from its own float cell and is stored in ObscuredFloat.
                p.monsterX = Instance().getfloatById(id, Maps._monsterX);
                p.monsterY = Instance().getfloatById(id, Maps._monsterY);
                p.DivisionType = Instance().getintById(id, Maps._DivisionType);
                p.effectName = Instance().getArrayIntById(id, Maps._effectName);
                // A "-1" in the first key column keeps this line out of the cache, so the next
                // call builds it again.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// The number goes through StringTool.toString, so Maps lookups by int and by string share
        /// one dictionary.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Loads "Maps" through ConfigManager on first use.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Maps");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Discards cached Maps lines and the reader; the next getline reads every column again
        /// from the new CSVReader.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Maps");

            return _instance;
        }
    }
}
namespace CSV
{
    /// <summary>
    /// Accessor for the Merchant table. Its first six columns share names with Mail's, but it keeps
    /// its own reader and cache, so the same id in Mail and Merchant never collides.
    /// </summary>
    public class Merchant
    {
        public const string _ID = "ID";
        public const string _Type = "Type";
        public const string _Quality = "Quality";
        public const string _Goods = "Goods";
        public const string _Weight = "Weight";
        public const string _Num = "Num";
        public const string _Currency = "Currency";
        public const string _Price = "Price";
        /// <summary>
        /// Row of Merchant. Currency and Price are single ints, unlike the list columns Goods,
        /// Weight and Num.
        /// </summary>
        public class line
        {
            public ObscuredInt ID;
            public ObscuredInt Type;
            public ObscuredInt Quality;
            public ArrayInt Goods;
            public ArrayInt Weight;
            public ArrayInt Num;
            public ObscuredInt Currency;
            public ObscuredInt Price;
        }

        private static volatile CSVReader _instance = null;
        private static readonly object lockHelper = new object();
        private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

        /// <summary>
        /// On a miss, reads eight columns, ending with Currency and Price, then checks the first
        /// key cell.
        /// </summary>
        public static line getline(string id)
        {
            line p;
            m_datadic.TryGetValue(id, out p);
            if (p == null)
            {
                p = new line();
                p.ID = Instance().getintById(id, Merchant._ID);
                p.Type = Instance().getintById(id, Merchant._Type);
                p.Quality = Instance().getintById(id, Merchant._Quality);
                p.Goods = Instance().getArrayIntById(id, Merchant._Goods);
                p.Weight = Instance().getArrayIntById(id, Merchant._Weight);
                p.Num = Instance().getArrayIntById(id, Merchant._Num);
                p.Currency = Instance().getintById(id, Merchant._Currency);
                p.Price = Instance().getintById(id, Merchant._Price);
                // Caching again rests on the reader's first key column; a "-1" there returns a
                // fresh line every call.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (!str.Equals("-1"))
                {
                    m_datadic.Add(id, p);
                }
            }
            return p;
        }

        /// <summary>
        /// Shares the string overload's cache by converting the id with StringTool.toString.
        /// </summary>
        public static line getline(int id)
        {
            return getline(StringTool.toString(id));
        }

        /// <summary>
        /// Loads "Merchant" once under the lock and returns the same reader on later calls.
        /// </summary>
        public static CSVReader Instance()
        {
            if (_instance == null)
            {
                lock (lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = ConfigManager.GetCsvData("Merchant");
                    }
                }
            }
            return _instance;
        }

        /// <summary>
        /// Clears Merchant's cache before assigning the new reader, so later lookups only see lines
        /// built from the reloaded table.
        /// </summary>
        public static CSVReader NewInstance()
        {
            m_datadic.Clear();
            _instance = new CSVReader("Merchant");

            return _instance;
        }
    }
}
