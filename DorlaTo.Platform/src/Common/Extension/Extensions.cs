/*
 * Extension methods that turn values into the forms written to the local database: 24-hour text
 * timestamps without fractions, and 1 or 0 for booleans.
 */
using System;

namespace DorlaTo.Common.Extension
{
    /// <summary>
    /// 写入本地数据库的值的格式
    /// </summary>
    public static class DatabaseExtension
    {
        /// <summary>yyyy-MM-dd HH:mm:ss</summary>
        public static string ToDatabaseText(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>真为 1，假为 0</summary>
        public static long ToDatabaseLong(this bool value)
        {
            return value ? 1L : 0L;
        }
    }
}
