/*
 * Gives cached lookup of DropBox rows by id. Each row carries a chapter, a description, five float
 * odds columns and three box groups, each group being an id array, a weight array, a content-count
 * array and an int matrix. getline reads all twenty columns from the shared reader on a first
 * request, caches the row unless the first-key read returns "-1", and returns the cached object on
 * later calls; NewInstance empties the cache and reloads the table.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class DropBox
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			public ObscuredInt id;
			public ObscuredInt chapter;
			public string describe;
			public ObscuredFloat room1ToBox1odds;
			public ObscuredFloat room2ToBox2odds;
			public ObscuredFloat room3ToBox1odds;
			public ObscuredFloat room3ToBox2odds;
			public ObscuredFloat room4ToBox3odds;
			/// <summary>
			/// Group fields come in sets numbered 1 to 3, each with the same four column kinds;
			/// arrays and matrices are stored as the reader returns them, without Obscured
			/// wrappers, unlike the scalar numbers.
			/// </summary>
			public ArrayInt boxGroupId1;
			public ArrayFloat boxGroupWeight1;
			public ArrayInt boxGroupContentNum1;
			public MatrixInt boxGroupNum1;
			public ArrayInt boxGroupId2;
			public ArrayFloat boxGroupWeight2;
			public ArrayInt boxGroupContentNum2;
			public MatrixInt boxGroupNum2;
			public ArrayInt boxGroupId3;
			public ArrayFloat boxGroupWeight3;
			public ArrayInt boxGroupContentNum3;
			public MatrixInt boxGroupNum3;
		}
		/// <summary>
		/// Each group number uses its own four header names, so adding a group needs four new
		/// names, four fields and four reads in getline.
		/// </summary>
		public const string _id = "id";
		public const string _chapter = "chapter";
		public const string _describe = "describe";
		public const string _room1ToBox1odds = "room1ToBox1odds";
		public const string _room2ToBox2odds = "room2ToBox2odds";
		public const string _room3ToBox1odds = "room3ToBox1odds";
		public const string _room3ToBox2odds = "room3ToBox2odds";
		public const string _room4ToBox3odds = "room4ToBox3odds";
		public const string _boxGroupId1 = "boxGroupId1";
		public const string _boxGroupWeight1 = "boxGroupWeight1";
		public const string _boxGroupContentNum1 = "boxGroupContentNum1";
		public const string _boxGroupNum1 = "boxGroupNum1";
		public const string _boxGroupId2 = "boxGroupId2";
		public const string _boxGroupWeight2 = "boxGroupWeight2";
		public const string _boxGroupContentNum2 = "boxGroupContentNum2";
		public const string _boxGroupNum2 = "boxGroupNum2";
		public const string _boxGroupId3 = "boxGroupId3";
		public const string _boxGroupWeight3 = "boxGroupWeight3";
		public const string _boxGroupContentNum3 = "boxGroupContentNum3";
		public const string _boxGroupNum3 = "boxGroupNum3";
		public DropBox()
		{
		}
		public static line getline(string id)
		{
			line tempValue;
			m_datadic.TryGetValue (id, out tempValue);
			if (tempValue == null) {
				tempValue = new line ();
				tempValue.id = (ObscuredInt)(Instance().getintById(id,_id));
				tempValue.chapter = (ObscuredInt)(Instance().getintById(id,_chapter));
				tempValue.describe = Instance().getstringById(id,_describe);
				tempValue.room1ToBox1odds = (ObscuredFloat)(Instance().getfloatById(id,_room1ToBox1odds));
				tempValue.room2ToBox2odds = (ObscuredFloat)(Instance().getfloatById(id,_room2ToBox2odds));
				tempValue.room3ToBox1odds = (ObscuredFloat)(Instance().getfloatById(id,_room3ToBox1odds));
				tempValue.room3ToBox2odds = (ObscuredFloat)(Instance().getfloatById(id,_room3ToBox2odds));
				tempValue.room4ToBox3odds = (ObscuredFloat)(Instance().getfloatById(id,_room4ToBox3odds));
				tempValue.boxGroupId1 = Instance().getArrayIntById(id,_boxGroupId1);
				tempValue.boxGroupWeight1 = Instance().getArrayFloatById(id,_boxGroupWeight1);
				tempValue.boxGroupContentNum1 = Instance().getArrayIntById(id,_boxGroupContentNum1);
				// The boxGroupNum columns are the only ones read through getMatrixIntById into a
				// MatrixInt.
				tempValue.boxGroupNum1 = Instance().getMatrixIntById(id,_boxGroupNum1);
				tempValue.boxGroupId2 = Instance().getArrayIntById(id,_boxGroupId2);
				tempValue.boxGroupWeight2 = Instance().getArrayFloatById(id,_boxGroupWeight2);
				tempValue.boxGroupContentNum2 = Instance().getArrayIntById(id,_boxGroupContentNum2);
				tempValue.boxGroupNum2 = Instance().getMatrixIntById(id,_boxGroupNum2);
				tempValue.boxGroupId3 = Instance().getArrayIntById(id,_boxGroupId3);
				tempValue.boxGroupWeight3 = Instance().getArrayFloatById(id,_boxGroupWeight3);
				tempValue.boxGroupContentNum3 = Instance().getArrayIntById(id,_boxGroupContentNum3);
				tempValue.boxGroupNum3 = Instance().getMatrixIntById(id,_boxGroupNum3);
				// _instance is used directly here; it is non-null because the Instance() calls
				// above have already run. A "-1" result skips caching, so that id is read again on
				// each call.
				string tempLine = _instance.getById(id,_instance.m_keys[0]);
				if (tempLine.Equals ("-1")) {
				}
				else {
					m_datadic.Add (id,tempValue);
				}
			}
			return tempValue;
		}
		public static line getline(int id)
		{
			return getline (StringTool.toString (id));
		}
		public static CSVReader Instance()
		{
			// Double-checked lock: the unlocked test keeps the common path free of locking, and
			// the second test inside the lock stops a second load.
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						_instance = ConfigManager.GetCsvData ("DropBox");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear ();
			_instance = new CSVReader ("DropBox");
			return _instance;
		}
	}
}
