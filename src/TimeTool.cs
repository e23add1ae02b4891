/*
 * Static helpers turn local DateTime values into whole seconds counted from the 1970 epoch shifted
 * into the local zone, and turn such counts back into dates. They also format second counts as
 * clock text and compare or subtract dates. Some helpers are DateTime extensions, and network time
 * is passed on to TimeNet.
 */
using System;
using UnityEngine;



public static class TimeTool {
    /// <summary>
    /// Past an hour gives hh:mm:ss, past a minute mm:ss, else 00:ss; e.g. 3725 gives 01:02:05 and
    /// 75 gives 01:15.
    /// </summary>
    public static string FormatTime (int seconds) {
        if (seconds >= 3600) {
            int h = (int)Mathf.Floor ((float)(seconds / 3600));
            int m = ((int)Mathf.Floor ((float)(seconds / 60))) % 60;
            int s = seconds % 60;
            return String.Format ("{0:D2}:{1:D2}:{2:D2}", h, m, s);
        } else if (seconds >= 60) {
            int m = (int)Mathf.Floor ((float)(seconds / 60));
            int s = seconds % 60;
            return String.Format ("{0:D2}:{1:D2}", m, s);
        } else {
            return String.Format ("00:{0:D2}", seconds);
        }
    }

    public static int GetNow () {

        // The epoch is moved into local time so subtracting it from the local DateTime.Now gives a
        // zone-free count; the int cast drops fractions.
        DateTime time = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1));
        return ( int ) ((DateTime.Now - time).TotalSeconds);

    }

    public static int GetNow (DateTime time) {

        DateTime t = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1));
        return ( int ) ((time - t).TotalSeconds);
    }

    public static int GetNows (this DateTime time) {
        DateTime t = TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1));
        return ( int ) ((time - t).TotalSeconds);
    }

    public static DateTime CutTime () {

        return DateTime.Now;
    }

    public static DateTime GetDate (int timestamp) {
        return TimeZone.CurrentTimeZone.ToLocalTime (new DateTime (1970, 1, 1)).AddSeconds (timestamp);
    }

    public static bool IsSameDay (DateTime d1, DateTime d2) {
        return d1.Year == d2.Year && d1.Month == d2.Month && d1.Day == d2.Day;
    }

    /// <summary>
    /// Year, month and day are each compared on their own, so any one larger field of d1 returns
    /// true whatever the others are.
    /// </summary>
    public static bool isNewDay (DateTime d1, DateTime d2) {
        if (d1.Year > d2.Year) {
            return true;
        }
        if (d1.Month > d2.Month) {
            return true;
        }
        if (d1.Day > d2.Day) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// The int cast truncates toward zero, so 36 hours apart gives 1 and minus 36 hours gives -1.
    /// </summary>
    public static int GetDayDelta (DateTime d1, DateTime d2) {
        return ( int ) d1.Subtract (d2).TotalDays;
    }

    public static int GetDayHours (DateTime d1, DateTime d2) {
        return ( int ) d1.Subtract (d2).TotalHours;
    }

    public static int GetSecondsDelta (this DateTime d1, DateTime d2) {
        return ( int ) d1.Subtract (d2).TotalSeconds;
    }

    public static int GetCurTtimeSecondsDelta (this DateTime d1) {
        return ( int ) CutTime ().Subtract (d1).TotalSeconds;
    }

    public static int GetDayDelta (int t1, int t2) {
        DateTime d1 = GetDate (t1);
        DateTime d2 = GetDate (t2);
        return GetDayDelta (d1, d2);
    }

    /// <summary>
    /// True only when time is strictly later than t1; equal values give false.
    /// </summary>
    public static bool Compare (this DateTime time, DateTime t1) {
        return DateTime.Compare (time, t1) > 0;
    }

    /// <summary>
    /// Reads _time as hhmm on today's date, e.g. 930 gives 09:30, with seconds 0 when _min is true
    /// and 59 otherwise; an hour above 23 or minutes above 59 make the DateTime constructor throw.
    /// </summary>
    public static DateTime IntToDateTime (int _time, bool _min) {
        int hour = _time / 100;
        int min = _time % 100;
        DateTime time = new DateTime (DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, hour, min, _min? 0:59);
        return time;
    }

    /// <summary>
    /// Passes the callback unchanged to TimeNet.ins.NetTime.
    /// </summary>
    public static void NetTime (Action<NetTimeBag> CallBack) {
        TimeNet.ins.NetTime (CallBack);
    }
}
