/*
 * Adds the currently opened textbook or workbook and interactive book to the global state, each
 * stored as a book row plus its commodity record.
 */
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;

namespace DorlaTo.Common.Global
{
    /// <summary>当前打开的书（教材或教辅）与互动图书，由 CommityService 设置。</summary>
    public partial class GlobalVariant
    {
        public commidity_book Book { get; set; }

        public commidity BookAttribute { get; set; }

        public commidity_book Mbook { get; set; }

        public commidity MbookAttribute { get; set; }

        /// <summary>资源表（本地数据库）</summary>
        public IResourceDao ResourceDao
        {
            // Every read returns a new SQLite-backed dao.
            get { return new ResourceSqliteDao(); }
        }
    }
}
