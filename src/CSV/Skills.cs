/*
 * Gives typed, cached access to the rows of the "Skills" table. One CSVReader is created lazily
 * through ConfigManager.GetCsvData and shared by every lookup. getline copies one row's cells into
 * a line object and caches it under its id string. NewInstance swaps in a new reader and empties
 * that cache, so later lookups re-read from the new data.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
	public class Skills
	{
		/// <summary>
		/// Column header names handed to the reader's typed getters; each must match the table
		/// header text exactly, so renaming a column means changing its constant here.
		/// </summary>
		public const string _id = "id";
		public const string _name = "name";
		public const string _desc = "desc";
		public const string _wpnType = "wpnType";
		public const string _useType = "useType";
		public const string _type = "type";
		public const string _path = "path";
		public const string _display = "display";
		public const string _cd = "cd";
		public const string _expendMp = "expendMp";
		public const string _damageRate = "damageRate";
		public const string _damageAdd = "damageAdd";
		public const string _MaxUseCounter = "MaxUseCounter";
		public const string _buffs = "buffs";
		public const string _talentId = "talentId";
		public const string _attr = "attr";
		public const string _releaseObj1 = "releaseObj1";
		public const string _releaseObj2 = "releaseObj2";
		public const string _releaseObj3 = "releaseObj3";
		public const string _releaseObj4 = "releaseObj4";
		public const string _releaseObj5 = "releaseObj5";
		public class line
		{
			/// <summary>
			/// The ObscuredInt and ObscuredFloat fields come from the CodeStage anti-cheat library,
			/// which keeps the numbers masked in memory while they sit in the cache.
			/// </summary>
			public ObscuredInt id;
			public string name;
			public string desc;
			public ObscuredInt wpnType;
			public ObscuredInt useType;
			public ObscuredInt type;
			public string path;
			public ObscuredInt display;
			public ObscuredFloat cd;
			/// <summary>
			/// expendMp and damageRate use the array getter, so a single cell supplies several
			/// float values instead of one.
			/// </summary>
			public ArrayFloat expendMp;
			public ArrayFloat damageRate;
			public ObscuredInt damageAdd;
			public ObscuredInt MaxUseCounter;
			public string buffs;
			public ObscuredInt talentId;
			public string attr;
			public string releaseObj1;
			public string releaseObj2;
			public string releaseObj3;
			public string releaseObj4;
			public string releaseObj5;

		}

		/// <summary>
		/// On a cache miss the line is built by one reader call per column, in declaration order,
		/// before the cache decision is made.
		/// </summary>
		public static line getline(string id)
		{
			line to_line;
			// A miss leaves to_line null, and only non-null lines are ever added, so the null test
			// below is the miss test.
			m_datadic.TryGetValue(id, out to_line);
			if (to_line == null)
			{
				to_line = new line();
				to_line.id = Instance().getintById(id, _id);
				to_line.name = Instance().getstringById(id, _name);
				to_line.desc = Instance().getstringById(id, _desc);
				to_line.wpnType = Instance().getintById(id, _wpnType);
				to_line.useType = Instance().getintById(id, _useType);
				to_line.type = Instance().getintById(id, _type);
				to_line.path = Instance().getstringById(id, _path);
				to_line.display = Instance().getintById(id, _display);
				to_line.cd = Instance().getfloatById(id, _cd);
				to_line.expendMp = Instance().getArrayFloatById(id, _expendMp);
				to_line.damageRate = Instance().getArrayFloatById(id, _damageRate);
				to_line.damageAdd = Instance().getintById(id, _damageAdd);
				to_line.MaxUseCounter = Instance().getintById(id, _MaxUseCounter);
				to_line.buffs = Instance().getstringById(id, _buffs);
				to_line.talentId = Instance().getintById(id, _talentId);
				to_line.attr = Instance().getstringById(id, _attr);
				to_line.releaseObj1 = Instance().getstringById(id, _releaseObj1);
				to_line.releaseObj2 = Instance().getstringById(id, _releaseObj2);
				to_line.releaseObj3 = Instance().getstringById(id, _releaseObj3);
				to_line.releaseObj4 = Instance().getstringById(id, _releaseObj4);
				to_line.releaseObj5 = Instance().getstringById(id, _releaseObj5);

				// _instance is read directly because the Instance() calls above have already set
				// it. If the first key column yields "-1", the line is still returned but not
				// cached, so the next call for that id builds a new object again.
				string IDS = _instance.getById(id, _instance.m_keys[0]);
				if(!IDS.Equals("-1")) m_datadic.Add(id, to_line);
			}
			return to_line;
		}

		/// <summary>
		/// Delegates with the StringTool.toString form of the id, so numeric and string lookups
		/// that produce the same text share one cache entry.
		/// </summary>
		public static line getline(int id)
		{
			return getline(StringTool.toString(id));
		}

		/// <summary>
		/// volatile makes the reference written under lockHelper visible to callers that take the
		/// unlocked path in Instance().
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

		public static CSVReader Instance()
		{
			// The outer check avoids locking once the reader exists; the inner one stops two
			// racing callers from both loading the table.
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						_instance = ConfigManager.GetCsvData("Skills");
					}
				}
			}
			return _instance;
		}
		
		/// <summary>
		/// The cache is cleared before the new reader is stored, so no line built from the old
		/// reader is handed out afterward.
		/// </summary>
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader("Skills");
			return _instance;
		}
	}
}
