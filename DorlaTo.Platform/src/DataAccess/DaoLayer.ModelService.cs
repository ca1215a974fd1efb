/*
 * Adds creation of shelf, resource and teaching-project daos to the data layer, each method
 * returning a new SQLite-backed instance. It also hands out the tools that issue GUID text keys.
 */
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.ICore;
using DorlaTo.ICore.Dao;

namespace DorlaTo.DataAccess
{
    public partial class DaoLayer
    {
        public ICommidityDao CreateCommidityDao() { return new CommiditySqliteDao(); }
        public ICommidityBookDao CreateCommidityBookDao() { return new CommidityBookSqliteDao(); }
        public IResourceDao CreateResourceDao() { return new ResourceSqliteDao(); }
        public ITeachProjectDao CreateTeachProjectDao() { return new TeachProjectSqliteDao(); }
        public ITeachPageDao CreateTeachPageDao() { return new TeachPageSqliteDao(); }
        public ITeachFlownodeDao CreateTeachFlownodeDao() { return new TeachFlownodeSqliteDao(); }
        public ITeachObjectDao CreateTeachObjectDao() { return new TeachObjectSqliteDao(); }
        public IFillDao CreateFillDao() { return new FillSqliteDao(); }
        public IDataBaseTools CreateDataBaseTools() { return new DataBaseTools(); }
    }
}
