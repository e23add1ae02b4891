/*
 * Reads rows of the "SkinInfo" table into cached line objects keyed by id string. A shared
 * CSVReader is loaded once, on first use, through ConfigManager.GetCsvData behind a lock. getline
 * fills each field with the reader getter that matches its type: int, float, string or float
 * matrix. A row enters the cache only when its first key column lookup is not "-1". NewInstance
 * resets both the reader and the cache together.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
	public class SkinInfo
	{
		/// <summary>
		/// Header names of the 26 columns; getline pairs each with its field, so adding a column
		/// means adding a constant, a field and a read line.
		/// </summary>
		public const string _ID = "ID";
		public const string _Name = "Name";
		public const string _IntensifyLevel = "IntensifyLevel";
		public const string _IntensifyCount = "IntensifyCount";
		public const string _Attribute = "Attribute";
		public const string _SkinExplain = "SkinExplain";
		public const string _SkinExplainT = "SkinExplainT";
		public const string _ItemId = "ItemId";
		public const string _pys = "pys";
		public const string _ele = "ele";
		public const string _Eff13_Arg = "Eff13_Arg";
		public const string _Eff14_Arg = "Eff14_Arg";
		public const string _Eff15_Arg = "Eff15_Arg";
		public const string _Eff16_Arg = "Eff16_Arg";
		public const string _Coeff17 = "Coeff17";
		public const string _Coeff18 = "Coeff18";
		public const string _Coeff19 = "Coeff19";
		public const string _Coeff20 = "Coeff20";
		public const string _Procsperhit = "Procsperhit";
		public const string _BOSSProcsperhit = "BOSSProcsperhit";
		public const string _SkinsExplain = "SkinsExplain";
		public const string _NextLevelExplain1 = "NextLevelExplain1";
		public const string _NextLevelExplain2 = "NextLevelExplain2";
		public const string _RMBLevel = "RMBLevel";
		public const string _RMBCount = "RMBCount";
		public const string _ChargePoint = "ChargePoint";
		public class line
		{
			/// <summary>
			/// ID and Name are kept as strings while the levels, counts and item id are
			/// ObscuredInt, which the CodeStage anti-cheat library stores masked in memory.
			/// </summary>
			public string ID;
			public string Name;
			public ObscuredInt IntensifyLevel;
			public ObscuredInt IntensifyCount;
			/// <summary>
			/// Attribute uses the float matrix getter, so one cell supplies rows of float values
			/// instead of a single number.
			/// </summary>
			public MatrixFloat Attribute;
			public string SkinExplain;
			public string SkinExplainT;
			public ObscuredInt ItemId;
			public ObscuredInt pys;
			public ObscuredInt ele;
			/// <summary>
			/// The Eff13_Arg to Eff16_Arg cells are stored as plain strings, leaving any further
			/// parsing to the code that reads them.
			/// </summary>
			public string Eff13_Arg;
			public string Eff14_Arg;
			public string Eff15_Arg;
			public string Eff16_Arg;
			/// <summary>
			/// Coeff17 to Coeff20 and the two Procsperhit values are read with the float getter and
			/// held as ObscuredFloat.
			/// </summary>
			public ObscuredFloat Coeff17;
			public ObscuredFloat Coeff18;
			public ObscuredFloat Coeff19;
			public ObscuredFloat Coeff20;
			public ObscuredFloat Procsperhit;
			public ObscuredFloat BOSSProcsperhit;
			public string SkinsExplain;
			public string NextLevelExplain1;
			public string NextLevelExplain2;
			public ObscuredInt RMBLevel;
			public ObscuredInt RMBCount;
			public ObscuredInt ChargePoint;

		}

		/// <summary>
		/// Looks up id in m_datadic first; on a miss it performs 26 reader calls, one per column,
		/// and then applies the cache rule.
		/// </summary>
		public static line getline(string id)
		{
			line to_line;
			// Only non-null lines are ever stored, so a null to_line after TryGetValue always
			// means a miss.
			m_datadic.TryGetValue(id, out to_line);
			if (to_line == null)
			{
				to_line = new line();
				to_line.ID = Instance().getstringById(id, _ID);
				to_line.Name = Instance().getstringById(id, _Name);
				to_line.IntensifyLevel = Instance().getintById(id, _IntensifyLevel);
				to_line.IntensifyCount = Instance().getintById(id, _IntensifyCount);
				to_line.Attribute = Instance().getMatrixFloatById(id, _Attribute);
				to_line.SkinExplain = Instance().getstringById(id, _SkinExplain);
				to_line.SkinExplainT = Instance().getstringById(id, _SkinExplainT);
				to_line.ItemId = Instance().getintById(id, _ItemId);
				to_line.pys = Instance().getintById(id, _pys);
				to_line.ele = Instance().getintById(id, _ele);
				to_line.Eff13_Arg = Instance().getstringById(id, _Eff13_Arg);
				to_line.Eff14_Arg = Instance().getstringById(id, _Eff14_Arg);
				to_line.Eff15_Arg = Instance().getstringById(id, _Eff15_Arg);
				to_line.Eff16_Arg = Instance().getstringById(id, _Eff16_Arg);
				to_line.Coeff17 = Instance().getfloatById(id, _Coeff17);
				to_line.Coeff18 = Instance().getfloatById(id, _Coeff18);
				to_line.Coeff19 = Instance().getfloatById(id, _Coeff19);
				to_line.Coeff20 = Instance().getfloatById(id, _Coeff20);
				to_line.Procsperhit = Instance().getfloatById(id, _Procsperhit);
				to_line.BOSSProcsperhit = Instance().getfloatById(id, _BOSSProcsperhit);
				to_line.SkinsExplain = Instance().getstringById(id, _SkinsExplain);
				to_line.NextLevelExplain1 = Instance().getstringById(id, _NextLevelExplain1);
				to_line.NextLevelExplain2 = Instance().getstringById(id, _NextLevelExplain2);
				to_line.RMBLevel = Instance().getintById(id, _RMBLevel);
				to_line.RMBCount = Instance().getintById(id, _RMBCount);
				to_line.ChargePoint = Instance().getintById(id, _ChargePoint);

				// Instance() has already run above, so _instance is set here. m_keys[0] names the
				// reader's first key column, and its value for this id decides caching.
				string IDS = _instance.getById(id, _instance.m_keys[0]);
				// An id whose key lookup gives "-1" is returned uncached, so every call for it
				// repeats all 26 reads and yields a different object.
				if(!IDS.Equals("-1")) m_datadic.Add(id, to_line);
			}
			return to_line;
		}

		/// <summary>
		/// Passes the StringTool.toString text of the id, so int and string callers share cached
		/// entries.
		/// </summary>
		public static line getline(int id)
		{
			return getline(StringTool.toString(id));
		}

		/// <summary>
		/// volatile lets the unlocked null test in Instance() see the reader assigned inside the
		/// lock.
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		/// <summary>
		/// Cache of built lines keyed by the id string, shared by both getline overloads.
		/// </summary>
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

		public static CSVReader Instance()
		{
			// The first test avoids taking the lock once loaded; the second, inside the lock,
			// stops two threads that both saw null from loading the table twice.
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						_instance = ConfigManager.GetCsvData("SkinInfo");
					}
				}
			}
			return _instance;
		}
		
		/// <summary>
		/// Clears the cache before storing a new CSVReader, so cached rows never outlive the reader
		/// they were read from.
		/// </summary>
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader("SkinInfo");
			return _instance;
		}
	}
}
