/*
 * Serves rows of the Weapon config table as typed line records. getline first checks a static
 * cache by string ID. On a miss it asks the shared CSVReader for each column by the name constants
 * above, converting the values to int, float, string or MatrixInt. It caches the record only when
 * the row's first key column does not read "-1". Instance loads the reader lazily from
 * ConfigManager under a double-checked lock. NewInstance empties the cache and builds a new reader
 * from the class name, so later lookups read from that reader. The integer overload converts its
 * argument and delegates, so both overloads share one cache.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CSV
{
	/// <summary>
	/// 武器
	/// </summary>
	public class Weapon
	{
	#region members

		/// <summary>
		/// 编号
		/// </summary>
		public const string _ID = "ID";
		/// <summary>
		/// 分类
		/// </summary>
		public const string _Type = "Type";
		/// <summary>
		/// 武器名
		/// </summary>
		public const string _Name = "Name";
		/// <summary>
		/// 皮肤
		/// </summary>
		public const string _Skin = "Skin";
		/// <summary>
		/// 等级
		/// </summary>
		public const string _Level = "Level";
		/// <summary>
		/// 天赋点
		/// </summary>
		public const string _TalentPoint = "TalentPoint";
		/// <summary>
		/// 钻石掉落
		/// </summary>
		public const string _Diamond = "Diamond";
		/// <summary>
		/// 被动
		/// </summary>
		public const string _material = "material";
		/// <summary>
		/// 力量
		/// </summary>
		public const string _Str = "Str";
		/// <summary>
		/// 力量转化物攻
		/// </summary>
		public const string _StrToAtk = "StrToAtk";
		/// <summary>
		/// 力量转化物防
		/// </summary>
		public const string _StrToDef = "StrToDef";
		/// <summary>
		/// 力量转化命中
		/// </summary>
		public const string _StrToAcc = "StrToAcc";
		/// <summary>
		/// 力量转化暴击伤
		/// </summary>
		public const string _StrToCthd = "StrToCthd";
		/// <summary>
		/// 敏捷
		/// </summary>
		public const string _Agi = "Agi";
		/// <summary>
		/// 敏捷转化物攻
		/// </summary>
		public const string _AgiToAtk = "AgiToAtk";
		/// <summary>
		/// 敏捷转化命中
		/// </summary>
		public const string _AgiToAcc = "AgiToAcc";
		/// <summary>
		/// 敏捷转化躲闪
		/// </summary>
		public const string _AgiToDod = "AgiToDod";
		/// <summary>
		/// 敏捷转化攻速
		/// </summary>
		public const string _AgiToAtkSpd = "AgiToAtkSpd";
		/// <summary>
		/// 敏捷转化暴率
		/// </summary>
		public const string _AgiToCthr = "AgiToCthr";
		/// <summary>
		/// 敏捷转化暴击伤
		/// </summary>
		public const string _AgiToCthd = "AgiToCthd";
		/// <summary>
		/// 敏捷转化移速
		/// </summary>
		public const string _AgiToMoSpd = "AgiToMoSpd";
		/// <summary>
		/// 耐力
		/// </summary>
		public const string _Sta = "Sta";
		/// <summary>
		/// 耐力转化生命
		/// </summary>
		public const string _StaToHp = "StaToHp";
		/// <summary>
		/// 耐力转化物防
		/// </summary>
		public const string _StaToDef = "StaToDef";
		/// <summary>
		/// 耐力转化生命恢复
		/// </summary>
		public const string _StaToHpRes = "StaToHpRes";
		/// <summary>
		/// 元素
		/// </summary>
		public const string _Elem = "Elem";
		/// <summary>
		/// 元素转化魔量
		/// </summary>
		public const string _ElemToMP = "ElemToMP";
		/// <summary>
		/// 元素转化元素攻击
		/// </summary>
		public const string _ElemToAtk = "ElemToAtk";
		/// <summary>
		/// 元素转化元素穿透
		/// </summary>
		public const string _ElemToElemAdd = "ElemToElemAdd";
		/// <summary>
		/// 元素转化魔量回复
		/// </summary>
		public const string _ElemToMpRes = "ElemToMpRes";
		/// <summary>
		/// 元素转化魔法冷却
		/// </summary>
		public const string _ElemToCodAc = "ElemToCodAc";
		/// <summary>
		/// 火焰伤害
		/// </summary>
		public const string _FirAtk = "FirAtk";
		/// <summary>
		/// 冰冻伤害
		/// </summary>
		public const string _IceAtk = "IceAtk";
		/// <summary>
		/// 百裂伤害
		/// </summary>
		public const string _PoiAtk = "PoiAtk";
		/// <summary>
		/// 电击伤害
		/// </summary>
		public const string _EleAtk = "EleAtk";
		/// <summary>
		/// 暗影伤害
		/// </summary>
		public const string _LigAtk = "LigAtk";
		/// <summary>
		/// 圣灭伤害
		/// </summary>
		public const string _DarAtk = "DarAtk";
		/// <summary>
		/// 火焰抗性
		/// </summary>
		public const string _FirDef = "FirDef";
		/// <summary>
		/// 冰冻抗性
		/// </summary>
		public const string _IceDef = "IceDef";
		/// <summary>
		/// 百裂抗性
		/// </summary>
		public const string _PoiDef = "PoiDef";
		/// <summary>
		/// 电击抗性
		/// </summary>
		public const string _EleDef = "EleDef";
		/// <summary>
		/// 暗影抗性
		/// </summary>
		public const string _LigDef = "LigDef";
		/// <summary>
		/// 圣灭抗性
		/// </summary>
		public const string _DarDef = "DarDef";
		/// <summary>
		/// 物攻
		/// </summary>
		public const string _Atk = "Atk";
		/// <summary>
		/// 物防
		/// </summary>
		public const string _Def = "Def";
		/// <summary>
		/// 命中
		/// </summary>
		public const string _Acc = "Acc";
		/// <summary>
		/// 躲闪
		/// </summary>
		public const string _Dod = "Dod";
		/// <summary>
		/// 元素伤穿
		/// </summary>
		public const string _ElemAdd = "ElemAdd";
		/// <summary>
		/// 攻速
		/// </summary>
		public const string _AtkSpd = "AtkSpd";
		/// <summary>
		/// 暴击率
		/// </summary>
		public const string _Cthr = "Cthr";
		/// <summary>
		/// 暴击伤害
		/// </summary>
		public const string _Cthd = "Cthd";
		/// <summary>
		/// Reader shared by every lookup in this class; volatile so the unlocked null check in
		/// Instance reads the latest reference written by another thread.
		/// </summary>
		static volatile private CSVReader _instance = null;
		/// <summary>
		/// Private lock object that guards only the first load of _instance; being private, no code
		/// outside this class can take the same lock.
		/// </summary>
		private static readonly object lockHelper = new object();

		/// <summary>
		/// Cache of built records keyed by the string ID, filled by getline and emptied only by
		/// NewInstance; records are handed out by reference, so a caller that edits a field changes
		/// what every later caller of the same ID sees.
		/// </summary>
		static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		#endregion
	#region object_function
		/// <summary>
		/// One table row as typed fields; the ObscuredInt and ObscuredFloat types from the
		/// Anti-Cheat Toolkit keep their values encoded in memory and convert implicitly to and
		/// from int and float, which is how the getter results are assigned to them below.
		/// </summary>
		public class line
		{
			/// <summary>
			/// Kept as the string read from the ID column, while Type, Level, TalentPoint and
			/// Diamond are read as ints.
			/// </summary>
			public string ID;
			public ObscuredInt Type;
			public string Name;
			public string Skin;
			public ObscuredInt Level;
			public ObscuredInt TalentPoint;
			public ObscuredInt Diamond;
			/// <summary>
			/// The only field read through getMatrixIntById instead of a scalar getter; how the
			/// cell text is split into it is decided by CSVReader.
			/// </summary>
			public MatrixInt material;
			/// <summary>
			/// Str, Agi, Sta and Elem are each followed by their conversion columns, all read as
			/// floats, so a table value such as 1.5 keeps its fraction.
			/// </summary>
			public ObscuredFloat Str;
			public ObscuredFloat StrToAtk;
			public ObscuredFloat StrToDef;
			public ObscuredFloat StrToAcc;
			public ObscuredFloat StrToCthd;
			public ObscuredFloat Agi;
			public ObscuredFloat AgiToAtk;
			public ObscuredFloat AgiToAcc;
			public ObscuredFloat AgiToDod;
			public ObscuredFloat AgiToAtkSpd;
			public ObscuredFloat AgiToCthr;
			public ObscuredFloat AgiToCthd;
			public ObscuredFloat AgiToMoSpd;
			public ObscuredFloat Sta;
			public ObscuredFloat StaToHp;
			public ObscuredFloat StaToDef;
			public ObscuredFloat StaToHpRes;
			public ObscuredFloat Elem;
			public ObscuredFloat ElemToMP;
			public ObscuredFloat ElemToAtk;
			public ObscuredFloat ElemToElemAdd;
			public ObscuredFloat ElemToMpRes;
			public ObscuredFloat ElemToCodAc;
			public ObscuredFloat FirAtk;
			public ObscuredFloat IceAtk;
			public ObscuredFloat PoiAtk;
			public ObscuredFloat EleAtk;
			public ObscuredFloat LigAtk;
			public ObscuredFloat DarAtk;
			public ObscuredFloat FirDef;
			public ObscuredFloat IceDef;
			public ObscuredFloat PoiDef;
			public ObscuredFloat EleDef;
			public ObscuredFloat LigDef;
			public ObscuredFloat DarDef;
			public ObscuredFloat Atk;
			public ObscuredFloat Def;
			public ObscuredFloat Acc;
			public ObscuredFloat Dod;
			public ObscuredFloat ElemAdd;
			public ObscuredFloat AtkSpd;
			public ObscuredFloat Cthr;
			public ObscuredFloat Cthd;
		};	/// <summary>
	/// 构造函数（用于保证单例）
	/// </summary>
		public Weapon()
		{
		}

		/// <summary>
		/// 用指定ID获取数据记录
		/// </summary>
		/// <param name="ID">指定ID</param>
		/// <returns>数据记录对象</returns>
		public static line getline( string id )
		{
			// On a miss TryGetValue leaves d null, which sends control into the build branch
			// below.
			m_datadic.TryGetValue(id, out var d);
			if (d == null)
			{
				// A new record is built on every miss, and each field is tied to its column only
				// through the matching name constant, so a column and its constant must change
				// together.
				d = new line();
				// This first Instance() call loads the reader if it is not yet set, which is why
				// the key check further down can read _instance directly.
				d.ID = Instance().getstringById(id, Weapon._ID);
				d.Type = Instance().getintById(id, Weapon._Type);
				d.Name = Instance().getstringById(id, Weapon._Name);
				d.Skin = Instance().getstringById(id, Weapon._Skin);
				d.Level = Instance().getintById(id, Weapon._Level);
				d.TalentPoint = Instance().getintById(id, Weapon._TalentPoint);
				d.Diamond = Instance().getintById(id, Weapon._Diamond);
				d.material = Instance().getMatrixIntById(id, Weapon._material);
				d.Str = Instance().getfloatById(id, Weapon._Str);
				d.StrToAtk = Instance().getfloatById(id, Weapon._StrToAtk);
				d.StrToDef = Instance().getfloatById(id, Weapon._StrToDef);
				d.StrToAcc = Instance().getfloatById(id, Weapon._StrToAcc);
				d.StrToCthd = Instance().getfloatById(id, Weapon._StrToCthd);
				d.Agi = Instance().getfloatById(id, Weapon._Agi);
				d.AgiToAtk = Instance().getfloatById(id, Weapon._AgiToAtk);
				d.AgiToAcc = Instance().getfloatById(id, Weapon._AgiToAcc);
				d.AgiToDod = Instance().getfloatById(id, Weapon._AgiToDod);
				d.AgiToAtkSpd = Instance().getfloatById(id, Weapon._AgiToAtkSpd);
				d.AgiToCthr = Instance().getfloatById(id, Weapon._AgiToCthr);
				d.AgiToCthd = Instance().getfloatById(id, Weapon._AgiToCthd);
				d.AgiToMoSpd = Instance().getfloatById(id, Weapon._AgiToMoSpd);
				d.Sta = Instance().getfloatById(id, Weapon._Sta);
				d.StaToHp = Instance().getfloatById(id, Weapon._StaToHp);
				d.StaToDef = Instance().getfloatById(id, Weapon._StaToDef);
				d.StaToHpRes = Instance().getfloatById(id, Weapon._StaToHpRes);
				d.Elem = Instance().getfloatById(id, Weapon._Elem);
				d.ElemToMP = Instance().getfloatById(id, Weapon._ElemToMP);
				d.ElemToAtk = Instance().getfloatById(id, Weapon._ElemToAtk);
				d.ElemToElemAdd = Instance().getfloatById(id, Weapon._ElemToElemAdd);
				d.ElemToMpRes = Instance().getfloatById(id, Weapon._ElemToMpRes);
				d.ElemToCodAc = Instance().getfloatById(id, Weapon._ElemToCodAc);
				d.FirAtk = Instance().getfloatById(id, Weapon._FirAtk);
				d.IceAtk = Instance().getfloatById(id, Weapon._IceAtk);
				d.PoiAtk = Instance().getfloatById(id, Weapon._PoiAtk);
				d.EleAtk = Instance().getfloatById(id, Weapon._EleAtk);
				d.LigAtk = Instance().getfloatById(id, Weapon._LigAtk);
				d.DarAtk = Instance().getfloatById(id, Weapon._DarAtk);
				d.FirDef = Instance().getfloatById(id, Weapon._FirDef);
				d.IceDef = Instance().getfloatById(id, Weapon._IceDef);
				d.PoiDef = Instance().getfloatById(id, Weapon._PoiDef);
				d.EleDef = Instance().getfloatById(id, Weapon._EleDef);
				d.LigDef = Instance().getfloatById(id, Weapon._LigDef);
				d.DarDef = Instance().getfloatById(id, Weapon._DarDef);
				d.Atk = Instance().getfloatById(id, Weapon._Atk);
				d.Def = Instance().getfloatById(id, Weapon._Def);
				d.Acc = Instance().getfloatById(id, Weapon._Acc);
				d.Dod = Instance().getfloatById(id, Weapon._Dod);
				d.ElemAdd = Instance().getfloatById(id, Weapon._ElemAdd);
				d.AtkSpd = Instance().getfloatById(id, Weapon._AtkSpd);
				d.Cthr = Instance().getfloatById(id, Weapon._Cthr);
				d.Cthd = Instance().getfloatById(id, Weapon._Cthd);
				// Reads this ID's cell in the reader's first key column, using the _instance field
				// directly and relying on the Instance() calls above having set it.
				string ss = _instance.getById(id, _instance.m_keys[0]);
				// A key cell of "-1" means the record is returned but not cached, so each later
				// call for that ID builds it again, e.g. two calls for such an ID return two
				// different line objects.
				if (!ss.Equals("-1"))
				{

					// Reached only after TryGetValue missed, so in single-threaded use the key is
					// not yet present and Add does not throw on a duplicate.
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
			// the cache entry stored under that string.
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
			// Fast path: once the reader is set, callers skip the lock entirely.
			if ( _instance == null )
			{
				lock ( lockHelper )
				{
				  // Second check inside the lock: a thread that waited here while another thread
				  // loaded the reader uses the stored reader instead of calling ConfigManager
				  // again.
				  if ( _instance == null )
				  _instance = ConfigManager.GetCsvData(typeof(Weapon).Name);
				}
			}
			return _instance;

		}
		/// <summary>
		/// Builds the reader straight from CSVReader with the class name rather than through
		/// ConfigManager, takes no lock unlike Instance, and returns the new reader.
		/// </summary>
		public static CSVReader NewInstance()
		{
			// Cleared before the swap so records built from the previous reader are not served
			// once the new one is in place.
			m_datadic.Clear();
			_instance = new CSVReader(typeof(Weapon).Name);
			return _instance;
		}
	#endregion
	}
}
