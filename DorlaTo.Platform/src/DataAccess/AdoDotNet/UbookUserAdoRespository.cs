/*
 * Stores signed-in users in the local ubook_user table through a SqliteTable created with the id
 * column; each method passes straight through to that table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;

namespace DorlaTo.DataAccess.AdoDotNet
{
    /// <summary>
    /// 本地保存的登录用户（表 ubook_user）
    /// </summary>
    public class UbookUserAdoRespository : IUbookUserDao
    {
        readonly SqliteTable<ubook_user> table = new SqliteTable<ubook_user>("ubook_user", "id");

        /// <summary>
        /// user is passed by ref, not out, so on a miss the caller's value is left unchanged and
        /// false is returned. When several rows match, the first one is taken.
        /// </summary>
        public bool TryGetUser(Expression<Func<ubook_user, bool>> criteria, ref ubook_user user)
        {
            ubook_user found = table.Select(criteria).FirstOrDefault();
            if (found == null)
                return false;
            user = found;
            return true;
        }

        public void AddUser(ubook_user user) { table.Insert(user); }
        public void UpdateUser(ubook_user user) { table.Update(user); }
        public IEnumerable<ubook_user> GetUsersByCriteria(Expression<Func<ubook_user, bool>> criteria) { return table.Select(criteria); }
    }
}
