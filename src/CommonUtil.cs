/*
 * Converts a DateTime to whole seconds since the Unix epoch in UTC, truncating any fraction.
 */
using System;

public static class CommonUtil
{
    /// <summary>
    /// 时间转为 Unix 时间戳（秒）。
    /// </summary>
    public static int ConvertDateTimeInt(DateTime time)
    {
        return (int)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }
}
