/*
 * Data-access contract for teach_page entities, offering a predicate query, an add-or-update and a
 * delete of single pages.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>teach_page 表</summary>
    public interface ITeachPageDao
    {
        IEnumerable<teach_page> GetPagesByCriteria(Expression<Func<teach_page, bool>> predicate);
        void AddOrUpdatePage(teach_page entity);
        void DeletePage(teach_page entity);
    }
}
