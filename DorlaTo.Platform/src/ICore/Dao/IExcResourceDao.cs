using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>commidity_res_treasure 表</summary>
    public interface IExcResourceDao
    {
        IEnumerable<commidity_res_treasure> GetExcResourcesByCriteria(Expression<Func<commidity_res_treasure, bool>> predicate);
        bool TryGetExcResource(Expression<Func<commidity_res_treasure, bool>> predicate, out commidity_res_treasure entity);
        void AddExcResourceBook(commidity_res_treasure entity);
        void UpdateExcResource(commidity_res_treasure entity);
        void DeleteExcResource(commidity_res_treasure entity);
    }
}
