/*
 * Wraps delimited cell strings from the tables as one-, two- and three-level lists of strings,
 * ints or floats, plus a mixed-type positional record, Agility. The Array, Matrix and Space types
 * hand the cell to StringTool or ObscuredTool with the separator '|', then '/' and '|', then '^',
 * '/' and '|'. Ints and floats are kept as obscured values. Their indexers return -1 or "-1"
 * instead of throwing when a position is out of range. toList gives plain lists back, and an empty
 * input string yields an empty structure whose Count is 0.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;


namespace CSV
{

    /// <summary>
    /// One-level string list from a '|'-separated cell. Being a struct, default(ArrayString)
    /// carries a null list, which Count reports as 0.
    /// </summary>
    public struct ArrayString
    {
        private List<string> vs;
        public ArrayString(string s)
        {
            // Empty input short-circuits to an empty list instead of being handed to the splitter.
            if (s == string.Empty)
            {
                vs = new List<string>();
            }
            else
            {
                vs = StringTool.toStringList(s, '|');
            }
        }

        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Gives "-1" for an index outside 0..Count-1, e.g. index 3 on a three-item list, so a
        /// stored "-1" and an absent item look the same to callers.
        /// </summary>
        public string this[int index]
        {
            get
            {
                string value = "-1";
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = vs[index];
                }

                return value;
            }
        }

        /// <summary>
        /// Hands out the wrapped list itself, not a copy, so a caller's changes are seen through
        /// this struct and every copy of it.
        /// </summary>
        public List<string> toList()
        {
            return vs;
        }

        #endregion
    }


    /// <summary>
    /// Two-level string table from one cell, built by StringTool.toStringMatrixList with '/' and
    /// '|' as separators, passed in that order.
    /// </summary>
    public struct MatrixString
    {
        private List<List<string>> vs;
        public MatrixString(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<string>>();
            }
            else
            {
                vs = StringTool.toStringMatrixList(s, '/', '|');
            }
        }

        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Row and pos must both be in range or the result is "-1"; e.g. with two rows, this[2, 0]
        /// returns "-1" without reading any row.
        /// </summary>
        public string this[int row, int pos]
        {
            get
            {
                string value = "-1";
                if (row >= 0 && row < vs.Count && vs != null)
                {
                    if (pos >= 0 && pos < vs[row].Count && vs[row] != null)
                    {
                        value = vs[row][pos];
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the nested lists themselves, so edits by the caller change this structure too.
        /// </summary>
        public List<List<string>> toList()
        {
            return vs;
        }

        #endregion
    }


    /// <summary>
    /// Three-level string structure; StringTool.toStringSpaceList receives '^', '/' and '|' as
    /// separators in that order.
    /// </summary>
    public struct SpaceString
    {
        private List<List<List<string>>> vs;

        public SpaceString(string s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<string>>>();
            }
            else
            {
                vs = StringTool.toStringSpaceList(s, '^', '/', '|');
            }
        }
        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Each axis is range-checked in turn, and the first failing check leaves the "-1" default
        /// in place.
        /// </summary>
        public string this[int axis1, int axis2, int axis3]
        {
            get
            {
                string value = "-1";
                if (axis1 >= 0 && axis1 < vs.Count && vs != null)
                {
                    if (axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null)
                    {
                        if (axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                        {
                            value = vs[axis1][axis2][axis3];
                        }
                    }
                }
                return value;
            }
        }


        public List<List<List<string>>> toList()
        {
            return vs;
        }

        #endregion
    }

    /// <summary>
    /// Int list stored as ObscuredInt. The constructor takes an ObscuredString, and CSVReader
    /// passes it plain strings, which convert implicitly.
    /// </summary>
    public struct ArrayInt
    {
        private List<ObscuredInt> vs;

        public ArrayInt(ObscuredString s)
        {
            // An empty cell gives an empty list rather than a parse attempt.
            if (s == string.Empty)
            {
                vs = new List<ObscuredInt>();
            }
            else
            {
                vs = ObscuredTool.toIntList(s, '|');
            }
        }

        #region 访问器

        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Decodes one element to int; an out-of-range index returns -1, which cannot be told apart
        /// from a stored -1.
        /// </summary>
        public int this[int index]
        {
            get
            {
                int value = -1;
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = (int)vs[index];
                }

                return value;
            }
        }


        /// <summary>
        /// Builds a new List&lt;int&gt; by casting each element, so unlike the string wrappers the
        /// result is a copy and changing it leaves this struct unchanged.
        /// </summary>
        public List<int> toList()
        {
            List<int> l = new List<int>();
            for (int i = 0; i < vs.Count; i++)
            {
                l.Add((int)vs[i]);
            }
            return l;
        }

        #endregion

    }

    /// <summary>
    /// Two-level int table parsed from one cell by ObscuredTool.toIntMatrixList with '/' and '|' as
    /// separators.
    /// </summary>
    public struct MatrixInt
    {
        private List<List<ObscuredInt>> vs;

        public MatrixInt(ObscuredString s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<ObscuredInt>>();
            }
            else
            {
                vs = ObscuredTool.toIntMatrixList(s, '/', '|');
            }
        }
        #region 访问器

        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// For stored rows [[1,2],[3]], this[0,1] is 2 and this[1,1] is -1 because row 1 has one
        /// item.
        /// </summary>
        public int this[int row, int pos]
        {
            get
            {
                int value = -1;
                if (row >= 0 && row < vs.Count && vs != null)
                {
                    if (pos >= 0 && pos < vs[row].Count && vs[row] != null)
                    {
                        value = (int)vs[row][pos];
                    }
                }
                return value;
            }
        }


        /// <summary>
        /// Copies row by row into fresh plain lists, keeping uneven row lengths as they are.
        /// </summary>
        public List<List<int>> toList()
        {
            List<List<int>> l = new List<List<int>>();
            for (int i = 0; i < vs.Count; i++)
            {
                List<int> temp = new List<int>();
                List<ObscuredInt> temp2 = vs[i];
                for (int j = 0; j < temp2.Count; j++)
                {
                    temp.Add((int)temp2[j]);
                }
                l.Add(temp);
            }
            return l;
        }

        #endregion
    }


    /// <summary>
    /// Three-level int structure parsed by ObscuredTool.toIntSpaceList with '^', '/' and '|' as
    /// separators.
    /// </summary>
    public struct SpaceInt
    {
        private List<List<List<ObscuredInt>>> vs;

        public SpaceInt(ObscuredString s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<ObscuredInt>>>();
            }
            else
            {
                vs = ObscuredTool.toIntSpaceList(s, '^', '/', '|');
            }
        }
        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Checks axis1, then axis2, then axis3 against the list at that depth; any miss returns
        /// -1.
        /// </summary>
        public int this[int axis1, int axis2, int axis3]
        {
            get
            {
                int value = -1;
                if (axis1 >= 0 && axis1 < vs.Count && vs != null)
                {
                    if (axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null)
                    {
                        if (axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                        {
                            value = (int)vs[axis1][axis2][axis3];
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Three nested loops decode every element into new lists, keeping the full shape,
        /// including uneven inner lengths.
        /// </summary>
        public List<List<List<int>>> toList()
        {
            List<List<List<int>>> l = new List<List<List<int>>>();
            for (int i = 0; i < vs.Count; i++)
            {
                List<List<int>> temp = new List<List<int>>();
                List<List<ObscuredInt>> temp2 = vs[i];
                for (int j = 0; j < temp2.Count; j++)
                {
                    List<int> temp3 = new List<int>();
                    List<ObscuredInt> temp4 = temp2[j];
                    for (int k = 0; k < temp4.Count; k++)
                    {
                        temp3.Add((int)temp4[k]);
                    }
                    temp.Add(temp3);
                }
                l.Add(temp);
            }
            return l;
        }

        #endregion
    }

    /// <summary>
    /// Float list stored as ObscuredFloat, parsed from a '|'-separated cell by
    /// ObscuredTool.toFloatList.
    /// </summary>
    public struct ArrayFloat
    {
        private List<ObscuredFloat> vs;

        public ArrayFloat(ObscuredString s)
        {
            if (s == string.Empty)
            {
                vs = new List<ObscuredFloat>();
            }
            else
            {
                vs = ObscuredTool.toFloatList(s, '|');
            }
        }

        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// -1f marks an index outside the list, the same value a stored -1 would give.
        /// </summary>
        public float this[int index]
        {
            get
            {
                float value = -1f;
                if (index >= 0 && index < vs.Count && vs != null)
                {
                    value = (float)vs[index];
                }

                return value;
            }
        }

        /// <summary>
        /// Returns a decoded copy; changes to it do not reach the stored values.
        /// </summary>
        public List<float> toList()
        {
            List<float> l = new List<float>();
            for (int i = 0; i < vs.Count; i++)
            {
                l.Add((float)vs[i]);
            }
            return l;
        }
        #endregion
    }


    /// <summary>
    /// Two-level float table parsed by ObscuredTool.toFloatMatrixList with '/' and '|' as
    /// separators.
    /// </summary>
    public struct MatrixFloat
    {
        private List<List<ObscuredFloat>> vs;

        public MatrixFloat(ObscuredString s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<ObscuredFloat>>();
            }
            else
            {
                vs = ObscuredTool.toFloatMatrixList(s, '/', '|');
            }
        }
        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }
        /// <summary>
        /// Returns -1f unless both row and pos fall inside the stored table.
        /// </summary>
        public float this[int row, int pos]
        {
            get
            {
                float value = -1f;
                if (row >= 0 && row < vs.Count && vs != null)
                {
                    if (pos >= 0 && pos < vs[row].Count && vs[row] != null)
                    {
                        value = (float)vs[row][pos];
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Copies each row into a new List&lt;float&gt;, preserving row lengths.
        /// </summary>
        public List<List<float>> toList()
        {
            List<List<float>> l = new List<List<float>>();
            for (int i = 0; i < vs.Count; i++)
            {
                List<float> temp = new List<float>();
                List<ObscuredFloat> temp2 = vs[i];
                for (int j = 0; j < temp2.Count; j++)
                {
                    temp.Add((float)temp2[j]);
                }
                l.Add(temp);
            }
            return l;
        }

        #endregion
    }

    /// <summary>
    /// Three-level float structure parsed by ObscuredTool.toFloatSpaceList with '^', '/' and '|' as
    /// separators.
    /// </summary>
    public struct SpaceFloat
    {
        private List<List<List<ObscuredFloat>>> vs;

        public SpaceFloat(ObscuredString s)
        {
            if (s == string.Empty)
            {
                vs = new List<List<List<ObscuredFloat>>>();
            }
            else
            {
                vs = ObscuredTool.toFloatSpaceList(s, '^', '/', '|');
            }
        }
        #region 访问器
        public int Count
        {
            get
            {
                if (vs == null)
                {
                    return 0;
                }
                return vs.Count;
            }
        }

        /// <summary>
        /// Same nested range checks as the other three-level types, with -1f as the miss value.
        /// </summary>
        public float this[int axis1, int axis2, int axis3]
        {
            get
            {
                float value = -1f;
                if (axis1 >= 0 && axis1 < vs.Count && vs != null)
                {
                    if (axis2 >= 0 && axis2 < vs[axis1].Count && vs[axis1] != null)
                    {
                        if (axis3 >= 0 && axis3 < vs[axis1][axis2].Count && vs[axis1][axis2] != null)
                        {
                            value = (float)vs[axis1][axis2][axis3];
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Decodes every element into new nested lists of the same shape.
        /// </summary>
        public List<List<List<float>>> toList()
        {
            List<List<List<float>>> l = new List<List<List<float>>>();
            for (int i = 0; i < vs.Count; i++)
            {
                List<List<float>> temp = new List<List<float>>();
                List<List<ObscuredFloat>> temp2 = vs[i];
                for (int j = 0; j < temp2.Count; j++)
                {
                    List<float> temp3 = new List<float>();
                    List<ObscuredFloat> temp4 = temp2[j];
                    for (int k = 0; k < temp4.Count; k++)
                    {
                        temp3.Add((float)temp4[k]);
                    }
                    temp.Add(temp3);
                }
                l.Add(temp);
            }
            return l;
        }

        #endregion
    }


    /// <summary>
    /// Positional record whose '|'-separated parts are sorted into three dictionaries keyed by
    /// position, according to the type StringTool.toType reports for each part. A position sits
    /// only in the dictionary for its detected type, so reading it as another type gives the -1
    /// default.
    /// </summary>
    public struct Agility
    {
        private Dictionary<int, int> dicInt;
        private Dictionary<int, float> dicFloat;
        private Dictionary<int, string> dicString;

        public Agility(string s)
        {
            dicInt = new Dictionary<int, int>();
            dicFloat = new Dictionary<int, float>();
            dicString = new Dictionary<int, string>();

            // The part's index i becomes its key. If toType reports int, string and float for
            // three parts, GetInt(0), GetString(1) and GetFloat(2) hold values, while GetInt(1)
            // returns -1.
            string[] a = StringTool.toSplit(s, '|');
            for (int i = 0; i < a.Length; i++)
            {
                // A part whose reported type matches none of the three cases is stored nowhere.
                switch (StringTool.toType(a[i]))
                {
                    case StringTool.bType.Int:
                        dicInt.Add(i, StringTool.toInt(a[i]));
                        break;
                    case StringTool.bType.Float:
                        dicFloat.Add(i, StringTool.toFloat(a[i]));
                        break;
                    case StringTool.bType.String:
                        dicString.Add(i, a[i]);
                        break;
                }
            }
        }

        #region
        /// <summary>
        /// The second argument only selects the overload by its static type and its value is
        /// ignored: this[2, 0], this[2, 0f] and this[2, ""] read the int, float and string maps.
        /// </summary>
        public int this[int id, int type]
        {
            get
            {
                return GetInt(id);
            }
        }
        public float this[int id, float type]
        {
            get
            {
                return GetFloat(id);
            }
        }
        public string this[int id, string type]
        {
            get
            {
                return GetString(id);
            }
        }

        /// <summary>
        /// The three getters share one rule: the value if that position was parsed as this type,
        /// otherwise -1, -1f or "-1".
        /// </summary>
        public int GetInt(int id)
        {
            int i = -1;
            if (dicInt.ContainsKey(id))
            {
                i = dicInt[id];
            }
            return i;
        }
        public float GetFloat(int id)
        {
            float i = -1f;
            if (dicFloat.ContainsKey(id))
            {
                i = dicFloat[id];
            }
            return i;
        }
        public string GetString(int id)
        {
            string i = "-1";
            if (dicString.ContainsKey(id))
            {
                i = dicString[id];
            }
            return i;
        }

        #endregion
    }

}
