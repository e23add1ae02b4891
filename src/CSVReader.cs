/*
 * Loads a '#'-separated text table into one dictionary per row, keyed by the header names on the
 * third line. The text comes either from a Unity Resources TextAsset or from a given string.
 * RefreshDataDic then indexes the rows by their first-column value. The get...ById family reads a
 * cell by id and column and converts it to int, float, vectors, DateTime or the nested list
 * structs. Reading and indexing must both run before lookups, and Load and the content constructor
 * do them in that order. A missing row, column or empty cell surfaces as the string "-1", which
 * the typed getters turn into -1, zero vectors, a default DateTime or empty containers.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using CSV;

public class CSVReader
{
		/// <summary>
		/// Matches all four line-break forms so files saved on different platforms split into the
		/// same rows.
		/// </summary>
		private static string LINE_SPLIT_RE = @"\r\n|\n\r|\n|\r";
		private string m_fileName = string.Empty;
		public string[] m_keys;
 
		/// <summary>
		/// Column separator; inside a cell '$' stands for a literal '#' and is restored in
		/// ReadContent.
		/// </summary>
		private char _Disconnect = '#';
		private List<Dictionary<string,string>> m_dataList = new List<Dictionary<string, string>>();//数据
		/// <summary>
		/// Rows by first-column value; the row dictionaries are shared with m_dataList, not copied.
		/// </summary>
		private Dictionary<string,Dictionary<string,string>> m_datadic = new Dictionary<string, Dictionary<string, string>>();//重新索引数据

		/// <summary>
		/// Leaves m_keys null, so every by-id lookup returns "-1" until Load is called.
		/// </summary>
		public CSVReader ()
		{

		}

		public CSVReader (string fileName)
		{
				
				Load (fileName);
		}
		public CSVReader(string fileName,string content)
		{
			LoadContent(fileName,content);
		}
		public string FileName {
				get {
						return m_fileName;
				}
				set {
						m_fileName = value;
				}
		}

		public Dictionary<string,Dictionary<string,string>> Datadic {
			get {
				return m_datadic;
			}
		}

		public List<Dictionary<string,string>> DataList {
			get {
				return m_dataList;
			}
		}

		/// <summary>
		/// 刷新重建Id索引字典
		/// </summary>
		public void RefreshDataDic ()
		{
			m_datadic.Clear ();
			for (int i = 0; i < m_dataList.Count; i++) {
				Dictionary<string,string> dic = m_dataList [i];

				// The first header column is the id. Every row kept by ReadContent has it, because
				// rows with an empty first cell are skipped.
				string key = m_keys [0];
				string id = "-1";
				dic.TryGetValue (key, out id);
				Dictionary<string,string> temp;
				// On a duplicate id the first row wins and later ones are only logged; two rows
				// with id 5 leave the earlier one reachable through getById.
				if (m_datadic.TryGetValue (id, out temp)) {
						debug.log (true, debug.Level.warning,m_fileName,key, id, "  have added");

				} else {
						m_datadic.Add (id, dic);
				}

		}
		}

		public void Load (string fileName)
		{
				m_fileName = fileName;
				Read (m_fileName);
			RefreshDataDic ();
		}

		private void LoadContent (string filename, string content)
		{
			m_fileName = filename;
			ReadContent(content);
			RefreshDataDic ();
		}

		private void Read (string file)
		{
				// A missing resource gives null from Resources.Load, so the reader stays empty
				// with m_keys null instead of throwing.
				TextAsset binAsset = Resources.Load (file) as TextAsset;

				if (binAsset != null) {
						string txt = binAsset.text;
					ReadContent(txt);
				}
		}


	private void ReadContent(string txt)
	{
		string[] lines = Regex.Split (txt, LINE_SPLIT_RE);
		
		// The first two lines are skipped and the third holds the column names, so a file of two
		// or fewer lines loads nothing and m_keys stays null.
		if (lines.Length <= 2) {
			return;
		}

		string[] Keys = lines [2].Split (_Disconnect);
		m_keys = Keys;

		
		// Data starts on the fourth line; lines whose first cell is empty, such as blank trailing
		// lines, are skipped.
		for (int i = 3; i < lines.Length; i++) {
			string[] linevalue = lines [i].Split (_Disconnect);
			
			if (linevalue.Length == 0 || linevalue [0] == string.Empty) {
				continue;
			}
			Dictionary<string,string> dic = new Dictionary<string, string> ();

			// Cells past the last header are dropped. A short row simply lacks its trailing keys,
			// which getById then reports as "-1".
			for (int last = 0; last < Keys.Length && last < linevalue.Length; last++) {
					//全部替换
					string temp = linevalue [last].Replace ('$', '#');
				// '~' becomes a line break because real line breaks already end a row; the cell
				// a$b~c is stored as a#b, a newline, then c.
				temp = temp.Replace("~","\n");
					dic [Keys [last]] = temp;
			}
			m_dataList.Add (dic);
		}
		

	}

		public void PrintData ()
		{

		
		}
		/// <summary>
		/// 获取数据数量
		/// </summary>
		/// <returns>The n.</returns>
		public int num ()
		{
				return m_dataList.Count;
		}
		/// <summary>
		/// 获取key数量
		/// </summary>
		/// <returns>The key number.</returns>
		public int keynum ()
		{ 
				return m_keys.Length;
		}
		/// <summary>
		/// 获取某一行中指定类型的数据
		/// </summary>
		/// <returns>The.</returns>
		/// <param name="dataIdx">Data index.</param>
		/// <param name="typeName">Type name.</param>
		public string get (int dataIdx, string typeName)
		{
				
				// An index past the end gives string.Empty, but a missing column gives null
				// because TryGetValue overwrites value.
				string value = string.Empty;
				if (m_dataList.Count > dataIdx) {
						Dictionary<string,string> dic = m_dataList [dataIdx];
						dic.TryGetValue (typeName, out value);
				}
				return value;
		}

		public int getInt (int dataIdx, string typeName)
		{
				
				string value = get (dataIdx, typeName);
				// int.Parse throws on empty, null or non-numeric text; getintById is the variant
				// that falls back to -1.
				return int.Parse (value);
		}

		public float getFloat (int dataIdx, string typeName)
		{
				
				string value = get (dataIdx, typeName);
				// Invariant culture so a '.' decimal point parses the same under every device
				// locale.
				return float.Parse (value, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// 通过Id查找
		/// </summary>
		/// <returns>The by identifier.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="typeName">Type name.</param>
		public string getById (string id, string typeName)
		{
			// No header row means nothing was loaded, so every lookup reports "-1".
			if(m_keys==null)
			{
					return "-1";
			}

				Dictionary<string, string> temp;
				m_datadic.TryGetValue (id, out temp);
				string value="-1";
				if (temp != null) {
		
						temp.TryGetValue (typeName, out value);
				}
				// An empty cell, a missing column and an unknown id all come out as "-1", as does
				// a cell that literally holds -1.
				if (string.IsNullOrEmpty (value)) {
						value = "-1";//原先是"0"，为了区分是否为0.这里改为"-1"。 
				}
				return value;
		}


		/// <summary>
		/// 通过Id查找
		/// </summary>
		/// <returns>The by identifier.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="typeName">Type name.</param>
		public string getMultiLanById (string id, string typeName)
		{
			// Same lookup and "-1" rules as getById.
			if(m_keys==null)
			{
				return "-1";
			}
			
			Dictionary<string, string> temp;
			m_datadic.TryGetValue (id, out temp);
			string value="-1";
			if (temp != null) {
				
				temp.TryGetValue (typeName, out value);
			}
			if (string.IsNullOrEmpty (value)) {
				value = "-1";//原先是"0"，为了区分是否为0.这里改为"-1"。 
			}

			return value;
		}


	/// <summary>
	/// 根据Id读取下一级字符串
	/// </summary>
	/// <returns>The by identifier.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="typeName">Type name.</param>
	public string getstringById (string id, string typeName)
	{
		// Same lookup and "-1" rules as getById, returning the raw cell text.
		if(m_keys==null)
		{
			return "-1";
		}
		
		Dictionary<string, string> temp;
		m_datadic.TryGetValue (id, out temp);
		string value="-1";
		if (temp != null) {
				
			temp.TryGetValue (typeName, out value);
		}
		if (string.IsNullOrEmpty (value)) {
			value = "-1";//原先是"0"，为了区分是否为0.这里改为"-1"。 
		}
		return value;
	}
		/// <summary>
		/// 根据Id读取下一级int
		/// </summary>
		/// <returns>The by identifier.</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="typeName">Type name.</param>
		public int getintById (string id, string typeName)
		{
				string valuestr = getById (id, typeName);

				int value = -1;
		try {
			// Non-numeric or overflowing text is caught and leaves -1, the same value a missing
			// cell parses to.
			value = int.Parse (valuestr);
			
		} catch {
		}
				return value;
		}
	/// <summary>
	/// 根据Id读取下一级float
	/// </summary>
	/// <returns>The by identifier.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="typeName">Type name.</param>
	public float getfloatById (string id, string typeName)
	{
		string valuestr = getById (id, typeName);
		
		float value = -1;
		try {
			// A missing cell arrives as "-1" and parses cleanly to -1 without logging; only
			// malformed text reaches the log below.
			value = float.Parse (valuestr, System.Globalization.CultureInfo.InvariantCulture);
			
		} catch {
			debug.log ("格式问题 转化float错误 ", m_fileName, id, typeName, value);
		}
		return value;
	}
	/// <summary>
	/// 获取Vector3
	/// </summary>
	/// <returns>The vector3 by identifier.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="typeName">Type name.</param>
		public Vector3 getVector3ById(string id, string typeName)
		{
		string[] values = getArrayById (id, typeName);
		// Exactly three '|' parts are needed: 1|2.5|3 gives (1, 2.5, 3). A failed lookup (empty
		// array) or two parts gives Vector3.zero. float.Parse still throws on a non-numeric part.
		if( values.Length== 3)
		{
			Vector3 value = new Vector3(float.Parse (values [0], System.Globalization.CultureInfo.InvariantCulture), float.Parse (values [1], System.Globalization.CultureInfo.InvariantCulture), float.Parse (values [2], System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}

		return Vector3.zero;
		}

	/// <summary>
	/// 获取Vector2
	/// </summary>
	/// <returns>The vector2 by identifier.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="typeName">Type name.</param>
	public Vector2 getVector2ById(string id, string typeName)
	{
		string[] values = getArrayById (id, typeName);
		// Needs exactly two parts; any other count, including a failed lookup, returns
		// Vector2.zero.
		if( values.Length== 2)
		{
			Vector2 value = new Vector2(float.Parse (values [0], System.Globalization.CultureInfo.InvariantCulture), float.Parse (values [1], System.Globalization.CultureInfo.InvariantCulture));
			return value;
		}
		
		return Vector2.zero;
	}
		/// <summary>
		/// 获取数组
		/// </summary>
		/// <returns>成功为数组，失败为空数组</returns>
		/// <param name="id">Identifier.</param>
		/// <param name="typeName">Type name.</param>
		public string[] getArrayById (string id, string typeName)
		{
				string value = getById (id, typeName);
				// A failed lookup returns an empty array rather than splitting "-1" into a
				// one-element array.
				if (value == "-1") { //查询失败
						
						return new string[0];
				}
				string[] values = value.Split ('|');
				return values;
		}


		public DateTime getDateTimeById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") {
					debug.log(new string[]{"配置错误!!!",m_fileName,id,typeName});
						return new DateTime();
				}
				// Parts are read as year, month, day and an optional hour, with minutes and
				// seconds always 0. The DateTime constructor throws on impossible values such as
				// month 13.
				int[] values = StringTool.toIntArr(value,'/');
				if (values.Length == 4) {
						DateTime time = new DateTime (values [0], values [1], values [2], values [3], 0, 0);
						return time;
				}
				if (values.Length == 3) {
						DateTime time = new DateTime (values [0], values [1], values [2], 0, 0, 0);
						return time;
				}
			// Any other part count, e.g. two or five, is logged as a configuration error and
			// returns the default DateTime.
			debug.log(new string[]{"配置错误!!!",m_fileName,id,typeName});
				return new DateTime();
		}

		
		public ArrayInt getArrayIntById (string id, string typeName)
		{
				string value = getById (id, typeName);
				// A failed lookup maps to an empty container whose Count is 0, instead of parsing
				// "-1" as a one-element list; the same rule applies to each getter below.
				if (value == "-1") { //查询失败
						
						return new ArrayInt (string.Empty);
				}
				ArrayInt temp = new ArrayInt (value);
				return temp;
		}
	

		public MatrixInt getMatrixIntById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new MatrixInt (string.Empty);
				}
				
				MatrixInt temp = new MatrixInt (value);
				return temp;
		}
	
		public SpaceInt getSpaceIntById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new SpaceInt (string.Empty);
				}
				SpaceInt temp = new SpaceInt (value);
				return temp;
		}

		public ArrayFloat getArrayFloatById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new ArrayFloat (string.Empty);
				}
				ArrayFloat temp = new ArrayFloat (value);
				return temp;
		}
		
		
		public MatrixFloat getMatrixFloatById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new MatrixFloat (string.Empty);
				}
				
				MatrixFloat temp = new MatrixFloat (value);
				return temp;
		}
		
		public SpaceFloat getSpaceFloatById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new SpaceFloat (string.Empty);
				}
				SpaceFloat temp = new SpaceFloat (value);
				return temp;
		}

		
		public ArrayString getArrayStringById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new ArrayString (string.Empty);
				}
				ArrayString temp = new ArrayString (value);
				return temp;
		}

		public MatrixString getMatrixStringById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new MatrixString (string.Empty);
				}
		
				MatrixString temp = new MatrixString (value);
				return temp;
		}

		public SpaceString getSpaceStringById (string id, string typeName)
		{
				string value = getById (id, typeName);
				if (value == "-1") { //查询失败
						
						return new SpaceString (string.Empty);
				}
				SpaceString temp = new SpaceString (value);
				return temp;
		}

		
		public Agility getAgilityById (string id, string typeName)
		{
				string value = getById (id, typeName);
				// Even on a failed lookup, Agility's constructor still creates its dictionaries,
				// so GetInt and the other getters return their defaults rather than reading null
				// maps.
				if (value == "-1") { //查询失败
						
						return new Agility (string.Empty);
				}
				Agility temp = new Agility (value);
				return temp;
		}

}
