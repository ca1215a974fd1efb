/*
 * Gives the application's base directory with trailing separators trimmed, e.g. "C:\app\" becomes
 * "C:\app".
 */
using System;
using System.IO;

namespace Model
{
    public static class Util
    {
        /// <summary>
        /// 程序所在目录（不带末尾的分隔符）
        /// </summary>
        public static string AppPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar); }
        }
    }
}
