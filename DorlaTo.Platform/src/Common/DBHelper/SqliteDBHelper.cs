/*
 * Keeps a shared table of parameter values under generated names and binds them when SQL
 * containing those names runs on a newly opened connection to the local database. The single
 * process-wide instance owns this table. A name registered by one caller can therefore be bound by
 * any later ExecuteNonQuery whose text contains it.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Text.RegularExpressions;
using DorlaTo.DataAccess.Sqlite;

namespace DorlaTo.Common.DBHelper
{
    /// <summary>在本地数据库上执行 SQL</summary>
    public class SqliteDBHelper
    {
        static readonly SqliteDBHelper instance = new SqliteDBHelper();

        public static SqliteDBHelper GetInstance
        {
            get { return instance; }
        }

        readonly Dictionary<string, object> pending = new Dictionary<string, object>();
        int next;

        /// <summary>登记一个参数值，返回它在 SQL 中的名字；执行含这个名字的 SQL 时绑定</summary>
        public string AddParameter(object value)
        {
            lock (pending)
            {
                // The counter is raised under the lock, so successive calls get @p1, @p2 and so
                // on, one new name per value.
                string name = "@p" + (++next);
                pending[name] = value;
                return name;
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
            using (var command = new SQLiteCommand(sql, connection))
            {
                // The \b keeps @p1 from matching inside @p10, because there is no word boundary
                // between 1 and 0. Matched names are bound and removed from the table; unmatched
                // names stay pending.
                lock (pending)
                    foreach (string name in pending.Keys.Where(n => Regex.IsMatch(sql, Regex.Escape(n) + "\\b")).ToList())
                    {
                        command.Parameters.AddWithValue(name, pending[name]);
                        pending.Remove(name);
                    }
                return command.ExecuteNonQuery();
            }
        }
    }
}
