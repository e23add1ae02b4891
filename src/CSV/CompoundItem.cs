/*
 * Gives cached, lazily loaded access to the CompoundItem table with the same flow as Commoditys:
 * getline builds a line from six column reads on a miss, caches it unless the first-key read
 * returns "-1", and NewInstance drops the cache and reloads.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	public class CompoundItem
	{
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,line> m_datadic =  new Dictionary<string,line>();
		public class line
		{
			public ObscuredInt id;
			public ObscuredInt num;
			public ObscuredInt comId;
			public ObscuredInt energy;
			public ObscuredInt diamond;
			public ObscuredFloat rate;
		}
		public const string _id = "id";
		public const string _num = "num";
		public const string _comId = "comId";
		public const string _energy = "energy";
		public const string _diamond = "diamond";
		public const string _rate = "rate";
		public CompoundItem()
		{
		}
		public static line getline(string id)
		{
			line tempValue;
			m_datadic.TryGetValue (id, out tempValue);
			if (tempValue == null) {
				tempValue = new line ();
				tempValue.id = (ObscuredInt)(Instance().getintById(id,_id));
				tempValue.num = (ObscuredInt)(Instance().getintById(id,_num));
				tempValue.comId = (ObscuredInt)(Instance().getintById(id,_comId));
				tempValue.energy = (ObscuredInt)(Instance().getintById(id,_energy));
				tempValue.diamond = (ObscuredInt)(Instance().getintById(id,_diamond));
				// rate is the only column read as a float; the other five are read as ints and
				// wrapped in ObscuredInt.
				tempValue.rate = (ObscuredFloat)(Instance().getfloatById(id,_rate));
				// This check runs after all columns are read, so an uncached "-1" row still comes
				// back as a filled line object rather than null.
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
						_instance = ConfigManager.GetCsvData ("CompoundItem");
					}
				}
			}
			return _instance;
		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear ();
			_instance = new CSVReader ("CompoundItem");
			return _instance;
		}
	}
}
