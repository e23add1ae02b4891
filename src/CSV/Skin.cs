/*
 * Maps the "Skin" table onto line objects, one per row id, built on first request and then served
 * from a static dictionary. Every column lookup goes through a single lazily loaded CSVReader
 * shared by all callers. The int overload of getline only turns the id into a string and reuses
 * the string path. NewInstance replaces the reader and clears the dictionary, so the two always
 * describe the same data.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
namespace CSV
{
	public class Skin
	{
		/// <summary>
		/// Each constant is the exact header text of one column. getline passes these to the
		/// reader, so spellings must match the table as written.
		/// </summary>
		public const string _ID = "ID";
		public const string _Name = "Name";
		public const string _EquipType = "EquipType";
		public const string _WpnType = "WpnType";
		public const string _Slots = "Slots";
		public const string _atlas = "atlas";
		public const string _icon = "icon";
		public const string _Left = "Left";
		public const string _Right = "Right";
		public const string _ExcLeft = "ExcLeft";
		public const string _ExcRight = "ExcRight";
		public const string _PieceType = "PieceType";
		public const string _PieceCount = "PieceCount";
		public const string _SkinExpendTyep = "SkinExpendTyep";
		public const string _SkinExpendCount = "SkinExpendCount";
		public const string _Skintype = "Skintype";
		public const string _listatlas = "listatlas";
		public const string _littleicon = "littleicon";
		public const string _bigicon = "bigicon";
		public const string _ChargePoint = "ChargePoint";
		public const string _SkinsName = "SkinsName";
		public class line
		{
			/// <summary>
			/// ID is read as a string, unlike the numeric ids of some other tables, so it holds the
			/// cell text as the reader returns it.
			/// </summary>
			public string ID;
			public string Name;
			public ObscuredInt EquipType;
			public ObscuredInt WpnType;
			/// <summary>
			/// Slots is read with the matrix getter, so one cell gives a two-dimensional set of
			/// ints rather than a single number.
			/// </summary>
			public MatrixInt Slots;
			public string atlas;
			public string icon;
			public string Left;
			public string Right;
			public string ExcLeft;
			public string ExcRight;
			public string PieceType;
			public ObscuredInt PieceCount;
			public ObscuredInt SkinExpendTyep;
			public ObscuredInt SkinExpendCount;
			public ObscuredInt Skintype;
			public string listatlas;
			public string littleicon;
			public string bigicon;
			public ObscuredInt ChargePoint;
			public string SkinsName;

		}

		/// <summary>
		/// Returns the cached line for id; otherwise reads all 21 columns for that id into a new
		/// line and decides afterwards whether to keep it.
		/// </summary>
		public static line getline(string id)
		{
			line to_line;
			m_datadic.TryGetValue(id, out to_line);
			if (to_line == null)
			{
				to_line = new line();
				to_line.ID = Instance().getstringById(id, _ID);
				to_line.Name = Instance().getstringById(id, _Name);
				to_line.EquipType = Instance().getintById(id, _EquipType);
				to_line.WpnType = Instance().getintById(id, _WpnType);
				to_line.Slots = Instance().getMatrixIntById(id, _Slots);
				to_line.atlas = Instance().getstringById(id, _atlas);
				to_line.icon = Instance().getstringById(id, _icon);
				to_line.Left = Instance().getstringById(id, _Left);
				to_line.Right = Instance().getstringById(id, _Right);
				to_line.ExcLeft = Instance().getstringById(id, _ExcLeft);
				to_line.ExcRight = Instance().getstringById(id, _ExcRight);
				to_line.PieceType = Instance().getstringById(id, _PieceType);
				to_line.PieceCount = Instance().getintById(id, _PieceCount);
				to_line.SkinExpendTyep = Instance().getintById(id, _SkinExpendTyep);
				to_line.SkinExpendCount = Instance().getintById(id, _SkinExpendCount);
				to_line.Skintype = Instance().getintById(id, _Skintype);
				to_line.listatlas = Instance().getstringById(id, _listatlas);
				to_line.littleicon = Instance().getstringById(id, _littleicon);
				to_line.bigicon = Instance().getstringById(id, _bigicon);
				to_line.ChargePoint = Instance().getintById(id, _ChargePoint);
				to_line.SkinsName = Instance().getstringById(id, _SkinsName);

				// The cache check uses the reader's first key column, not the ID field just read.
				// A result of "-1" keeps the line out of m_datadic, so each lookup of such an id
				// rebuilds it.
				string IDS = _instance.getById(id, _instance.m_keys[0]);
				// Add cannot hit an existing key from within this call, because this branch is
				// reached only after the same id missed the dictionary.
				if(!IDS.Equals("-1")) m_datadic.Add(id, to_line);
			}
			return to_line;
		}

		/// <summary>
		/// String form comes from StringTool.toString, so getline(n) and getline of the same digits
		/// as text use one dictionary entry.
		/// </summary>
		public static line getline(int id)
		{
			return getline(StringTool.toString(id));
		}

		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		/// <summary>
		/// Cache of built rows keyed by id string; it lives for the whole program unless
		/// NewInstance clears it.
		/// </summary>
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();

		/// <summary>
		/// Double-checked locking: the first null test skips the lock on the common path, the
		/// second inside the lock keeps the table from being loaded twice.
		/// </summary>
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						_instance = ConfigManager.GetCsvData("Skin");
					}
				}
			}
			return _instance;
		}
		
		/// <summary>
		/// Builds the reader with the CSVReader constructor instead of ConfigManager and clears
		/// cached rows first, so stale lines from the previous reader are not returned.
		/// </summary>
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader("Skin");
			return _instance;
		}
	}
}
