/*
 * Opens connections to one SQLite file under the app's DB folder. On the first successful open of
 * each path in the process, it runs every embedded .sql resource against it, in name order, before
 * returning the connection. A lock and the set of prepared paths keep those scripts from running
 * again. The caller owns the returned open connection and must dispose it.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using DorlaTo.Platform.Core.App;

namespace DorlaTo.DataAccess.Sqlite
{
    /// <summary>
    /// 本地数据库：&lt;程序根目录&gt;\DB\ubook.db3。第一次打开时执行随程序带的建表脚本（sql/*.sql）
    /// </summary>
    public static class SqliteDatabase
    {
        static readonly object sync = new object();
        /// <summary>
        /// Compared case-insensitively. A path is added only after all scripts ran without
        /// throwing, so a failed run is retried on the next Open.
        /// </summary>
        static readonly HashSet<string> prepared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public static string FileName
        {
            get { return MyApp.Instance.MapFilePath(Path.Combine("DB", "ubook.db3")); }
        }

        public static SQLiteConnection Open()
        {
            string file = FileName;
            lock (sync)
            {
                var connection = new SQLiteConnection("Data Source=" + file);
                if (!prepared.Contains(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    connection.Open();
                    foreach (string script in Scripts())
                        using (var command = new SQLiteCommand(script, connection))
                            command.ExecuteNonQuery();
                    prepared.Add(file);
                    return connection;
                }
                connection.Open();
                return connection;
            }
        }

        static IEnumerable<string> Scripts()
        {
            Assembly assembly = typeof(SqliteDatabase).Assembly;
            // Scripts are sorted by resource name, so their execution order follows how the
            // resources are named.
            foreach (string name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".sql", StringComparison.OrdinalIgnoreCase)).OrderBy(n => n))
                using (var reader = new StreamReader(assembly.GetManifestResourceStream(name)))
                    yield return reader.ReadToEnd();
        }
    }
}
