using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Reflection;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// SQLite操作类: runs one command on a connection opened from the connection string.
    /// The first time a database is opened its schema (DB\&lt;name&gt;.sql, shipped in this assembly)
    /// is applied, so a missing database file is created with its tables.
    /// </summary>
    public class SQLiteHelper
    {
        private static readonly HashSet<string> Prepared = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static SQLiteConnection Open(string connStr)
        {
            SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(connStr);
            // The paths are written with '\'; on other systems the native library needs the
            // system's separator to find the DB folder.
            builder.DataSource = builder.DataSource.Replace('\\', Path.DirectorySeparatorChar);
            string file = builder.DataSource;
            lock (Prepared)
            {
                if (!Prepared.Contains(file))
                {
                    string dir = Path.GetDirectoryName(file);
                    if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    string schema = GetSchema(Path.GetFileNameWithoutExtension(file));
                    if (schema != null)
                    {
                        using (SQLiteConnection init = new SQLiteConnection(builder.ToString()))
                        {
                            init.Open();
                            using (SQLiteCommand cmd = new SQLiteCommand(schema, init))
                            {
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    Prepared.Add(file);
                }
            }
            SQLiteConnection conn = new SQLiteConnection(builder.ToString());
            conn.Open();
            return conn;
        }

        private static string GetSchema(string dbName)
        {
            Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("SchoolbagControl.DB." + dbName + ".sql");
            if (s == null)
            {
                return null;
            }
            using (StreamReader reader = new StreamReader(s))
            {
                return reader.ReadToEnd();
            }
        }

        public static object ExecuteScalar(string connStr, SQLiteCommand cmd)
        {
            using (SQLiteConnection conn = Open(connStr))
            {
                cmd.Connection = conn;
                return cmd.ExecuteScalar();
            }
        }

        public static int ExecuteNonQuery(string connStr, SQLiteCommand cmd)
        {
            using (SQLiteConnection conn = Open(connStr))
            {
                cmd.Connection = conn;
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The connection closes when the returned reader is closed.
        /// </summary>
        public static SQLiteDataReader ExecuteReader(string connStr, SQLiteCommand cmd)
        {
            SQLiteConnection conn = Open(connStr);
            try
            {
                cmd.Connection = conn;
                return cmd.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                conn.Close();
                throw;
            }
        }
    }
}
