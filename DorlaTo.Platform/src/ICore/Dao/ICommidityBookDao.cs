/*
 * Data-access contract for commidity_book entities: a try-get that reports whether a predicate
 * matched and returns the row, plus single-entity add, update and delete.
 */
using System;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>commidity_book 表</summary>
    public interface ICommidityBookDao
    {
        bool TryGetCommidityBook(Expression<Func<commidity_book, bool>> predicate, out commidity_book entity);
        void AddCommidityBook(commidity_book entity);
        void UpdateCommidityBook(commidity_book entity);
        void DeleteCommidityBook(commidity_book entity);
    }
}
