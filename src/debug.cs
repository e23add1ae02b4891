/*
 * Static debugging helpers: vlistvdic turns lists and dictionaries, nested to any depth, into
 * brace-delimited text; tryCatch runs an action and routes any exception to optional catch and
 * finally actions; and the Draw methods build paths, crosses, circles and two-ring balls out of
 * segments, every one passed through DrawLine to UnityEngine.Debug.DrawLine. Overloads without a
 * colour use red, except DrawPath, which reads the static color field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class debug
{
    #region 日志的打印控制
    private static uint i = 0;
    /// <summary>
    /// 等级越重要 等级越高 <para/>
    /// 关闭等级越高的
    /// </summary>
    public static Level Showlevel = Level.normal_1;
    private static bool isProgrammerDebug = true; // 是否为开发者调试
    private static bool isShowDebug = false; // 是否为策划调试

    static StringBuilder sb = new StringBuilder();
    static Stopwatch sw = new Stopwatch();

    public static DateTime time;

    /// <summary>
    /// Aliases share values: warning and WARNING equal warning_2 (1), and Error, ERROR, ERR and
    /// Fatal equal error_3 (2), so they compare as the same level.
    /// </summary>
    public enum Level
    {
        normal_1 = 0,
        warning_2 = 1,
        error_3 = 2,
        warning = warning_2, WARNING = warning_2,
        Error = error_3, ERROR = error_3, ERR = error_3, Fatal = error_3,
    }

    public static void ShowTime()
    {
        // Milliseconds since time; time must hold a UTC timestamp for this difference to be an
        // elapsed span.
        log(DateTime.UtcNow.Subtract(time).TotalMilliseconds);
    }

    public static string logToV<T>(T model)
    {
        return string.Empty;
    }

    /// <summary>
    /// Recurses into nested lists, dictionaries and arrays; strings, ints and floats print via
    /// ToString, and other element types go through logToV. For a list of 1, 2, 3 the builder gets
    /// "{ ", then "1 ", "2 ", "3 " and "}", giving "{ 1 2 3 }".
    /// </summary>
    public static string vlistvdic(object obj)
    {
        StringBuilder stab = new StringBuilder();
        //写上列表的数据时一行还是多行
        int len = 0;
        if (obj is IList)
        {
            IList list = (IList)obj;
            stab.Append("{ ");
            foreach (var item in list)
            {
                // A null element matches none of these tests and falls to logToV.
                if (item is string || item is int || item is float)
                {
                    stab.Append(item.ToString());
                }
                else if (item is IList || item is IDictionary || item is Array)
                {
                    stab.Append(vlistvdic(item));
                }
                else
                {
                    stab.Append(logToV(item));
                }
                stab.Append(" ");
                len++;
            }
            stab.Append('}');
        }
        else if (obj is IDictionary)
        {
            IDictionary dictionary = (IDictionary)obj;
            stab.Append("{ ");
            foreach (var data in dictionary)
            {
                stab.Append("<");
                // Enumerating through IDictionary yields DictionaryEntry values; a dictionary {a:
                // 1} appends "{ ", "<", "a", " ", "1", ">" and "}", giving "{ <a 1>}".
                DictionaryEntry entry = (DictionaryEntry)data;
                stab.Append(entry.Key);
                stab.Append(' ');
                if (entry.Value is string || entry.Value is int || entry.Value is float)
                {
                    stab.Append(entry.Value);
                }
                else if (entry.Value is IList || entry.Value is IDictionary || entry.Value is Array)
                {
                    stab.Append(vlistvdic(entry.Value));
                }
                else
                {
                    stab.Append(logToV(entry.Value));
                }
                stab.Append(">");
                len++;
            }
            stab.Append('}');
        }
        else if (obj is Array)
        {
            Array list = (Array)obj;
            stab.Append("{ ");
            foreach (var item in list)
            {
                if (item is string || item is int || item is float)
                {
                    stab.Append(item.ToString());
                }
                else if (item is IList || item is IDictionary || item is Array)
                {
                    stab.Append(vlistvdic(item));
                }
                else
                {
                    stab.Append(item);
                }
                stab.Append(" ");
                len++;
            }
            stab.Append('}');
        }
        else
        {
            // Anything that is not a collection is printed via ToString, so a null obj throws
            // here.
            stab.Append(obj.ToString());
        }
        string logsend = stab.ToString();
        // len counts only this level's entries, so a list of seven numbers gains a leading and
        // trailing newline while six nested lists with many items each do not.
        if (len > 6)
        {
            logsend = "\n" + logsend + "\n";
        }
        return logsend;
    }
    public static void log(object obj, byte show = 0)
    {
    }
    ///<summary>
    ///默认关闭 <para/>
    ///关闭等级越高的
    ///</summary>
    public static bool log(bool t, params object[] obj)
    {
        return false;
    }
    ///<summary>
    ///关闭等级越高的
    ///</summary>
    public static bool log(bool t, Level _Showlevel, params object[] obj)
    {
        return false;
    }

    public static bool log(Level _Showlevel, params object[] obj)
    {
        return false;
    }

    public static bool log(params object[] obj)
    {
        return false;
    }
    #endregion
    public static bool lin(bool isshow = true)
    {
        return false;
    }
    public static bool lin(string com, bool isshow = true)
    {
        return false;
    }
    #region  这个方法挺多用的
    public static bool tryCatch(Action LogicalSegment, Action _catch = null, Action _finally = null)
    {
        try
        {
            // Exceptions from LogicalSegment are swallowed; _catch runs after log and stop,
            // _finally runs in every case, and the result is true whatever happened.
            LogicalSegment?.Invoke();
        }
        catch (Exception e)
        {
            log(e.ToString());
            stop();
            _catch?.Invoke();
        }
        finally
        {
            _finally?.Invoke();
        }
        return true;
    }
    public static bool logs(bool isok, Action LogicalSegment)
    {
        return false;
    }
    public static bool logs(Action LogicalSegment)
    {
        return false;
    }
    public static bool logs<T>(bool isok, T obj, Action<T> LogicalSegment)
    {
        return false;
    }
    public static bool logs<T>(T obj, Action<T> LogicalSegment)
    {
        return false;
    }
    public static bool tryCatch(Action<object> LogicalSegment, object obj)
    {
        return false;
    }
    public static bool TestRunTime(Action LogicalSegment)
    {
        return false;
    }
    #endregion
    public static bool UseDebug(Action<object> LogicalSegment, object obj)
    {
        return false;
    }
    //-------------------------------------//
    /// <summary>
    /// 这只是一个跳板
    /// </summary>
    public void ClearConsole()
    {
    }
    #region 调试 显示所有的父节点

    public static string RootPath(Transform _node, Transform _root = null)
    {
        return string.Empty;
    }

    #endregion

    #region EditorUtility.DisplayDialog 临死前 看看


    /// <summary>
    /// 在非编辑器中无用处
    /// </summary>
    public static void stop()
    {
    }
    #endregion

    #region DrawLine
    /// <summary>
    /// Only DrawPath(path) reads this field; the other colour-less overloads pass Color.red.
    /// </summary>
    public static Color color = Color.red;

    /// <summary>
    /// 红色射线
    /// </summary>
    public static void DrawLine(Vector3 str, Vector3 end)
    {
        DrawLine(str, end, Color.red);
    }

    public static void DrawLine(Vector3 str, Vector3 end, Color color)
    {
        // Debug.DrawLine with no duration shows the segment for one frame, so callers redraw each
        // frame to keep it visible.
        Debug.DrawLine(str, end, color);
    }

    public static void DrawPath(List<Vector3> path)
    {
        DrawPath(path, color);
    }
    public static void DrawPath(List<Vector3> path, Color color)
    {
        // path[0] throws on an empty list; one point draws nothing and n points draw n-1 segments.
        Vector3 vector3 = path[0];
        for (int i = 1; i < path.Count; i++)
        {
            Vector3 to = path[i];
            DrawLine(vector3, to, color);

            vector3 = to;
        }
    }

    /// <summary>
    /// This overload defaults dis to 1, the coloured one to 0.5.
    /// </summary>
    public static void DrawFork(Vector3 pos, float dis = 1)
    {
        DrawFork(pos, Color.red, dis);
    }
    public static void DrawFork(Vector3 pos, Color color, float dis = 0.5f)
    {
        // Vertical and horizontal strokes of length 2*dis through pos, then two corner-to-corner
        // diagonals, each 2*dis*sqrt(2) long.
        DrawLine(pos - Vector3.up * dis, pos + Vector3.up * dis, color);
        DrawLine(pos - Vector3.left * dis, pos + Vector3.left * dis, color);

        DrawLine(pos + (Vector3.up + Vector3.left) * dis, pos + (-Vector3.up + Vector3.right) * dis, color);
        DrawLine(pos + (-Vector3.up + Vector3.left) * dis, pos + (Vector3.up + Vector3.right) * dis, color);
    }

    public static void DrawCircle(Vector3 pos, float m_Radius = 1, float Theta = 0.1f)
    {
        DrawCircle(pos, m_Radius, Theta, Color.red);
    }
    /// <summary>
    /// 之后用点拟合圆形
    /// </summary>
    public static void DrawCircle(Vector3 pos, float m_Radius, float Theta, Color color)
    {
        // Clamping keeps a zero or negative step from looping forever.
        if (Theta < 0.0001f)
        {
            Theta = 0.0001f;
        }
        Vector3 newPos = pos;
        Vector3 startPos = Vector3.zero;
        Vector3 StrStartPos = Vector3.zero;
        Vector3 curPos = Vector3.zero;
        // Points lie in the XY plane around pos. With Theta 0.1, num runs 0, 0.1 ... 6.2, giving
        // 63 points, 62 connecting segments and one closing segment back to the first point.
        for (float num = 0; num < 6.28318548f; num += Theta)
        {
            curPos.x = m_Radius * Mathf.Cos(num);
            curPos.y = m_Radius * Mathf.Sin(num);
            curPos.z = 0;
            curPos = curPos + newPos;
            // Exact equality holds only on the first pass, since num starts at 0 and Theta is at
            // least 0.0001.
            if (num == 0)
            {
                StrStartPos = curPos;
            }
            else
            {
                DrawLine(startPos, curPos, color);
            }
            startPos = curPos;
        }
        // Closes the gap between the last sampled point, just short of 2π, and the first.
        DrawLine(StrStartPos, startPos, color);
    }

    public static void DrawBall(Vector3 pos, float m_Radius = 1, float Theta = 0.1f)
    {
        DrawBall(pos, m_Radius, Theta, Color.red);
    }
    /// <summary>
    /// 之后用点拟合球
    /// </summary>
    public static void DrawBall(Vector3 pos, float m_Radius, float Theta, Color color)
    {
        #region 上下画球

        // Two rings of the same radius, both centred on pos: the first in the XY plane, the
        // second, after the variables are reset, in the XZ plane.
        if (Theta < 0.0001f)
        {
            Theta = 0.0001f;
        }
        Vector3 newPos = pos;
        Vector3 startPos = Vector3.zero;
        Vector3 StrStartPos = Vector3.zero;
        Vector3 curPos = Vector3.zero;
        //---------------------------这是画圆------------------------------//
        for (float num = 0; num < 6.28318548f; num += Theta)
        {
            curPos.x = m_Radius * Mathf.Cos(num);
            curPos.y = m_Radius * Mathf.Sin(num);
            curPos.z = 0;
            curPos = curPos + newPos;
            if (num == 0)
            {
                StrStartPos = curPos;
            }
            else
            {
                DrawLine(startPos, curPos, color);
            }
            startPos = curPos;
        }
        DrawLine(StrStartPos, startPos, color);
        #endregion

        #region 球的中心线
        newPos = pos;
        startPos = Vector3.zero;
        StrStartPos = Vector3.zero;
        curPos = Vector3.zero;
        //---------------------------这是画圆------------------------------//
        for (float num = 0; num < 6.28318548f; num += Theta)
        {
            curPos.x = m_Radius * Mathf.Cos(num);
            // Sine now drives z, turning the ring into the horizontal plane.
            curPos.z = m_Radius * Mathf.Sin(num);
            curPos.y = 0;
            curPos = curPos + newPos;
            if (num == 0)
            {
                StrStartPos = curPos;
            }
            else
            {
                DrawLine(startPos, curPos, color);
            }
            startPos = curPos;
        }
        DrawLine(StrStartPos, startPos, color);
        #endregion
    }
    #endregion
}
