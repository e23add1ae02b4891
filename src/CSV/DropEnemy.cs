/*
 * Gives cached lookup of DropEnemy rows by id, each holding a chapter, a description, four
 * comMax/comBeliel pairs, four rareMax values and two groups, com and rare, of id, weight,
 * content-count and matrix columns. On a first request getline reads all 23 columns from the
 * shared reader and caches the row unless the first-key read returns "-1"; later calls return the
 * cached object. NewInstance empties the cache and reloads the table.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class DropEnemy
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			public ObscuredInt id;
			public ObscuredInt chapter;
			public string describe;
			/// <summary>
			/// comMax and comBeliel come in numbered pairs 1 to 4, an int and a float array under
			/// the same number; rareMax has the same numbers but no array partner.
			/// </summary>
			public ObscuredInt comMax1;
			public ArrayFloat comBeliel1;
			public ObscuredInt comMax2;
			public ArrayFloat comBeliel2;
			public ObscuredInt comMax3;
			public ArrayFloat comBeliel3;
			public ObscuredInt comMax4;
			public ArrayFloat comBeliel4;
			public ObscuredInt rareMax1;
			public ObscuredInt rareMax2;
			public ObscuredInt rareMax3;
			public ObscuredInt rareMax4;
			/// <summary>
			/// The com and rare groups have the same four-column shape as the box groups in
			/// DropBox: ArrayInt ids, ArrayFloat weights, ArrayInt content counts and a MatrixInt.
			/// </summary>
			public ArrayInt comGroupId;
			public ArrayFloat comGroupWeight;
			public ArrayInt comGroupContentNum;
			public MatrixInt comGroupNum;
			public ArrayInt rareGroupId;
			public ArrayFloat rareGroupWeight;
			public ArrayInt rareGroupContentNum;
			public MatrixInt rareGroupNum;
		}
		/// <summary>
		/// Header names for the 23 columns read in getline; each constant is passed as the column
		/// key for the field of the same name.
		/// </summary>
		public const string _id = "id";
		public const string _chapter = "chapter";
		public const string _describe = "describe";
		public const string _comMax1 = "comMax1";
		public const string _comBeliel1 = "comBeliel1";
		public const string _comMax2 = "comMax2";
		public const string _comBeliel2 = "comBeliel2";
		public const string _comMax3 = "comMax3";
		public const string _comBeliel3 = "comBeliel3";
		public const string _comMax4 = "comMax4";
		public const string _comBeliel4 = "comBeliel4";
		public const string _rareMax1 = "rareMax1";
		public const string _rareMax2 = "rareMax2";
		public const string _rareMax3 = "rareMax3";
		public const string _rareMax4 = "rareMax4";
		public const string _comGroupId = "comGroupId";
		public const string _comGroupWeight = "comGroupWeight";
		public const string _comGroupContentNum = "comGroupContentNum";
		public const string _comGroupNum = "comGroupNum";
		public const string _rareGroupId = "rareGroupId";
		public const string _rareGroupWeight = "rareGroupWeight";
		public const string _rareGroupContentNum = "rareGroupContentNum";
		public const string _rareGroupNum = "rareGroupNum";
		public DropEnemy()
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
				// On a cache miss this method makes 23 column reads plus the key check below, so
				// each lookup of an id that stays uncached pays that full cost.
				tempValue.comMax1 = (ObscuredInt)(Instance().getintById(id,_comMax1));
				tempValue.comBeliel1 = Instance().getArrayFloatById(id,_comBeliel1);
				tempValue.comMax2 = (ObscuredInt)(Instance().getintById(id,_comMax2));
				tempValue.comBeliel2 = Instance().getArrayFloatById(id,_comBeliel2);
				tempValue.comMax3 = (ObscuredInt)(Instance().getintById(id,_comMax3));
				tempValue.comBeliel3 = Instance().getArrayFloatById(id,_comBeliel3);
				tempValue.comMax4 = (ObscuredInt)(Instance().getintById(id,_comMax4));
				tempValue.comBeliel4 = Instance().getArrayFloatById(id,_comBeliel4);
				tempValue.rareMax1 = (ObscuredInt)(Instance().getintById(id,_rareMax1));
				tempValue.rareMax2 = (ObscuredInt)(Instance().getintById(id,_rareMax2));
				tempValue.rareMax3 = (ObscuredInt)(Instance().getintById(id,_rareMax3));
				tempValue.rareMax4 = (ObscuredInt)(Instance().getintById(id,_rareMax4));
				tempValue.comGroupId = Instance().getArrayIntById(id,_comGroupId);
				tempValue.comGroupWeight = Instance().getArrayFloatById(id,_comGroupWeight);
				tempValue.comGroupContentNum = Instance().getArrayIntById(id,_comGroupContentNum);
				tempValue.comGroupNum = Instance().getMatrixIntById(id,_comGroupNum);
				tempValue.rareGroupId = Instance().getArrayIntById(id,_rareGroupId);
				tempValue.rareGroupWeight = Instance().getArrayFloatById(id,_rareGroupWeight);
				tempValue.rareGroupContentNum = Instance().getArrayIntById(id,_rareGroupContentNum);
				tempValue.rareGroupNum = Instance().getMatrixIntById(id,_rareGroupNum);
				// The row is cached only if the first key column for this id is not "-1"; either
				// way the filled line is returned, never null.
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
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded through ConfigManager under the name DropEnemy on first use;
						// NewInstance bypasses this and constructs the reader directly.
						_instance = ConfigManager.GetCsvData ("DropEnemy");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear ();
			_instance = new CSVReader ("DropEnemy");
			return _instance;
		}
	}
}
