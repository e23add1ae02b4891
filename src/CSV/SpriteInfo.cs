/*
 * Turns rows of the "SpriteInfo" table into line objects holding 49 typed columns, cached by id
 * string after the first lookup. A single CSVReader, loaded lazily through
 * ConfigManager.GetCsvData under a lock, answers every per-column read. The columns fall into base
 * stats, three Con groups of ID, Rate, Arg and Eff, and eight Eff pairs of ID and Arg.
 * getline(int) only converts the id and reuses the string path. NewInstance replaces the reader
 * and clears the cache together, so cached lines always match the current reader.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
	public class SpriteInfo
	{
		/// <summary>
		/// These 49 constants are the exact column headers. Each is passed to a reader getter in
		/// getline, so the text must match the table, and a new column needs a constant, a field
		/// and a read line.
		/// </summary>
		public const string _id = "id";
		public const string _Prefab = "Prefab";
		public const string _atlas = "atlas";
		public const string _icon = "icon";
		public const string _path = "path";
		public const string _showpath = "showpath";
		public const string _SpriteNum = "SpriteNum";
		public const string _type = "type";
		public const string _stage = "stage";
		public const string _level = "level";
		public const string _name = "name";
		public const string _img = "img";
		public const string _LevelUpCount = "LevelUpCount";
		public const string _power = "power";
		public const string _agile = "agile";
		public const string _constitution = "constitution";
		public const string _element = "element";
		public const string _property = "property";
		public const string _SkillInfo = "SkillInfo";
		public const string _story = "story";
		public const string _exp = "exp";
		/// <summary>
		/// Con1 to Con3 each span four columns, ID, Rate, Arg and Eff, read in that order within
		/// each group.
		/// </summary>
		public const string _Con1_ID = "Con1_ID";
		public const string _Con1_Rate = "Con1_Rate";
		public const string _Con1_Arg = "Con1_Arg";
		public const string _Con1_Eff = "Con1_Eff";
		public const string _Con2_ID = "Con2_ID";
		public const string _Con2_Rate = "Con2_Rate";
		public const string _Con2_Arg = "Con2_Arg";
		public const string _Con2_Eff = "Con2_Eff";
		public const string _Con3_ID = "Con3_ID";
		public const string _Con3_Rate = "Con3_Rate";
		public const string _Con3_Arg = "Con3_Arg";
		public const string _Con3_Eff = "Con3_Eff";
		/// <summary>
		/// Eff1 to Eff8 each pair an ID column with an Arg column; there are eight pairs, from Eff1
		/// through Eff8.
		/// </summary>
		public const string _Eff1_ID = "Eff1_ID";
		public const string _Eff1_Arg = "Eff1_Arg";
		public const string _Eff2_ID = "Eff2_ID";
		public const string _Eff2_Arg = "Eff2_Arg";
		public const string _Eff3_ID = "Eff3_ID";
		public const string _Eff3_Arg = "Eff3_Arg";
		public const string _Eff4_ID = "Eff4_ID";
		public const string _Eff4_Arg = "Eff4_Arg";
		public const string _Eff5_ID = "Eff5_ID";
		public const string _Eff5_Arg = "Eff5_Arg";
		public const string _Eff6_ID = "Eff6_ID";
		public const string _Eff6_Arg = "Eff6_Arg";
		public const string _Eff7_ID = "Eff7_ID";
		public const string _Eff7_Arg = "Eff7_Arg";
		public const string _Eff8_ID = "Eff8_ID";
		public const string _Eff8_Arg = "Eff8_Arg";
		public class line
		{
			/// <summary>
			/// Numeric fields are ObscuredInt or ObscuredFloat from the CodeStage anti-cheat
			/// library, which keeps the values masked in memory while the line sits in the cache.
			/// </summary>
			public ObscuredInt id;
			public string Prefab;
			public string atlas;
			public string icon;
			public string path;
			public string showpath;
			public ObscuredInt SpriteNum;
			public ObscuredInt type;
			public ObscuredInt stage;
			public ObscuredInt level;
			public string name;
			public string img;
			public ObscuredInt LevelUpCount;
			/// <summary>
			/// power, agile, constitution and element are each read as one float per cell.
			/// </summary>
			public ObscuredFloat power;
			public ObscuredFloat agile;
			public ObscuredFloat constitution;
			public ObscuredFloat element;
			/// <summary>
			/// property is read with the float matrix getter, so one cell holds a two-dimensional
			/// set of floats.
			/// </summary>
			public MatrixFloat property;
			public string SkillInfo;
			public string story;
			public ObscuredInt exp;
			public ObscuredInt Con1_ID;
			public ObscuredFloat Con1_Rate;
			public string Con1_Arg;
			/// <summary>
			/// Each Con Eff column is read with the int array getter, giving a list of ints from
			/// one cell, while the matching Arg stays an unparsed string.
			/// </summary>
			public ArrayInt Con1_Eff;
			public ObscuredInt Con2_ID;
			public ObscuredFloat Con2_Rate;
			public string Con2_Arg;
			public ArrayInt Con2_Eff;
			public ObscuredInt Con3_ID;
			public ObscuredFloat Con3_Rate;
			public string Con3_Arg;
			public ArrayInt Con3_Eff;
			/// <summary>
			/// The Eff ID fields are ObscuredInt, and their Arg partners are kept as strings for
			/// the code that uses them to interpret.
			/// </summary>
			public ObscuredInt Eff1_ID;
			public string Eff1_Arg;
			public ObscuredInt Eff2_ID;
			public string Eff2_Arg;
			public ObscuredInt Eff3_ID;
			public string Eff3_Arg;
			public ObscuredInt Eff4_ID;
			public string Eff4_Arg;
			public ObscuredInt Eff5_ID;
			public string Eff5_Arg;
			public ObscuredInt Eff6_ID;
			public string Eff6_Arg;
			public ObscuredInt Eff7_ID;
			public string Eff7_Arg;
			public ObscuredInt Eff8_ID;
			public string Eff8_Arg;

		}

		/// <summary>
		/// On a miss this makes 49 reader calls, each one going through Instance(), which returns
		/// the loaded reader without locking after the first load.
		/// </summary>
		public static line getline(string id)
		{
			line to_line;
			// TryGetValue leaves to_line null when id is absent; since only built lines are added,
			// null here always means a miss.
			m_datadic.TryGetValue(id, out to_line);
			if (to_line == null)
			{
				to_line = new line();
				// Fields are filled in the same order as the constants, so a column can be located
				// here by its position in the list above.
				to_line.id = Instance().getintById(id, _id);
				to_line.Prefab = Instance().getstringById(id, _Prefab);
				to_line.atlas = Instance().getstringById(id, _atlas);
				to_line.icon = Instance().getstringById(id, _icon);
				to_line.path = Instance().getstringById(id, _path);
				to_line.showpath = Instance().getstringById(id, _showpath);
				to_line.SpriteNum = Instance().getintById(id, _SpriteNum);
				to_line.type = Instance().getintById(id, _type);
				to_line.stage = Instance().getintById(id, _stage);
				to_line.level = Instance().getintById(id, _level);
				to_line.name = Instance().getstringById(id, _name);
				to_line.img = Instance().getstringById(id, _img);
				to_line.LevelUpCount = Instance().getintById(id, _LevelUpCount);
				to_line.power = Instance().getfloatById(id, _power);
				to_line.agile = Instance().getfloatById(id, _agile);
				to_line.constitution = Instance().getfloatById(id, _constitution);
				to_line.element = Instance().getfloatById(id, _element);
				to_line.property = Instance().getMatrixFloatById(id, _property);
				to_line.SkillInfo = Instance().getstringById(id, _SkillInfo);
				to_line.story = Instance().getstringById(id, _story);
				to_line.exp = Instance().getintById(id, _exp);
				// Each Con group is read as ID, Rate, Arg and then Eff, matching the field layout
				// of line.
				to_line.Con1_ID = Instance().getintById(id, _Con1_ID);
				to_line.Con1_Rate = Instance().getfloatById(id, _Con1_Rate);
				to_line.Con1_Arg = Instance().getstringById(id, _Con1_Arg);
				to_line.Con1_Eff = Instance().getArrayIntById(id, _Con1_Eff);
				to_line.Con2_ID = Instance().getintById(id, _Con2_ID);
				to_line.Con2_Rate = Instance().getfloatById(id, _Con2_Rate);
				to_line.Con2_Arg = Instance().getstringById(id, _Con2_Arg);
				to_line.Con2_Eff = Instance().getArrayIntById(id, _Con2_Eff);
				to_line.Con3_ID = Instance().getintById(id, _Con3_ID);
				to_line.Con3_Rate = Instance().getfloatById(id, _Con3_Rate);
				to_line.Con3_Arg = Instance().getstringById(id, _Con3_Arg);
				to_line.Con3_Eff = Instance().getArrayIntById(id, _Con3_Eff);
				// The eight Eff pairs are read ID first, then Arg, for Eff1 through Eff8.
				to_line.Eff1_ID = Instance().getintById(id, _Eff1_ID);
				to_line.Eff1_Arg = Instance().getstringById(id, _Eff1_Arg);
				to_line.Eff2_ID = Instance().getintById(id, _Eff2_ID);
				to_line.Eff2_Arg = Instance().getstringById(id, _Eff2_Arg);
				to_line.Eff3_ID = Instance().getintById(id, _Eff3_ID);
				to_line.Eff3_Arg = Instance().getstringById(id, _Eff3_Arg);
				to_line.Eff4_ID = Instance().getintById(id, _Eff4_ID);
				to_line.Eff4_Arg = Instance().getstringById(id, _Eff4_Arg);
				to_line.Eff5_ID = Instance().getintById(id, _Eff5_ID);
				to_line.Eff5_Arg = Instance().getstringById(id, _Eff5_Arg);
				to_line.Eff6_ID = Instance().getintById(id, _Eff6_ID);
				to_line.Eff6_Arg = Instance().getstringById(id, _Eff6_Arg);
				to_line.Eff7_ID = Instance().getintById(id, _Eff7_ID);
				to_line.Eff7_Arg = Instance().getstringById(id, _Eff7_Arg);
				to_line.Eff8_ID = Instance().getintById(id, _Eff8_ID);
				to_line.Eff8_Arg = Instance().getstringById(id, _Eff8_Arg);

				// Reads the id's value in the reader's first key column; _instance is already set
				// by the Instance() calls above.
				string IDS = _instance.getById(id, _instance.m_keys[0]);
				// When that value is "-1" the line is returned but not stored, so each later
				// lookup for the id repeats all 49 reads and returns a new object.
				if(!IDS.Equals("-1")) m_datadic.Add(id, to_line);
			}
			return to_line;
		}

		public static line getline(int id)
		{
			// Converts with StringTool.toString, so an int id and its string form reach the same
			// cache entry.
			return getline(StringTool.toString(id));
		}

		/// <summary>
		/// volatile makes the reader assigned inside the lock visible to callers that take the
		/// unlocked check in Instance().
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		/// <summary>
		/// Cache of built lines keyed by id string, kept for the program's lifetime unless
		/// NewInstance clears it.
		/// </summary>
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

		public static CSVReader Instance()
		{
			// The outer test skips locking once the reader exists; the inner test stops a second
			// loader when two threads both saw null.
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						_instance = ConfigManager.GetCsvData("SpriteInfo");
					}
				}
			}
			return _instance;
		}
		
		/// <summary>
		/// Creates the reader with the CSVReader constructor rather than ConfigManager. The cache
		/// is cleared first so no line built from the previous reader is returned afterward.
		/// </summary>
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader("SpriteInfo");
			return _instance;
		}
	}
}
