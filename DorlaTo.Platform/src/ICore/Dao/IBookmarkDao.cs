/*
 * Data-access contract for book_mark entities: a query by LINQ predicate, plus add and delete of
 * one bookmark at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>book_mark 表</summary>
    public interface IBookmarkDao
    {
        /// <summary>返回 List（调用方按 IList 使用）。</summary>
        IEnumerable<book_mark> GetBookmarksByCriteria(Expression<Func<book_mark, bool>> predicate);
        void AddBookmark(book_mark entity);
        void DeleteBookmark(book_mark entity);
    }
}
