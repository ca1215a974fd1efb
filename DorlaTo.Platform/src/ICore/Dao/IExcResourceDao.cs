/*
 * Data-access contract for external resources stored as commidity_res_treasure entities: a try-get
 * by predicate with an out result, plus single-entity add, update and delete.
 */
using System;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>commidity_res_treasure 表</summary>
    public interface IExcResourceDao
    {
        bool TryGetExcResource(Expression<Func<commidity_res_treasure, bool>> predicate, out commidity_res_treasure entity);
        void AddExcResourceBook(commidity_res_treasure entity);
        void UpdateExcResource(commidity_res_treasure entity);
        void DeleteExcResource(commidity_res_treasure entity);
    }
}
