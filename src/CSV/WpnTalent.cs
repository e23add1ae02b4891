/*
 * Serves rows of the WpnTalent table as typed line records covering the talent's name, icon,
 * prerequisites, descriptions, up to three trigger conditions and up to five effects. getline
 * returns a cached record or, on a miss, reads every column from the shared CSVReader by its name
 * constant. It parses cells into ints, floats, strings, ArrayInt or ArrayString, then caches the
 * record unless the first key column reads "-1". Instance loads the reader once from ConfigManager
 * under a double-checked lock. NewInstance clears the cache and installs a new reader built from
 * the class name.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	/// <summary>
	/// 武器天赋
	/// </summary>
	public class WpnTalent
	{
	#region members

		/// <summary>
		/// ID
		/// </summary>
		public const string _ID = "ID";
		/// <summary>
		/// 名称
		/// </summary>
		public const string _Name = "Name";
		/// <summary>
		/// 类型
		/// </summary>
		public const string _Active = "Active";
		/// <summary>
		/// 天赋系别
		/// </summary>
		public const string _Enable = "Enable";
		/// <summary>
		/// 主动技能ID
		/// </summary>
		public const string _ActiveSkillId = "ActiveSkillId";
		/// <summary>
		/// 编号
		/// </summary>
		public const string _Number = "Number";
		/// <summary>
		/// 前置天赋阶数
		/// </summary>
		public const string _PreGrade = "PreGrade";
		/// <summary>
		/// 前置天赋ID
		/// </summary>
		public const string _PreID = "PreID";
		/// <summary>
		/// 图集
		/// </summary>
		public const string _Atlas = "Atlas";
		/// <summary>
		/// 图标
		/// </summary>
		public const string _Icon = "Icon";
		/// <summary>
		/// 适用武器
		/// </summary>
		public const string _WpnType = "WpnType";
		/// <summary>
		/// 该武器的天赋等级
		/// </summary>
		public const string _Level = "Level";
		/// <summary>
		/// 描述
		/// </summary>
		public const string _Desc = "Desc";
		/// <summary>
		/// 满级描述
		/// </summary>
		public const string _MaxDesc = "MaxDesc";
		/// <summary>
		/// 必定触发机制需要合成几次
		/// </summary>
		public const string _surely = "surely";
		/// <summary>
		/// 触发条件1ID
		/// </summary>
		public const string _Con1_ID = "Con1_ID";
		/// <summary>
		/// 触发几率
		/// </summary>
		public const string _Con1_Rate = "Con1_Rate";
		/// <summary>
		/// 触发条件参数
		/// </summary>
		public const string _Con1_Arg = "Con1_Arg";
		/// <summary>
		/// 满足条件1所带来的效果
		/// </summary>
		public const string _Con1_Eff = "Con1_Eff";
		/// <summary>
		/// 触发条件2ID
		/// </summary>
		public const string _Con2_ID = "Con2_ID";
		/// <summary>
		/// 触发几率
		/// </summary>
		public const string _Con2_Rate = "Con2_Rate";
		/// <summary>
		/// 触发条件参数
		/// </summary>
		public const string _Con2_Arg = "Con2_Arg";
		/// <summary>
		/// 触发条件心得效果
		/// </summary>
		public const string _Con2_Eff = "Con2_Eff";
		/// <summary>
		/// 触发条件3ID
		/// </summary>
		public const string _Con3_ID = "Con3_ID";
		/// <summary>
		/// 满足条件几率
		/// </summary>
		public const string _Con3_Rate = "Con3_Rate";
		/// <summary>
		/// 满足条件参数
		/// </summary>
		public const string _Con3_Arg = "Con3_Arg";
		/// <summary>
		/// 满足条件心得效果
		/// </summary>
		public const string _Con3_Eff = "Con3_Eff";
		/// <summary>
		/// 效果1_ID
		/// </summary>
		public const string _Eff1_ID = "Eff1_ID";
		/// <summary>
		/// 效果1参数
		/// </summary>
		public const string _Eff1_Arg = "Eff1_Arg";
		/// <summary>
		/// 效果2_ID
		/// </summary>
		public const string _Eff2_ID = "Eff2_ID";
		/// <summary>
		/// 效果2参数
		/// </summary>
		public const string _Eff2_Arg = "Eff2_Arg";
		/// <summary>
		/// 效果3_ID
		/// </summary>
		public const string _Eff3_ID = "Eff3_ID";
		/// <summary>
		/// 效果3参数
		/// </summary>
		public const string _Eff3_Arg = "Eff3_Arg";
		/// <summary>
		/// 效果4_ID
		/// </summary>
		public const string _Eff4_ID = "Eff4_ID";
		/// <summary>
		/// 效果4参数
		/// </summary>
		public const string _Eff4_Arg = "Eff4_Arg";
		/// <summary>
		/// 效果5_ID
		/// </summary>
		public const string _Eff5_ID = "Eff5_ID";
		/// <summary>
		/// 效果5参数
		/// </summary>
		public const string _Eff5_Arg = "Eff5_Arg";
		/// <summary>
		/// Reader for this table; volatile so the unlocked check in Instance sees a reference
		/// written by another thread.
		/// </summary>
		static volatile private CSVReader _instance = null;
		private static readonly object lockHelper = new object();

		/// <summary>
		/// Cache keyed by the string form of the ID; it returns shared record objects, so changes
		/// made by one caller are visible to later callers.
		/// </summary>
		static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		#endregion
	#region object_function
		/// <summary>
		/// Each condition group (Con1 to Con3) is ID, Rate, Arg and Eff, and each effect group
		/// (Eff1 to Eff5) is ID and Arg; the Arg fields stay raw strings, so any further parsing
		/// happens in the code that reads them.
		/// </summary>
		public class line
		{
			/// <summary>
			/// Read as an int from the ID column, while the cache key stays the string passed to
			/// getline.
			/// </summary>
			public ObscuredInt ID;
			public string Name;
			public ObscuredInt Active;
			public ObscuredInt Enable;
			public ObscuredInt ActiveSkillId;
			public ObscuredInt Number;
			public ObscuredInt PreGrade;
			/// <summary>
			/// Read as a plain string rather than an int or array, unlike PreGrade.
			/// </summary>
			public string PreID;
			public string Atlas;
			public string Icon;
			public ObscuredInt WpnType;
			public ObscuredInt Level;
			/// <summary>
			/// Desc and MaxDesc are read with getArrayStringById, so one cell yields several
			/// strings split by CSVReader.
			/// </summary>
			public ArrayString Desc;
			public ArrayString MaxDesc;
			/// <summary>
			/// Read with getArrayIntById; the cell gives a list of integers.
			/// </summary>
			public ArrayInt surely;
			public ObscuredInt Con1_ID;
			/// <summary>
			/// Read as a float, as are the other two condition rates.
			/// </summary>
			public ObscuredFloat Con1_Rate;
			public string Con1_Arg;
			/// <summary>
			/// Read as an integer array, as are Con2_Eff and Con3_Eff.
			/// </summary>
			public ArrayInt Con1_Eff;
			public ObscuredInt Con2_ID;
			public ObscuredFloat Con2_Rate;
			public string Con2_Arg;
			public ArrayInt Con2_Eff;
			public ObscuredInt Con3_ID;
			public ObscuredFloat Con3_Rate;
			public string Con3_Arg;
			public ArrayInt Con3_Eff;
			public ObscuredInt Eff1_ID;
			public string Eff1_Arg;
			public ObscuredInt Eff2_ID;
			public string Eff2_Arg;
			public ObscuredInt Eff3_ID;
			public string Eff3_Arg;
			public ObscuredInt Eff4_ID;
			public string Eff4_Arg;
			public ObscuredInt Eff5_ID;
			public string Eff5_Arg;
		};	/// <summary>
	/// 构造函数（用于保证单例）
	/// </summary>
		public WpnTalent()
		{
		}

		/// <summary>
		/// 用指定ID获取数据记录
		/// </summary>
		/// <param name="ID">指定ID</param>
		/// <returns>数据记录对象</returns>
		public static line getline( string id )
		{
			// On a miss d stays null and the build branch runs.
			m_datadic.TryGetValue(id, out var d);
			if (d == null)
			{
				// A new record is filled column by column; every getter is keyed by the same id
				// and a name constant, so each field depends on its constant matching the table
				// header.
				d = new line();
				// This first Instance() call loads the reader when needed, which lets the key
				// check below read _instance without a null test.
				d.ID = Instance().getintById(id, WpnTalent._ID);
				d.Name = Instance().getstringById(id, WpnTalent._Name);
				d.Active = Instance().getintById(id, WpnTalent._Active);
				d.Enable = Instance().getintById(id, WpnTalent._Enable);
				d.ActiveSkillId = Instance().getintById(id, WpnTalent._ActiveSkillId);
				d.Number = Instance().getintById(id, WpnTalent._Number);
				d.PreGrade = Instance().getintById(id, WpnTalent._PreGrade);
				d.PreID = Instance().getstringById(id, WpnTalent._PreID);
				d.Atlas = Instance().getstringById(id, WpnTalent._Atlas);
				d.Icon = Instance().getstringById(id, WpnTalent._Icon);
				d.WpnType = Instance().getintById(id, WpnTalent._WpnType);
				d.Level = Instance().getintById(id, WpnTalent._Level);
				d.Desc = Instance().getArrayStringById(id, WpnTalent._Desc);
				d.MaxDesc = Instance().getArrayStringById(id, WpnTalent._MaxDesc);
				d.surely = Instance().getArrayIntById(id, WpnTalent._surely);
				d.Con1_ID = Instance().getintById(id, WpnTalent._Con1_ID);
				d.Con1_Rate = Instance().getfloatById(id, WpnTalent._Con1_Rate);
				d.Con1_Arg = Instance().getstringById(id, WpnTalent._Con1_Arg);
				d.Con1_Eff = Instance().getArrayIntById(id, WpnTalent._Con1_Eff);
				d.Con2_ID = Instance().getintById(id, WpnTalent._Con2_ID);
				d.Con2_Rate = Instance().getfloatById(id, WpnTalent._Con2_Rate);
				d.Con2_Arg = Instance().getstringById(id, WpnTalent._Con2_Arg);
				d.Con2_Eff = Instance().getArrayIntById(id, WpnTalent._Con2_Eff);
				d.Con3_ID = Instance().getintById(id, WpnTalent._Con3_ID);
				d.Con3_Rate = Instance().getfloatById(id, WpnTalent._Con3_Rate);
				d.Con3_Arg = Instance().getstringById(id, WpnTalent._Con3_Arg);
				d.Con3_Eff = Instance().getArrayIntById(id, WpnTalent._Con3_Eff);
				d.Eff1_ID = Instance().getintById(id, WpnTalent._Eff1_ID);
				d.Eff1_Arg = Instance().getstringById(id, WpnTalent._Eff1_Arg);
				d.Eff2_ID = Instance().getintById(id, WpnTalent._Eff2_ID);
				d.Eff2_Arg = Instance().getstringById(id, WpnTalent._Eff2_Arg);
				d.Eff3_ID = Instance().getintById(id, WpnTalent._Eff3_ID);
				d.Eff3_Arg = Instance().getstringById(id, WpnTalent._Eff3_Arg);
				d.Eff4_ID = Instance().getintById(id, WpnTalent._Eff4_ID);
				d.Eff4_Arg = Instance().getstringById(id, WpnTalent._Eff4_Arg);
				d.Eff5_ID = Instance().getintById(id, WpnTalent._Eff5_ID);
				d.Eff5_Arg = Instance().getstringById(id, WpnTalent._Eff5_Arg);
				// Reads this ID's cell in the reader's first key column through the _instance
				// field set by the calls above.
				string ss = _instance.getById(id, _instance.m_keys[0]);
				// A cell of "-1" leaves the built record uncached but still returned, so repeated
				// calls for that ID each build a new object.
				if (!ss.Equals("-1"))
				{

					// Only reached after the cache missed, so in single-threaded use Add finds no
					// existing key.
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
			// Converts the number with StringTool.toString and delegates, so both overloads share
			// the cache entry under that string.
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
			// Skips the lock once the reader is set.
			if ( _instance == null )
			{
				lock ( lockHelper )
				{
				  // The recheck under the lock keeps a thread that waited from loading the table a
				  // second time through ConfigManager.
				  if ( _instance == null )
				  _instance = ConfigManager.GetCsvData(typeof(WpnTalent).Name);
				}
			}
			return _instance;

		}
		/// <summary>
		/// Replaces the reader with one built directly from CSVReader by class name, without taking
		/// the lock, and returns it.
		/// </summary>
		public static CSVReader NewInstance()
		{
			// The cache is cleared before the swap so no record from the previous reader outlives
			// it.
			m_datadic.Clear();
			_instance = new CSVReader(typeof(WpnTalent).Name);
			return _instance;
		}
	#endregion
	}
}
