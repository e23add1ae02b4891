/*
 * Seven static table classes each turn the rows of one named CSV table into typed, cached row
 * objects. A caller asks for a row with getline, either by string id or by int id, which is turned
 * into a string first. getline looks in the class's static dictionary and, on a miss, builds a new
 * line by asking the table's CSVReader for each column by header name. The reader comes from
 * Instance(), which creates it once under a lock, or from NewInstance(), which empties the cache
 * and installs a fresh reader. Within each class, the reader reference, the lock object and the
 * row cache are static and shared by every caller.
 */
using System.Collections.Generic;
using System.Runtime;
using CodeStage.AntiCheat.ObscuredTypes;


namespace CSV
{
	/// <summary>
	///装备属性
	/// </summary>
	public class Equip
	{
        #region [成员]
        /// <summary>
        /// One parsed row of the Equip table. getline fills each field from the column named by the
        /// matching constant below. Integer and float columns are stored as ObscuredInt and
        /// ObscuredFloat from the Anti-Cheat Toolkit, which keep values encoded in memory and
        /// convert implicitly to and from plain int and float.
        /// </summary>
        public class line
		{
                ///<summary>
                ///装备ID（与item表同步） item
                ///</summary>
                public ObscuredInt id;
                
                ///<summary>
                ///初始属性类型 attr
                ///</summary>
                public ArrayInt fixAttr1;
                
                ///<summary>
                ///初始属性数量 float
                ///</summary>
                public ArrayFloat fixSector1;
                
                ///<summary>
                ///初始属性类型 attr
                ///</summary>
                public ArrayInt fixAttr2;
                
                ///<summary>
                ///初始属性数量 float
                ///</summary>
                public ArrayFloat fixSector2;
                
                ///<summary>
                ///随机属性数量 int
                ///</summary>
                public ObscuredInt randNum;
                
                ///<summary>
                ///随机属性类型 attr
                ///</summary>
                public ArrayInt randAttrs;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector1;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector2;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector3;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector4;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector5;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector6;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector7;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector8;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector9;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector10;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector11;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector12;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector13;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector14;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector15;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector16;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector17;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector18;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector19;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector20;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector21;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector22;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector23;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector24;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector25;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector26;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector27;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector28;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector29;
                
                ///<summary>
                ///随机属性数量 float
                ///</summary>
                public ArrayFloat randSector30;
                
                ///<summary>
                ///套装id
                ///</summary>
                public ArrayInt setNum;
                
                ///<summary>
                ///可分解
                ///</summary>
                public ObscuredInt resolve;
                
                ///<summary>
                ///可重组
                ///</summary>
                public ObscuredInt rebuild;
                
                ///<summary>
                ///火焰属性抗性
                ///</summary>
                public ObscuredFloat FirDef;
                
                ///<summary>
                ///附加：火焰属性抗性
                ///</summary>
                public ObscuredFloat FirDefAdd;
                
                ///<summary>
                ///寒冰属性抗性
                ///</summary>
                public ObscuredFloat IceDef;
                
                ///<summary>
                ///附加：寒冰属性抗性
                ///</summary>
                public ObscuredFloat IceDefAdd;
                
                ///<summary>
                ///中毒属性抗性
                ///</summary>
                public ObscuredFloat PoiDef;
                
                ///<summary>
                ///附加：中毒属性抗性
                ///</summary>
                public ObscuredFloat PoiDefAdd;
                
                ///<summary>
                ///灵能属性抗性
                ///</summary>
                public ObscuredFloat EleDef;
                
                ///<summary>
                ///附加：灵能属性抗性
                ///</summary>
                public ObscuredFloat EleDefAdd;
                
                ///<summary>
                ///闪电属性抗性
                ///</summary>
                public ObscuredFloat LigDef;
                
                ///<summary>
                ///LigDefAdd
                ///</summary>
                public ObscuredFloat LigDefAdd;
                
                ///<summary>
                ///暗影属性抗性
                ///</summary>
                public ObscuredFloat DarDef;
                
                ///<summary>
                ///附加：暗影属性抗性
                ///</summary>
                public ObscuredFloat DarDefAdd;
                
                ///<summary>
                ///负重
                ///</summary>
                public ObscuredFloat Weight;
                
                ///<summary>
                ///免疫减速标记（null/move）
                ///</summary>
                public string immue_sign;
                
                ///<summary>
                ///掉落id EquipDrop
                ///</summary>
                public ObscuredInt dropId;
        }

