/*
 * Data-access contract for ubook_user entities. TryGetUser takes its result by ref, not out, so
 * the caller must pass a variable that is already assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    public interface IUbookUserDao
    {
        bool TryGetUser(Expression<Func<ubook_user, bool>> criteria, ref ubook_user user);
        void AddUser(ubook_user user);
        void UpdateUser(ubook_user user);
        IEnumerable<ubook_user> GetUsersByCriteria(Expression<Func<ubook_user, bool>> criteria);
    }
}
