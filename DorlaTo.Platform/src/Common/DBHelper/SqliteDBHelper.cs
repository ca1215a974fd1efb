using System.Data.SQLite;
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

        public int ExecuteNonQuery(string sql)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
            using (var command = new SQLiteCommand(sql, connection))
                return command.ExecuteNonQuery();
        }
    }
}
