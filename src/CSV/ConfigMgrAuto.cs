/*
 * Wraps each configuration table in a static class that loads one CSVReader on first use and turns
 * its rows into typed line objects. A caller asks getline for a row id: the string overload checks
 * a per-class cache, and on a miss reads every column named by the FIELD_NAMES constants through
 * Instance(), then caches the result unless the row's first key column reads "-1". The int
 * overload only converts the id and forwards it. Instance() must have run before getline touches
 * _instance directly, and the column reads guarantee that. NewInstance empties the cache and
 * installs a freshly built reader, so later lookups rebuild rows from it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CSV
{
	
	///<summary>
	///ActivityDropInfo
	///</summary>
	public class ActivityDropInfo {
		#region FIELD_NAMES
		/// <summary>
		/// Column header names. Each string is passed to the reader's typed getters to pick a cell
		/// in a row, so it must match the table's header text exactly.
		/// </summary>
		public const string _id = "id";
		public const string _activity = "activity";
		public const string _level = "level";
		public const string _activityItemId = "activityItemId";
		public const string _activityWeight = "activityWeight";
		public const string _activitynum = "activitynum";
		#endregion
	
		/// <summary>
		/// One row as typed fields. Integer and float cells use the CodeStage Anti-Cheat
		/// ObscuredInt and ObscuredFloat types, which keep the value encoded in memory and convert
		/// implicitly from the plain int or float the reader returns.
		/// </summary>
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  activity;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  level;
			/// <summary>
			/// Multi-valued cells are filled by dedicated array getters. activityItemId,
			/// activityWeight and activitynum are three separate columns, and nothing here checks
			/// that their lengths agree.
			/// </summary>
			public ArrayInt activityItemId;
			public ArrayFloat activityWeight;
			public ArrayInt activitynum;
		}
		
		/// <summary>
		/// Loaded reader for the "ActivityDropInfo" table. It is volatile so the unlocked null
		/// check in Instance sees a reader that another thread has published.
		/// </summary>
		private static volatile CSVReader _instance = null;
		/// <summary>
		/// Guards only the first load in Instance; NewInstance and the row cache are not read or
		/// written under it.
		/// </summary>
		private static readonly object lockHelper = new object();
		
		/// <summary>
		/// Row cache keyed by the id string exactly as passed in, so "7" and "07" are separate
		/// entries. Entries are shared references: changing a returned line changes what every
		/// later caller gets until NewInstance clears the cache.
		/// </summary>
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> ActivityDropInfo.line</returns>
		public static ActivityDropInfo.line getline(string id) {
		
			ActivityDropInfo.line line;
			
			// On a miss TryGetValue leaves line null, and the null test below relies on that.
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new ActivityDropInfo.line();
				
				// Every getter goes through Instance(), so the first read triggers the table load.
				// These reads must stay ahead of the direct _instance use below.
				line.id = Instance().getintById(id, _id);
				line.activity = Instance().getintById(id, _activity);
				line.level = Instance().getintById(id, _level);
                line.activityItemId = Instance().getArrayIntById(id, _activityItemId);
                line.activityWeight = Instance().getArrayFloatById(id, _activityWeight);
                line.activitynum = Instance().getArrayIntById(id, _activitynum);
				
				// Reads the row's first key column (m_keys[0]) rather than a column by name, so
				// the validity check does not depend on what the table calls its key. _instance is
				// used directly because the Instance() calls above have already set it.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			// When the key reads "-1", the freshly built line is still returned but is not cached,
			// so each call for that id rebuilds it from the reader.
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> ActivityDropInfo.line</returns>
		public static ActivityDropInfo.line getline(int id) {
			// Converts the number with StringTool.toString and forwards it. Int and string lookups
			// share a cache entry only when that text equals the string a caller would pass.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			// Double-checked locking: the outer test skips the lock once the table is loaded, and
			// the inner test stops a thread that waited on the lock from loading the table a
			// second time.
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// The table is fetched by the name "ActivityDropInfo", the same name
						// NewInstance uses to build its reader.
						_instance = ConfigManager.GetCsvData("ActivityDropInfo");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// The cache is cleared before the reader is replaced, so no line built from the old
			// reader survives and later getline calls rebuild each row from the new one.
			m_datadic.Clear();
			// Builds the reader directly rather than through ConfigManager.GetCsvData, as Instance
			// does, so whatever ConfigManager holds for this table is left untouched.
			_instance = new CSVReader("ActivityDropInfo");
			return _instance;
		}
	}

	
	///<summary>
	///Audio
	///</summary>
	public class Audio {
		#region FIELD_NAMES
		/// <summary>
		/// Both columns are read as strings, including Id, so a line carries the key text as stored
		/// rather than a parsed number.
		/// </summary>
		public const string _Id = "Id";
		public const string _audio = "audio";
		#endregion
	
		public class line {
			public string  Id;
			public string  audio;
		}
		
		/// <summary>
		/// Same lazily loaded reader, lock and cache arrangement as the other tables, here for
		/// "Audio".
		/// </summary>
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> Audio.line</returns>
		public static Audio.line getline(string id) {
		
			Audio.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new Audio.line();
				
				// Only two reader calls are needed per new line, but the row is still cached after
				// the first successful lookup.
				line.Id = Instance().getstringById(id, _Id);
				line.audio = Instance().getstringById(id, _audio);
				
				// The Id column is already read by name above, yet the validity check reads
				// m_keys[0]. When Id is the first column, both read the same cell.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> Audio.line</returns>
		public static Audio.line getline(int id) {
			// For example, getline(12) looks up and caches under whatever string
			// StringTool.toString(12) yields.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			// The outer check runs without the lock; the lock is taken only while _instance is
			// still null.
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						_instance = ConfigManager.GetCsvData("Audio");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Empties the Audio cache, then replaces the reader, so previously returned Audio
			// lines are no longer handed out.
			m_datadic.Clear();
			_instance = new CSVReader("Audio");
			return _instance;
		}
	}

	
	///<summary>
	///BuffInfo
	///</summary>
	public class BuffInfo {
		#region FIELD_NAMES
		/// <summary>
		/// Eighteen columns. effectOffsetPos is read as a Vector3 and effect as an int array; every
		/// other column is read as the int, float or string type its line field declares.
		/// </summary>
		public const string _id = "id";
		public const string _name = "name";
		public const string _type = "type";
		public const string _pileType = "pileType";
		public const string _sign = "sign";
		public const string _immue_sign = "immue_sign";
		public const string _tags = "tags";
		public const string _limitPileRate = "limitPileRate";
		public const string _effectName = "effectName";
		public const string _effectOffsetPos = "effectOffsetPos";
		public const string _layer = "layer";
		public const string _zoom = "zoom";
		public const string _duration = "duration";
		public const string _interval = "interval";
		public const string _attribute = "attribute";
		public const string _desc = "desc";
		public const string _condition = "condition";
		public const string _effect = "effect";
		#endregion
	
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  id;
			public string  name;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  type;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  pileType;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  sign;
			public string  immue_sign;
			public string  tags;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  limitPileRate;
			public string  effectName;
			/// <summary>
			/// Vector3 is the UnityEngine struct, which is why the file imports UnityEngine. Unlike
			/// the numeric fields, it is stored without obscuring.
			/// </summary>
			public Vector3  effectOffsetPos;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  layer;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  zoom;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  duration;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  interval;
			public string  attribute;
			public string  desc;
			public string  condition;
			public ArrayInt effect;
		}
		
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> BuffInfo.line</returns>
		public static BuffInfo.line getline(string id) {
		
			BuffInfo.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new BuffInfo.line();
				
				// Building a new line costs one reader call per column, eighteen here, so caching
				// saves that work on every later lookup of the same id.
				line.id = Instance().getintById(id, _id);
				line.name = Instance().getstringById(id, _name);
				line.type = Instance().getintById(id, _type);
				line.pileType = Instance().getintById(id, _pileType);
				line.sign = Instance().getintById(id, _sign);
				line.immue_sign = Instance().getstringById(id, _immue_sign);
				line.tags = Instance().getstringById(id, _tags);
				line.limitPileRate = Instance().getintById(id, _limitPileRate);
				line.effectName = Instance().getstringById(id, _effectName);
				line.effectOffsetPos = Instance().getVector3ById(id, _effectOffsetPos);
				line.layer = Instance().getintById(id, _layer);
				line.zoom = Instance().getfloatById(id, _zoom);
				line.duration = Instance().getfloatById(id, _duration);
				line.interval = Instance().getfloatById(id, _interval);
				line.attribute = Instance().getstringById(id, _attribute);
				line.desc = Instance().getstringById(id, _desc);
				line.condition = Instance().getstringById(id, _condition);
                line.effect = Instance().getArrayIntById(id, _effect);
				
				// Same "-1" validity check on the first key column. A row that fails it is rebuilt
				// from the reader on each call.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> BuffInfo.line</returns>
		public static BuffInfo.line getline(int id) {
			// Forwards through StringTool.toString, sharing the string overload's cache.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded under the name "BuffInfo", matching the reader NewInstance
						// builds.
						_instance = ConfigManager.GetCsvData("BuffInfo");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Clears the BuffInfo cache first, so lines built from the old reader are not returned
			// after the swap.
			m_datadic.Clear();
			_instance = new CSVReader("BuffInfo");
			return _instance;
		}
	}

	
	///<summary>
	///CamFilter
	///</summary>
	public class CamFilter {
		#region FIELD_NAMES
		/// <summary>
		/// MapId is the only numeric column. The six filter columns are kept as raw strings, and
		/// any parsing of them is left to callers.
		/// </summary>
		public const string _MapId = "MapId";
		public const string _TVVignette = "TVVignette";
		public const string _Sharpen = "Sharpen";
		public const string _BilateralGaussianBlur = "BilateralGaussianBlur";
		public const string _SmartSaturation = "SmartSaturation";
		public const string _ContrastGain = "ContrastGain";
		public const string _BrightnessContrastGamma = "BrightnessContrastGamma";
		#endregion
	
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  MapId;
			public string  TVVignette;
			public string  Sharpen;
			public string  BilateralGaussianBlur;
			public string  SmartSaturation;
			public string  ContrastGain;
			public string  BrightnessContrastGamma;
		}
		
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> CamFilter.line</returns>
		public static CamFilter.line getline(string id) {
		
			CamFilter.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new CamFilter.line();
				
				// MapId is read here by name. Whether it is also the m_keys[0] cell checked below
				// depends on the column order in the table.
				line.MapId = Instance().getintById(id, _MapId);
				line.TVVignette = Instance().getstringById(id, _TVVignette);
				line.Sharpen = Instance().getstringById(id, _Sharpen);
				line.BilateralGaussianBlur = Instance().getstringById(id, _BilateralGaussianBlur);
				line.SmartSaturation = Instance().getstringById(id, _SmartSaturation);
				line.ContrastGain = Instance().getstringById(id, _ContrastGain);
				line.BrightnessContrastGamma = Instance().getstringById(id, _BrightnessContrastGamma);
				
				// The row is cached only when its first key column is not "-1".
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> CamFilter.line</returns>
		public static CamFilter.line getline(int id) {
			// Converts an integer map id to text and reuses the string lookup and its cache.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded under the name "CamFilter".
						_instance = ConfigManager.GetCsvData("CamFilter");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Clearing before the swap keeps cached filter lines from outliving the reader they
			// were read from.
			m_datadic.Clear();
			_instance = new CSVReader("CamFilter");
			return _instance;
		}
	}

	
	///<summary>
	///Chapter
	///</summary>
	public class Chapter {
		#region FIELD_NAMES
		/// <summary>
		/// Forty-one columns, the widest table here. Each constant must appear once in the getline
		/// reads below, or its line field keeps its default value.
		/// </summary>
		public const string _id = "id";
		public const string _chapter = "chapter";
		public const string _Name = "Name";
		public const string _Difficulty = "Difficulty";
		public const string _story = "story";
		public const string _axisX = "axisX";
		public const string _axisY = "axisY";
		public const string _eliteGap = "eliteGap";
		public const string _elitePre = "elitePre";
		public const string _eliteMerc = "eliteMerc";
		public const string _mercGap = "mercGap";
		public const string _mercPre = "mercPre";
		public const string _mercMax = "mercMax";
		public const string _amuseGap = "amuseGap";
		public const string _amusePre = "amusePre";
		public const string _storyGap = "storyGap";
		public const string _storyPre = "storyPre";
		public const string _roomNumber = "roomNumber";
		public const string _separateRate = "separateRate";
		public const string _battleNumber = "battleNumber";
		public const string _eliteNumber = "eliteNumber";
		public const string _battleLibrary = "battleLibrary";
		public const string _mercLibrary = "mercLibrary";
		public const string _bossLibrary = "bossLibrary";
		public const string _awardLibrary = "awardLibrary";
		public const string _storyLibrary = "storyLibrary";
		public const string _eliteMonType = "eliteMonType";
		public const string _eliteMonNum = "eliteMonNum";
		public const string _expBaseMon = "expBaseMon";
		public const string _expProMon = "expProMon";
		public const string _expBaseWpn = "expBaseWpn";
		public const string _expProWpn = "expProWpn";
		public const string _expBaseChest = "expBaseChest";
		public const string _expProChest = "expProChest";
		public const string _expQuaChest = "expQuaChest";
		public const string _expDropChest = "expDropChest";
		public const string _drop = "drop";
		public const string _dropAdd = "dropAdd";
		public const string _equipLv = "equipLv";
		public const string _bossDrop = "bossDrop";
		public const string _Vitality = "Vitality";
		#endregion
	
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  chapter;
			public string  Name;
			public string  Difficulty;
			public string  story;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  axisX;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  axisY;
			/// <summary>
			/// Most level-layout columns are int arrays; eliteMerc is the only float array among
			/// them.
			/// </summary>
			public ArrayInt eliteGap;
			public ArrayInt elitePre;
			public ArrayFloat eliteMerc;
			public ArrayInt mercGap;
			public ArrayInt mercPre;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  mercMax;
			public ArrayInt amuseGap;
			public ArrayInt amusePre;
			public ArrayInt storyGap;
			public ArrayInt storyPre;
			public ArrayInt roomNumber;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  separateRate;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  battleNumber;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  eliteNumber;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  battleLibrary;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  mercLibrary;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  bossLibrary;
			/// <summary>
			/// awardLibrary, expDropChest and bossDrop are two-dimensional cells, filled through
			/// getMatrixIntById rather than the array getters.
			/// </summary>
			public  MatrixInt   awardLibrary;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  storyLibrary;
			public ArrayInt eliteMonType;
			public ArrayInt eliteMonNum;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expBaseMon;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expProMon;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expBaseWpn;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expProWpn;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expBaseChest;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat  expProChest;
			public ArrayInt expQuaChest;
			public  MatrixInt   expDropChest;
			public ArrayInt drop;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  dropAdd;
			public ArrayInt equipLv;
			public  MatrixInt   bossDrop;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  Vitality;
		}
		
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> Chapter.line</returns>
		public static Chapter.line getline(string id) {
		
			Chapter.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new Chapter.line();
				
				// All forty-one columns are read eagerly on the first lookup of an id, even if the
				// caller needs only one field; later lookups come from the cache.
				line.id = Instance().getintById(id, _id);
				line.chapter = Instance().getintById(id, _chapter);
				line.Name = Instance().getstringById(id, _Name);
				line.Difficulty = Instance().getstringById(id, _Difficulty);
				line.story = Instance().getstringById(id, _story);
				line.axisX = Instance().getintById(id, _axisX);
				line.axisY = Instance().getintById(id, _axisY);
                line.eliteGap = Instance().getArrayIntById(id, _eliteGap);
                line.elitePre = Instance().getArrayIntById(id, _elitePre);
                line.eliteMerc = Instance().getArrayFloatById(id, _eliteMerc);
                line.mercGap = Instance().getArrayIntById(id, _mercGap);
                line.mercPre = Instance().getArrayIntById(id, _mercPre);
				line.mercMax = Instance().getintById(id, _mercMax);
                line.amuseGap = Instance().getArrayIntById(id, _amuseGap);
                line.amusePre = Instance().getArrayIntById(id, _amusePre);
                line.storyGap = Instance().getArrayIntById(id, _storyGap);
                line.storyPre = Instance().getArrayIntById(id, _storyPre);
                line.roomNumber = Instance().getArrayIntById(id, _roomNumber);
				line.separateRate = Instance().getfloatById(id, _separateRate);
				line.battleNumber = Instance().getintById(id, _battleNumber);
				line.eliteNumber = Instance().getintById(id, _eliteNumber);
				line.battleLibrary = Instance().getintById(id, _battleLibrary);
				line.mercLibrary = Instance().getintById(id, _mercLibrary);
				line.bossLibrary = Instance().getintById(id, _bossLibrary);
				// The first of the three matrix reads. A new matrix column needs this getter and a
				// MatrixInt field, not an array one.
				line.awardLibrary = Instance().getMatrixIntById(id, _awardLibrary);
				line.storyLibrary = Instance().getintById(id, _storyLibrary);
                line.eliteMonType = Instance().getArrayIntById(id, _eliteMonType);
                line.eliteMonNum = Instance().getArrayIntById(id, _eliteMonNum);
				line.expBaseMon = Instance().getfloatById(id, _expBaseMon);
				line.expProMon = Instance().getfloatById(id, _expProMon);
				line.expBaseWpn = Instance().getfloatById(id, _expBaseWpn);
				line.expProWpn = Instance().getfloatById(id, _expProWpn);
				line.expBaseChest = Instance().getfloatById(id, _expBaseChest);
				line.expProChest = Instance().getfloatById(id, _expProChest);
                line.expQuaChest = Instance().getArrayIntById(id, _expQuaChest);
				line.expDropChest = Instance().getMatrixIntById(id, _expDropChest);
                line.drop = Instance().getArrayIntById(id, _drop);
				line.dropAdd = Instance().getintById(id, _dropAdd);
                line.equipLv = Instance().getArrayIntById(id, _equipLv);
				line.bossDrop = Instance().getMatrixIntById(id, _bossDrop);
				line.Vitality = Instance().getintById(id, _Vitality);
				
				// Same first-key "-1" check. Because every column has already been read, an
				// invalid row still costs the full set of reader calls on each request.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> Chapter.line</returns>
		public static Chapter.line getline(int id) {
			// Integer chapter ids go through StringTool.toString, so they hit the same cache
			// entries as the matching string ids.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded under the name "Chapter".
						_instance = ConfigManager.GetCsvData("Chapter");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Resets the Chapter cache so the next getline rereads every column from the new
			// reader.
			m_datadic.Clear();
			_instance = new CSVReader("Chapter");
			return _instance;
		}
	}

	
	///<summary>
	///ChargePointInfo
	///</summary>
	public class ChargePointInfo {
		#region FIELD_NAMES
		/// <summary>
		/// Ten columns. Only PaymentType, explain and Occur are strings; the rest are ints held as
		/// ObscuredInt in the line.
		/// </summary>
		public const string _Id = "Id";
		public const string _SameId = "SameId";
		public const string _PaymentType = "PaymentType";
		public const string _Amount = "Amount";
		public const string _explain = "explain";
		public const string _Occur = "Occur";
		public const string _RedeemCode = "RedeemCode";
		public const string _Diamond = "Diamond";
		public const string _BuyPoint = "BuyPoint";
		public const string _Gameid = "Gameid";
		#endregion
	
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  Id;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  SameId;
			public string  PaymentType;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  Amount;
			public string  explain;
			public string  Occur;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  RedeemCode;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  Diamond;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  BuyPoint;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  Gameid;
		}
		
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> ChargePointInfo.line</returns>
		public static ChargePointInfo.line getline(string id) {
		
			ChargePointInfo.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new ChargePointInfo.line();
				
				// Every numeric value here passes through the implicit int-to-ObscuredInt
				// conversion as it is assigned.
				line.Id = Instance().getintById(id, _Id);
				line.SameId = Instance().getintById(id, _SameId);
				line.PaymentType = Instance().getstringById(id, _PaymentType);
				line.Amount = Instance().getintById(id, _Amount);
				line.explain = Instance().getstringById(id, _explain);
				line.Occur = Instance().getstringById(id, _Occur);
				line.RedeemCode = Instance().getintById(id, _RedeemCode);
				line.Diamond = Instance().getintById(id, _Diamond);
				line.BuyPoint = Instance().getintById(id, _BuyPoint);
				line.Gameid = Instance().getintById(id, _Gameid);
				
				// A row is cached only when its first key column is not "-1"; otherwise a fresh
				// line is built on each call.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> ChargePointInfo.line</returns>
		public static ChargePointInfo.line getline(int id) {
			// Lets callers look up an int id without converting it themselves; the cache key is
			// the converted text.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded under the name "ChargePointInfo".
						_instance = ConfigManager.GetCsvData("ChargePointInfo");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Cached ChargePointInfo lines are dropped before the new reader is installed.
			m_datadic.Clear();
			_instance = new CSVReader("ChargePointInfo");
			return _instance;
		}
	}

	
	///<summary>
	///CommodityRandom
	///</summary>
	public class CommodityRandom {
		#region FIELD_NAMES
		/// <summary>
		/// N1 to N10 are ten parallel string columns, each read separately. Adding another slot
		/// takes a constant, a line field and a getter call in getline.
		/// </summary>
		public const string _id = "id";
		public const string _explain = "explain";
		public const string _randType = "randType";
		public const string _N1 = "N1";
		public const string _N2 = "N2";
		public const string _N3 = "N3";
		public const string _N4 = "N4";
		public const string _N5 = "N5";
		public const string _N6 = "N6";
		public const string _N7 = "N7";
		public const string _N8 = "N8";
		public const string _N9 = "N9";
		public const string _N10 = "N10";
		#endregion
	
		public class line {
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  id;
			public string  explain;
			public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt  randType;
			public string  N1;
			public string  N2;
			public string  N3;
			public string  N4;
			public string  N5;
			public string  N6;
			public string  N7;
			public string  N8;
			public string  N9;
			public string  N10;
		}
		
		private static volatile CSVReader _instance = null;
		private static readonly object lockHelper = new object();
		
		private static Dictionary<string, line> m_datadic = new Dictionary<string, line>();
		
		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> CommodityRandom.line</returns>
		public static CommodityRandom.line getline(string id) {
		
			CommodityRandom.line line;
			
			m_datadic.TryGetValue(id, out line);
			
			if(line == null)
			{
				line = new CommodityRandom.line();
				
				// Only id and randType are read as ints; explain and the ten slot columns stay as
				// unparsed strings.
				line.id = Instance().getintById(id, _id);
				line.explain = Instance().getstringById(id, _explain);
				line.randType = Instance().getintById(id, _randType);
				line.N1 = Instance().getstringById(id, _N1);
				line.N2 = Instance().getstringById(id, _N2);
				line.N3 = Instance().getstringById(id, _N3);
				line.N4 = Instance().getstringById(id, _N4);
				line.N5 = Instance().getstringById(id, _N5);
				line.N6 = Instance().getstringById(id, _N6);
				line.N7 = Instance().getstringById(id, _N7);
				line.N8 = Instance().getstringById(id, _N8);
				line.N9 = Instance().getstringById(id, _N9);
				line.N10 = Instance().getstringById(id, _N10);
				
				// The first key column is checked for "-1" before the row is cached.
				string tempid = _instance.getById(id, _instance.m_keys[0]);
				//无效配置使用配置-1表示无效
				if(!tempid.Equals("-1"))
				{
					//添加缓存
					m_datadic.Add(id, line);
				}
			}
			
			return line;
		}

		///<summary>	
		///GetLineById(获取单行所有数据)
		///</summary>
		///<returns> CommodityRandom.line</returns>
		public static CommodityRandom.line getline(int id) {
			// Same int-to-string forwarding as in every other table class.
			return getline(StringTool.toString(id));
		}

		///<summary>
		///返回单实例对象
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader Instance() {
			if (_instance == null) {
				lock (lockHelper) {
					if (_instance == null) {
						// Loaded under the name "CommodityRandom".
						_instance = ConfigManager.GetCsvData("CommodityRandom");
					}
				}
			}
			return _instance;
		}
		
		///<summary>
		///清除数据重新新建实例
		///</summary>
		///<returns>CSVReader</returns>
		public static CSVReader NewInstance() {
			// Clearing the cache before swapping the reader means no CommodityRandom line from the
			// previous load is returned after this call.
			m_datadic.Clear();
			_instance = new CSVReader("CommodityRandom");
			return _instance;
		}
	}
}
