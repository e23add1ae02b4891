/*
 * Stateless extension helpers for casts, clamps, random picks, digit slicing, decimal truncation,
 * object-name cleanup, random points and circle counts inside 2D colliders, polygon areas, and
 * stepping values toward a target. The random helpers draw from Unity's shared generator, so each
 * call advances its sequence. setSub builds on sub, and both measure numbers with Length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 数字工具
/// </summary>
public static class MathTool
{
    public static int toAbs(this int s)
    {
        return Mathf.Abs(s);
    }

    public static float toAbs(this float s)
    {
        return Mathf.Abs(s);
    }

    public static int toInt(this int s)
    {
        return s;
    }

    /// <summary>
    /// The cast truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
    /// </summary>
    public static int toInt(this float s)
    {
        return (int)s;
    }

    public static long toLong(this float s)
    {
        return (long)s;
    }

    public static float toFloat(this int s)
    {
        return s;
    }

    public static Vector3 toVector3(this Vector2 vector)
    {
        return new Vector3(vector.x, vector.y);
    }

    /// <summary>
    /// Enum.ToObject accepts values with no named member too, so the catch runs only when it
    /// throws, for example when T is not an enum type; default(T) is then returned.
    /// </summary>
    public static T toEnum<T>(this int eunm)
    {
        T E = default(T);
        try
        {
            E = (T)Enum.ToObject(typeof(T), eunm);
        }
        catch (Exception)
        {
            debug.log("转枚举类似错误!!", eunm, typeof(T));
        }
        return E;
    }

    public static int toClamp(this int v, int min, int max)
    {
        return Mathf.Clamp(v, min, max);
    }

    public static float toClamp(this float v, float min, float max)
    {
        return Mathf.Clamp(v, min, max);
    }

    //随机数
    public static T toLucky<T>(this List<T> v)
    {
        T t = default(T);
        // Null or empty input yields default(T); otherwise the array overload makes the pick.
        if (v != null)
            t = v.ToArray().toLucky();
        return t;
    }

    public static T toLucky<T>(this T[] v)
    {
        T t = default(T);
        if (v != null)
        {
            // A single element is returned without calling Random, so the sequence isn't advanced;
            // the int Range excludes Length, which keeps the index inside the array.
            if (v.Length == 1)
            {
                t = v[0];
            }
            else if (v.Length > 1)
            {
                int randomInt = UnityEngine.Random.Range(0, v.Length);
                t = v[randomInt];
            }
        }
        return t;
    }

    public static float toExtent(this List<float> v)
    {
        // -1 is returned for null or for any count other than one or two; two values are read as a
        // float range that includes both ends.
        float r = -1;
        if (v != null)
        {
            if (v.Count == 1)
            {
                r = v[0];
            }
            else if (v.Count == 2)
            {
                r = UnityEngine.Random.Range(v[0], v[1]);
            }
        }
        return r;
    }

    public static T toLastOneData<T>(this List<T> v)
    {
        T t = default(T);

        if (v.Count >= 1)
        {
            return v[v.Count - 1];
        }

        return t;
    }

    /// <summary>
    /// 两点距离是否小于dic
    /// </summary>
    /// <param name="pos1"></param>
    /// <param name="pos2"></param>
    /// <param name="dic"></param>
    /// <returns></returns>
    public static bool toPosLTDic(this Vector3 pos1, Vector3 pos2, float dic)
    {
        // Comparing squared lengths avoids a square root; the test is strict and ignores the sign
        // of dic, so distance 3 with dic 3 gives 9 > 9, false.
        return (dic * dic) > (pos1 - pos2).sqrMagnitude;
    }

    public static bool toPosLTDic(this Vector2 pos1, Vector2 pos2, float dic)
    {
        return (dic * dic) > (pos1 - pos2).sqrMagnitude;
    }

    /// <summary>
    /// 坐标 根据 小数点位数 削弱精度
    /// </summary>
    /// <param name="s">原值</param>
    /// <param name="num">小数点后要保存的位数!</param>
    /// <returns></returns>
    public static float toRound(this float s, int num)
    {
        // Truncates rather than rounds: 1.239 with num 2 becomes 123.9, then 123, then 1.23, and
        // negatives move toward zero. A num of 0 or less returns s unchanged.
        if (num > 0)
        {
            float Entcentration = Mathf.Pow(10, num);
            float p = s * Entcentration;

            long a = (long)p;
            s = a / Entcentration;
        }
        return s;
    }

    public static Vector3 toRemoveAccuracy(this Vector3 s)
    {
        s.x = toRound(s.x, 2);
        s.y = toRound(s.y, 2);
        s.z = toRound(s.z, 2);
        return s;
    }

    public static Vector2 toVector2(this Vector3 s)
    {
        s.z = 0;
        return s;
    }

    /// <summary>
    /// 从左开始截取数字 4321.sub(1,2) = 32    从左数跳过1位开始截取 截取2位的数字
    /// </summary>
    /// <param name="num">原文</param>
    /// <param name="str">左数跳过x位开始截取</param>
    /// <param name="len">长度</param>
    /// <returns></returns>
    public static int sub(this int num, int str, int len)
    {
        if (len == 0)
        {
            return 0;
        }

        int res = num;               //需要截取的数字
        int length = res.Length();
        // end counts the digits to the right of the slice: dividing by 10^end drops them and the
        // modulo by 10^len keeps len digits. 4321.sub(1, 2) gives end 1, then 432, then 32. When
        // str + len passes the digit count, end clamps to 0, so 4321.sub(3, 2) gives 21.
        int end = length - str - len;
        end = end < 0 ? 0 : end;

        if (end > length)
        {
            debug.log("超过截取范围!!!!");
            return 0;
        }

        res = res / (int)Math.Pow(10, end);
        res = res % (int)Math.Pow(10, len);
        return res;
    }


    /// <summary>
    /// 数字 设置 部分位数
    /// </summary>
    /// <param name="num">原文 //virtual865  setSub(5 , 12) = virtu12865</param>
    /// <param name="str">左数跳过x位开始替换</param>
    /// <param name="news">新的数字</param>
    /// <returns></returns>
    public static int setSub(this int num, int str, int news)
    {

        int l = num.Length();
        int n = news.Length();
        // The replaced width is the digit count of news. 12345.setSub(1, 99): end 2, pow 100, old
        // 2300, so 12345 - 2300 + 9900 = 19945.
        int end = l - str - n;
        end = end < 0 ? 0 : end;

        int pow = (int)Math.Pow(10, end);
        int old = num.sub(str, n) * pow;
        news *= pow;
        num = num - old + news;
        return num;

    }

    public static int Length(this int num)
    {
        int l = 0;
        // Divides by 10 until the value is below 1, so 4321 takes four steps and gives 4. Zero and
        // negative numbers give 0.
        float n = num;
        for (int i = 0; i < 99; i++)
        {
            if (n < 1)
            {
                break;
            }
            n /= 10;
            l++;
        }
        return l;
    }

    /// <summary>
    /// 去除字符串的(clone等字眼)
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string RemoveCloneString(this string name)
    {
        bool b = true;
        // A '(Clone)' suffix is cut at its bracket; otherwise the first '(' is used and the
        // character before it also goes, so 'Rock (1)' becomes 'Rock'. A bracket at index 0 leaves
        // the name unchanged.
        int index = name.IndexOf("(Clone)");
        if (index <= 0)
        {
            index = name.IndexOf("(");
            if (index > 0)
                b = false;
        }
        if (index > 0)
        {
            name = name.Substring(0, b ? index : (index - 1));
        }
        return name;
    }

    /// <summary>
    /// 去除字符串的尾巴(比如name，name(2))
    /// </summary>
    /// <param name="_str"></param>
    /// <returns></returns>
    public static string RemoveBracket(this string _str)
    {
        // The ASCII '(' is checked before the full-width one; everything from the bracket on is
        // cut, so a leading bracket leaves an empty string.
        if (_str.Contains("("))
        {
            int index = _str.IndexOf("(");
            _str = _str.Substring(0, index);
        }
        else if (_str.Contains("（"))
        {
            int index = _str.IndexOf("（");
            _str = _str.Substring(0, index);
        }
        return _str;
    }

    /// <summary>
    /// vector2 Random
    /// </summary>
    /// <param name="vector"></param>
    /// <returns></returns>
    public static Vector2 toRandom(this Vector2 vector)
    {
        return new Vector2 { x = UnityEngine.Random.Range(0, vector.x), y = UnityEngine.Random.Range(0, vector.y) };
    }

    /// <summary>
    /// 获取长方形内一个点
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public static Vector3 toRandomInPos(this BoxCollider2D box)
    {
        // Subtracting half the size and adding the offset centres the point on the collider; only
        // the transform's position is added, not its rotation or scale.
        Vector3 pos = (box.size.toRandom() + box.offset - box.size / 2).toVector3() + box.transform.position;
        return pos;
    }


    public static List<Vector3> toRandomInPos(this BoxCollider2D box, float R, int Num)
    {
        List<Vector3> vv = new List<Vector3>();

        // Grid points sit R / 2 apart with jitter up to R / 2 per axis; the loops are inclusive,
        // so a 4 x 2 box with R 2 gives 5 * 3 = 15 points.
        float SumR = R / 2;
        int len2x = (int)(box.size.x / SumR);
        int len2y = (int)(box.size.y / SumR);

        for (int a = 0; a <= len2x; a++)
        {
            for (int b = 0; b <= len2y; b++)
            {
                Vector3 v = new Vector3();
                v.x = (a * SumR + box.offset.x) - (box.size.x / 2) + box.transform.position.x + UnityEngine.Random.Range(-SumR, SumR);
                v.y = (b * SumR + box.offset.y) - (box.size.y / 2) + box.transform.position.y + UnityEngine.Random.Range(-SumR, SumR);
                vv.Add(v);
            }
        }
        // The list passes through Utilitys.RandomizeList, then only the first Num points are kept;
        // a Num at or above the count keeps them all.
        Utilitys.RandomizeList(vv);
        if (Num < vv.Count)
        {
            vv.RemoveRange(Num, vv.Count - Num);
        }
        return vv;
    }

    /// <summary>
    /// 获取该长方形中 可容纳圆的最多数量 （公式算法）
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public static int toMaxInCircle(this BoxCollider2D box, float R)
    {
        // Each axis count is truncated before multiplying: a 5 x 3 box with R 2 gives 2 * 1 = 2.
        int a = (int)(box.size.x / R) * (int)(box.size.y / R);
        return a;
    }

    /// <summary>
    /// 获取该任意形状 可容纳圆的最多数量 （算法）
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static int toMaxInCircle(this PolygonCollider2D polygon, float R)
    {
        // Area 100 with R 2 gives 100 / 12.57 = 7.96, truncated to 7, then one less, 6; results of
        // 0 or 1 stay as they are.
        int a = (polygon.toArea() / CircleArea(R)).toInt();
        a = a > 1 ? a - 1 : a;
        return a;
    }

    /// <summary>
    /// 求长方形面积
    /// </summary>
    /// <param name="box"></param>
    /// <returns></returns>
    public static float toArea(this BoxCollider2D box)
    {
        float Area = 0;
        Area = box.size.x * box.size.y;
        return Area;
    }

    /// <summary>
    /// 求任意多形状面积，注意是二维
    /// </summary>
    /// <param name="polygon"></param>
    /// <returns></returns>
    public static float toArea(this PolygonCollider2D polygon)
    {
        float Area = 0;

        // Each path adds its absolute area, so a path outlining a hole adds to the total rather
        // than subtracting.
        for (int a = 0; a < polygon.pathCount; a++)
        {
            Vector2[] vectorPoints = polygon.GetPath(a);
            Area += PolygonArea(vectorPoints);
        }
        return Area;
    }

    /// <summary>
    /// 求任意多形状面积，注意是二维
    /// </summary>
    /// <param name="vectorPoints"></param>
    /// <returns></returns>
    public static float PolygonArea(Vector2[] vectorPoints)
    {
        //计算面积其实就是对每个分解出来的三角形求面积，再求和
        int i = 0;
        int p;
        float S = 0;
        p = vectorPoints.Length;
        for (; i < p; i++)
        {
            // Shoelace formula: (i + 1) % p closes the shape and the final absolute value makes
            // winding order irrelevant. The unit square sums 0 + 1 + 1 + 0 = 2, giving area 1.
            S += ((vectorPoints[i].x * vectorPoints[(i + 1) % p].y) - (vectorPoints[(i + 1) % p].x * vectorPoints[i].y));
        }
        return (float)Math.Abs(0.5 * S);
    }

    public static float CircleArea(float R)
    {
        return (float)(Math.PI * R * R);
    }

    /// <summary>
    /// 匀速 向量型
    /// </summary>
    /// <param name="m">真实坐标</param>
    /// <param name="v">目标坐标</param>
    /// <param name="speed">速度</param>
    /// <returns></returns>
    public static float toLine(this float m, float v, float speed)
    {
        //获取正数距离
        speed = Mathf.Abs(speed);
        // Steps by |speed| toward v and clamps at v: from 0.9 toward 1 with speed 0.3 the result
        // is 1, not 1.2. When m equals v the else branch clamps back to v.
        float ms;

        //左边距离小 往右走
        if (m < v)
        {
            ms = m + speed;
            //不能多走 
            if (ms > v)
            {
                ms = v;
            }
        }
        else
        {
            ms = m - speed;
            if (ms < v)
            {
                ms = v;
            }
        }
        return ms;
    }

    public static Vector2 toLine(this Vector2 m, Vector2 v, float speed)
    {
        //求角度 * 真实速度
        Vector2 speeds = (v - m).normalized * speed;
        // Splitting speed along the normalized direction keeps the total step length at speed;
        // each axis clamps at its own target, and a zero direction leaves m unchanged.
        m.x = m.x.toLine(v.x, speeds.x);
        m.y = m.y.toLine(v.y, speeds.y);
        return m;
    }

    public static Vector3 toLine(this Vector3 m, Vector3 v, float speed)
    {
        Vector3 speeds = (v - m).normalized * speed;
        m.x = m.x.toLine(v.x, speeds.x);
        m.y = m.y.toLine(v.y, speeds.y);
        m.z = m.z.toLine(v.z, speeds.z);
        return m;
    }

    public static float to2dDis(this Vector3 v1, Vector3 v2)
    {
        // Squared distance on x and y with z ignored and no square root, so (0,0,5) and (3,4,0)
        // give 25.
        return (v1.x - v2.x) * (v1.x - v2.x) + (v1.y - v2.y) * (v1.y - v2.y);
    }
}
