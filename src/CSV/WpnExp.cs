/*
 * Serves rows of the WpnExp table, each holding an Id string, an Exp float and a TalentPoint int.
 * getline builds a record from the lazily loaded CSVReader on a cache miss, and stores it only
 * when the row's first key column is not "-1". NewInstance empties the cache before replacing the
 * reader.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	/// <summary>
	/// 武器经验表
	/// </summary>
	public class WpnExp
	{
	#region members

		/// <summary>
		/// ID
		/// </summary>
		public const string _Id = "Id";
		/// <summary>
		/// 升至下一级所需经验
		/// </summary>
		public const string _Exp = "Exp";
		/// <summary>
		/// 天赋点
		/// </summary>
		public const string _TalentPoint = "TalentPoint";
		static volatile private CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		#endregion
	#region object_function
		public class line
		{
			public string Id;
			/// <summary>
			/// Read as a float although the other count, TalentPoint, is read as an int.
			/// </summary>
			public ObscuredFloat Exp;
			public ObscuredInt TalentPoint;
		};	/// <summary>
	/// 构造函数（用于保证单例）
	/// </summary>
		public WpnExp()
		{
		}

		/// <summary>
		/// 用指定ID获取数据记录
		/// </summary>
		/// <param name="ID">指定ID</param>
		/// <returns>数据记录对象</returns>
		public static line getline( string id )
		{
			// A miss leaves d null and leads to a fresh build from the reader.
			m_datadic.TryGetValue(id, out var d);
			if (d == null)
			{
				d = new line();
				d.Id = Instance().getstringById(id, WpnExp._Id);
				d.Exp = Instance().getfloatById(id, WpnExp._Exp);
				d.TalentPoint = Instance().getintById(id, WpnExp._TalentPoint);
				// Uses _instance directly, which the Instance() calls above have already set; a
				// key cell of "-1" means the record is returned each time without being cached.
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
			// Delegates through StringTool.toString, so int and string lookups share one cache.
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
				  _instance = ConfigManager.GetCsvData(typeof(WpnExp).Name);
				}
			}
			return _instance;

		}
		public static CSVReader NewInstance()
		{
			m_datadic.Clear();
			_instance = new CSVReader(typeof(WpnExp).Name);
			return _instance;
		}
	#endregion
	}
}
