/*
 * Caches DropEnemyItem rows by id from a lazily loaded CSVReader, with the same shape as
 * DropBoxItem: a string id, an ObscuredInt item id and a remark. Rows whose first-key read returns
 * "-1" are rebuilt from the reader on every call instead of being cached.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class DropEnemyItem
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			public string id;
			public ObscuredInt itemID;
			public string remark;
		}
		public const string _id = "id";
		public const string _itemID = "itemID";
		public const string _remark = "remark";
		public DropEnemyItem()
		{
		}
		public static line getline(string id)
		{
			line tempValue;
			m_datadic.TryGetValue (id, out tempValue);
			if (tempValue == null) {
				tempValue = new line ();
				tempValue.id = Instance().getstringById(id,_id);
				tempValue.itemID = (ObscuredInt)(Instance().getintById(id,_itemID));
				tempValue.remark = Instance().getstringById(id,_remark);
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
						_instance = ConfigManager.GetCsvData ("DropEnemyItem");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			// Clearing before the new reader is set means any row cached from the old table is
			// dropped and rebuilt from the new one on its next lookup.
			m_datadic.Clear ();
			_instance = new CSVReader ("DropEnemyItem");
			return _instance;
		}
	}
}
