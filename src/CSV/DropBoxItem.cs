/*
 * Caches DropBoxItem rows by id, read from a lazily loaded CSVReader in the same way as the other
 * CSV classes; a row holds a string id, an item id and a remark.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class DropBoxItem
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			/// <summary>
			/// id is read with getstringById rather than as an int, so it is kept as text exactly
			/// as the reader returns it.
			/// </summary>
			public string id;
			public ObscuredInt itemID;
			public string remark;
		}
		public const string _id = "id";
		public const string _itemID = "itemID";
		public const string _remark = "remark";
		public DropBoxItem()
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
						_instance = ConfigManager.GetCsvData ("DropBoxItem");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear ();
			_instance = new CSVReader ("DropBoxItem");
			return _instance;
		}
	}
}