		/// <summary>
		/// These string values are the header names getline passes to the reader, so each must
		/// match a header in the Equip table exactly. The identifiers themselves are used only in
		/// code.
		/// </summary>
		public const string _id = "id";			///<desc:装备ID（与item表同步） item
		public const string _fixAttr1 = "fixAttr1";			///<desc:初始属性类型 attr
		public const string _fixSector1 = "fixSector1";			///<desc:初始属性数量 float
		public const string _fixAttr2 = "fixAttr2";			///<desc:初始属性类型 attr
		public const string _fixSector2 = "fixSector2";			///<desc:初始属性数量 float
		/// <summary>
		/// This column is read as one integer through getintById, unlike the neighbouring randAttrs
		/// and randSector columns, which getline reads as arrays.
		/// </summary>
		public const string _randNum = "randNum";			///<desc:随机属性数量 int
		public const string _randAttrs = "randAttrs";			///<desc:随机属性类型 attr
		/// <summary>
		/// The thirty randSector constants map one-to-one onto the thirty randSector fields of
		/// line. Adding another sector means adding a field, a constant and a read statement in
		/// getline together.
		/// </summary>
		public const string _randSector1 = "randSector1";			///<desc:随机属性数量 float
		public const string _randSector2 = "randSector2";			///<desc:随机属性数量 float
		public const string _randSector3 = "randSector3";			///<desc:随机属性数量 float
		public const string _randSector4 = "randSector4";			///<desc:随机属性数量 float
		public const string _randSector5 = "randSector5";			///<desc:随机属性数量 float
		public const string _randSector6 = "randSector6";			///<desc:随机属性数量 float
		public const string _randSector7 = "randSector7";			///<desc:随机属性数量 float
		public const string _randSector8 = "randSector8";			///<desc:随机属性数量 float
		public const string _randSector9 = "randSector9";			///<desc:随机属性数量 float
		public const string _randSector10 = "randSector10";			///<desc:随机属性数量 float
		public const string _randSector11 = "randSector11";			///<desc:随机属性数量 float
		public const string _randSector12 = "randSector12";			///<desc:随机属性数量 float
		public const string _randSector13 = "randSector13";			///<desc:随机属性数量 float
		public const string _randSector14 = "randSector14";			///<desc:随机属性数量 float
		public const string _randSector15 = "randSector15";			///<desc:随机属性数量 float
		public const string _randSector16 = "randSector16";			///<desc:随机属性数量 float
		public const string _randSector17 = "randSector17";			///<desc:随机属性数量 float
		public const string _randSector18 = "randSector18";			///<desc:随机属性数量 float
		public const string _randSector19 = "randSector19";			///<desc:随机属性数量 float
		public const string _randSector20 = "randSector20";			///<desc:随机属性数量 float
		public const string _randSector21 = "randSector21";			///<desc:随机属性数量 float
		public const string _randSector22 = "randSector22";			///<desc:随机属性数量 float
		public const string _randSector23 = "randSector23";			///<desc:随机属性数量 float
		public const string _randSector24 = "randSector24";			///<desc:随机属性数量 float
		public const string _randSector25 = "randSector25";			///<desc:随机属性数量 float
		public const string _randSector26 = "randSector26";			///<desc:随机属性数量 float
		public const string _randSector27 = "randSector27";			///<desc:随机属性数量 float
		public const string _randSector28 = "randSector28";			///<desc:随机属性数量 float
		public const string _randSector29 = "randSector29";			///<desc:随机属性数量 float
		public const string _randSector30 = "randSector30";			///<desc:随机属性数量 float
		public const string _setNum = "setNum";			///<desc:套装id
		public const string _resolve = "resolve";			///<desc:可分解
		public const string _rebuild = "rebuild";			///<desc:可重组
		public const string _FirDef = "FirDef";			///<desc:火焰属性抗性
		public const string _FirDefAdd = "FirDefAdd";			///<desc:附加：火焰属性抗性
		public const string _IceDef = "IceDef";			///<desc:寒冰属性抗性
		public const string _IceDefAdd = "IceDefAdd";			///<desc:附加：寒冰属性抗性
		public const string _PoiDef = "PoiDef";			///<desc:中毒属性抗性
		public const string _PoiDefAdd = "PoiDefAdd";			///<desc:附加：中毒属性抗性
		public const string _EleDef = "EleDef";			///<desc:灵能属性抗性
		public const string _EleDefAdd = "EleDefAdd";			///<desc:附加：灵能属性抗性
		public const string _LigDef = "LigDef";			///<desc:闪电属性抗性
		public const string _LigDefAdd = "LigDefAdd";			///<desc:LigDefAdd
		public const string _DarDef = "DarDef";			///<desc:暗影属性抗性
		public const string _DarDefAdd = "DarDefAdd";			///<desc:附加：暗影属性抗性
		public const string _Weight = "Weight";			///<desc:负重
		public const string _immue_sign = "immue_sign";			///<desc:免疫减速标记（null/move）
		public const string _dropId = "dropId";			///<desc:掉落id EquipDrop
		#endregion

