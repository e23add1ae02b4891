/*
 * Extension methods that turn delimited text into numbers, vectors, enums and nested lists, and
 * numbers into display text. The list, matrix and space parsers all split through toSplit, then
 * parse each piece with toInt or toFloat, so their failure values (-1, or the value kept from the
 * piece before) pass straight through. toString on int and long hands back stored string
 * instances, using the static dictionaries below as caches. to_find_Key and to_similarity add
 * keyword search with KMP tables and a similarity score from edit distance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class StringTool
{
	/// <summary>
	/// Categories that toType returns, judged only from digits and dots.
	/// </summary>
	public enum bType
	{
		Int,
		Float,
		String
	}

	/// <summary>
	/// Scratch buffer shared by every toInt call; it is emptied before each use, not reallocated.
	/// </summary>
	private static StringBuilder sb = new StringBuilder();

	/// <summary>
	/// Set on the first int toString call, once NumStringPool holds every value from -150 to 149.
	/// </summary>
	private static bool isNumStringPool = false;

	private static Dictionary<int, string> NumStringPool = new Dictionary<int, string>();

	private static Dictionary<long, string> longStringPool = new Dictionary<long, string>();

	/// <summary>
	/// Caches int text outside the fixed range; toString empties it once it holds more than 200
	/// entries, and ClearTemporaryNumStringPool empties it on demand.
	/// </summary>
	private static Dictionary<int, string> TemporaryNumStringPool = new Dictionary<int, string>();

	private class LevenshteinDistance
	{
		private static LevenshteinDistance ins = null;

		public static LevenshteinDistance Ins
		{
			get
			{
				if (ins != null)
				{
					return ins;
				}
				return new LevenshteinDistance();
			}
		}

		public LevenshteinDistance()
		{
		}

		/// <summary>
		/// Returns the smallest of the three; on a tie the earlier argument wins.
		/// </summary>
		public int LowerOfThree(int first, int second, int third)
		{
			int num = first;
			if (second < num)
			{
				num = second;
			}
			if (third < num)
			{
				num = third;
			}
			return num;
		}

		/// <summary>
		/// Cell [i,j] holds the edit distance between the first i chars of str1 and the first j of
		/// str2, with one insert, delete or substitute per step. For example "kitten" vs "sitting"
		/// ends at 3.
		/// </summary>
		public int Levenshtein_Distance(string str1, string str2)
		{
			int[,] array;
			int length = str1.Length;
			int length2 = str2.Length;
			int num = 0;
			char c = default(char);
			char c2 = default(char);
			int num2 = 0;
			int num3 = 0;
			if (length == 0)
			{
				return length2;
			}
			if (length2 == 0)
			{
				return length;
			}
			array = new int[length + 1, length2 + 1];
			num2 = 0;
			while (num2 <= length)
			{
				array[num2, 0] = num2;
				num2++;
			}
			num3 = 0;
			while (num3 <= length2)
			{
				array[0, num3] = num3;
				num3++;
			}
			num2 = 1;
			while (num2 <= length)
			{
				c = str1[num2 - 1];
				num3 = 1;
				while (num3 <= length2)
				{
					c2 = str2[num3 - 1];
					if (c.Equals(c2))
					{
						num = 0;
					}
					else
					{
						num = 1;
					}
					// Deletion, insertion, then substitution (or a free keep when the chars
					// match).
					array[num2, num3] = LowerOfThree(array[num2 - 1, num3] + 1, array[num2, num3 - 1] + 1, array[num2 - 1, num3 - 1] + num);
					num3++;
				}
				num2++;
			}
			return array[length, length2];
		}

		public float LevenshteinDistancePercent(string str1, string str2)
		{
			// Divides by the longer length, so "kitten" vs "sitting" gives 1 - 3/7, about 0.571.
			float num = (float)((str1.Length <= str2.Length) ? str2.Length : str1.Length);
			float num2 = (float)Levenshtein_Distance(str1, str2);
			return 1f - num2 / num;
		}
	}

	/// <summary>
	/// Any leading sign or other char gives String; an empty string gives Int because no char is
	/// tested. "12" gives Int, "1.5" gives Float, and "1.2.3" gives String at the second dot.
	/// </summary>
	public static bType toType(this string s)
	{
		int num = 0;
		bool flag = true;
		for (int i = 0; i < s.Length; i++)
		{
			if (s[i] < '0' || s[i] > '9')
			{
				if (s[i] == '.' && num == 0)
				{
					num++;
				}
				else
				{
					flag = false;
					break;
				}
			}
		}
		if (num == 1 && flag)
		{
			return bType.Float;
		}
		if (num == 0 && flag)
		{
			return bType.Int;
		}
		return bType.String;
	}

	/// <summary>
	/// Returns obj unchanged after passing it to debug.log, so a call can sit inside an expression.
	/// </summary>
	public static T tolog<T>(this T obj, bool isdebug = true)
	{
		debug.log(isdebug, obj);
		return obj;
	}

	public static bool isValid(this string s)
	{
		if (s != null && s.Length > 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The exact opposite of isValid: true for null or empty.
	/// </summary>
	public static bool isNull(this string s)
	{
		if (s != null && s.Length > 0)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Base-2 text; a negative input gives its 32-bit two's complement, so -1 becomes 32 ones.
	/// </summary>
	public static string to2s(this int num)
	{
		return Convert.ToString(num, 2);
	}

	public static int toInt(this string s)
	{
		int result = -1;
		if (s == null)
		{
			return -1;
		}
		// A string that starts with a digit or '-' goes whole to int.Parse, so "12a" throws here
		// instead of being cleaned.
		if (s.Length > 0 && ((s[0] >= '0' && s[0] <= '9') || s[0] == '-'))
		{
			result = int.Parse(s);
		}
		else
		{
			// Otherwise keep only digits and '-' chars: "a1b2" becomes "12" and parses to 12.
			sb.Remove(0, sb.Length);
			for (int i = 0; i < s.Length; i++)
			{
				if ((s[i] >= '0' && s[i] <= '9') || s[i] == '-')
				{
					sb.Append(s[i]);
				}
			}
			if (sb.Length > 0)
			{
				result = int.Parse(sb.ToString());
			}
			else
			{
				debug.log("转换 int 解析失败!!  ", s);
				// -1 is both the failure value and a valid parse result, so callers can't tell
				// them apart.
				result = -1;
			}
		}
		return result;
	}

	public static List<int> toInt(this List<float> s)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < s.Count; i++)
		{
			list.Add(s[i].toInt());
		}
		return list;
	}

	public static float toFloat(this string s)
	{
		float result = -1f;
		try
		{
			// Invariant culture, so '.' is always the decimal separator; a failed parse returns -1
			// after logging.
			result = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
			return result;
		}
		catch (Exception e)
		{
			debug.log(debug.Level.Error, "转换 float 错误!!!!", s, e.ToString());
			return result;
		}
	}

	public static string toString(this string s)
	{
		return s;
	}

	public static T toEnum<T>(this string eunm)
	{
		T result = default(T);
		try
		{
			// Enum.Parse is case-sensitive here; a failed parse returns default(T), the first zero
			// value of the enum.
			result = (T)Enum.Parse(typeof(T), eunm);
			return result;
		}
		catch (Exception)
		{
			debug.log(debug.Level.Error, "字符串转枚举类似错误!!", eunm, typeof(T));
			return result;
		}
	}

	public static List<string> toGetPinying(this string s)
	{
		List<string> list = new List<string>();
		foreach (char c in s)
		{
			// Collects each char from U+4E00 to U+9FA5 as its own one-char string and drops all
			// others.
			if (c >= '一' && c <= '龥')
			{
				list.Add(c + string.Empty);
			}
		}
		return list;
	}

	public static int[] toIntArr(this string s, char gap = '|')
	{
		string[] array = s.toSplit(gap);
		int num = 0;
		int[] array2 = new int[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			try
			{
				// A failed piece keeps the value from the piece before (0 for the first), so
				// "1|x|3" gives [1, 1, 3].
				num = int.Parse(array[i]);
			}
			catch (Exception e)
			{
				debug.log(debug.Level.Error, e.ToString());
			}
			array2[i] = num;
		}
		return array2;
	}

	public static string toString(this float v, int len = 2)
	{
		string result = string.Empty;
		v = v.toRound(len);
		// With len 0 the rounded value is cast to int, which drops any fraction; otherwise the
		// inner Format builds "{0:F2}" for len 2.
		if (len == 0)
		{
			result = ((int)v).toString();
		}
		else
		{
			result = string.Format(string.Format("{0}0:F{1}{2}", "{", len, "}"), v);
		}
		return result;
	}

	public static string toPercentage(this float v, int len = 2)
	{
		// The value is rounded to len + 2 places before scaling by 100; the text always has two
		// decimals.
		v = v.toRound(len + 2) * 100f;
		return string.Format("{0:F2}%", v);
	}

	public static string toUIString(this int num)
	{
		// Zero also gets a sign: 0 becomes "+0". Negatives go through the pooled toString.
		if (num >= 0)
		{
			return string.Format("+{0}", num);
		}
		return num.toString();
	}

	public static string toUIString(this float num)
	{
		if (num >= 0f)
		{
			// Positive floats use default formatting, while negatives go through toString(float),
			// which rounds to two decimals.
			return string.Format("+{0}", num);
		}
		return num.toString();
	}

	public static Vector2 toVector2(this string s, char gap = '|')
	{
		List<float> list = s.toFloatList(gap);
		Vector2 result = new Vector2();
		// Needs exactly two pieces; any other count is logged and the zero vector is returned.
		if (list.Count == 2)
		{
			result.x = list[0];
			result.y = list[1];
		}
		else
		{
			debug.log("使用toVector2 参数错误", s);
		}
		return result;
	}

	public static string[] toSplit(this string s, char gap = '|')
	{
		string[] array = s.Split(gap);
		if (array == null || array.Length <= 0)
		{
			array = new string[1];
			array[0] = s;
		}
		return array;
	}

	/// <summary>
	/// Copies the half-open range [str, end); an out-of-range index throws.
	/// </summary>
	public static List<string> toCopy(this string[] s, int str, int end)
	{
		List<string> list = new List<string>();
		for (int i = str; i < end; i++)
		{
			list.Add(s[i]);
		}
		return list;
	}

	public static List<string> toCopy(this List<string> s, int str, int end)
	{
		List<string> list = new List<string>();
		for (int i = str; i < end; i++)
		{
			list.Add(s[i]);
		}
		return list;
	}

	public static List<int> toIntList(this List<string> v)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < v.Count; i++)
		{
			list.Add(v[i].toInt());
		}
		return list;
	}

	public static List<int> toIntList(this string[] v)
	{
		List<int> list = new List<int>();
		for (int i = 0; i < v.Length; i++)
		{
			list.Add(v[i].toInt());
		}
		return list;
	}

	public static List<float> toFloatList(this List<string> v)
	{
		List<float> list = new List<float>();
		for (int i = 0; i < v.Count; i++)
		{
			list.Add(v[i].toFloat());
		}
		return list;
	}

	public static List<float> toFloatList(this string[] v)
	{
		List<float> list = new List<float>();
		for (int i = 0; i < v.Length; i++)
		{
			list.Add(v[i].toFloat());
		}
		return list;
	}

	public static List<string> toStringList(this string s, char gap = '|')
	{
		return new List<string>(s.toSplit(gap));
	}

	/// <summary>
	/// Rows split first, then cells: "1|2/3" gives [["1","2"],["3"]].
	/// </summary>
	public static List<List<string>> toStringMatrixList(this string s, char row = '/', char pos = '|')
	{
		List<List<string>> list = new List<List<string>>();
		string[] array = s.toSplit(row);
		foreach (string s2 in array)
		{
			list.Add(new List<string>(s2.toSplit(pos)));
		}
		return list;
	}

	/// <summary>
	/// '^' splits the outermost level, '/' the middle and '|' the innermost.
	/// </summary>
	public static List<List<List<string>>> toStringSpaceList(this string s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
	{
		List<List<List<string>>> list = new List<List<List<string>>>();
		string[] array = s.toSplit(axis1);
		foreach (string text in array)
		{
			List<List<string>> list2 = new List<List<string>>();
			string[] array2 = text.toSplit(axis2);
			foreach (string text2 in array2)
			{
				List<string> item = new List<string>(text2.toSplit(axis3));
				list2.Add(item);
			}
			list.Add(list2);
		}
		return list;
	}

	public static List<int> toIntList(this string s, char gap = '|')
	{
		string[] array = s.toSplit(gap);
		int num = 0;
		List<int> list = new List<int>();
		for (int i = 0; i < array.Length; i++)
		{
			try
			{
				// toInt can still throw when int.Parse rejects a piece such as "5x" or "-"; the
				// catch keeps the previous value.
				num = array[i].toInt();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
			}
			list.Add(num);
		}
		return list;
	}

	public static List<List<int>> toIntMatrixList(this string s, char row = '/', char pos = '|')
	{
		List<List<int>> list = new List<List<int>>();
		string[] array = s.toSplit(row);
		for (int i = 0; i < array.Length; i++)
		{
			// The fallback value starts at 0 again for each row, so a bad first cell becomes 0.
			int num = 0;
			string[] array2 = array[i].toSplit(pos);
			List<int> list2 = new List<int>();
			for (int j = 0; j < array2.Length; j++)
			{
				try
				{
					num = array2[j].toInt();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
				}
				list2.Add(num);
			}
			list.Add(list2);
		}
		return list;
	}

	public static List<List<List<int>>> toIntSpaceList(this string s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
	{
		List<List<List<int>>> list = new List<List<List<int>>>();
		string[] array = s.toSplit(axis1);
		foreach (string text in array)
		{
			List<List<int>> list2 = new List<List<int>>();
			string[] array2 = text.toSplit(axis2);
			foreach (string text2 in array2)
			{
				List<int> list3 = new List<int>();
				string[] array3 = text2.toSplit(axis3);
				// No try here, so a throw from toInt leaves the whole call.
				foreach (string s2 in array3)
				{
					int item = s2.toInt();
					list3.Add(item);
				}
				list2.Add(list3);
			}
			list.Add(list2);
		}
		return list;
	}

	public static List<float> toFloatList(this string s, char gap = '|')
	{
		string[] array = s.toSplit(gap);
		float num = 0f;
		List<float> list = new List<float>();
		for (int i = 0; i < array.Length; i++)
		{
			try
			{
				num = array[i].toFloat();
			}
			catch (Exception ex)
			{
				Debug.LogError(ex.ToString());
			}
			list.Add(num);
		}
		return list;
	}

	public static List<List<float>> toFloatMatrixList(this string s, char row = '/', char pos = '|')
	{
		List<List<float>> list = new List<List<float>>();
		string[] array = s.toSplit(row);
		for (int i = 0; i < array.Length; i++)
		{
			float num = 0f;
			string[] array2 = array[i].toSplit(pos);
			List<float> list2 = new List<float>();
			for (int j = 0; j < array2.Length; j++)
			{
				try
				{
					num = array2[j].toFloat();
				}
				catch (Exception ex)
				{
					Debug.LogError(ex.ToString());
				}
				list2.Add(num);
			}
			list.Add(list2);
		}
		return list;
	}

	public static List<List<List<float>>> toFloatSpaceList(this string s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
	{
		List<List<List<float>>> list = new List<List<List<float>>>();
		string[] array = s.toSplit(axis1);
		foreach (string text in array)
		{
			List<List<float>> list2 = new List<List<float>>();
			string[] array2 = text.toSplit(axis2);
			foreach (string text2 in array2)
			{
				List<float> list3 = new List<float>();
				string[] array3 = text2.toSplit(axis3);
				foreach (string s2 in array3)
				{
					float item = s2.toFloat();
					list3.Add(item);
				}
				list2.Add(list3);
			}
			list.Add(list2);
		}
		return list;
	}

	/// <summary>
	/// Substring throws when str and len run past the end; the slice is then parsed with toInt's
	/// rules.
	/// </summary>
	public static int subToInt(this string s, int str, int len)
	{
		string s2 = s.Substring(str, len);
		return s2.toInt();
	}

	public static void ClearTemporaryNumStringPool()
	{
		TemporaryNumStringPool.Clear();
	}

	/// <summary>
	/// Callers get the same string instance for the same number, so repeated formatting doesn't
	/// allocate. The pool is filled lazily on the first call.
	/// </summary>
	public static string toString(this int num)
	{
		if (!isNumStringPool)
		{
			isNumStringPool = true;
			for (int i = -150; i < 150; i++)
			{
				NumStringPool.Add(i, i.ToString());
			}
		}
		if (num >= 150 || num < -150)
		{
			// The check runs before the add, so the pool can reach 201 entries before the next
			// miss clears it.
			if (TemporaryNumStringPool.Count > 200)
			{
				TemporaryNumStringPool.Clear();
			}
			string value;
			if (TemporaryNumStringPool.TryGetValue(num, out value))
			{
				return value;
			}
			value = num.ToString();
			TemporaryNumStringPool.Add(num, value);
			return value;
		}
		return NumStringPool[num];
	}

	/// <summary>
	/// Every distinct value is added on first use, and entries are never removed here.
	/// </summary>
	public static string toString(this long num)
	{
		if (!longStringPool.ContainsKey(num))
		{
			longStringPool.Add(num, num.ToString());
		}
		return longStringPool[num];
	}

	public static bool StringSame(this string _str, string _str1)
	{
		// Ordinal comparison ignores culture; two nulls compare equal.
		return string.Compare(_str, _str1, StringComparison.Ordinal) == 0;
	}

	/// <summary>
	/// Entry i is the length of the longest proper prefix of pattern[0..i-1] that is also its
	/// suffix, with -1 at index 0. For example "abab" gives [-1, 0, 0, 1].
	/// </summary>
	private static int[] GetKmpNext(string pattern)
	{
		int[] array = new int[pattern.Length];
		array[0] = -1;
		if (pattern.Length < 2)
		{
			return array;
		}
		array[1] = 0;
		int i = 2;
		int num = 0;
		while (i < pattern.Length)
		{
			if (pattern[i - 1] == pattern[num])
			{
				array[i++] = ++num;
				continue;
			}
			// On mismatch fall back along the table; reaching -1 means no prefix survives, so the
			// entry is 0.
			num = array[num];
			if (num == -1)
			{
				array[i++] = ++num;
			}
		}
		return array;
	}

	/// <summary>
	/// Runs one KMP state per keyword over source at the same time and returns true as soon as any
	/// keyword is fully matched. array2[i] is how many chars of keyword i currently match.
	/// </summary>
	public static bool to_find_Key(this string source, string[] keywords)
	{
		int num = keywords.Length;
		int[][] array = new int[num][];
		int num2 = 0;
		num2 = 0;
		while (num2 < num)
		{
			array[num2] = GetKmpNext(keywords[num2]);
			num2++;
		}
		int num3 = 0;
		int[] array2 = new int[array.Length];
		while (num3 < source.Length)
		{
			for (int i = 0; i < num; i++)
			{
				if (source[num3] == keywords[i][array2[i]])
				{
					array2[i]++;
				}
				else
				{
					// On mismatch, fall back to the longest proper prefix that is still a suffix;
					// -1 means no prefix survives, so the state restarts at 0. The current
					// character is re-tested after each fall back.
					array2[i] = array[i][array2[i]];
					while (array2[i] != -1 && source[num3] != keywords[i][array2[i]])
					{
						array2[i] = array[i][array2[i]];
					}
					array2[i]++;
				}
				// Returning at full length also keeps array2[i] a valid index into the keyword for
				// the next char.
				if (array2[i] >= keywords[i].Length)
				{
					return true;
				}
			}
			num3++;
		}
		return false;
	}

	public static float to_similarity(this string str1, string str2)
	{
		// 1 means identical, and lower values mean more edits relative to the longer string.
		return LevenshteinDistance.Ins.LevenshteinDistancePercent(str1, str2);
	}
}
