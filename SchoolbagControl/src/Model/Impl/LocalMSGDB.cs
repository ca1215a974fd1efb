/*
 * Maps plain entity classes onto tables of a local SQLite file by reflection: the type name is the
 * table name and every public property name is a column. IsExist, Delete, Update and Select each
 * turn an optional list of Params into an AND-joined WHERE clause of equality tests, bind each
 * Value as a parameter, and hand the command to SQLiteHelper with the shared connection string.
 * Insert and Update write every property converted to a string, while Select creates new instances
 * and copies columns back into properties by name. SelectEntity and the parameterless Select are
 * thin wrappers over the filtered Select.
 */
using SchoolbagControl.SBService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Reflection;
using System.Data;
using SchoolbagControl.Model.Impl;
using System.Windows;

namespace SchoolbagControl.Model.Impl
{
    public class LocalMSGDB
    {
        /// <summary>
        /// Connection string used by every method here; it points at DB\MSGDB.db3 under the
        /// application base directory, so the database file must sit beside the program in a DB
        /// folder.
        /// </summary>
        private static readonly string ConnStr = "Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "DB\\MSGDB.db3";

        /// <summary>
        /// 判断数据在本地是否存在
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <param name="fields">参数</param>
        /// <returns></returns>
        public static bool IsExist<T>(params LocalMSGDB.Params[] fields)
        {
            // The table name is the entity's type name, so T must match a table in MSGDB.db3
            // exactly.
            Type tp = typeof(T);
            PropertyInfo[] ps = tp.GetProperties();
            SQLiteCommand cmd = new SQLiteCommand();
            // Counts matching rows instead of fetching them, so no entity instances are built.
            string sql = string.Format(@"select count(*) from {0} ", tp.Name);
            // With null or empty fields no WHERE clause is added and every row of the table is
            // counted.
            if (fields != null && fields.Length > 0)
            {
                sql += " where ";
                // Example: Params {AppID,"5"} and {SpaceID,"2"} give "select count(*) from T
                // where AppID=@p0 and SpaceID=@p1" with @p0="5" and @p1="2"; only the last item
                // gets no trailing " and ". Field goes into the SQL text as given, so it must be a
                // real column name; only Value travels as a parameter.
                for (int i = 0; i < fields.Length; i++)
                {
                    if (fields.Length - 1 == i)
                    {
                        sql += string.Format("{0}=@p{1}", fields[i].Field, i);
                    }
                    else
                    {
                        sql += string.Format("{0}=@p{1} and ", fields[i].Field, i);
                    }
                    // A null Value is bound as the empty string, so it matches rows holding '' and
                    // not rows whose column is NULL.
                    cmd.Parameters.AddWithValue("@p" + i, fields[i].Value ?? string.Empty);
                }
            }
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.CommandText = sql;
            object result = SQLiteHelper.ExecuteScalar(ConnStr, cmd);
            // The scalar must be non-null, render to a non-empty string (DBNull renders as empty)
            // and be a positive count; anything else, including an empty table, gives false.
            if (result != null && !string.IsNullOrEmpty(Convert.ToString(result)) && Convert.ToInt64(result) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 插入实体数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool Insert<T>(T t)
        {
            bool flag = false;
            try
            {
                // Uses the runtime type of t rather than T, so a derived instance writes into the
                // table named after the derived class and includes its extra properties.
                Type tp = t.GetType();
                PropertyInfo[] ps = tp.GetProperties();
                SQLiteCommand cmd = new SQLiteCommand();
                string values = null;
                string fields = null;
                // Builds the column list and the placeholder list in step, appending the closing
                // parenthesis of VALUES with the last placeholder. Example: properties Id and Name
                // give fields "Id,Name", values "@v0,@v1)" and the statement "insert into T
                // (Id,Name) values(@v0,@v1)".
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps.Length - 1 == i)
                    {
                        fields += string.Format("{0}", ps[i].Name);
                        values += string.Format("@v{0})", i);
                    }
                    else
                    {
                        fields += string.Format("{0},", ps[i].Name);
                        values += string.Format("@v{0},", i);
                    }
                    // Every property value is turned into text before binding, so numbers and
                    // dates are stored in their current-culture string form, and a null property
                    // becomes the empty string.
                    cmd.Parameters.AddWithValue("@v" + i, Convert.ToString(ps[i].GetValue(t, null)));
                }
                string sql = string.Format(@"insert into {0} ({1}) values(", tp.Name, fields);
                sql += values;
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                int result = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                // ExecuteNonQuery reports affected rows; the result is true only when a row was
                // inserted.
                if (result > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <param name="fields">参数</param>
        /// <returns></returns>
        public static bool Delete<T>(params Params[] fields)
        {
            bool flag = false;
            List<T> list = new List<T>();
            try
            {
                Type tp = typeof(T);
                PropertyInfo[] ps = tp.GetProperties();
                SQLiteCommand cmd = new SQLiteCommand();
                // Same WHERE building as IsExist; with no Params the statement has no WHERE clause
                // and removes every row of the table.
                string sql = string.Format(@"delete from {0} ", tp.Name);
                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if (fields.Length - 1 == i)
                        {
                            sql += string.Format("{0}=@p{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@p{1} and ", fields[i].Field, i);
                        }
                        cmd.Parameters.AddWithValue("@p" + i, fields[i].Value ?? string.Empty);
                    }
                }
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                // No matching row gives false, which is not treated as an error.
                int result = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                if (result > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <param name="t">实体</param>
        /// <param name="fields">参数</param>
        /// <returns></returns>
        public static bool Update<T>(T t, params Params[] fields)
        {
            bool flag = false;
            try
            {
                // As in Insert, the runtime type of t picks the table and the columns.
                Type tp = t.GetType();
                PropertyInfo[] ps = tp.GetProperties();
                SQLiteCommand cmd = new SQLiteCommand();
                string sql = string.Format(@"update {0} set ", tp.Name);
                // The SET clause lists every property, so all columns of the matched rows are
                // overwritten, not only changed ones; e.g. properties Id and Name give "update T
                // set Id=@v0,Name=@v1".
                for (int i = 0; i < ps.Length; i++)
                {
                    if (ps.Length - 1 == i)
                    {
                        sql += string.Format("{0}=@v{1}", ps[i].Name, i);
                    }
                    else
                    {
                        sql += string.Format("{0}=@v{1},", ps[i].Name, i);
                    }
                    cmd.Parameters.AddWithValue("@v" + i, Convert.ToString(ps[i].GetValue(t, null)));
                }
                // Filter placeholders use the @p prefix and SET placeholders @v, so both index
                // sequences can start at 0 without clashing; with no Params every row receives t's
                // values.
                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if (fields.Length - 1 == i)
                        {
                            sql += string.Format("{0}=@p{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@p{1} and ", fields[i].Field, i);
                        }
                        cmd.Parameters.AddWithValue("@p" + i, fields[i].Value ?? string.Empty);
                    }
                }
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                int result = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                // True when at least one row was changed.
                if (result > 0)
                {
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return flag;
        }
        /// <summary>
        /// 查找单个实体
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <param name="fields">参数</param>
        /// <returns></returns>
        public static T SelectEntity<T>(params Params[] fields)
        {
            // Runs the full query and returns the first row, or default(T), which is null for
            // class entities, when nothing matches.
            List<T> list = Select<T>(fields);
            if (list.Count > 0)
                return list[0];
            else
                return default(T);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <returns></returns>
        public static List<T> Select<T>()
        {
            // Passing null as the params array leaves fields null, so the query has no WHERE
            // clause and returns the whole table.
            return Select<T>(null);
        }
        /// <summary>
        /// 查询数据
        /// </summary>
        /// <typeparam name="T">实体</typeparam>
        /// <param name="fields">参数</param>
        /// <returns></returns>
        public static List<T> Select<T>(params Params[] fields)
        {
            List<T> list = new List<T>();
            T t = default(T);
            try
            {
                Type tp = typeof(T);
                PropertyInfo[] ps = tp.GetProperties();
                SQLiteCommand cmd = new SQLiteCommand();
                // select * returns columns by name; they are matched to properties below.
                string sql = string.Format(@"select * from {0} ", tp.Name);
                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if (fields.Length - 1 == i)
                        {
                            sql += string.Format("{0}=@p{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@p{1} and ", fields[i].Field, i);
                        }
                        cmd.Parameters.AddWithValue("@p" + i, fields[i].Value ?? string.Empty);
                    }
                }
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sql;
                // The using statement covers the whole while loop, so the reader is disposed only
                // after the last row has been read.
                using (IDataReader rd = SQLiteHelper.ExecuteReader(ConnStr, cmd))
                while (rd.Read())
                {
                    // Each row gets a fresh instance, which requires T to have a public
                    // parameterless constructor.
                    t = Activator.CreateInstance<T>();
                    for (int i = 0; i < ps.Length; i++)
                    {
                        // Copies the raw column value into the property by name; every property
                        // needs a same-named column in the result, and the value's runtime type
                        // must be assignable to the property's type or SetValue throws.
                        ps[i].SetValue(t, rd[ps[i].Name], null);
                    }
                    list.Add(t);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// 获取基元类型的对象的值并转换为Object类型
        /// </summary>
        /// <param name="value">object类型的c值</param>
        /// <param name="targetType">要转换的类型</param>
        /// <returns></returns>
        private static object GetNonGenericValueFromObject(object value, Type targetType)
        {
            // Chooses the conversion by the simple type name; e.g. targetType Int32 with value
            // "42" gives a boxed 42. Guid and TimeSpan are parsed from the value's string form,
            // and any other name, such as String or Nullable`1, returns null.
            switch (targetType.Name)
            {
                case "Byte":
                    return Convert.ToByte(value);
                case "SByte":
                    return Convert.ToSByte(value);
                case "Char":
                    return Convert.ToChar(value);
                case "Boolean":
                    return Convert.ToBoolean(value);
                case "Guid":
                    return Guid.Parse(Convert.ToString(value));
                case "Int16":
                    return Convert.ToInt16(value);
                case "UInt16":
                    return Convert.ToUInt16(value);
                case "Int32":
                    return Convert.ToInt32(value);
                case "UInt32":
                    return Convert.ToUInt32(value);
                case "Int64":
                    return Convert.ToInt64(value);
                case "UInt64":
                    return Convert.ToUInt64(value);
                case "Single":
                    return Convert.ToSingle(value);
                case "Double":
                    return Convert.ToDouble(value);
                case "Decimal":
                    return Convert.ToDecimal(value);
                case "DateTime":
                    return Convert.ToDateTime(value);
                case "TimeSpan":
                    return TimeSpan.Parse(Convert.ToString(value));
                default:
                    return null;
            }
        }


        /// <summary>
        /// 数据实体
        /// </summary>
        public class Params
        {
            /// <summary>
            /// 字段
            /// </summary>
            public string Field { get; set; }
            /// <summary>
            /// 值
            /// </summary>
            public string Value { get; set; }
        }
   
    }
}
