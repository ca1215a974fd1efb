using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DorlaTo.DataAccess.Sqlite
{
    /// <summary>
    /// 一张表上的读写：列与实体的同名属性对应，keys 为主键列。条件在读出后在内存中筛选。
    /// </summary>
    public class SqliteTable<T> where T : new()
    {
        readonly string table;
        /// <summary>
        /// Key column names must also be property names of T, because AddKeys looks each one up by
        /// name to fill the WHERE clause of Update and Delete.
        /// </summary>
        readonly string[] keys;

        public SqliteTable(string table, params string[] keys)
        {
            this.table = table;
            this.keys = keys;
        }

        public List<T> Select(Expression<Func<T, bool>> criteria)
        {
            Func<T, bool> match = criteria.Compile();
            var list = new List<T>();
            using (SQLiteConnection connection = SqliteDatabase.Open())
            using (var command = new SQLiteCommand("SELECT * FROM " + table, connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var entity = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        // GetProperty matches case-sensitively here, so a column fills only a
                        // property spelled exactly the same. NULL values and read-only properties
                        // leave the property at its default.
                        PropertyInfo p = typeof(T).GetProperty(reader.GetName(i));
                        if (p != null && p.CanWrite && !reader.IsDBNull(i))
                            p.SetValue(entity, ToProperty(reader.GetValue(i), p.PropertyType));
                    }
                    if (match(entity))
                        list.Add(entity);
                }
            }
            return list;
        }

        public void Insert(T entity)
        {
            Write(entity, "INSERT INTO");
        }

        /// <summary>插入，主键相同的行被替换</summary>
        public void InsertOrReplace(IEnumerable<T> entities)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
            using (SQLiteTransaction transaction = connection.BeginTransaction())
            {
                // Every Write in the loop shares this connection. If an exception occurs before
                // Commit, the transaction is disposed uncommitted and rolls back, so no row of the
                // batch is kept.
                foreach (T entity in entities)
                    Write(connection, entity, "INSERT OR REPLACE INTO");
                transaction.Commit();
            }
        }

        public void Update(T entity)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
            {
                // Key columns are left out of SET; AddKeys binds their values separately under
                // @key_ names for the WHERE clause.
                List<PropertyInfo> columns = Columns(connection).Where(p => !keys.Contains(p.Name)).ToList();
                string sql = "UPDATE " + table + " SET " + string.Join(", ", columns.Select(p => p.Name + " = @" + p.Name)) + KeyFilter();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    foreach (PropertyInfo p in columns)
                        command.Parameters.AddWithValue("@" + p.Name, p.GetValue(entity) ?? DBNull.Value);
                    AddKeys(command, entity);
                    command.ExecuteNonQuery();
                }
            }
        }

        public void Delete(T entity)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
            using (var command = new SQLiteCommand("DELETE FROM " + table + KeyFilter(), connection))
            {
                AddKeys(command, entity);
                command.ExecuteNonQuery();
            }
        }

        void Write(T entity, string verb)
        {
            using (SQLiteConnection connection = SqliteDatabase.Open())
                Write(connection, entity, verb);
        }

        void Write(SQLiteConnection connection, T entity, string verb)
        {
            List<PropertyInfo> columns = Columns(connection);
            // For properties id and name that both have columns, the verb INSERT INTO gives:
            // INSERT INTO table (id, name) VALUES (@id, @name).
            string sql = verb + " " + table + " (" + string.Join(", ", columns.Select(p => p.Name)) + ") VALUES ("
                + string.Join(", ", columns.Select(p => "@" + p.Name)) + ")";
            using (var command = new SQLiteCommand(sql, connection))
            {
                // A null property value is bound as DBNull, so the column is written as NULL.
                foreach (PropertyInfo p in columns)
                    command.Parameters.AddWithValue("@" + p.Name, p.GetValue(entity) ?? DBNull.Value);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>实体中在表里有列的属性</summary>
        List<PropertyInfo> Columns(SQLiteConnection connection)
        {
            // Names match case-insensitively here, unlike the case-sensitive lookup in Select.
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var command = new SQLiteCommand("PRAGMA table_info(" + table + ")", connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    names.Add(reader.GetString(1));
            // Properties without a matching column are skipped on write.
            return typeof(T).GetProperties().Where(p => p.CanRead && names.Contains(p.Name)).ToList();
        }

        string KeyFilter()
        {
            // With keys id and user this returns " WHERE id = @key_id AND user = @key_user".
            return " WHERE " + string.Join(" AND ", keys.Select(k => k + " = @key_" + k));
        }

        void AddKeys(SQLiteCommand command, T entity)
        {
            foreach (string k in keys)
                command.Parameters.AddWithValue("@key_" + k, typeof(T).GetProperty(k).GetValue(entity) ?? DBNull.Value);
        }

        static object ToProperty(object value, Type type)
        {
            // Nullable property types convert to their underlying type; for example, a long?
            // property takes an Int64 value as it is.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;
            // A text column such as "True" or "false" fills a bool property; any other string
            // makes bool.Parse throw FormatException.
            if (target == typeof(bool) && value is string s)
                return bool.Parse(s);
            // Any other case, such as an Int64 into an int property, goes through
            // Convert.ChangeType, which throws on overflow or on types it cannot convert.
            return Convert.ChangeType(value, target);
        }
    }
}
