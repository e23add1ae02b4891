/*
 * Joins the current local year, month, day, hour, minute and second into one string, without
 * separators or zero padding.
 */
using System;

namespace Util
{
    public class TimesUtil
	{
        public static string GetCurTime()
        {
            return string.Format("{0}{1}{2}{3}{4}{5}", DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        }

    }
}
