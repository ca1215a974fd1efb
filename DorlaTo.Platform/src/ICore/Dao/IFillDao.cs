/*
 * Data-access contract for fill entities: a predicate query, a try-get with an out result, an
 * add-or-update and a delete.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>fill 表</summary>
    public interface IFillDao
    {
        IEnumerable<fill> GetFillsByCriteria(Expression<Func<fill, bool>> predicate);
        bool TryGetFill(Expression<Func<fill, bool>> predicate, out fill entity);
        void AddOrUpdateFill(fill entity);
        void DeleteFill(fill entity);
    }
}
