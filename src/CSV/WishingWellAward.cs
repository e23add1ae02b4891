/*
 * Serves rows of the WishingWellAward table as cached line records with a level, a name and an
 * integer array. getline works as in the other table classes: it checks the cache first, reads
 * every column from the lazily loaded CSVReader on a miss, and caches the record only when the
 * first key column is not "-1". NewInstance clears the cache and replaces the reader.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	/// <summary>
	/// 许愿池
	/// </summary>
	public class WishingWellAward
	{
	#region members

		/// <summary>
		/// 等级
		/// </summary>
		public const string _Level = "Level";
		/// <summary>
		/// 许愿池名称
		/// </summary>
		public const string _ChestName = "ChestName";
		/// <summary>
		/// 所需ID
		/// </summary>
		public const string _ChestID = "ChestID";
		/// <summary>
		/// Shared reader; set by Instance under a double-checked lock or replaced by NewInstance.
		/// </summary>
		static volatile private CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		/// <summary>
		/// String-keyed cache of built records, emptied by NewInstance.
		/// </summary>
		static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		#endregion
	#region object_function
		public class line
		{
			public ObscuredInt Level;
			public string ChestName;
			/// <summary>
			/// Read with getArrayIntById, so one cell yields several integers whose parsing lives
			/// in CSVReader.
			/// </summary>
			public ArrayInt ChestID;
		};	/// <summary>
	/// 构造函数（用于保证单例）
	/// </summary>
		public WishingWellAward()
		{
		}

		/// <summary>
		/// 用指定ID获取数据记录
		/// </summary>
		/// <param name="ID">指定ID</param>
		/// <returns>数据记录对象</returns>
		public static line getline( string id )
		{
			m_datadic.TryGetValue(id, out var d);
			if (d == null)
			{
				d = new line();
				d.Level = Instance().getintById(id, WishingWellAward._Level);
				d.ChestName = Instance().getstringById(id, WishingWellAward._ChestName);
				d.ChestID = Instance().getArrayIntById(id, WishingWellAward._ChestID);
				// Relies on the Instance() calls above having set _instance; a key cell of "-1"
				// leaves the new record returned but uncached.
				string ss = _instance.getById(id, _instance.m_keys[0]);
				if (!ss.Equals("-1"))
				{

					m_datadic.Add(id, d);
				}
			}
			return d;

		}
		/// <summary>
		/// 用指定ID获取数据记录
		/// </summary>
		/// <param name="ID">指定ID</param>
		/// <returns>数据记录对象</returns>
		public static line getline( int id )
		{
			// Converts the number to the string key and shares the same cache as the string
			// overload.
			return getline(StringTool.toString(id));

		}
	#endregion

	#region realization
		/// <summary>
		/// 静态方法，获取当前类单例
		/// </summary>
		/// <returns>当前类的单例对象</returns>
		public static CSVReader Instance(  )
		{
			if ( _instance == null )
			{
				lock ( lockHelper )
				{
				  if ( _instance == null )
				  _instance = ConfigManager.GetCsvData(typeof(WishingWellAward).Name);
				}
			}
			return _instance;

		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader(typeof(WishingWellAward).Name);
			return _instance;
		}
	#endregion
	}
}
