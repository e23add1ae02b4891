/*
 * Reads and caches DropActivity rows by id from a shared CSVReader, loaded once through
 * ConfigManager or rebuilt by NewInstance. Three of the eight columns are arrays; the rest are
 * ints wrapped in ObscuredInt.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class DropActivity
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			public ObscuredInt id;
			public ObscuredInt itemID;
			public ObscuredInt dropForm;
			/// <summary>
			/// dropFormParameter and num are ArrayInt and prob is an ArrayFloat, each read whole
			/// from one cell by getArrayIntById or getArrayFloatById; unlike the scalar fields they
			/// are stored without an Obscured wrapper.
			/// </summary>
			public ArrayInt dropFormParameter;
			public ArrayInt num;
			public ArrayFloat prob;
			public ObscuredInt levelMax;
			public ObscuredInt dailyMax;
		}
		public const string _id = "id";
		public const string _itemID = "itemID";
		public const string _dropForm = "dropForm";
		public const string _dropFormParameter = "dropFormParameter";
		public const string _num = "num";
		public const string _prob = "prob";
		public const string _levelMax = "levelMax";
		public const string _dailyMax = "dailyMax";
		public DropActivity()
		{
		}
		public static line getline(string id)
		{
			line tempValue;
			m_datadic.TryGetValue (id, out tempValue);
			if (tempValue == null) {
				tempValue = new line ();
				tempValue.id = (ObscuredInt)(Instance().getintById(id,_id));
				tempValue.itemID = (ObscuredInt)(Instance().getintById(id,_itemID));
				tempValue.dropForm = (ObscuredInt)(Instance().getintById(id,_dropForm));
				tempValue.dropFormParameter = Instance().getArrayIntById(id,_dropFormParameter);
				tempValue.num = Instance().getArrayIntById(id,_num);
				tempValue.prob = Instance().getArrayFloatById(id,_prob);
				tempValue.levelMax = (ObscuredInt)(Instance().getintById(id,_levelMax));
				tempValue.dailyMax = (ObscuredInt)(Instance().getintById(id,_dailyMax));
				// Same caching rule as the other tables: only a first-key result other than "-1"
				// stores the row.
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
						_instance = ConfigManager.GetCsvData ("DropActivity");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear ();
			_instance = new CSVReader ("DropActivity");
			return _instance;
		}
	}
}
