/*
 * Looks up rows of the Commoditys table by id, building each row from one reader call per named
 * column and caching it in a static dictionary keyed by the id string. getline checks the cache
 * first; on a miss it fills a new line, then reads the first key column and caches the row unless
 * that read returned "-1". Instance loads the shared CSVReader once through ConfigManager, and
 * NewInstance clears the cache and swaps in a freshly constructed reader.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class Commoditys
	{
		/// <summary>
		/// Volatile so the unlocked null test in Instance sees a reference published by another
		/// thread; it stays null until Instance or NewInstance runs.
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		/// <summary>
		/// Both getline overloads share this cache, since the int form is turned into a string
		/// first; only NewInstance empties it.
		/// </summary>
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		/// <summary>
		/// Numbers are held as ObscuredInt or ObscuredFloat from the CodeStage anti-cheat library,
		/// which keep values encoded in memory; text stays a plain string. The five item groups are
		/// separate numbered fields, each with its own column names below.
		/// </summary>
		public class line
		{
			public ObscuredInt id;
			public string name;
			public ObscuredInt type;
			public ObscuredFloat RMB;
			public ObscuredInt gold;
			public ObscuredInt soul;
			public ObscuredInt diamond;
			public ObscuredInt Num;
			public string itemIcon1;
			public string itemname1;
			public ObscuredInt itemID1;
			public ObscuredInt itemType1;
			public ObscuredInt itemNum1;
			public string itemParams1;
			public string itemIcon2;
			public string itemname2;
			public ObscuredInt itemID2;
			public ObscuredInt itemType2;
			public ObscuredInt itemNum2;
			public string itemParams2;
			public string itemIcon3;
			public string itemname3;
			public ObscuredInt itemID3;
			public ObscuredInt itemType3;
			public ObscuredInt itemNum3;
			public string itemParams3;
			public string itemIcon4;
			public string itemname4;
			public ObscuredInt itemID4;
			public ObscuredInt itemType4;
			public ObscuredInt itemNum4;
			public string itemParams4;
			public string itemIcon5;
			public string itemname5;
			public ObscuredInt itemID5;
			public ObscuredInt itemType5;
			public ObscuredInt itemNum5;
			public string itemParams5;
		}
		public const string _id = "id";
		public const string _name = "name";
		public const string _type = "type";
		public const string _RMB = "RMB";
		public const string _gold = "gold";
		public const string _soul = "soul";
		public const string _diamond = "diamond";
		public const string _Num = "Num";
		public const string _itemIcon1 = "itemIcon1";
		public const string _itemname1 = "itemname1";
		public const string _itemID1 = "itemID1";
		public const string _itemType1 = "itemType1";
		public const string _itemNum1 = "itemNum1";
		public const string _itemParams1 = "itemParams1";
		public const string _itemIcon2 = "itemIcon2";
		public const string _itemname2 = "itemname2";
		public const string _itemID2 = "itemID2";
		public const string _itemType2 = "itemType2";
		public const string _itemNum2 = "itemNum2";
		public const string _itemParams2 = "itemParams2";
		public const string _itemIcon3 = "itemIcon3";
		public const string _itemname3 = "itemname3";
		public const string _itemID3 = "itemID3";
		public const string _itemType3 = "itemType3";
		public const string _itemNum3 = "itemNum3";
		public const string _itemParams3 = "itemParams3";
		public const string _itemIcon4 = "itemIcon4";
		public const string _itemname4 = "itemname4";
		public const string _itemID4 = "itemID4";
		public const string _itemType4 = "itemType4";
		public const string _itemNum4 = "itemNum4";
		public const string _itemParams4 = "itemParams4";
		public const string _itemIcon5 = "itemIcon5";
		public const string _itemname5 = "itemname5";
		public const string _itemID5 = "itemID5";
		public const string _itemType5 = "itemType5";
		public const string _itemNum5 = "itemNum5";
		public const string _itemParams5 = "itemParams5";
		public Commoditys()
		{
		}
		/// <summary>
		/// A cache hit returns the same object each time, so a caller that changes its fields
		/// changes them for every later caller too.
		/// </summary>
		public static line getline(string id)
		{
			line tempValue;
			m_datadic.TryGetValue (id, out tempValue);
			if (tempValue == null) {
				tempValue = new line ();
				// A miss costs 38 column reads plus the key check below. Instance() runs here
				// before _instance is used directly, which ensures it is set by then.
				tempValue.id = (ObscuredInt)(Instance().getintById(id,_id));
				tempValue.name = Instance().getstringById(id,_name);
				tempValue.type = (ObscuredInt)(Instance().getintById(id,_type));
				tempValue.RMB = (ObscuredFloat)(Instance().getfloatById(id,_RMB));
				tempValue.gold = (ObscuredInt)(Instance().getintById(id,_gold));
				tempValue.soul = (ObscuredInt)(Instance().getintById(id,_soul));
				tempValue.diamond = (ObscuredInt)(Instance().getintById(id,_diamond));
				tempValue.Num = (ObscuredInt)(Instance().getintById(id,_Num));
				tempValue.itemIcon1 = Instance().getstringById(id,_itemIcon1);
				tempValue.itemname1 = Instance().getstringById(id,_itemname1);
				tempValue.itemID1 = (ObscuredInt)(Instance().getintById(id,_itemID1));
				tempValue.itemType1 = (ObscuredInt)(Instance().getintById(id,_itemType1));
				tempValue.itemNum1 = (ObscuredInt)(Instance().getintById(id,_itemNum1));
				tempValue.itemParams1 = Instance().getstringById(id,_itemParams1);
				tempValue.itemIcon2 = Instance().getstringById(id,_itemIcon2);
				tempValue.itemname2 = Instance().getstringById(id,_itemname2);
				tempValue.itemID2 = (ObscuredInt)(Instance().getintById(id,_itemID2));
				tempValue.itemType2 = (ObscuredInt)(Instance().getintById(id,_itemType2));
				tempValue.itemNum2 = (ObscuredInt)(Instance().getintById(id,_itemNum2));
				tempValue.itemParams2 = Instance().getstringById(id,_itemParams2);
				tempValue.itemIcon3 = Instance().getstringById(id,_itemIcon3);
				tempValue.itemname3 = Instance().getstringById(id,_itemname3);
				tempValue.itemID3 = (ObscuredInt)(Instance().getintById(id,_itemID3));
				tempValue.itemType3 = (ObscuredInt)(Instance().getintById(id,_itemType3));
				tempValue.itemNum3 = (ObscuredInt)(Instance().getintById(id,_itemNum3));
				tempValue.itemParams3 = Instance().getstringById(id,_itemParams3);
				tempValue.itemIcon4 = Instance().getstringById(id,_itemIcon4);
				tempValue.itemname4 = Instance().getstringById(id,_itemname4);
				tempValue.itemID4 = (ObscuredInt)(Instance().getintById(id,_itemID4));
				tempValue.itemType4 = (ObscuredInt)(Instance().getintById(id,_itemType4));
				tempValue.itemNum4 = (ObscuredInt)(Instance().getintById(id,_itemNum4));
				tempValue.itemParams4 = Instance().getstringById(id,_itemParams4);
				tempValue.itemIcon5 = Instance().getstringById(id,_itemIcon5);
				tempValue.itemname5 = Instance().getstringById(id,_itemname5);
				tempValue.itemID5 = (ObscuredInt)(Instance().getintById(id,_itemID5));
				tempValue.itemType5 = (ObscuredInt)(Instance().getintById(id,_itemType5));
				tempValue.itemNum5 = (ObscuredInt)(Instance().getintById(id,_itemNum5));
				tempValue.itemParams5 = Instance().getstringById(id,_itemParams5);
				// A "-1" result leaves the row uncached, so that id is rebuilt on every call, yet
				// the filled line is still returned, never null. Add cannot meet a duplicate key
				// in one thread because the cache lookup above just missed.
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
						// The second null test inside the lock stops a thread that passed the
						// outer test at the same time from loading the table again.
						_instance = ConfigManager.GetCsvData ("Commoditys");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			// Clearing first means no row built from the old reader survives the swap. Unlike
			// Instance, this uses the CSVReader constructor directly and takes no lock.
			m_datadic.Clear ();
			_instance = new CSVReader ("Commoditys");
			return _instance;
		}
	}
}
