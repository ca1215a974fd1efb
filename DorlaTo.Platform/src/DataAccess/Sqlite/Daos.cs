/*
 * SQLite daos for the product, space, space–organization and system dictionary tables. Each one
 * wraps a SqliteTable built from a table name and column names, and passes its interface calls
 * straight through to Select, Insert, Delete or InsertOrReplace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;

namespace DorlaTo.DataAccess.Sqlite
{
    public class App_productSqliteDao : Iapp_productDao
    {
        readonly SqliteTable<app_product> table = new SqliteTable<app_product>("app_product", "Pro_id");

        public IEnumerable<app_product> GetEntitysByCriteria(Expression<Func<app_product, bool>> criteria) { return table.Select(criteria); }

        public bool TryGetEntity(Expression<Func<app_product, bool>> criteria, out app_product entity)
        {
            // Gives the first match or null; the bool only reports whether a row was found.
            entity = table.Select(criteria).FirstOrDefault();
            return entity != null;
        }

        public void AddEntity(app_product entity) { table.Insert(entity); }
        public void DeleteEntity(app_product entity) { table.Delete(entity); }
    }

    public class App_spaceSqliteDao : IApp_spaceDao
    {
        readonly SqliteTable<app_space> table = new SqliteTable<app_space>("app_space", "Space_id");

        public IEnumerable<app_space> GetEntitysByCriteria(Expression<Func<app_space, bool>> criteria) { return table.Select(criteria); }
        public void AddEntity(app_space entity) { table.Insert(entity); }
        public void DeleteEntity(app_space entity) { table.Delete(entity); }
    }

    public class Rel_space_orgSqliteDao : Irel_space_orgDao
    {
        /// <summary>
        /// This is the only table here created with two column names, Org_id and Space_id.
        /// </summary>
        readonly SqliteTable<rel_space_org> table = new SqliteTable<rel_space_org>("rel_space_org", "Org_id", "Space_id");

        public IEnumerable<rel_space_org> GetEntitysByCriteria(Expression<Func<rel_space_org, bool>> criteria) { return table.Select(criteria); }
        public void AddEntity(rel_space_org entity) { table.Insert(entity); }
        public void DeleteEntity(rel_space_org entity) { table.Delete(entity); }
    }

    public class Rel_space_productSqliteDao : Irel_space_productDao
    {
    }

    public class SysdicSqliteDao : IsysDicDao
    {
        readonly SqliteTable<sys_dic> table = new SqliteTable<sys_dic>("sys_dic", "id");

        /// <summary>
        /// Uses InsertOrReplace, the same replacing write the project tables use, so syncing the
        /// dictionary again does not need to clear it first.
        /// </summary>
        public void AddSys_dics(List<sys_dic> dics) { table.InsertOrReplace(dics); }
        public IEnumerable<sys_dic> GetSysdicsByCriteria(Expression<Func<sys_dic, bool>> criteria) { return table.Select(criteria); }
    }
}
