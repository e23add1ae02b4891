/*
 * Bridges the anti-cheat obscured types to the plain-type helpers: each conversion casts to int,
 * float or string, calls the matching plain extension, and wraps the result back where the return
 * type asks for it. The split family turns delimited text into one-, two- or three-level lists,
 * splitting by the outermost separator first ('^', then '/', then '|' by default). The one- and
 * two-level int and float builders catch conversion errors per element, log them through debug.log
 * and keep going, while the three-level builders have no catch.
 */
using System;
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;


public static class ObscuredTool
{
    public static T toEnum<T>(this ObscuredInt eunm)
    {
        // Reads the plain int first so MathTool.toEnum handles both the conversion and any error.
        return MathTool.toEnum<T>(eunm.toInt());
    }

    public static int toInt(this ObscuredInt s)
    {
        int num = s;
        return num;
    }

    public static int toInt(this ObscuredFloat s)
    {
        // Truncates toward zero through MathTool.toInt.
        return ((float)s).toInt();
    }

    /// <summary>
    /// 枚举转 int
    /// </summary>
    public static int ToInt(this Enum e)
    {
        // Convert.ToInt32 throws OverflowException for an enum whose value lies outside the int
        // range.
        return Convert.ToInt32(e);
    }

    public static float toFloat(this ObscuredFloat s)
    {
        float num = s;
        return num;
    }

    public static ObscuredInt toInt(this ObscuredString s)
    {
        // Casting to string selects the string extension, whose result is implicitly wrapped back
        // into an ObscuredInt.
        return ((string)s).toInt();
    }

    public static ObscuredFloat toFloat(this ObscuredString s)
    {
        return ((string)s).toFloat();
    }
    /// <summary>
    /// len defaults to 2 and is passed unchanged to StringTool.
    /// </summary>
    public static string toString(this ObscuredFloat s, int len = 2)
    {
        return StringTool.toString(s, len);
    }

    public static string toPercentage(this ObscuredFloat v, int len = 2)
    {
        return StringTool.toPercentage(v, len);
    }

    public static string toString(this ObscuredInt s)
    {
        return StringTool.toString(s);
    }
    //比较两个字符串是否一致
    public static bool StringSame(this ObscuredString _str, string _str1)
    {
        // Ordinal comparison is case-sensitive and culture-independent, comparing character codes
        // one by one.
        return String.Compare(_str, _str1, StringComparison.Ordinal) == 0;
    }

    public static ObscuredString[] toSplit(this ObscuredString s, char gap = '|')
    {
        // The cast to string matters: it selects the string toStringList, while the ObscuredString
        // toStringList below calls toSplit, so without the cast the two would call each other
        // endlessly.
        List<string> arr = ((string)s).toStringList(gap);
        ObscuredString[] nums = new ObscuredString[arr.Count];
        for (int i = 0; i < arr.Count; i++)
        {
            // Each plain string converts implicitly into an ObscuredString.
            nums[i] = arr[i];
        }
        return nums;
    }

    public static List<ObscuredString> toStringList(this ObscuredString s, char gap = '|')
    {
        return new List<ObscuredString>(s.toSplit(gap));
    }

    public static List<List<ObscuredString>> toStringMatrixList(this ObscuredString s, char row = '/', char pos = '|')
    {
        List<List<ObscuredString>> nums = new List<List<ObscuredString>>();
        // '1|2/3' gives [[1,2],[3]]: rows are split by row, then items by pos.
        ObscuredString[] numRow = s.toSplit(row);
        for (int i = 0; i < numRow.Length; i++)
        {
            nums.Add(new List<ObscuredString>(numRow[i].toSplit(pos)));
        }
        return nums;
    }

