/*
 * Implements the data layer interface for the space, space–organization, product and space–product
 * tables; each call constructs a separate SQLite-backed dao.
 */
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore.Dao;
using DorlaTo.Platform.Core.Service;

namespace DorlaTo.DataAccess
{
    /// <summary>
    /// 门面的数据访问层，各表在本地 SQLite 数据库上
    /// </summary>
    public partial class DaoLayer : IDaoLayer
    {
        public IApp_spaceDao Createapp_spaceDao() { return new App_spaceSqliteDao(); }
        public Irel_space_orgDao Createrel_space_orgDao() { return new Rel_space_orgSqliteDao(); }
        public Iapp_productDao Createapp_productDao() { return new App_productSqliteDao(); }
        public Irel_space_productDao Createrel_space_productDao() { return new Rel_space_productSqliteDao(); }
    }
}
