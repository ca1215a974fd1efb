/*
 * Finds the bookmarks of one commodity in the JSON repository by comparing commdity_id with the
 * given id, and deletes them one at a time. The id overload of CleanBookmark runs the lookup and
 * hands the result to the list overload.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;
using DorlaTo.Platform.Core.Service;
using DorlaTo.DataAccess;

namespace DorlaTo.ModelService.ResAction
{
    /// <summary>
    ///     书签相关的操作类
    /// </summary>
    public class BookmarkAction
    {
        public IEnumerable<book_mark> FindBookmark(string comId)
        {
            // Checked only in debug builds: an empty id or 0 is rejected.
            Debug.Assert(!string.IsNullOrEmpty(comId) && comId != "0");
            IBookmarkDao bookmarkDao = DaoFactory.CreateBookmarkDao(RepositoryType.JSON);
            IEnumerable<book_mark> res = bookmarkDao.GetBookmarksByCriteria(r => r.commdity_id == comId);
            return res;
        }

        public void CleanBookmark(IList resources)
        {
            foreach (book_mark item in resources)
                DaoFactory.CreateBookmarkDao(RepositoryType.JSON).DeleteBookmark(item);
        }

        public void CleanBookmark(string comId)
        {
            IEnumerable<book_mark> bookMarksSource = FindBookmark(comId);
            var bookMarksEnum = bookMarksSource as IList;
            CleanBookmark(bookMarksEnum);
        }
    }
}