    public static List<List<List<ObscuredString>>> toStringSpaceList(this ObscuredString s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
    {
        List<List<List<ObscuredString>>> nums = new List<List<List<ObscuredString>>>();
        // 'a|b/c^d' gives [[[a,b],[c]],[[d]]].
        ObscuredString[] numaxis1 = s.toSplit(axis1);
        for (int i = 0; i < numaxis1.Length; i++)
        {
            List<List<ObscuredString>> axis1List = new List<List<ObscuredString>>();
            ObscuredString[] numaxis2 = numaxis1[i].toSplit(axis2);
            for (int j = 0; j < numaxis2.Length; j++)
            {
                List<ObscuredString> posIDS = new List<ObscuredString>(numaxis2[j].toSplit(axis3));
                axis1List.Add(posIDS);
            }
            nums.Add(axis1List);
        }
        return nums;
    }

    public static List<ObscuredInt> toIntList(this ObscuredString s, char gap = '|')
    {
        ObscuredString[] strs = s.toSplit(gap);
        // num lives outside the loop, so an element whose conversion throws repeats the previous
        // value, or 0 when it is first: '1|x|3' gives 1, 1, 3 if 'x' throws.
        ObscuredInt num = 0;
        List<ObscuredInt> nums = new List<ObscuredInt>();
        for (int i = 0; i < strs.Length; i++)
        {
            try
            {
                num = strs[i].toInt();
            }
            catch (Exception e)
            {
                debug.log(debug.Level.Error, "字符串转intList 错误", e.ToString());
            }
            nums.Add(num);
        }
        return nums;
    }

    public static List<List<ObscuredInt>> toIntMatrixList(this ObscuredString s, char row = '/', char pos = '|')
    {
        List<List<ObscuredInt>> nums = new List<List<ObscuredInt>>();
        ObscuredString[] numRow = s.toSplit(row);
        for (int i = 0; i < numRow.Length; i++)
        {
            // a resets for each row, so a failing entry repeats the previous value in its own row,
            // or 0 at the row's start.
            ObscuredInt a = 0;
            ObscuredString[] numPos = numRow[i].toSplit(pos);
            List<ObscuredInt> bList = new List<ObscuredInt>();
            for (int j = 0; j < numPos.Length; j++)
            {
                try
                {
                    a = numPos[j].toInt();
                }
                catch (Exception e)
                {
                    debug.log(debug.Level.Error, e.ToString());
                }
                bList.Add(a);
            }
            nums.Add(bList);
        }
        return nums;
    }

    public static List<List<List<ObscuredInt>>> toIntSpaceList(this ObscuredString s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
    {
        List<List<List<ObscuredInt>>> nums = new List<List<List<ObscuredInt>>>();
        ObscuredString[] numaxis1 = s.toSplit(axis1);
        // No try/catch here, so a conversion error reaches the caller. The counters are
        // ObscuredInt and rely on its implicit conversion and increment operator.
        for (ObscuredInt i = 0; i < numaxis1.Length; i++)
        {
            List<List<ObscuredInt>> axis1List = new List<List<ObscuredInt>>();
            ObscuredString[] numaxis2 = numaxis1[i].toSplit(axis2);
            for (ObscuredInt j = 0; j < numaxis2.Length; j++)
            {
                List<ObscuredInt> posIDS = new List<ObscuredInt>();
                ObscuredString[] numaxis3 = numaxis2[j].toSplit(axis3);
                for (ObscuredInt t = 0; t < numaxis3.Length; t++)
                {
                    ObscuredInt num = numaxis3[t].toInt();
                    posIDS.Add(num);
                }
                axis1List.Add(posIDS);
            }
            nums.Add(axis1List);
        }
        return nums;
    }

    public static List<ObscuredFloat> toFloatList(this ObscuredString s, char gap = '|')
    {
        ObscuredString[] strs = s.toSplit(gap);
        // Same carry-over as toIntList: a failing element repeats the previous float, or 0 when it
        // is first.
        ObscuredFloat num = 0;
        List<ObscuredFloat> nums = new List<ObscuredFloat>();
        for (int i = 0; i < strs.Length; i++)
        {
            try
            {
                num = strs[i].toFloat();
            }
            catch (Exception e)
            {
                debug.log(debug.Level.Error, "字符串转FloatList", e.ToString());
            }
            nums.Add(num);
        }
        return nums;
    }

    public static List<List<ObscuredFloat>> toFloatMatrixList(this ObscuredString s, char row = '/', char pos = '|')
    {
        List<List<ObscuredFloat>> nums = new List<List<ObscuredFloat>>();
        ObscuredString[] numRow = s.toSplit(row);
        for (int i = 0; i < numRow.Length; i++)
        {
            // Reset per row, as in toIntMatrixList.
            ObscuredFloat num = 0;
            ObscuredString[] numPos = numRow[i].toSplit(pos);
            List<ObscuredFloat> posIDS = new List<ObscuredFloat>();
            for (int j = 0; j < numPos.Length; j++)
            {
                try
                {
                    num = numPos[j].toFloat();
                }
                catch (Exception e)
                {
                    debug.log(debug.Level.Error, e.ToString());
                }
                posIDS.Add(num);
            }
            nums.Add(posIDS);
        }
        return nums;
    }

    public static List<List<List<ObscuredFloat>>> toFloatSpaceList(this ObscuredString s, char axis1 = '^', char axis2 = '/', char axis3 = '|')
    {
        List<List<List<ObscuredFloat>>> nums = new List<List<List<ObscuredFloat>>>();
        // As in toIntSpaceList, errors are not caught and reach the caller.
        ObscuredString[] numaxis1 = s.toSplit(axis1);
        for (int i = 0; i < numaxis1.Length; i++)
        {
            List<List<ObscuredFloat>> axis1List = new List<List<ObscuredFloat>>();
            ObscuredString[] numaxis2 = numaxis1[i].toSplit(axis2);
            for (int j = 0; j < numaxis2.Length; j++)
            {
                List<ObscuredFloat> posIDS = new List<ObscuredFloat>();
                ObscuredString[] numaxis3 = numaxis2[j].toSplit(axis3);
                for (int t = 0; t < numaxis3.Length; t++)
                {
                    ObscuredFloat num = numaxis3[t].toFloat();
                    posIDS.Add(num);
                }
                axis1List.Add(posIDS);
            }
            nums.Add(axis1List);
        }
        return nums;
    }
}
