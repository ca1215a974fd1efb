/*
 * Every method here ignores its RepositoryType argument and returns a new SQLite-backed dao on
 * each call. Callers that pass different type values therefore still read and write the same local
 * tables. No instance is cached or shared between calls.
 */
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore.Dao;

namespace DorlaTo.DataAccess
{
    /// <summary>
    /// 书架、资源、书签与教学项目的表都在本地数据库上，不论仓库类型：代码用一种类型写、另一种类型读或删
    /// （例如商品由 JSON 写入、由门面删除），各类型必须看到同一份数据。
    /// </summary>
    public static partial class DaoFactory
    {
        public static ICommidityDao CreateCommidityDao(RepositoryType type) { return new CommiditySqliteDao(); }
        /// <summary>
        /// This is the only factory method here whose argument has a default, so it can be called
        /// without one.
        /// </summary>
        public static ICommidityBookDao CreateCommidityBookDao(RepositoryType type = RepositoryType.Sqlite) { return new CommidityBookSqliteDao(); }
        public static IExcResourceDao CreateExcResourceDao(RepositoryType type) { return new ExcResourceSqliteDao(); }
        public static IResourceDao CreateResourceDao(RepositoryType type) { return new ResourceSqliteDao(); }
        public static IBookmarkDao CreateBookmarkDao(RepositoryType type) { return new BookmarkSqliteDao(); }
        public static ITeachProjectDao CreateTeachProjectDao(RepositoryType type) { return new TeachProjectSqliteDao(); }
        public static ITeachPageDao CreateTeachPageDao(RepositoryType type) { return new TeachPageSqliteDao(); }
        public static ITeachFlownodeDao CreateTeachFlownodeDao(RepositoryType type) { return new TeachFlownodeSqliteDao(); }
        public static ITeachObjectDao CreateTeachObjectDao(RepositoryType type) { return new TeachObjectSqliteDao(); }
        public static IFillDao CreateFillDao(RepositoryType type) { return new FillSqliteDao(); }
    }
}
