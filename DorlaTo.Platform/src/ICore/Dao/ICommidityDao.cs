/*
 * Data-access contract for commidity entities: a predicate query returning all matches, an
 * add-or-update, a plain update and a delete, each on one entity.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>commidity 表</summary>
    public interface ICommidityDao
    {
        IEnumerable<commidity> GetCommiditysByCriteria(Expression<Func<commidity, bool>> predicate);
        void AddOrUpdateCommidity(commidity entity);
        void UpdateCommidity(commidity entity);
        void DeleteCommidity(commidity entity);
    }
}
