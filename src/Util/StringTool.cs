/*
 * Extension methods that parse config-style text into numbers, vectors, colors and nested lists or
 * dictionaries, and that write such collections back as text. Separators nest from outer to inner
 * as '/', '|' and ';'. Each nested reader splits on the outer separator and hands each piece to
 * the next level down. Numeric parsing goes through toType, toInt and toFloat, which return -1
 * instead of throwing, and the list readers drop pieces that toType classes as non-numeric. The
 * class also caches int and long strings, runs KMP keyword search and computes Levenshtein
 * similarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Globalization;
using UnityEngine;

namespace Util
{
public static class StringTool
{
    /// <summary>
    /// Separator levels, innermost first: ';' splits fields, '|' splits rows and '/' splits blocks,
    /// matching the default chars used by the readers and writers below.
    /// </summary>
    public const char Split1 = ';';
    public const char Split2 = '|';
    public const char Split3 = '/';
    #region StringIsEmpty    
    public enum bType { Int, Float, String }
    /// <summary>
    /// Classes s as Int when every char is a digit or '-', as Float when exactly one '.' also
    /// appears, and as String otherwise. '-' is accepted at any position. Examples: "-12" is Int,
    /// "2.5" is Float, "1.2.3" is String and "" is String. A lone "-" passes as Int, and toInt then
    /// turns it into -1 through its catch.
    /// </summary>
    public static bType toType(this string s)
    {
        int flag = 0;
        bool isNum = true;
        if (s.Length <= 0)
            isNum = false;
        for (int i = 0; i < s.Length; i++)
        {
            if ((s[i] < '0' || s[i] > '9') && s[i] != '-')
            {
                if (s[i] == '.' && flag == 0)
                {
                    flag++;
                }
                else
                {
                    isNum = false;
                    break;
                }
            }
        }
        if (flag == 1 && isNum) return (bType.Float);
        if (flag == 0 && isNum) return (bType.Int);
        return (bType.String);
    }
    /// <summary>
    /// Returns obj unchanged, so the call can sit inside a chain. Nothing is logged here.
    /// </summary>
    public static T tolog<T>(this T obj,bool isdebug = true)
    {
        return obj;
    }
    /// <summary>
    /// True only for a non-null, non-empty string; whitespace-only text counts as valid.
    /// </summary>
    public static bool isValid(this string s)
    {
        if (s != null && s.Length > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Exact negation of isValid: null and "" both give true.
    /// </summary>
    public static bool isNull(this string s)
    {
        if (s != null && s.Length > 0)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region Format
    /// <summary>
    /// 10进制转2进制
    /// </summary>
    public static string to2s(this int num) {
        // Negative numbers come back as their 32-bit two's-complement bits, so -1 gives thirty-two
        // '1' chars.
        return Convert.ToString(num, 2);
    }
    /// <summary>
    /// Enum.Parse is case-sensitive and also accepts numeric strings. Any failure, including null
    /// or an unknown name, yields default(T), which for an enum is its zero value.
    /// </summary>
    public static T toEnum<T>(this string eunm)
	{
        T result = default(T);
        try
        {
            result = (T)Enum.Parse(typeof(T), eunm);
        }
        catch (Exception)
        {
        }
		return result;
	}
	
	/// <summary>
	/// Gets the pinying with the given list<char>.
	/// </summary>
	/// <returns> List<string></returns>
	public static List<string> toGetPinying(this string s)
	{
		// Collects, in order, each char in the range U+4E00 to U+9FA5 as its own one-char string.
		// Other chars are skipped, and no conversion is done.
		List<string> card=new List<string>();

		foreach(char i in s)
		{
			if(i>=0x4e00&&i<=0x9fa5)
			{
				card.Add(i+string.Empty);
			}
		}

        return card;
	}
    /// <summary>
    /// Rounds through MathTool.toRound first. With len 0 the rounded value is cast to int and
    /// reuses the pooled int strings.
    /// </summary>
    public static string toString(this float v,int len = 2)
    {
        string cell=string.Empty;
        v=MathTool.toRound(v,len);
        if (len == 0) {
            cell =toString((int) v);
        } else {
			// The inner Format builds the pattern "{0:F<len>}"; for example, len 3 gives "{0:F3}",
			// so 1.5 prints as "1.500".
			cell = string.Format(string.Format("{0}0:F{1}{2}", "{", len, "}"), v);
		}
        return cell;
    }
    public static string toPercentage(this float v, int len = 2)
    {
        v = MathTool.toRound(v, len + 2)*100;
        // F2 is fixed, so len only changes the rounding step passed to MathTool.toRound, not the
        // number of digits shown.
        return string.Format("{0:F2}%",v);
    }
    public static string toUIString(this int num)
    {
        // Zero and positive values get an explicit '+': 5 gives "+5" and 0 gives "+0". Negative
        // values already carry '-' and go through the pooled toString.
        if (num >= 0)
        {
            return string.Format("+{0}", num);
        }
        return toString(num);
    }
    public static string toUIString(this float num)
    {
        // Positive values use default float formatting, while negative values are rounded and
        // fixed to two decimals by toString(float).
        if (num >= 0)
        {
            return string.Format("+{0}", num);
        }
        return toString(num);
    }
    #endregion
    #region 拷贝

    /// <summary>
    /// Copies the half-open range [str, end). An index outside the array throws, and str &gt;= end
    /// returns an empty list.
    /// </summary>
    public static List<string> toCopy(this string[] s,int str,int end)
    {
        List<string> card=new List<string>();
        for(int i=str;i<end;i++)
        {
            card.Add(s[i]);
        }
        return card;
    }
    /// <summary>
    /// Same half-open copy as the array overload, for a List.
    /// </summary>
    public static List<string> toCopy(this List<string> s, int str, int end)
    {
        List<string> card = new List<string>();
        for (int i = str; i < end; i++)
        {
            card.Add(s[i]);
        }
        return card;
    }

    #region 首字母转大写
    public static string toOnToUpper(this string s)
    {
        // ToTitleCase, using the current thread's culture, capitalises the first letter of every
        // word, not only the first word. Words already fully upper-case are left as they are.
        return Thread.CurrentThread.CurrentCulture.TextInfo.ToTitleCase(s);
    }
    #endregion

    //--------------------------------------
    public static string RemoveBracket(this string _str)
    {
        //去掉括號
        if (_str.Contains("("))
        {
            // Everything from the first bracket on is cut, then all spaces go: "Iron Sword (Rare)"
            // becomes "IronSword".
            int i = _str.IndexOf("(");
            _str = _str.Substring(0, i);
        }
        else if (_str.Contains("（"))
        {
            // The full-width bracket is checked only when no ASCII '(' exists.
            int i = _str.IndexOf("（");
            _str = _str.Substring(0, i);
        }
        //去掉空格
        _str = _str.Replace(" ", string.Empty);
        return _str;
    }

    public static string RemoveCloneString(this string name)
    {
        
        bool IsHaveAddress = true; // bool类型，控制 RemoveCloneString(预设地址) 和 RemoveCloneString(物体名字)

        int ind = name.IndexOf("(Clone)"); 
        
        // An index of 0 counts as not found, so a name that starts with a bracket is never cut.
        if (ind <= 0)
        {
            // For any other bracket, IsHaveAddress becomes false, so the cut also drops the char
            // just before the bracket: "Cube (1)" becomes "Cube".
            ind = name.IndexOf("(");
            if (ind > 0) IsHaveAddress = false; 
        }
            

        if (ind > 0)
        {
            // With "(Clone)" the cut keeps everything before it: "Cube(Clone)" becomes "Cube",
            // while "Cube (Clone)" keeps its trailing space.
            name = name.Substring(0, IsHaveAddress ? ind : ind - 1);
        }
        return name;
    }

    #endregion
    #region 转换
    public static int subToInt(this string s,int str,int len)
    {
        // Substring throws on an out-of-range slice. The slice is then read with toInt's lenient
        // rules.
        string cell = s.Substring(str, len);
        return toInt(cell);
    }

    /// <summary>
    /// Scratch buffer shared by every toInt call; toInt empties it before each use.
    /// </summary>
    private static StringBuilder sb = new StringBuilder();

    /// <summary>
    /// 数字到字符串对象缓存池
    /// </summary>
    private static bool isNumStringPool = false;
    /// <summary>
    /// Filled once, on the first toString(int) call, with -150 through 149.
    /// </summary>
    private static Dictionary<int, string> NumStringPool = new Dictionary<int, string>();
    /// <summary>
    /// Cache for toString(long). An entry is added for each distinct value and is never removed
    /// here.
    /// </summary>
    private static Dictionary<long, string> longStringPool = new Dictionary<long, string>();
    /// <summary>
    /// 临时缓存数字-字符串池
    /// 超过150的数字和小于-150的数字使用临时缓存池
    /// 临时缓存超过一定数量自动清空
    /// </summary>
    private static Dictionary<int, string> TemporaryNumStringPool = new Dictionary<int, string>();

    /// <summary>
    /// Drops only the overflow cache; the fixed -150..149 pool is kept.
    /// </summary>
    public static void ClearTemporaryNumStringPool()
    {
        TemporaryNumStringPool.Clear();
    }

    /// <summary>
    /// Returns a cached string, so formatting the same number again does not allocate a new string.
    /// </summary>
    public static string toString(this int num)
    {
        if (!isNumStringPool)
        {
            isNumStringPool = true;
            // The upper bound is exclusive, so 150 itself goes to the temporary pool, which
            // matches the >= 150 check below.
            for (int i = -150; i < 150; i++)
            {
                NumStringPool.Add(i, i.ToString());
            }
        }
        if (num >= 150 || num < -150)
        {
            // Clearing happens before the lookup once the count passes 200. The pool therefore
            // holds at most 201 entries, and any value may be rebuilt after a clear.
            if (TemporaryNumStringPool.Count > 200)
            {
                TemporaryNumStringPool.Clear();
            }
            string numString;
            if (TemporaryNumStringPool.TryGetValue(num,out numString))
            {
                return numString;
            }
            else
            {
                numString = num.ToString();
                TemporaryNumStringPool.Add(num, numString);
                return numString;
            }
        }
        else
        {
            return NumStringPool[num];
        }
    }
    public static string toString(this long num)
    {
        // Same caching idea as toString(int), with no pre-fill and no size limit.
        if (!longStringPool.ContainsKey(num))
        {
            longStringPool.Add(num, num.ToString());
        }

        return longStringPool[num];
    }
    #endregion
    //-------------------------------------------------
    #region 相似度

    /// <summary>  
    /// 判断_str是否与_str1相同  
    /// </summary>  
    /// <param name="_str"></param>  
    /// <param name="_str1"></param>  
    /// <returns></returns>  
    public static bool StringSame(this string _str, string _str1)
    {
        // Ordinal comparison: an exact char-by-char match, sensitive to case. Two nulls count as
        // equal.
        return String.Compare(_str, _str1, StringComparison.Ordinal) == 0;
    }

    #region Kmp算法
    /// <summary>
    /// 此为Kmp算法核心数组，若newStr[i]!=oldStr[move],此时存储move应该移动到哪个位置的数组
    /// 即前缀表
    /// </summary>
    private static int[] GetKmpNext(string pattern)
    {
        // Next[i] is the length of the longest proper prefix of pattern[0..i-1] that is also its
        // suffix, and -1 at index 0 marks the stop. The pattern must be non-empty because Next[0]
        // is always written. Example: "abab" gives [-1, 0, 0, 1].
        int[] Next = new int[pattern.Length];
        Next[0] = -1;

        if (pattern.Length < 2)
            return Next;
        Next[1] = 0;

        int i = 2;
        // j is the length of the prefix currently matched against the text ending at i-1.
        int j = 0;
        while (i < pattern.Length)
        {
            //i-1 :前缀表下标前一项，代表前缀长度
            //当出现相等字母时，此时将值赋给next[i]，并指导下一个字母再做对比
            if (pattern[i - 1] == pattern[j])
            {
                Next[i++] = ++j;
            }
            else
            {
                //返回上一个j处，若为-1,则跳出循环，j++
                j = Next[j];

                // No shorter prefix fits, so Next[i] becomes 0 and j restarts at 0.
                if (j == -1)
                {
                    Next[i++] = ++j;
                }
            }
        }

        return Next;
    }

    /// <summary>
    /// 根据kmp匹配检测敏感词
    /// </summary>
    /// <param name="source">源字符串</param>
    /// <returns>若找到指定字符，则返回true，否则返回false</returns>
    public static bool to_find_Key(this string source, string[] keywords)
    {
        // Runs one KMP matcher per keyword, side by side, in a single pass over source; each
        // source char is fed to every keyword before moving on. Returns at the first complete
        // match, and returns false for an empty source or an empty keyword array.
        int len = keywords.Length;
        int[][] keyNexts = new int[len][];
        //获取每个敏感词的next数组
        for (int i = 0; i < len; i++)
        {
            keyNexts[i] = GetKmpNext(keywords[i]);
        }

        //kmp算法
		int k = 0;
        // path[j] counts how many chars of keywords[j] are matched so far, starting at 0.
        int[] path = new int[keyNexts.Length];
        for (k = 0; k < source.Length; k++)
        {
            for (int j = 0; j < len; j++)
            {
                if (source[k] == keywords[j][path[j]])
                {
                    path[j] += 1;
                }
                else
                {
                    // On a mismatch the state falls back until the current character matches at
                    // the fallback position or no prefix is left.
                    path[j] = keyNexts[j][path[j]];
                    while (path[j] != -1 && source[k] != keywords[j][path[j]])
                    {
                        path[j] = keyNexts[j][path[j]];
                    }

                    // After the fallback, adding 1 either counts the char just matched or, from
                    // -1, resets the count to 0.
                    path[j] += 1;
                }
				
				// Example with keyword "abab" on source "abaabab": path reaches 3, the second 'a'
				// in a row falls back through Next to 1, then "bab" brings it to 4 and true is
				// returned.
				if(path[j]>=keywords[j].Length)
				{
					return true;
				}
            }
        }

        return false;
    }

    #endregion

    #region 计算字符串相似度
    /// <summary>  
    /// 计算两个字符串的相似度  
    /// </summary>  
    /// <param name="str1"></param>  
    /// <param name="str2"></param>  
    /// <returns></returns>  
    public static float to_similarity(this string str1, string str2)
    {
        // Gives 1 for identical strings and 0 when no char can be kept, for example "abc" against
        // "xyz".
        return LevenshteinDistance.Ins.LevenshteinDistancePercent(str1, str2);
    }

    /// <summary>
    /// Edit-distance helper used by to_similarity.
    /// </summary>
    class LevenshteinDistance
    {
        private static LevenshteinDistance ins = null;
        public LevenshteinDistance()
        {

        }
        public static LevenshteinDistance Ins
        {
            get
            {
                if (ins == null)
                    return new LevenshteinDistance();
                return ins;
            }
        }
        public int LowerOfThree(int first, int second, int third)
        {
            int min = first;
            if (second < min)
                min = second;
            if (third < min)
                min = third;
            return min;
        }
        /// <summary>
        /// Dynamic-programming edit distance that counts single-char inserts, deletes and
        /// substitutions, with case-sensitive char equality. An empty side returns the other side's
        /// length. Example: "kitten" against "sitting" gives 3.
        /// </summary>
        public int Levenshtein_Distance(string str1, string str2)
        {
            int[,] Matrix;
            int n = str1.Length;
            int m = str2.Length;
            int temp = 0;
            char ch1;
            char ch2;
            int i = 0;
            int j = 0;
            if (n == 0)
            {
                return m;
            }
            if (m == 0)
            {
                return n;
            }
            // Matrix[i, j] is the distance between the first i chars of str1 and the first j chars
            // of str2. Row 0 and column 0 hold the costs from an empty string.
            Matrix = new int[n + 1, m + 1];
            for (i = 0; i <= n; i++)
            {
                Matrix[i, 0] = i;
            }
            for (j = 0; j <= m; j++)
            {
                Matrix[0, j] = j;
            }
            for (i = 1; i <= n; i++)
            {
                ch1 = str1[i - 1];
                for (j = 1; j <= m; j++)
                {
                    ch2 = str2[j - 1];
                    if (ch1.Equals(ch2))
                    {
                        temp = 0;
                    }
                    else
                    {
                        temp = 1;
                    }
                    // Takes the cheapest of deleting from str1, inserting into it, or
                    // substituting, where a substitution is free when the chars match.
                    Matrix[i, j] = LowerOfThree(Matrix[i - 1, j] + 1, Matrix[i, j - 1] + 1, Matrix[i - 1, j - 1] + temp);
                }
            }
            return Matrix[n, m];
        }

        /// <summary>  
        /// 计算相似度百分比  
        /// </summary>  
        /// <param name="str1"></param>  
        /// <param name="str2"></param>  
        /// <returns></returns>  
        public float LevenshteinDistancePercent(string str1, string str2)
        {
            //最长字符串长度  
            int maxLen = str1.Length > str2.Length ? str1.Length : str2.Length;
            // Two empty strings count as fully similar, which also avoids dividing by zero.
            if (maxLen == 0)
                return 1.0f;
            float distance = Levenshtein_Distance(str1, str2);
            // Dividing by the longer length keeps the result in 0..1; "kitten" against "sitting"
            // gives 1 - 3/7, about 0.571.
            return 1.0f-distance / maxLen;
        }
    }
    #endregion

    #endregion

    #region 颜色
    public static Color toColor(this string s)
    {
        // Needs four numeric ';' fields in r;g;b;a order. toFloatList drops non-numeric fields, so
        // a bad field shifts the later values down, and fewer than four valid fields throws.
        List<float> clist = toFloatList(s,';');
        return new Color(clist[0],clist[1],clist[2],clist[3]);
    }
    public static Color32 toColor32(this string s)
    {
        // Each field must fit a byte (0 to 255). A failed field repeats the previous good value,
        // so "255;x;0;255" gives 255, 255, 0, 255.
        List<byte> clist = toByteList(s, ';');
        return new Color32(clist[0], clist[1], clist[2], clist[3]);
    }
    public static Rect toRect(this string s)
    {
        // Fields are x;y;width;height.
        List<float> clist = toFloatList(s,';');
        return new Rect(clist[0],clist[1],clist[2],clist[3]);
    }
    #endregion
    #region 四元数
    public static Quaternion toQuaternion(this string value)
    {
        // Fields are the raw x;y;z;w components; nothing normalises them.
        List<float> cell = toFloatList(value,';');
        return new Quaternion(cell[0],cell[1],cell[2],cell[3]);
    }
    #endregion
    #region 全局转换
    public static int toInt(this string s)
    {
        // Returns -1 for null, for empty text or for any parse failure, so a real -1 cannot be
        // told apart from an error.
        int r = -1;
        if(s==null)
        {
            return -1;
        }
        try
        {
            if (s.Length > 0)
                if ((s[0] >= '0' && s[0] <= '9') || s[0] == '-')
                {
                    // Text that starts like a number is parsed whole, so "12abc" throws inside the
                    // try and ends as -1.
                    r = int.Parse(s);

                }
                else
                {
                    // Otherwise every digit and '-' is gathered from anywhere in s: "lv12" gives
                    // 12, "a-3b" gives -3 and "abc" gives -1.
                    sb.Remove(0, sb.Length);
                    for (int i = 0; i < s.Length; i++)
                    {
                        if ((s[i] >= '0' && s[i] <= '9') || s[i] == '-')
                        {
                            sb.Append(s[i]);
                        }
                    }
                    if (sb.Length <= 0)
                    {
                        r = -1;
                    }
                    else
                    {
                        r = int.Parse(((object)sb).ToString());
                    }

                }
            


        }
        catch (Exception e)
        {
            Debug.Log("转换 int  数值出错 !!!!" + s + (e).ToString());
        }
        return r;
    }
    /// <summary>
    /// 四舍五入，并转化为int
    /// </summary>
    /// <param name="s">s</param>
    /// <returns>Integer</returns>
    public static List<int> toInt(this List<float> s)
    {
        // Gives one MathTool.toInt result per element, in the same order and count.
        List<int> r = new List<int>();
        for (int i = 0; i < s.Count; i++)
        {
            r.Add(MathTool.toInt(s[i]));
        }
        return r;
    }
    public static string toXlsVector3(this Vector3 s)
    {
        // Writes x;y;z with default float formatting, the layout that toVector3 reads back.
        return string.Empty+s.x+ StringTool.Split1 + s.y + StringTool.Split1+ s.z;
    }
    /// <summary>
    /// Returns -1 on any parse failure; parsing uses the invariant culture, so "2.5" reads the
    /// same in every locale.
    /// </summary>
    public static float toFloat(this string s)
    {
        float r = -1f;
        try
        {
            // A null s also lands in the catch and yields -1.
            r = float.Parse(s, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
        }

        return r;
    }
    public static string toString(this string s)
    {
        // Identity overload, so chained or generic call sites can call toString on a string the
        // same way as on numbers.
        return s;
    }

    /// <summary>
    /// 读取配置文件中的类型都是以 ';'作为分割,通过'分割符 为字符串分割所有的属性字段
    /// </summary>
    public static string[] toSplit(this string s,char gap = ';')
    {
        // A string without gap comes back as a one-element array holding s, and a trailing gap
        // yields an empty last element.
        string[] r = s.Split(gap);
        if(r==null||r.Length<=0)
        {
            r = new string[1];
            r[0] = s;
        }
        return r;
    }
    /// <summary>
    /// 通过把值型为string的LIST转化为值型为int的LIST
    /// </summary>
    public static List<int> toIntList(this List<string> v)
    {
        // Unlike toIntList(string), this keeps every element: failures stay as -1, so positions
        // line up with the input.
        List<int> r = new List<int>();
        for (int i = 0; i < v.Count; i++)
        {
            r.Add(toInt(v[i]));
        }
        return r;
    }
    public static List<int> toIntList(this string[] v)
    {
        List<int> r = new List<int>();
        for (int i = 0; i < v.Length; i++)
        {
            // Same position-preserving conversion for an array.
            r.Add(toInt(v[i]));
        }
        return r;
    }

    public static int[] toIntArr(this string s, char gap = ';')
    {
        string[] strArr = toSplit(s, gap);
        // The result always has one slot per field, and fields that toType does not class as Int
        // stay 0: "1;x;3" gives [1, 0, 3], and "2.5" also stays 0.
        int[] r = new int[strArr.Length];

        for (int i = 0; i < strArr.Length; i++)
        {
            if (strArr[i].toType()== bType.Int)
            {
                r[i] = StringTool.toInt(strArr[i]);
            }
        }




        return r;
    }
    /// <summary>  
    /// 通过把值型为string的LIST转化为值型为float的LIST 
    /// </summary>  
    public static List<float> toFloatList(this List<string> v)
    {
        List<float> r = new List<float>();
        // No filtering: unparseable entries become -1 in place.
        for (int i = 0; i < v.Count; i++)
            r.Add(toFloat(v[i]));
        return r;
    }
    public static List<float> toFloatList(this string[] v)
    {
        List<float> r = new List<float>();
        for (int i = 0; i < v.Length; i++)
            r.Add(toFloat(v[i]));
        return r;
    }
    public static List<byte> toByteList(this string s, char gap = ';')
    {
        string[] strArr = toSplit(s, gap);
        // value carries over between iterations, which is why a failed field repeats the last good
        // byte, or 0 if the first field fails.
        byte value = 0;
        List<byte> r = new List<byte>();
        for (int i = 0; i < strArr.Length; i++)
        {
            try
            {
                value = byte.Parse(strArr[i]);
            }
            catch (Exception e)
            {
                Debug.LogError(strArr[i] + " \n " + e.ToString());
            }
            r.Add(value);
        }
        return r;
    }
    /// <summary>  
    /// 类型为  int,int   和字符串  1;2|34;43|44;56 : 代表 i = 1, j = 2; i = 34,j = 43; i = 44,j= 56;
    /// </summary>  
    /// <param name="split2">用户转换类型数据的分割符  ";"</param>  
    /// <param name="split1">用户转换类 数据的分割符   "|"</param>  
    public static Dictionary<int, int> toDictIntInt(this string s, char split1 = '|', char split2 = ';')
    {
        Dictionary<int, int> r = new Dictionary<int, int>();
        // Each piece needs two fields that toIntList accepts as Int. A non-Int field drops out and
        // shifts the rest, and a duplicate key makes Dictionary.Add throw.
        string[] strArr = toSplit(s, split1); // 1;2   34;43   44;56
        for (int i = 0; i < strArr.Length; i++)
        {
            List<int> cell = toIntList(strArr[i], split2);   // 1， 2
            r.Add(cell[0], cell[1]);
        }
        return r;
    }
    /// <summary>  
    /// 类型为  int,float  和字符串  1;2.3|1;2.3|1;2.3   
    /// </summary> 
    public static Dictionary<int, float> toDictIntFloat(this string str, char split1 = '|', char split2 = ';')
    {
        Dictionary<int, float> r = new Dictionary<int, float>();
        string[] strArr = toSplit(str, split1);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Key and value are read by position without type filtering. A bad key becomes -1 and
            // a bad value -1f, a piece without ';' throws on cell[1], and duplicate keys throw.
            string[] cell = toSplit(strArr[i], split2);
            r.Add(toInt(cell[0]), toFloat(cell[1]));
        }
        return r;
    }
    /// <summary>  
    /// 把一个字符串转化为一个类型为int,string的Dictionary  1;abc|2;def
    /// </summary>  
    public static Dictionary<int, string> toDictIntString(this string str, char split1 = '|', char split2 = ';')
    {
        Dictionary<int, string> r = new Dictionary<int, string>();
        string[] strArr = toSplit(str, split1);
        for (int i = 0; i < strArr.Length; i++)
        {
            string[] cell = toSplit(strArr[i], split2);
            // The value is kept as raw text. Keys follow toInt's lenient rules, so "a1;x|1;y"
            // yields key 1 twice and throws.
            r.Add(toInt(cell[0]), cell[1]);
        }
        return r;
    }
    /// <summary>  
    /// 把一个字符串转化为一个类型为string,int的Dictionary  dfjsdfs;23|sdfsf;11 
    /// </summary>  
    public static Dictionary<string, int> toDictStringInt(this string str, char split1 = '|', char split2 = ';')
    {
        Dictionary<string, int> r = new Dictionary<string, int>();
        string[] strArr = toSplit(str, split1);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Keys are kept verbatim, spaces included, and values that fail to parse become -1.
            string[] card = toSplit(strArr[i], split2);
            r.Add(card[0], toInt(card[1]));
        }
        return r;
    }
    /// <summary>  
    /// 把一个字符串转化为一个类型为string,float的Dictionary dssfsf;2.34|sdfds;23.34 
    /// </summary>  
    public static Dictionary<string, float> toDictStringFloat(this string str, char split1 = '|', char split2 = ';')
    {
        Dictionary<string, float> r = new Dictionary<string, float>();
        string[] strArr = toSplit(str, split1);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Same layout as toDictStringInt; a value that fails to parse becomes -1f.
            string[] card = toSplit(strArr[i], split2);
            r.Add(card[0], toFloat(card[1]));
        }
        return r;
    }
    /// <summary>  
    /// 把一个字符串转化为一个类型为string,string的Dictionary  dssfsf;2sdf|sdfds;s23s
    /// </summary>  
    public static Dictionary<string, string> toDictStringString(this string str, char split1 = '|', char split2 = ';')
    {
        Dictionary<string, string> r = new Dictionary<string, string>();
        string[] strArr = toSplit(str, split1);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Text after a second ';' in a piece is ignored, because only card[0] and card[1] are
            // read.
            string[] card = toSplit(strArr[i], split2);
            r.Add(card[0], card[1]);
        }
        return r;
    }
    /// <summary>  
    /// 把一个字符串转化为一个Vector2向量   2.33;2.12;
    /// </summary> 
    public static Vector2 toVector2(this string s, char gap = ';')
    {
        // Empty fields, like the one after the trailing ';' in "2.33;2.12;", are dropped by
        // toFloatList, so a trailing separator causes no error. Fewer than two numbers throws.
        List<float> arr = toFloatList(s, gap);
        return new Vector2(arr[0], arr[1]);
    }
    /// <summary>  
    /// 把一个字符串转化为一个Vector3向量  2.33;2.32;22.3;
    /// </summary> 

    public static Vector3 toVector3(this string str, char split = ';')
    {
        // Needs three numeric fields; any extra fields are ignored.
        List<float> cell = toFloatList(str, split);
        return new Vector3(cell[0], cell[1], cell[2]);
    }
    public static Vector4 toVector4(this string str, char split = ';')
    {
        // Needs four numeric fields; any extra fields are ignored.
        List<float> cell = toFloatList(str, split);
        return new Vector4(cell[0], cell[1], cell[2], cell[3]);
    }
    /// <summary>  
    /// 把一个字符串(2.33;2.32|1.23;3.21|2.33;2.32|1.23;3.21)转化为一个Vector2列表
    /// </summary>  
    public static List<Vector2> toListVector2(this string str, char split1 = '|',char split2 = ';')
    {
        List<Vector2> vect = new List<Vector2>();
        // Splits on split1 first, then parses each piece as one vector using split2.
        string[] s = toSplit(str, split1);
        for (int i = 0; i < s.Length; i++)
            vect.Add(toVector2(s[i],split2));
        return vect;
    }
    public static List<Vector3> toListVector3(this string str, char split1 = '|', char split2 = ';')
    {
        List<Vector3> vect = new List<Vector3>();
        string[] s = toSplit(str, split1);

        for (int i = 0; i < s.Length; i++)
            vect.Add(toVector3(s[i],split2));
        return vect;
    }
    public static List<Vector4> toListVector4(this string str, char split1 = '|', char split2 = ';')
    {
        List<Vector4> vect = new List<Vector4>();
        string[] s = toSplit(str, split1);

        for (int i = 0; i < s.Length; i++)
            vect.Add(toVector4(s[i],split2));
        return vect;
    }


	
    #endregion
    #region 读表类型转换

    public static List<string> toStringList(this string s, char gap = ';')
    {
        // Pieces are kept as text, empty ones included.
        return (new List<string>(toSplit(s, gap)));
    }
    public static List<List<string>> toStringMatrixList(this string s, char row = '|',char pos = ';')
    {
        List<List<string>> r = new List<List<string>>();
        // Example: "a;b|c" gives [[a, b], [c]].
        string[] strArr = toSplit(s, row);
        for (int i = 0; i < strArr.Length; i++)
        {
            r.Add(strArr[i].toStringList(pos));
        }
        return r;
    }
    public static List<List<List<string>>> toStringSpaceList(this string s, char axis1='/', char axis2='|', char axis3=';')
    {
        List<List<List<string>>> r = new List<List<List<string>>>();
        // axis1 is the outermost split: "a;b|c/d" gives [[[a, b], [c]], [[d]]].
        string[] strArr = toSplit(s, axis1);
        for (int i = 0; i < strArr.Length; i++)
        {
            r.Add(strArr[i].toStringMatrixList(axis2, axis3));
        }
        return r;
    }
    /// <summary>
    /// 读取配置文件中的类型都是以 ';'作为分割,通过'分割符 为字符串分割所有的属性字段
    /// </summary>
    public static List<int> toIntList(this string s, char gap = ';')
    {
        // Keeps only fields that toType classes as Int, so the result can be shorter than the
        // input: "1;2.5;x;-3" gives [1, -3].
        string[] strArr = toSplit(s, gap);
        List<int> readyArr = new List<int>();
        int value = 0;

        for (int i = 0; i < strArr.Length; i++)
        {
            try {
                if (strArr[i].toType() == bType.Int)
                {
                    value = toInt(strArr[i]);
                    readyArr.Add(value);
                }
            }
            catch (Exception e){
                Debug.LogError(e.ToString());
            }
        }
        return readyArr;
    }
    public static List<List<int>> toIntMatrixList(this string s, char row = '|', char pos = ';')
    {
        List<List<int>> r = new List<List<int>>();
        // An empty row gives an empty inner list instead of being skipped: "1;2||3" gives [[1, 2],
        // [], [3]].
        string[] strArr = toSplit(s, row);
        for (int i = 0; i < strArr.Length; i++)
        {
            r.Add(strArr[i].toIntList(pos));
        }
        return r;
    }
    public static List<List<List<int>>> toIntSpaceList(this string s, char axis1 = '/', char axis2 = '|', char axis3 = ';')
    {
        List<List<List<int>>> r = new List<List<List<int>>>();
        string[] strArr = toSplit(s, axis1);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Same nesting as toStringSpaceList, with each innermost piece read by toIntList.
            r.Add(strArr[i].toIntMatrixList(axis2,axis3));
        }
        return r;
    }

    /// <summary>
    /// 读取配置文件中的类型都是以 ';'作为分割,通过'分割符 为字符串分割所有的属性字段
    /// </summary>
    public static List<float> toFloatList(this string s, char gap = ';')
    {
        // Accepts Int and Float fields alike and drops the rest: "1;2.5;x" gives [1, 2.5]. A
        // Float-typed field such as "." that float.Parse rejects is kept as -1.
        string[] strArr = toSplit(s, gap);
        List<float> readyArr = new List<float>();
        float value = 0;

        for (int i = 0; i < strArr.Length; i++)
        {
            try
            {
                if (strArr[i].toType() != bType.String)
                {
                    value = toFloat(strArr[i]);
                    readyArr.Add(value);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
        return readyArr;
    }
    public static List<List<float>> toFloatMatrixList(this string s, char row = '|', char pos = ';')
    {
        List<List<float>> r = new List<List<float>>();
        string[] strArr = toSplit(s, row);
        for (int i = 0; i < strArr.Length; i++)
        {
            // Each row is read by toFloatList, so an empty row gives an empty inner list.
            r.Add(strArr[i].toFloatList(pos));
        }
        return r;
    }
    public static List<List<List<float>>> toFloatSpaceList(this string s, char axis1 = '/', char axis2 = '|', char axis3 = ';')
    {
        List<List<List<float>>> r = new List<List<List<float>>>();
        string[] strArr = toSplit(s, axis1);
        for (int i = 0; i < strArr.Length; i++)
        {
            r.Add(strArr[i].toFloatMatrixList(axis2, axis3));
        }
        return r;
    }
    #endregion

    #region 输出类型转换 

    /// <summary> 
    /// 通过分割list,以用户自定义的gap分割符分割产生string
    /// </summary> 
    public static string toStringArray<T>(this List<T> list, char split1 = StringTool.Split1)
    {
        // The separator goes only between items, so [1, 2, 3] gives "1;2;3" and an empty list
        // gives "". Each item is written with its ToString.
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            builder.Append(list[i]);
            if (i != list.Count - 1)
            {
                builder.Append(split1);
            }
        }
        return builder.ToString();
    }
    public static string toStringMatrix<T>(this List<List<T>> list, char row = StringTool.Split2, char pos = StringTool.Split1)
    {
        // Rows are joined by row and items by pos, the same layout the matrix readers split. An
        // empty inner list leaves nothing between two row separators.
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            List<T> listArray = list[i];
            for (int j = 0; j < listArray.Count; j++)
            {
                builder.Append(listArray[j]);
                if (j != (listArray.Count - 1))
                {
                    builder.Append(pos);
                }
            }
            if (i != list.Count - 1)
            {
                builder.Append(row);
            }
        }
        return builder.ToString();
    }
    public static string toStringSpace<T>(this List<List<List<T>>> list, char axis1 = '/', char axis2 = '|', char axis3 = ';')
    {
        // Three-level version with the same separator order as toStringSpaceList: axis1 between
        // blocks, axis2 between rows and axis3 between items.
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < list.Count; i++)
        {
            List<List<T>> listArray = list[i];
            for (int j = 0; j < listArray.Count; j++)
            {
                List<T> cell = listArray[j];
                for (int k = 0; k < cell.Count; k++)
                {
                    T t = cell[k];
                    builder.Append(t);
                    if (k != (cell.Count - 1))
                    {
                        builder.Append(axis3);
                    }
                }
                if (j != listArray.Count - 1)
                {
                    builder.Append(axis2);
                }
            }
            if (i != list.Count - 1)
            {
                builder.Append(axis1);
            }
        }
        return builder.ToString();
    }
    /// <summary> 
    /// 通过分割dicteony,以用户自定义的gap分割符分割产生string用函数Dictionary_Split,分割Dictionary.用字符串的+,添加
    /// </summary> 
    public static string toStringDic<T>(this Dictionary<int, T> dic, char row = StringTool.Split2, char pos = StringTool.Split1)
    {
        StringBuilder builder = new StringBuilder();
        // A Dictionary's Keys and Values enumerate in matching order, so keys[i] pairs with
        // values[i]; the output looks like "1;a|2;b".
        List<int> keys = new List<int>(dic.Keys);
        List<T> values = new List<T>(dic.Values);
        int count = dic.Count;
        for (int i = 0; i < count; i++)
        {
            builder.Append(keys[i]);
            builder.Append(StringTool.Split1);
            builder.Append(values[i]);
            if (i != count - 1)
            {
                builder.Append(StringTool.Split2);
            }
        }
        return builder.ToString();
    }
    #endregion 

}
}
