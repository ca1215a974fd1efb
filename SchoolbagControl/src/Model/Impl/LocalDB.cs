/*
 * A reflection-based mapper from plain classes to a local SQLite database: the table name is the
 * type's Name and the columns are its public property names. Each method builds SQL text with
 * @v{i} placeholders for property values and @w{i} placeholders for WHERE values, joins the
 * conditions with AND, and passes the command to SQLiteHelper with the shared connection string.
 * Writes bind every value as a string through Convert.ToString. Select assigns column values back
 * to properties by reflection with no conversion. Params holds one equality condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// 要求：1.需要引用SQLite操作类；2.表的所有字段和值必须设置成字符串类型，否则将出错；3.查询返回值不能为空
    /// </summary>
    public class LocalDB
    {
        /// <summary>
        /// Built once when the type is first used; with a base directory of C:\App\ the database
        /// file is C:\App\DB\BagDB.db3.
        /// </summary>
        private static readonly string ConnStr = string.Format(@"Data Source={0}DB\BagDB.db3",AppDomain.CurrentDomain.BaseDirectory);
        /// <summary>
        /// Field is pasted into the SQL text as a column name, while Value is always bound as a
        /// parameter.
        /// </summary>
        public class Params
        {
            public string Field { get; set; }
            public string Value { get; set; }
        }

        /// <summary>
        /// 检测数据是否存在
        /// 用法：IsExist<UserInfoLocal>(new Params() { Field = "Account", Value = "zhangsanfeng" });
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static bool IsExist<T>(params Params[] fields)
        {
            Type t = typeof(T);
            PropertyInfo[] pis = t.GetProperties();
            string sql = string.Format("select count(*) from {0} ", t.Name);
            SQLiteCommand cmd = new SQLiteCommand();
            // With null or no conditions there is no WHERE clause, so the count covers the whole
            // table.
            if (fields != null && fields.Length > 0)
            {
                sql += " where ";
                for (int i = 0; i < fields.Length; i++)
                {
                    // Only the last condition omits the trailing " and "; Params for Account and
                    // UserID give "where Account=@w0 and UserID=@w1".
                    if ((fields.Length - 1) == i)
                    {
                        sql += string.Format("{0}=@w{1}", fields[i].Field, i);
                    }
                    else
                    {
                        sql += string.Format("{0}=@w{1} and ", fields[i].Field, i);
                    }
                    // Convert.ToString on a null Value yields an empty string, so the condition
                    // compares against "" and never matches SQL NULL.
                    cmd.Parameters.AddWithValue("@w" + i, Convert.ToString((object)fields[i].Value));
                }
            }

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sql;
            object ret = SQLiteHelper.ExecuteScalar(ConnStr, cmd);
            // A null, DBNull or empty scalar counts as not found; otherwise any count above zero
            // returns true.
            if (ret != null && !string.IsNullOrEmpty(Convert.ToString(ret)) && Convert.ToInt64(ret) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 插入数据
        /// 用法：
        /// UserInfoLocal info = new UserInfoLocal() { Account = txtAccount.Text, UserName = txtUserName.Text, Password = txtPassword.Password, DefaultOrgan = SchoolName };
        /// LocalDB.Insert<UserInfoLocal>(info);
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static bool Insert<T>(T t)
        {
            bool ret = false;
            try
            {
                // The runtime type decides the table, so an instance of a derived class is written
                // to the table named after that subclass; a null argument throws and the exception
                // is rethrown.
                Type type = t.GetType();
                PropertyInfo[] pis = type.GetProperties();
                string values = null;
                string names = null;
                SQLiteCommand cmd = new SQLiteCommand();
                // Every public property becomes a column; UserInfoLocal's 13 properties produce 13
                // columns bound as @v0 to @v12.
                for (int i = 0; i < pis.Length; i++)
                {
                    if ((pis.Length - 1) == i)
                    {
                        names += string.Format("{0}", pis[i].Name);
                        // The last placeholder carries the closing parenthesis that the statement
                        // built on the next lines depends on; properties A and B give "insert into
                        // T (A,B) values(@v0,@v1)".
                        values += string.Format("@v{0})", i);

                    }
                    else
                    {
                        names += string.Format("{0},", pis[i].Name);
                        values += string.Format("@v{0},", i);
                    }
                    // Values are stored as text: an int 1 becomes "1" and a null string becomes
                    // "".
                    cmd.Parameters.AddWithValue("@v" + i, Convert.ToString(pis[i].GetValue(t, null)));
                }
                string sql = string.Format("insert into {0} ({1}) values(", type.Name, names) + values;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                int i2 = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                // Returns true when at least one row was inserted.
                if (i2 > 0)
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// 删除数据
        /// 用法：LocalDB.Delete<UserInfoLocal>(new LocalDB.Params { Field = "Account", Value = "zhangsanfeng" });
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static bool Delete<T>(params Params[] fields)
        {
            bool ret = false;
            List<T> list = new List<T>();
            try
            {
                Type type = typeof(T);
                PropertyInfo[] pis = type.GetProperties();
                string sql = string.Format("delete from {0} ", type.Name);
                SQLiteCommand cmd = new SQLiteCommand();
                // With null or no conditions the statement has no WHERE clause and deletes every
                // row in the table.
                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if ((fields.Length - 1) == i)
                        {
                            sql += string.Format("{0}=@w{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@w{1} and ", fields[i].Field, i);
                        }
                        cmd.Parameters.AddWithValue("@w" + i, Convert.ToString((object)fields[i].Value));
                    }
                }
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                // Returns false when no row matched the conditions, as well as when the table is
                // empty.
                int i2 = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                if (i2 > 0)
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// 修改数据
        /// 用法：
        /// LocalDB.Update<UserInfoLocal>(new UserInfoLocal { UserName = "张三丰1", UserType = "t", Password = "123" }, new LocalDB.Params { Field = "Account", Value = "zhangsanfeng1" });
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static bool Update<T>(T t, params Params[] fields)
        {
            bool ret = false;
            try
            {
                // Every public property is written, including any left at its default; in the
                // usage example above, unset strings are written as "" and an unset int as "0".
                Type type = t.GetType();
                PropertyInfo[] pis = type.GetProperties();
                string sql = string.Format("update {0} set ", type.Name);
                SQLiteCommand cmd = new SQLiteCommand();
                for (int i = 0; i < pis.Length; i++)
                {
                    if ((pis.Length - 1) == i)
                    {
                        sql += string.Format("{0}=@v{1}", pis[i].Name, i);
                    }
                    else
                    {
                        sql += string.Format("{0}=@v{1},", pis[i].Name, i);
                    }
                    cmd.Parameters.AddWithValue("@v" + i, Convert.ToString(pis[i].GetValue(t, null)));
                }
                // Without conditions every row in the table is overwritten with these values.
                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if ((fields.Length - 1) == i)
                        {
                            sql += string.Format("{0}=@w{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@w{1} and ", fields[i].Field, i);
                        }
                        // Set values use @v and conditions use @w, so both numbered sequences can
                        // start at 0 without colliding.
                        cmd.Parameters.AddWithValue("@w" + i, Convert.ToString((object)fields[i].Value));
                    }
                }
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                int i2 = SQLiteHelper.ExecuteNonQuery(ConnStr, cmd);
                if (i2 > 0)
                {
                    ret = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// 查询数据，返回单个对象
        /// LocalDB.SelectEntity<UserInfoLocal>(new LocalDB.Params { Field = "Account", Value = "zhangsanfeng1" });
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static T SelectEntity<T>(params Params[] fields)
        {
            // Returns the first row found, or default(T), which is null for a class, when nothing
            // matches.
            List<T> list = Select<T>(fields);
            if (list.Count > 0)
            {
                return list[0];
            }
            return default(T);
        }
        /// <summary>
        /// 查询数据，返回集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<T> Select<T>()
        {
            // Passing null as the params array leaves fields null, so no WHERE clause is added and
            // every row is returned.
            return Select<T>(null);
        }
        /// <summary>
        /// 查询数据,返回集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static List<T> Select<T>(params Params[] fields)
        {
            List<T> list = new List<T>();
            T t = default(T);
            try
            {
                Type type = typeof(T);
                PropertyInfo[] pis = type.GetProperties();
                string sql = string.Format("select * from {0} ", type.Name);
                SQLiteCommand cmd = new SQLiteCommand();

                if (fields != null && fields.Length > 0)
                {
                    sql += " where ";
                    for (int i = 0; i < fields.Length; i++)
                    {
                        if ((fields.Length - 1) == i)
                        {
                            sql += string.Format("{0}=@w{1}", fields[i].Field, i);
                        }
                        else
                        {
                            sql += string.Format("{0}=@w{1} and ", fields[i].Field, i);
                        }
                        cmd.Parameters.AddWithValue("@w" + i, Convert.ToString((object)fields[i].Value));
                    }
                }
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sql;
                // The while loop is the using statement's body, so the reader is disposed once
                // every row has been read.
                using (DbDataReader dr = SQLiteHelper.ExecuteReader(ConnStr, cmd))
                while (dr.Read())
                {
                    t = Activator.CreateInstance<T>();
                    for (int i = 0; i < pis.Length; i++)
                    {
                        // Each property needs a column with the same name, or the reader's indexer
                        // throws. The value is assigned without conversion, so its runtime type
                        // must fit the property's type; a NULL column yields DBNull, which cannot
                        // be stored in a string property.
                        pis[i].SetValue(t, dr[pis[i].Name], null);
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
        /// 转换数据类型
        /// </summary>
        /// <param name="value">需要转换数据类型的data</param>
        /// <param name="targetType">目标类型</param>
        /// <returns></returns>
        private static object GetNonGenericValueFromObject(object value, Type targetType)
        {
            // Chooses the conversion by the simple type name, so a nullable type (Name
            // "Nullable`1") and String both fall through to the default case.
            switch (targetType.Name)
            {
                case "Byte":
                    return Convert.ToByte((object)value);
                case "SByte":
                    return Convert.ToSByte((object)value);
                case "Char":
                    return Convert.ToChar((object)value);
                case "Boolean":
                    return Convert.ToBoolean(value);
                case "Guid":
                    // Guid and TimeSpan have no Convert method, so both are parsed from the
                    // value's string form.
                    return Guid.Parse(Convert.ToString(value));
                case "Int16":
                    return Convert.ToInt16((object)value);
                case "UInt16":
                    return Convert.ToUInt16((object)value);
                case "Int32":
                    return Convert.ToInt32((object)value);
                case "UInt32":
                    return Convert.ToUInt32((object)value);
                case "Int64":
                    return Convert.ToInt64((object)value);
                case "UInt64":
                    return Convert.ToUInt64((object)value);
                case "Single":
                    return Convert.ToSingle((object)value);
                case "Double":
                    return Convert.ToDouble((object)value);
                case "Decimal":
                    return Convert.ToDecimal((object)value);
                case "DateTime":
                    return Convert.ToDateTime((object)value);
                case "TimeSpan":
                    return TimeSpan.Parse(Convert.ToString((object)value));
                default:
                    // Any type not listed, including String, yields null rather than a converted
                    // value.
                    return null;
            }
        }
    }
}
