/*
 * Static extension helpers for a Unity game: numeric casts and clamps, screen-bounds tests through
 * Camera.main and Screen, random picks, 2D collider areas and sample points, fixed-step movement
 * toward a target, Bezier path sampling and decimal digit editing. The screen helpers build on
 * each other: a world point is turned into a screen point, clamped with toScreenInPos or tested
 * with toIsIn, then turned back into a world point. The digit helpers sub and setSub depend on
 * Length. The polygon circle count depends on toArea, PolygonArea and CircleArea. No state is kept
 * between calls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Util
{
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
            return (s);
        }

        /// <summary>
        /// The cast truncates toward zero, so 2.7 gives 2 and -2.7 gives -2; toLong below does the
        /// same.
        /// </summary>
        public static int toInt(this float s)
        {
            return (int)(s);
        }
        public static long toLong(this float s)
        {
            return (long)(s);
        }
        public static float toFloat(this int s)
        {
            return (s);
        }

        public static Vector3 toVector3(this Vector2 vector)
        {
            return new Vector3(vector.x, vector.y);
        }

        /// <summary>
        /// Enum.ToObject throws when T is not an enum type; that exception is swallowed and
        /// default(T) is returned. A number with no matching member still converts without error.
        /// </summary>
        public static T toEnum<T>(this int eunm)
        {
            T returnvalue = default(T);
            try
            {
                returnvalue = (T)System.Enum.ToObject(typeof(T), eunm);
            }
            catch (System.Exception )
            {
            }
            return returnvalue;
        }
        public static int toClamp(this int v, int min, int max)
        {
            return Mathf.Clamp(v, min, max);
        }

        public static float toClamp(this float v, float min, float max)
        {
            return Mathf.Clamp(v, min, max);
        }
        public static Vector2 toClamp( this Vector2 v,Vector2 min,Vector2 max)
        {
            v.x = Mathf.Clamp(v.x, min.x, max.x);
            v.y = Mathf.Clamp(v.y, min.y, max.y);
            return v;
        }
        public static Vector3 toClamp(this Vector3 v, Vector3 min, Vector3 max)
        {
            v.x = Mathf.Clamp(v.x, min.x, max.x);
            v.y = Mathf.Clamp(v.y, min.y, max.y);
            v.z = Mathf.Clamp(v.z, min.z, max.z);
            return v;
        }

        /// <summary>
        /// The bounds are inclusive on all three axes, so a point lying exactly on min or max
        /// counts as inside.
        /// </summary>
        public static bool toIsIn(this Vector3 v, Vector3 min, Vector3 max)
        {
            if (v.x >= min.x && v.y >= min.y && v.z >= min.z && v.x <= max.x && v.y <= max.y && v.z <= max.z)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A world-to-screen result has its camera depth in z. The max bound reuses that z and the
        /// min bound is 0, so the z test passes only when the depth is 0 or more. A point behind
        /// the camera has negative depth and gives false.
        /// </summary>
        public static bool toWorldPosIsInScreen(this Vector3 v)
        {
            Vector3 screenPos = Camera.main.WorldToScreenPoint(v);
            if (toScreenPosIsInScreen(screenPos))
            {
                return true;
            }
            return false;
        }
        public static bool toScreenPosIsInScreen(this Vector3 v)
        {
            Vector3 max = new Vector3(Screen.width, Screen.height, v.z);
            if (toIsIn(v, Vector3.zero, max))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// x is clamped to 0..Screen.width and y to 0..Screen.height. For z the bounds are 0 and
        /// v.z, so a negative depth is raised to 0 and any other depth is unchanged.
        /// </summary>
        public static Vector3 toScreenInPos(this Vector3 v)
        {
            Vector3 max = new Vector3(Screen.width, Screen.height, v.z);
            v = toClamp(v, Vector3.zero, max);
            return v;
        }
        public static Vector3 toScreenInWorldPos(this Vector3 v)
        {
            v = toScreenInPos(v);
            v = Camera.main.ScreenToWorldPoint(v);
            return v;
        }

        /// <summary>
        /// Pulls a world point onto the visible screen: world to screen, clamp, then back to world
        /// at the same depth. For example, a point projecting to x = -50 comes back on the left
        /// edge at x = 0.
        /// </summary>
        public static Vector3 toWorlPosToScreenInToWorldPos(this Vector3 v)
        {
            v = Camera.main.WorldToScreenPoint(v);
            v = v.toScreenInPos();
            v = Camera.main.ScreenToWorldPoint(v);
            return v;
        }
        public static Vector3 toWorlPosToScreenInPos(this Vector3 v)
        {
            v = Camera.main.WorldToScreenPoint(v);
            v = v.toScreenInPos();
            return v;
        }


        /// <summary>
        /// Returns the squared distance in the XY plane and ignores z; to2dDis below computes the
        /// same value.
        /// </summary>
        public static float to2dDistanceSquare(this Vector3 v, Vector3 endpos)
        {
            float dis = (v.x - endpos.x) * (v.x - endpos.x) + (v.y - endpos.y) * (v.y - endpos.y);
            return dis;
        }
        /// <summary>
        /// The list is copied into an array and passed to the array overload. A null or empty list
        /// gives default(T).
        /// </summary>
        public static T toLucky<T>(this List<T> v)
        {
            T returnValue = default(T);
            if (v != null)
            {
                returnValue = toLucky(v.ToArray());
            }
            return returnValue;
        }

        /// <summary>
        /// Random.Range with int arguments excludes the upper bound, so x is a valid index from 0
        /// to Length - 1. An empty array gives default(T).
        /// </summary>
        public static T toLucky<T>(this T[] v)
        {
            T returnValue = default(T);
            if (v != null)
            {
                if (v.Length == 1)
                {
                    returnValue = v[0];
                }
                else if (v.Length > 1)
                {
                    int x = UnityEngine.Random.Range(0, v.Length);
                    returnValue = v[x];
                }
            }
            return returnValue;
        }
        /// <summary>
        /// Reads the list as a fixed value (one entry) or a float range (two entries). Any other
        /// count, including null, returns -1.
        /// </summary>
        public static float toExtent(this List<float> v)
        {
            float returnValue = -1;
            if (v != null)
            {
                if (v.Count == 1)
                {
                    returnValue = v[0];
                }
                else if (v.Count == 2)
                {
                    returnValue = Random.Range(v[0], v[1]);
                }
            }
            return returnValue ;
        }
        /// <summary>
        /// An empty list gives default(T); a null list throws because Count is read without a
        /// check.
        /// </summary>
        public static T toLastOneData<T>(this List<T> v)
        {
            T returnvalue = default(T);
            if (v.Count >= 1)
            {
                return v[v.Count - 1];
            }
            return returnvalue;
        }

        /// <summary>
        /// Compares squared values so no square root is needed. The test is strict: with dic = 2
        /// and a distance of exactly 2, 4 &gt; 4 is false.
        /// </summary>
        public static bool toPosLTDic(this Vector3 pos1, Vector3 pos2, float dic)
        {
            return dic * dic > (pos1 - pos2).sqrMagnitude;
        }
        public static bool toPosLTDic(this Vector2 pos1, Vector2 pos2, float dic)
        {
            return dic * dic > (pos1 - pos2).sqrMagnitude;
        }
        /// <summary>
        /// Truncates toward zero instead of rounding. For 1.239 with num = 2: 123.9 becomes 123,
        /// which becomes 1.23. -1.239 gives -1.23. num of 0 or less returns s unchanged.
        /// </summary>
        public static float toRound(this float s, int num)
        {
            if (num > 0)
            {
                float nRound = Mathf.Pow(10, num);
                float n = s * nRound;
                long a = (long)(n);
                s = a / nRound;
            }
            return s;
        }
        public static Vector3 toRemoveAccuracy(this Vector3 s)
        {
            s.x = s.x.toRound(2);
            s.y = s.y.toRound(2);
            s.z = s.z.toRound(2);
            return s;
        }
        /// <summary>
        /// Setting z to 0 has no effect on the result, because the implicit Vector3-to-Vector2
        /// conversion drops z anyway.
        /// </summary>
        public static Vector2 toVector2(this Vector3 s)
        {
            s.z = 0;
            return s;
        }

        #region 数和某个数是数的子集
        /// <summary>
        /// 获取一个数字的子集
        /// </summary>
        /// <param name="num">数</param>
        /// <param name="str">截取的索引，这个索引为整数目从右向左的索引以0为下标</param>
        /// <param name="len">截取多少长度的数</param>
        public static int sub(this int num, int str, int len)
        {
            // Despite the param text, str counts digit positions from the left, starting at 0. For
            // 123456 with str 1 and len 2: n2 = 6, pos = 6 - 1 - 2 = 3, 123456 / 1000 = 123, 123 %
            // 100 = 23.
            if (len == 0)
            {
                return 0;
            }

            int n1 = num;
            int n2 = n1.Length();

            int pos = n2 - str - len;
            pos = pos < 0 ? 0 : pos;

            // pos has already been raised to at least 0, so this branch is taken only when str +
            // len is negative.
            if (pos > n2)
            {
                return 0;
            }

            n1 /= (int)System.Math.Pow(10, (int)pos);
            n1 %= (int)System.Math.Pow(10, (int)len);
            return n1;
        }

        /// <summary>
        /// 对一个数的子数进行修改
        /// </summary>
        public static int setSub(this int num, int str, int news)
        {
            int num1 = num.Length();
            int num2 = news.Length();

            // Replaces the digits at str with news, using the digit count of news as the width.
            // For 123456, str 1, news 99: pos = 3, rn = 1000, the old digits 23 become 23000, and
            // 123456 - 23000 + 99000 = 199456.
            int pos = num1 - str - num2;
            pos = pos < 0 ? 0 : pos;

            int rn = (int)System.Math.Pow(10, (int)pos);
            int n1 = num.sub(str, num2) * rn;

            news *= rn;

            num = num - n1 + news;
            return num;
        }
        #endregion 

        #region 数的长度
        /// <summary>
        /// Counts decimal digits by dividing by 10 until the value drops below 1. For 123: 123,
        /// 12.3, 1.23, 0.123, so the length is 3. Zero and negative numbers give 0. The loop stops
        /// after at most 99 passes.
        /// </summary>
        public static int Length(this int num)
        {
            int length = 0;
            float returnvalue = num;

            for (int i = 0; i < 99; i++)
            {
                if (returnvalue < 1)
                {
                    break;
                }
                returnvalue /= 10;
                length++;
            }

            return length;
        }
        #endregion

        #region 区间随机
        public static Vector2 toRandom(this Vector2 vector)
        {
            // Each axis is a float in 0..vector.x and 0..vector.y; float Random.Range includes
            // both ends.
            return new Vector2 { x = UnityEngine.Random.Range(0, vector.x), y = UnityEngine.Random.Range(0, vector.y) };
        }
        #endregion

        #region 碰撞盒随机生成点
        public static Vector3 toRandomInPos(this BoxCollider2D box)
        {
            // Subtracting half the size centres the random point on the box, then the collider
            // offset and the transform position are added. The transform's rotation and scale are
            // not applied.
            Vector3 v1 = (box.size.toRandom() - box.size / 2 + box.offset).toVector3() + box.transform.position;
            return v1;
        }
        #endregion
        #region 最大圆点

        public static int toMaxInCircle(this BoxCollider2D box, float R)
        {
            // Each axis quotient is truncated before multiplying. A 5 by 3 box with R = 1 gives 5
            // * 3 = 15.
            int num = (int)(box.size.x / R) * (int)(box.size.y / R);
            return num;
        }

        public static int toMaxInCircle(this PolygonCollider2D polygon, float R)
        {
            // The area ratio is truncated, then reduced by one when it is above 1. An area of 10
            // with R = 1 gives 10 / 3.14 ≈ 3.18, which becomes 3, then 2.
            int num = (polygon.toArea() / CircleArea(R)).toInt();
            num = num > 1 ? num - 1 : num;
            return num;
        }

        public static float toArea(this BoxCollider2D box)
        {
            float num = 0;
            num = box.size.x * box.size.y;
            return num;
        }
        /// <summary>
        /// Each path's area is added as a positive value, so every path, including an inner one,
        /// increases the total.
        /// </summary>
        public static float toArea(this PolygonCollider2D polygon)
        {
            float num = 0;
            Vector2[] vectorArray;
            for (int i = 0; i < polygon.pathCount; i++)
            {
                vectorArray = polygon.GetPath(i);
                num += PolygonArea(vectorArray);
            }
            return num;
        }

        /// <summary>
        /// Shoelace formula. The index (i + 1) % j wraps the last vertex back to the first. Taking
        /// the absolute value makes the result the same for clockwise and counter-clockwise
        /// winding. An empty array gives 0.
        /// </summary>
        public static float PolygonArea(Vector2[] vectorPoints)
        {
            int i, j;
            float area = 0;
            j = vectorPoints.Length;
            for (i = 0; i < j; i++)
            {
                area = area + vectorPoints[i].x * vectorPoints[(i + 1) % j].y - vectorPoints[(i + 1) % j].x * vectorPoints[i].y;
            }

            return (float)System.Math.Abs(0.5d * (double)area);  
        }

        public static float CircleArea(float R)
        {
            return (float)(System.Math.PI * R * R);
        }

        #endregion

        #region 匀速向指定目标移动
        /// <summary>
        /// Moves m toward v by |speed| without going past it. With m = 0, v = 5, speed = 2 the
        /// result is 2; with m = 4 it would be 6, so it is held at 5. When m already equals v the
        /// else branch returns v.
        /// </summary>
        public static float toLine(this float m, float v, float speed)
        {
            speed = Mathf.Abs(speed);
            float returnValue;
            if (m < v)
            {
                returnValue = m + speed;
                if (returnValue > v)
                {
                    returnValue = v;
                }

            }
            else
            {
                returnValue = m - speed;
                if (returnValue < v)
                {

                    returnValue = v;
                }
            }
            return returnValue;
        }

        public static Vector2 toLine(this Vector2 m, Vector2 v, float speed)
        {
            // The step is split across the axes along the straight line to the target, so the
            // whole vector moves by about speed. Each axis stops at its own target. When m equals
            // v the direction is zero and nothing moves.
            Vector2 normalized = (v - m).normalized * speed;

            m.x = m.x.toLine(v.x, normalized.x);
            m.y = m.y.toLine(v.y, normalized.y);
            return m;
        }
        public static Vector3 toLine(this Vector3 m, Vector3 v, float speed)
        {
            Vector3 normalized = (v - m).normalized * speed;

            m.x = m.x.toLine(v.x, normalized.x);
            m.y = m.y.toLine(v.y, normalized.y);
            m.z = m.z.toLine(v.z, normalized.z);
            return m;
        }
        #endregion

        #region 返回二维的距离
        public static float to2dDis(this Vector3 v1, Vector3 v2)
        {
            return (v1.x - v2.x) * (v1.x - v2.x) + (v1.y - v2.y) * (v1.y - v2.y);
        }

        /// <summary>
        /// Treats x and y as the ends of a float range and returns a random value between them,
        /// ends included.
        /// </summary>
        public static float toRand(this Vector2 v1)
        {
            return Random.Range(v1.x, v1.y);
        }
        #endregion

        #region 获取一个曲线的路经

        /// <summary>
        /// get array points position of the line
        /// </summary>
        /// <param name="start">start position of the line</param>
        /// <param name="end">end position of the line</param>
        /// <param name="threeCenterPosArr">the bezier curve three center positions of the line</param>
        /// <param name="needPointNumber">the find point number of the line</param>
        public static Vector3[] GetPathPoints(Transform start, Transform end, Transform[] threeCenterPosArr, int needPointNumber = 20)
        {
            //init the find points
            float t_needPointNumber = needPointNumber;
            // Returns needPointNumber + 1 samples with both ends included. With the default 20, t
            // runs 0, 0.05, … 1. Each loop builds a quartic Bezier point by repeated Lerp through
            // start, the three centre points and end, so threeCenterPosArr needs at least three
            // entries.
            Vector3[] posToPathPointArray = new Vector3[needPointNumber + 1];

            for (int n = 0; n <= needPointNumber; n++)
            {
                //linear interpolation
                //into the 1st layer
                Vector3 pos_From_1_to_2 = Vector3.Lerp(start.position, threeCenterPosArr[0].position, n / t_needPointNumber);
                Vector3 pos_From_2_to_3 = Vector3.Lerp(threeCenterPosArr[0].position, threeCenterPosArr[1].position, n / t_needPointNumber);
                Vector3 pos_From_3_to_4 = Vector3.Lerp(threeCenterPosArr[1].position, threeCenterPosArr[2].position, n / t_needPointNumber);
                Vector3 pos_From_4_to_5 = Vector3.Lerp(threeCenterPosArr[2].position, end.position, n / t_needPointNumber);
                //into the 2st layer
                Vector3 pos_1_to_2_to_3 = Vector3.Lerp(pos_From_1_to_2, pos_From_2_to_3, n / t_needPointNumber);
                Vector3 pos_2_to_3_to_4 = Vector3.Lerp(pos_From_2_to_3, pos_From_3_to_4, n / t_needPointNumber);
                Vector3 pos_3_to_4_to_5 = Vector3.Lerp(pos_From_3_to_4, pos_From_4_to_5, n / t_needPointNumber);
                //into the 3st layer
                Vector3 pos_1_to_2_to_3_to_4 = Vector3.Lerp(pos_1_to_2_to_3, pos_2_to_3_to_4, n / t_needPointNumber);
                Vector3 pos_2_to_3_to_4_to_5 = Vector3.Lerp(pos_2_to_3_to_4, pos_3_to_4_to_5, n / t_needPointNumber);
                //into the last
                Vector3 pos = Vector3.Lerp(pos_1_to_2_to_3_to_4, pos_2_to_3_to_4_to_5, n / t_needPointNumber);

                //record every find point
                posToPathPointArray[n] = pos;
            }

            return posToPathPointArray;
        }

        /// <summary>
        /// get array points position of the line
        /// </summary>
        /// <param name="startPos">start position of the line</param>
        /// <param name="endPos">end position of the line</param>
        /// <param name="threeCenterPosArr">the bezier curve three center positions of the line</param>
        /// <param name="needPointNumber">the find point number of the line</param>
        public static Vector3[] GetPathPoints(Vector3 startPos, Vector3 endPos, Vector3[] threeCenterPosArr, int needPointNumber = 20)
        {
            //init the find points
            float t_needPointNumber = needPointNumber;
            Vector3[] posToPathPointArray = new Vector3[needPointNumber + 1];

            // Same quartic curve as above, using plain positions instead of Transforms. Comparing
            // n against the float copy of the count gives the same 21 samples by default.
            for (int n = 0; n <= t_needPointNumber; n++)
            {
                //linear interpolation
                //into the 1st layer
                Vector3 pos_From_1_to_2 = Vector3.Lerp(startPos, threeCenterPosArr[0], n / t_needPointNumber);
                Vector3 pos_From_2_to_3 = Vector3.Lerp(threeCenterPosArr[0], threeCenterPosArr[1], n / t_needPointNumber);
                Vector3 pos_From_3_to_4 = Vector3.Lerp(threeCenterPosArr[1], threeCenterPosArr[2], n / t_needPointNumber);
                Vector3 pos_From_4_to_5 = Vector3.Lerp(threeCenterPosArr[2], endPos, n / t_needPointNumber);
                //into the 2st layer
                Vector3 pos_1_to_2_to_3 = Vector3.Lerp(pos_From_1_to_2, pos_From_2_to_3, n / t_needPointNumber);
                Vector3 pos_2_to_3_to_4 = Vector3.Lerp(pos_From_2_to_3, pos_From_3_to_4, n / t_needPointNumber);
                Vector3 pos_3_to_4_to_5 = Vector3.Lerp(pos_From_3_to_4, pos_From_4_to_5, n / t_needPointNumber);
                //into the 3st layer
                Vector3 pos_1_to_2_to_3_to_4 = Vector3.Lerp(pos_1_to_2_to_3, pos_2_to_3_to_4, n / t_needPointNumber);
                Vector3 pos_2_to_3_to_4_to_5 = Vector3.Lerp(pos_2_to_3_to_4, pos_3_to_4_to_5, n / t_needPointNumber);
                //into the last
                Vector3 pos = Vector3.Lerp(pos_1_to_2_to_3_to_4, pos_2_to_3_to_4_to_5, n / t_needPointNumber);

                //record every find point
                posToPathPointArray[n] = pos;
            }

            return posToPathPointArray;
        }

        /// <summary>
        /// Quadratic Bezier through a single centre point, using two layers of Lerp. It returns
        /// needPointNumber + 1 samples from startPos to endPos.
        /// </summary>
        public static Vector3[] GetPathPoints(Vector3 startPos, Vector3 endPos, Vector3 centerPos, int needPointNumber = 20)
        {
            float t_needPointNumber = needPointNumber;
            Vector3[] posToPathPointArray = new Vector3[needPointNumber + 1];

            for (int n = 0; n <= needPointNumber; n++)
            {
                Vector3 pos_From_1_to_2 = Vector3.Lerp(startPos, centerPos, n / t_needPointNumber);
                Vector3 pos_From_2_to_3 = Vector3.Lerp(centerPos, endPos, n / t_needPointNumber);

                Vector3 pos_1_to_2_to_3 = Vector3.Lerp(pos_From_1_to_2, pos_From_2_to_3, n / t_needPointNumber);

                posToPathPointArray[n] = pos_1_to_2_to_3;
            }
            return posToPathPointArray;
        }
        #endregion
    }

}
