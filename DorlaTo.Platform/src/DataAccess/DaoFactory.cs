/*
 * Creates data access objects; the dictionary dao is SQLite-backed whatever repository type is
 * passed.
 */
using DorlaTo.DataAccess.Sqlite;

namespace DorlaTo.DataAccess
{
    /// <summary>
    /// 按仓库类型创建数据访问对象
    /// </summary>
    public static partial class DaoFactory
    {
        /// <summary>系统字典；RawSql、Sqlite 都在本地数据库上</summary>
        public static IsysDicDao CreateSysdicDao(RepositoryType type)
        {
            return new SysdicSqliteDao();
        }
    }
}