		#region [方法]
		/// <summary>
		/// The class keeps only static state, so an instance made here carries no data of its own.
		/// All row access goes through the static getline methods.
		/// </summary>
		public Equip()
		{

		}
		/// <summary>
		/// Returns the cached line for this id when there is one, otherwise reads all 55 columns
		/// for the id and builds a new line. A cached id hands the same object to every later
		/// caller, so changing a field on the result changes it for the whole program until
		/// NewInstance clears the cache.
		/// </summary>
		public static Equip.line getline(string id)
		{
		    Equip.line ret;
		    // TryGetValue leaves ret null on a miss, which sends control into the build branch.
		    // Add below only ever stores a freshly built non-null line, so a hit always skips the
		    // rebuild.
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new Equip.line();
			// Every column read goes through Instance() rather than _instance, so the first read
			// creates the reader if nothing has done so yet. The (int) and (float) casts turn the
			// reader's result into a plain value, which then converts implicitly into the obscured
			// field type.
			ret.id  = (int)Instance().getintById(id,_id);
			// Array columns are assigned as the reader returns them, with no cast. fixAttr1 pairs
			// by name with fixSector1, and fixAttr2 with fixSector2, but nothing here checks that
			// paired arrays have equal lengths.
			ret.fixAttr1  = Instance().getArrayIntById(id,_fixAttr1);
			ret.fixSector1  = Instance().getArrayFloatById(id,_fixSector1);
			ret.fixAttr2  = Instance().getArrayIntById(id,_fixAttr2);
			ret.fixSector2  = Instance().getArrayFloatById(id,_fixSector2);
			ret.randNum  = (int)Instance().getintById(id,_randNum);
			ret.randAttrs  = Instance().getArrayIntById(id,_randAttrs);
			ret.randSector1  = Instance().getArrayFloatById(id,_randSector1);
			ret.randSector2  = Instance().getArrayFloatById(id,_randSector2);
			ret.randSector3  = Instance().getArrayFloatById(id,_randSector3);
			ret.randSector4  = Instance().getArrayFloatById(id,_randSector4);
			ret.randSector5  = Instance().getArrayFloatById(id,_randSector5);
			ret.randSector6  = Instance().getArrayFloatById(id,_randSector6);
			ret.randSector7  = Instance().getArrayFloatById(id,_randSector7);
			ret.randSector8  = Instance().getArrayFloatById(id,_randSector8);
			ret.randSector9  = Instance().getArrayFloatById(id,_randSector9);
			ret.randSector10  = Instance().getArrayFloatById(id,_randSector10);
			ret.randSector11  = Instance().getArrayFloatById(id,_randSector11);
			ret.randSector12  = Instance().getArrayFloatById(id,_randSector12);
			ret.randSector13  = Instance().getArrayFloatById(id,_randSector13);
			ret.randSector14  = Instance().getArrayFloatById(id,_randSector14);
			ret.randSector15  = Instance().getArrayFloatById(id,_randSector15);
			ret.randSector16  = Instance().getArrayFloatById(id,_randSector16);
			ret.randSector17  = Instance().getArrayFloatById(id,_randSector17);
			ret.randSector18  = Instance().getArrayFloatById(id,_randSector18);
			ret.randSector19  = Instance().getArrayFloatById(id,_randSector19);
			ret.randSector20  = Instance().getArrayFloatById(id,_randSector20);
			ret.randSector21  = Instance().getArrayFloatById(id,_randSector21);
			ret.randSector22  = Instance().getArrayFloatById(id,_randSector22);
			ret.randSector23  = Instance().getArrayFloatById(id,_randSector23);
			ret.randSector24  = Instance().getArrayFloatById(id,_randSector24);
			ret.randSector25  = Instance().getArrayFloatById(id,_randSector25);
			ret.randSector26  = Instance().getArrayFloatById(id,_randSector26);
			ret.randSector27  = Instance().getArrayFloatById(id,_randSector27);
			ret.randSector28  = Instance().getArrayFloatById(id,_randSector28);
			ret.randSector29  = Instance().getArrayFloatById(id,_randSector29);
			ret.randSector30  = Instance().getArrayFloatById(id,_randSector30);
			ret.setNum  = Instance().getArrayIntById(id,_setNum);
			ret.resolve  = (int)Instance().getintById(id,_resolve);
			ret.rebuild  = (int)Instance().getintById(id,_rebuild);
			ret.FirDef  = (float)Instance().getfloatById(id,_FirDef);
			ret.FirDefAdd  = (float)Instance().getfloatById(id,_FirDefAdd);
			ret.IceDef  = (float)Instance().getfloatById(id,_IceDef);
			ret.IceDefAdd  = (float)Instance().getfloatById(id,_IceDefAdd);
			ret.PoiDef  = (float)Instance().getfloatById(id,_PoiDef);
			ret.PoiDefAdd  = (float)Instance().getfloatById(id,_PoiDefAdd);
			ret.EleDef  = (float)Instance().getfloatById(id,_EleDef);
			ret.EleDefAdd  = (float)Instance().getfloatById(id,_EleDefAdd);
			ret.LigDef  = (float)Instance().getfloatById(id,_LigDef);
			ret.LigDefAdd  = (float)Instance().getfloatById(id,_LigDefAdd);
			ret.DarDef  = (float)Instance().getfloatById(id,_DarDef);
			ret.DarDefAdd  = (float)Instance().getfloatById(id,_DarDefAdd);
			ret.Weight  = (float)Instance().getfloatById(id,_Weight);
			ret.immue_sign  = Instance().getstringById(id,_immue_sign);
			ret.dropId  = (int)Instance().getintById(id,_dropId);
                // This can use _instance directly because the reads above went through Instance(),
                // so the field is already set. It fetches the value this row holds in the column
                // named by the first entry of the reader's m_keys.
                string str = _instance.getById(id, _instance.m_keys[0]);
                // Only a result other than "-1" lets the line into the cache. If the check gives
                // "-1" for id "5", for example, every getline("5") call repeats all 55 column
                // reads and returns a new object each time.
                if (str != "-1")
                {
                    // Add throws on a key that is already present. This line is reached only after
                    // TryGetValue missed for the same id earlier in this call.
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		/// <summary>
		/// Converts the int through StringTool.toString and delegates, so int and string callers go
		/// through the same string-keyed dictionary.
		/// </summary>
		public static Equip.line getline(int id)
		{
		    return Equip.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件Equip的CSVReader
		public static CSVReader Instance()
		{
			// Double-checked locking: this outer test skips the lock once the reader exists. The
			// inner test below stops a second thread that also saw null from asking ConfigManager
			// for the table again.
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// Instance() takes the reader from ConfigManager.GetCsvData with the table
						// name, whereas NewInstance constructs a CSVReader directly.
						_instance = ConfigManager.GetCsvData("Equip");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件Equip的CSVReader
		public static CSVReader NewInstance()
		{
            // Clearing first drops every line parsed from the previous reader, so the next getline
            // for any id reads it again from the new reader.
            m_datadic.Clear();
            // Assigned without taking lockHelper. From here on, Instance() returns this reader
            // because _instance is no longer null.
            _instance = new CSVReader("Equip");
            return _instance;
		}
		/// <summary>
		/// volatile makes the reference written inside the lock visible to threads that read it on
		/// the unlocked fast path of Instance().
		/// </summary>
		private static volatile CSVReader _instance = null;
		/// <summary>
		/// Each table class has its own private lock object, so creating one table's reader never
		/// waits on another table's lock.
		/// </summary>
		private static readonly object lockHelper = new object();
		/// <summary>
		/// Per-table row cache keyed by the string id. Both getline overloads share it, and only
		/// NewInstance empties it.
		/// </summary>
		private static Dictionary<string,Equip.line> m_datadic = new Dictionary< string, Equip.line>();

	#endregion
    }


	/// <summary>
	///装备掉落
	/// </summary>
	public class EquipDrop
	{
        #region [成员]
        /// <summary>
        /// One parsed row of the EquipDrop table: a float per star tier from 5 down to 1, two set
        /// floats, a float twoFix and a plain-text name.
        /// </summary>
        public class line
		{
                ///<summary>
                ///装备ID（与item表同步）
                ///</summary>
                public ObscuredInt id;
                
                ///<summary>
                ///备注
                ///</summary>
                public string name;
                
                ///<summary>
                ///5星
                ///</summary>
                public ObscuredFloat ratio5;
                
                ///<summary>
                ///4星
                ///</summary>
                public ObscuredFloat ratio4;
                
                ///<summary>
                ///3星
                ///</summary>
                public ObscuredFloat ratio3;
                
                ///<summary>
                ///2星
                ///</summary>
                public ObscuredFloat ratio2;
                
                ///<summary>
                ///1星
                ///</summary>
                public ObscuredFloat ratio1;
                
                ///<summary>
                ///出现套装的概率
                ///</summary>
                public ObscuredFloat set5;
                
                ///<summary>
                ///出现套装的概率
                ///</summary>
                public ObscuredFloat set4;
                
                ///<summary>
                ///初始属性类型 attr
                ///</summary>
                public ObscuredFloat twoFix;
        }

		/// <summary>
		/// Header names for the EquipDrop table. getline looks columns up by these exact strings.
		/// </summary>
		public const string _id = "id";			///<desc:装备ID（与item表同步）
		public const string _name = "name";			///<desc:备注
		public const string _ratio5 = "ratio5";			///<desc:5星
		public const string _ratio4 = "ratio4";			///<desc:4星
		public const string _ratio3 = "ratio3";			///<desc:3星
		public const string _ratio2 = "ratio2";			///<desc:2星
		public const string _ratio1 = "ratio1";			///<desc:1星
		public const string _set5 = "set5";			///<desc:出现套装的概率
		public const string _set4 = "set4";			///<desc:出现套装的概率
		public const string _twoFix = "twoFix";			///<desc:初始属性类型 attr
		#endregion

		#region [方法]
		public EquipDrop()
		{

		}
		/// <summary>
		/// Same cache-through lookup as Equip.getline, but only ten columns are read for each id
		/// that misses the cache.
		/// </summary>
		public static EquipDrop.line getline(string id)
		{
		    EquipDrop.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new EquipDrop.line();
			ret.id  = (int)Instance().getintById(id,_id);
			// name is the only column here read through getstringById, so it stays a plain string
			// rather than an obscured type.
			ret.name  = Instance().getstringById(id,_name);
			ret.ratio5  = (float)Instance().getfloatById(id,_ratio5);
			ret.ratio4  = (float)Instance().getfloatById(id,_ratio4);
			ret.ratio3  = (float)Instance().getfloatById(id,_ratio3);
			ret.ratio2  = (float)Instance().getfloatById(id,_ratio2);
			ret.ratio1  = (float)Instance().getfloatById(id,_ratio1);
			ret.set5  = (float)Instance().getfloatById(id,_set5);
			ret.set4  = (float)Instance().getfloatById(id,_set4);
			ret.twoFix  = (float)Instance().getfloatById(id,_twoFix);
                // Caching again depends on the first key column of this reader. A "-1" there means
                // the line is rebuilt on every call for that id.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		/// <summary>
		/// The int id is turned into a string before lookup, so getline(7) and getline("7") hit the
		/// same cache entry only if StringTool.toString(7) yields "7".
		/// </summary>
		public static EquipDrop.line getline(int id)
		{
		    return EquipDrop.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件EquipDrop的CSVReader
		public static CSVReader Instance()
		{
			// Creates the EquipDrop reader at most once per program under lockHelper, unless
			// NewInstance replaces it later.
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// The table name passed here must match the one NewInstance uses, or the
						// two paths would load different data.
						_instance = ConfigManager.GetCsvData("EquipDrop");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件EquipDrop的CSVReader
		public static CSVReader NewInstance()
		{
            // Empties the EquipDrop cache so stale lines from the old reader are not returned once
            // _instance changes.
            m_datadic.Clear();
            _instance = new CSVReader("EquipDrop");
            return _instance;
		}
		/// <summary>
		/// Written by Instance() under the lock and by NewInstance without it. Read without a lock
		/// everywhere else.
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		/// <summary>
		/// Holds only lines whose key check did not give "-1". Other ids are never stored here.
		/// </summary>
		private static Dictionary<string,EquipDrop.line> m_datadic = new Dictionary< string, EquipDrop.line>();

	#endregion
    }


	/// <summary>
	///装备基础属性
	/// </summary>
	public class EquipGameble
	{
        #region [成员]
        /// <summary>
        /// Unlike the other row types, this one has no id field. The row is identified only by the
        /// key passed to getline, and slot is an ordinary column.
        /// </summary>
        public class line
		{
                ///<summary>
                ///装备部位	（对不同部位，累计的属性不一样）
                ///</summary>
                public ObscuredInt slot;
                
                ///<summary>
                ///品质5基础属性成长
                ///</summary>
                public ObscuredFloat ratio5;
                
                ///<summary>
                ///品质4基础属性成长
                ///</summary>
                public ObscuredFloat ratio4;
                
                ///<summary>
                ///品质3基础属性成长
                ///</summary>
                public ObscuredFloat ratio3;
                
                ///<summary>
                ///品质2基础属性成长
                ///</summary>
                public ObscuredFloat ratio2;
                
                ///<summary>
                ///品质1基础属性成长
                ///</summary>
                public ObscuredFloat ratio1;
                
                ///<summary>
                ///激活品质5基础属性成长
                ///</summary>
                public ObscuredFloat set5;
                
                ///<summary>
                ///激活品质4基础属性成长
                ///</summary>
                public ObscuredFloat set4;
                
                ///<summary>
                ///每阶强化所增强幅度	（即计算 随机属性强化 或者 基础属性强化 使用的倍幅）
                ///</summary>
                public ObscuredFloat actBonus;
                
                ///<summary>
                ///等级9强化的属性增强比例
                ///</summary>
                public ObscuredFloat level9;
                
                ///<summary>
                ///等级8强化的属性增强比例
                ///</summary>
                public ObscuredFloat level8;
                
                ///<summary>
                ///等级7强化的属性增强比例
                ///</summary>
                public ObscuredFloat level7;
                
                ///<summary>
                ///等级6强化的属性增强比例
                ///</summary>
                public ObscuredFloat level6;
                
                ///<summary>
                ///等级5强化的属性增强比例
                ///</summary>
                public ObscuredFloat level5;
                
                ///<summary>
                ///等级4强化的属性增强比例
                ///</summary>
                public ObscuredFloat level4;
                
                ///<summary>
                ///等级3强化的属性增强比例
                ///</summary>
                public ObscuredFloat level3;
                
                ///<summary>
                ///等级2强化的属性增强比例
                ///</summary>
                public ObscuredFloat level2;
                
                ///<summary>
                ///等级1强化的属性增强比例
                ///</summary>
                public ObscuredFloat level1;
                
                ///<summary>
                ///等级0强化的属性增强比例
                ///</summary>
                public ObscuredFloat level0;
        }

		/// <summary>
		/// Header names for the EquipGameble table. The level constants run from level9 down to
		/// level0, matching the field order.
		/// </summary>
		public const string _slot = "slot";			///<desc:装备部位	（对不同部位，累计的属性不一样）
		public const string _ratio5 = "ratio5";			///<desc:品质5基础属性成长
		public const string _ratio4 = "ratio4";			///<desc:品质4基础属性成长
		public const string _ratio3 = "ratio3";			///<desc:品质3基础属性成长
		public const string _ratio2 = "ratio2";			///<desc:品质2基础属性成长
		public const string _ratio1 = "ratio1";			///<desc:品质1基础属性成长
		public const string _set5 = "set5";			///<desc:激活品质5基础属性成长
		public const string _set4 = "set4";			///<desc:激活品质4基础属性成长
		public const string _actBonus = "actBonus";			///<desc:每阶强化所增强幅度	（即计算 随机属性强化 或者 基础属性强化 使用的倍幅）
		public const string _level9 = "level9";			///<desc:等级9强化的属性增强比例
		public const string _level8 = "level8";			///<desc:等级8强化的属性增强比例
		public const string _level7 = "level7";			///<desc:等级7强化的属性增强比例
		public const string _level6 = "level6";			///<desc:等级6强化的属性增强比例
		public const string _level5 = "level5";			///<desc:等级5强化的属性增强比例
		public const string _level4 = "level4";			///<desc:等级4强化的属性增强比例
		public const string _level3 = "level3";			///<desc:等级3强化的属性增强比例
		public const string _level2 = "level2";			///<desc:等级2强化的属性增强比例
		public const string _level1 = "level1";			///<desc:等级1强化的属性增强比例
		public const string _level0 = "level0";			///<desc:等级0强化的属性增强比例
		#endregion

		#region [方法]
		public EquipGameble()
		{

		}
		/// <summary>
		/// Reads 19 float and int columns for the id on a cache miss. The key column checked below
		/// comes from the reader's m_keys, not from any field of this line.
		/// </summary>
		public static EquipGameble.line getline(string id)
		{
		    EquipGameble.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new EquipGameble.line();
			// slot is read as an int column like any other. The lookup itself uses the id
			// argument, not this value.
			ret.slot  = (int)Instance().getintById(id,_slot);
			ret.ratio5  = (float)Instance().getfloatById(id,_ratio5);
			ret.ratio4  = (float)Instance().getfloatById(id,_ratio4);
			ret.ratio3  = (float)Instance().getfloatById(id,_ratio3);
			ret.ratio2  = (float)Instance().getfloatById(id,_ratio2);
			ret.ratio1  = (float)Instance().getfloatById(id,_ratio1);
			ret.set5  = (float)Instance().getfloatById(id,_set5);
			ret.set4  = (float)Instance().getfloatById(id,_set4);
			ret.actBonus  = (float)Instance().getfloatById(id,_actBonus);
			// The ten level columns are read one by one from level9 to level0. The order of these
			// reads has no effect on the result, since each looks up its own column by name.
			ret.level9  = (float)Instance().getfloatById(id,_level9);
			ret.level8  = (float)Instance().getfloatById(id,_level8);
			ret.level7  = (float)Instance().getfloatById(id,_level7);
			ret.level6  = (float)Instance().getfloatById(id,_level6);
			ret.level5  = (float)Instance().getfloatById(id,_level5);
			ret.level4  = (float)Instance().getfloatById(id,_level4);
			ret.level3  = (float)Instance().getfloatById(id,_level3);
			ret.level2  = (float)Instance().getfloatById(id,_level2);
			ret.level1  = (float)Instance().getfloatById(id,_level1);
			ret.level0  = (float)Instance().getfloatById(id,_level0);
                // Whether this line is cached depends only on the reader's first key column for
                // this id, not on any value stored in the line.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    // On a cache hit this returns the stored object without reading the table again, so
		    // later changes to the reader's data are not seen until NewInstance.
		    return ret;
		}
		public static EquipGameble.line getline(int id)
		{
		    return EquipGameble.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件EquipGameble的CSVReader
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// EquipGameble gets its own reader instance, separate from the other
						// tables' readers.
						_instance = ConfigManager.GetCsvData("EquipGameble");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件EquipGameble的CSVReader
		public static CSVReader NewInstance()
		{
            // NewInstance must be called for each table separately; clearing this cache leaves the
            // other tables' caches untouched.
            m_datadic.Clear();
            _instance = new CSVReader("EquipGameble");
            return _instance;
		}
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,EquipGameble.line> m_datadic = new Dictionary< string, EquipGameble.line>();

	#endregion
    }


	/// <summary>
	///装备基础属性强化价格
	/// </summary>
	public class EquipGamebleCount
	{
        #region [成员]
        /// <summary>
        /// Two integer columns. Per the description of ID, it holds an equipment slot rather than
        /// an Equip table id.
        /// </summary>
        public class line
		{
                ///<summary>
                ///装备ID 装备部位（非 Equip表中的ID）
                ///</summary>
                public ObscuredInt ID;
                
                ///<summary>
                ///价格
                ///</summary>
                public ObscuredInt price;
        }

		/// <summary>
		/// The header is the upper-case "ID", unlike the lower-case "id" of most tables here, so
		/// the case of this string must match the table.
		/// </summary>
		public const string _ID = "ID";			///<desc:装备ID 装备部位（非 Equip表中的ID）
		public const string _price = "price";			///<desc:价格
		#endregion

		#region [方法]
		public EquipGamebleCount()
		{

		}
		/// <summary>
		/// Builds a two-field line on a miss. Only ID and price are read before the key check.
		/// </summary>
		public static EquipGamebleCount.line getline(string id)
		{
		    EquipGamebleCount.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new EquipGamebleCount.line();
			// Both columns are read as ints and cast before being stored as ObscuredInt.
			ret.ID  = (int)Instance().getintById(id,_ID);
			ret.price  = (int)Instance().getintById(id,_price);
                // The "-1" test decides caching as in the other tables. A line is still returned
                // either way.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		public static EquipGamebleCount.line getline(int id)
		{
		    return EquipGamebleCount.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件EquipGamebleCount的CSVReader
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// Lazily loads the EquipGamebleCount table on the first getline or direct
						// Instance() call.
						_instance = ConfigManager.GetCsvData("EquipGamebleCount");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件EquipGamebleCount的CSVReader
		public static CSVReader NewInstance()
		{
            // Resets the price cache so the next lookups read prices from the new reader.
            m_datadic.Clear();
            _instance = new CSVReader("EquipGamebleCount");
            return _instance;
		}
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		/// <summary>
		/// Cache keyed by the string form of the id passed in, which may be a slot number rather
		/// than an Equip id.
		/// </summary>
		private static Dictionary<string,EquipGamebleCount.line> m_datadic = new Dictionary< string, EquipGamebleCount.line>();

	#endregion
    }


	/// <summary>
	///装备表
	/// </summary>
	public class EquipInfo
	{
        #region [成员]
        /// <summary>
        /// One parsed row of the EquipInfo table. Five integer columns plus a string name. The type
        /// and quality numbers are kept as raw integers and are not mapped to any enum here.
        /// </summary>
        public class line
		{
                ///<summary>
                ///装备ID（非Item表ID）
                ///</summary>
                public ObscuredInt id;
                
                ///<summary>
                ///装备类型    、1 武器  2 防具  3 耳环  4戒指  5项链  6杂货
                ///</summary>
                public ObscuredInt type;
                
                ///<summary>
                ///装备品质   1普通  2精良  3稀有  4史诗  5传说
                ///</summary>
                public ObscuredInt quality;
                
                ///<summary>
                ///是否为套装
                ///</summary>
                public ObscuredInt isSet;
                
                ///<summary>
                ///等级
                ///</summary>
                public ObscuredInt lv;
                
                ///<summary>
                ///名字
                ///</summary>
                public string name;
        }

		/// <summary>
		/// Header names for EquipInfo. Per the description of id, these ids are not Item table ids,
		/// so they are a different key space from Equip.
		/// </summary>
		public const string _id = "id";			///<desc:装备ID（非Item表ID）
		public const string _type = "type";			///<desc:装备类型    、1 武器  2 防具  3 耳环  4戒指  5项链  6杂货
		public const string _quality = "quality";			///<desc:装备品质   1普通  2精良  3稀有  4史诗  5传说
		public const string _isSet = "isSet";			///<desc:是否为套装
		public const string _lv = "lv";			///<desc:等级
		public const string _name = "name";			///<desc:名字
		#endregion

		#region [方法]
		public EquipInfo()
		{

		}
		/// <summary>
		/// Reads six columns for the id on a cache miss and applies the same "-1" key check before
		/// storing.
		/// </summary>
		public static EquipInfo.line getline(string id)
		{
		    EquipInfo.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new EquipInfo.line();
			ret.id  = (int)Instance().getintById(id,_id);
			ret.type  = (int)Instance().getintById(id,_type);
			ret.quality  = (int)Instance().getintById(id,_quality);
			ret.isSet  = (int)Instance().getintById(id,_isSet);
			ret.lv  = (int)Instance().getintById(id,_lv);
			// name is read as a string and stored uncached by type, only as part of the cached
			// line.
			ret.name  = Instance().getstringById(id,_name);
                // The key check reads the reader's first key column for this id again, after all
                // six field reads.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		public static EquipInfo.line getline(int id)
		{
		    return EquipInfo.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件EquipInfo的CSVReader
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// The table name "EquipInfo" selects which CSV data ConfigManager returns.
						_instance = ConfigManager.GetCsvData("EquipInfo");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件EquipInfo的CSVReader
		public static CSVReader NewInstance()
		{
            // Clears the EquipInfo cache before swapping readers, so the next getline rereads each
            // id.
            m_datadic.Clear();
            _instance = new CSVReader("EquipInfo");
            return _instance;
		}
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,EquipInfo.line> m_datadic = new Dictionary< string, EquipInfo.line>();

	#endregion
    }


	/// <summary>
	///商店
	/// </summary>
	public class FieldMerchant
	{
        #region [成员]
        /// <summary>
        /// One parsed row of the FieldMerchant table, with eight integer columns. Only expendTyep
        /// carries a description of its values.
        /// </summary>
        public class line
		{
                /// <summary>
                /// ID, group, pos, exist, y and x are stored as read. No range or relation among
                /// them is checked here.
                /// </summary>
                public ObscuredInt ID;
                public ObscuredInt group;
                public ObscuredInt pos;
                public ObscuredInt exist;
                public ObscuredInt y;
                public ObscuredInt x;
                
                ///<summary>
                ///0：金币 1：水晶 2：狩魂玉 3：碎片
                ///</summary>
                public ObscuredInt expendTyep;
                public ObscuredInt CommdityRandomID;
        }

		/// <summary>
		/// Header names for FieldMerchant. The _x and _y constants map to the single-letter headers
		/// "x" and "y".
		/// </summary>
		public const string _ID = "ID";
		public const string _group = "group";
		public const string _pos = "pos";
		public const string _exist = "exist";
		public const string _y = "y";
		public const string _x = "x";
		/// <summary>
		/// The header string is spelled "expendTyep", and the table header has to match that exact
		/// spelling for the lookup to find the column.
		/// </summary>
		public const string _expendTyep = "expendTyep";			///<desc:0：金币 1：水晶 2：狩魂玉 3：碎片
		public const string _CommdityRandomID = "CommdityRandomID";
		#endregion

		#region [方法]
		public FieldMerchant()
		{

		}
		/// <summary>
		/// Reads all eight integer columns for the id on a cache miss, each through getintById with
		/// an (int) cast.
		/// </summary>
		public static FieldMerchant.line getline(string id)
		{
		    FieldMerchant.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new FieldMerchant.line();
			ret.ID  = (int)Instance().getintById(id,_ID);
			ret.group  = (int)Instance().getintById(id,_group);
			ret.pos  = (int)Instance().getintById(id,_pos);
			ret.exist  = (int)Instance().getintById(id,_exist);
			ret.y  = (int)Instance().getintById(id,_y);
			ret.x  = (int)Instance().getintById(id,_x);
			ret.expendTyep  = (int)Instance().getintById(id,_expendTyep);
			// CommdityRandomID is read here as an integer, like the other columns.
			ret.CommdityRandomID  = (int)Instance().getintById(id,_CommdityRandomID);
                // Caching again depends on the first key column of this reader not giving "-1" for
                // the id.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		public static FieldMerchant.line getline(int id)
		{
		    return FieldMerchant.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件FieldMerchant的CSVReader
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// Creates the FieldMerchant reader through ConfigManager the first time
						// any getline or Instance() call needs it.
						_instance = ConfigManager.GetCsvData("FieldMerchant");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件FieldMerchant的CSVReader
		public static CSVReader NewInstance()
		{
            // Clears cached merchant rows before installing the new reader.
            m_datadic.Clear();
            _instance = new CSVReader("FieldMerchant");
            return _instance;
		}
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,FieldMerchant.line> m_datadic = new Dictionary< string, FieldMerchant.line>();

	#endregion
    }


	/// <summary>
	///不同调度的地图随机生成关卡
	/// </summary>
	public class FixLevels
	{
        #region [成员]
        /// <summary>
        /// One parsed row of the FixLevels table: an int id, an array of level strings and an array
        /// of door ints.
        /// </summary>
        public class line
		{
                ///<summary>
                ///调度--参考boarddido表 Id（预留）
                ///</summary>
                public ObscuredInt id;
                
                ///<summary>
                ///没有大门的关卡XXX/Chapter_1Level10以上的不刷新没有大门的房间  直接删除没有门的自由移动的房间
                ///</summary>
                public ArrayString levels;
                
                ///<summary>
                ///你没解锁此房间前情况下，你无法进入组合方式不列入其中            有大门的关卡 -1就是空缺
                ///</summary>
                public ArrayInt entryDoors;
        }

		/// <summary>
		/// Header names for FixLevels. The id, levels and entryDoors fields each come from the
		/// column with the matching name.
		/// </summary>
		public const string _id = "id";			///<desc:调度--参考boarddido表 Id（预留）
		public const string _levels = "levels";			///<desc:没有大门的关卡XXX/Chapter_1Level10以上的不刷新没有大门的房间  直接删除没有门的自由移动的房间
		public const string _entryDoors = "entryDoors";			///<desc:你没解锁此房间前情况下，你无法进入组合方式不列入其中            有大门的关卡 -1就是空缺
		#endregion

		#region [方法]
		public FixLevels()
		{

		}
		/// <summary>
		/// Reads three columns for the id on a miss: one int and two arrays.
		/// </summary>
		public static FixLevels.line getline(string id)
		{
		    FixLevels.line ret;
		    m_datadic.TryGetValue(id,out ret);
		    if (ret == null)
		    {
            ret = new FixLevels.line();
			ret.id  = (int)Instance().getintById(id,_id);
			// levels is the only column in this document read through getArrayStringById.
			ret.levels  = Instance().getArrayStringById(id,_levels);
			// entryDoors is read as an int array. Its entries are not checked against levels here.
			ret.entryDoors  = Instance().getArrayIntById(id,_entryDoors);
                // After the three reads, this key-column check decides whether the line goes into
                // the cache.
                string str = _instance.getById(id, _instance.m_keys[0]);
                if (str != "-1")
                {
                    m_datadic.Add(id, ret);
                }
            }
		    return ret;
		}
		public static FixLevels.line getline(int id)
		{
		    return FixLevels.getline(StringTool.toString(id));
		}

		/// 返回针对CSV文件FixLevels的CSVReader
		public static CSVReader Instance()
		{
			if(_instance == null)
			{
				lock(lockHelper)
				{
					if(_instance == null)
					{
						// Loads the FixLevels table through ConfigManager on first use.
						_instance = ConfigManager.GetCsvData("FixLevels");
					}
				}            
            }
			return _instance;
		}

		/// 重新创建针对CSV文件FixLevels的CSVReader
		public static CSVReader NewInstance()
		{
            // Empties the FixLevels cache so every id is read again from the reader installed on
            // the next line.
            m_datadic.Clear();
            _instance = new CSVReader("FixLevels");
            return _instance;
		}
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		private static Dictionary<string,FixLevels.line> m_datadic = new Dictionary< string, FixLevels.line>();

	#endregion
    }

}
