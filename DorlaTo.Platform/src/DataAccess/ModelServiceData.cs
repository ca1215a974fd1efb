/*
 * Moves a whole teaching project between an in-memory DbDatasSerializer and the local database,
 * and adds small helpers used by the shelf and resource code. Saving writes every table's rows
 * with insert-or-replace. Opening rebuilds the set by following ids from the project through flow
 * nodes, pages, fills, resources and object properties. The helpers create a new dao per call.
 * GetAddSql registers its values with SqliteDBHelper, so they are bound only when that SQL is
 * executed.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaTo.DataAccess.Sqlite;
using DorlaTo.Model;
using DorlaTo.Model.Database;
using DorlaTo.Model.ResModel.Vo;

namespace DorlaTo.BookPack.Dao
{
    /// <summary>教学项目的全部数据行与本地数据库之间的读写。</summary>
    public class DbDatasSerializerRepository
    {
        /// <summary>逐表新增或替换（按 id）。</summary>
        public void SaveProject(DbDatasSerializer dbdata)
        {
            // Each list below is walked with ForEach, so every list in dbdata must be non-null.
            // Because every table is written with the replacing write, saving the same project
            // again overwrites rows that have matching ids.
            new CommiditySqliteDao().AddOrUpdateCommidity(dbdata.commidity);
            new TeachProjectSqliteDao().AddOrUpdateProject(dbdata.teach_project);
            var nodes = new TeachFlownodeSqliteDao();
            dbdata.teach_flow_nodelist.ForEach(nodes.AddOrUpdateFlownode);
            var pages = new TeachPageSqliteDao();
            dbdata.teach_pagelist.ForEach(pages.AddOrUpdatePage);
            var fills = new FillSqliteDao();
            dbdata.filllist.ForEach(fills.AddOrUpdateFill);
            new ResourceSqliteDao().AddResources(dbdata.resourcelist);
            var objects = new TeachObjectSqliteDao();
            dbdata.teach_object_propertylist.ForEach(objects.AddOrUpdateObject);
            var extensions = new TableExtensionSqliteDao();
            dbdata.table_extension.ForEach(extensions.AddOrUpdateTableExtension);
        }

        /// <summary>读出一个项目（id 为项目的商品 id）的全部数据行。</summary>
        public DbDatasSerializer OpenProject(string id)
        {
            var dbdata = new DbDatasSerializer();
            dbdata.commidity = new CommiditySqliteDao().GetCommiditysByCriteria(c => c.id == id).FirstOrDefault();
            teach_project project;
            new TeachProjectSqliteDao().TryGetProject(p => p.id == id, out project);
            // A missing project leaves null here, and the project's default page fill is then not
            // added to the fill lookup below.
            dbdata.teach_project = project;
            dbdata.teach_flow_nodelist = new TeachFlownodeSqliteDao().GetFlownodesByCriteria(n => n.project_id == id).ToList();
            // Pages are reached only through their flow nodes, so the node ids must be collected
            // before the page query.
            var nodeIds = new HashSet<string>(dbdata.teach_flow_nodelist.Select(n => n.id));
            dbdata.teach_pagelist = new TeachPageSqliteDao().GetPagesByCriteria(p => nodeIds.Contains(p.flow_node_id)).ToList();
            dbdata.resourcelist = new ResourceSqliteDao().GetResourcesByCriteria(r => r.commidity_id == id).ToList();
            var resIds = new HashSet<string>(dbdata.resourcelist.Select(r => r.id));
            // Object properties belong to resources by res_id, so they can only be read after the
            // resource list is known.
            dbdata.teach_object_propertylist = new TeachObjectSqliteDao().GetObjectsByCriteria(o => resIds.Contains(o.res_id)).ToList();
            // The fills are each page's back fill plus the project's default page fill. The set
            // keeps a fill shared by several pages only once. Without a project, only the page
            // fills are read.
            var fillIds = new HashSet<string>(dbdata.teach_pagelist.Select(p => p.back_fill_id));
            if (project != null) fillIds.Add(project.def_page_fill_id);
            dbdata.filllist = new FillSqliteDao().GetFillsByCriteria(f => fillIds.Contains(f.id)).ToList();
            // Extension rows are tied to the project by ext1 being equal to the commodity id.
            dbdata.table_extension = new TableExtensionSqliteDao().GetTableExtensionsByCriteria(t => t.ext1 == id).ToList();
            return dbdata;
        }
    }
}

namespace DorlaTo.Model.LocalCache
{
    /// <summary>书架用的本地商品记录。</summary>
    public class CommidityCrud
    {
        static readonly CommidityCrud instance = new CommidityCrud();

        public static CommidityCrud Instance
        {
            get { return instance; }
        }

        public IEnumerable<commidity> FindAllCommiditys(string userId)
        {
            // Returns only the given platform user's rows. The two methods below use a predicate
            // that is always true, so they return every row.
            return new CommiditySqliteDao().GetCommiditysByCriteria(c => c.user_platform_id == userId);
        }

        public IEnumerable<commidity_book> FindAllCommidityBooks()
        {
            return new CommidityBookSqliteDao().GetCommidityBooksByCriteria(b => true);
        }

        public IEnumerable<commidity_res_treasure> FindAllExcResources()
        {
            return new ExcResourceSqliteDao().GetExcResourcesByCriteria(r => true);
        }
    }
}

namespace DorlaTo.DataAccess.RawSql
{
    public class DalResource
    {
        public void InsertResourceData(ResourceVo vo)
        {
            // ToEntity converts the value object. It is then written with plain Insert, not the
            // replacing write that package imports use.
            new ResourceSqliteDao().AddResource(vo.ToEntity());
        }
    }
}

namespace DorlaTo.DataAccess.AdoDotNet
{
    public class ResourceAdoRepositoryHelper
    {
        /// <summary>
        /// 一条新增资源的 SQL 语句（以分号结尾，可拼接后一起执行）。值作为参数交给
        /// SqliteDBHelper，执行这段 SQL 时绑定。
        /// </summary>
        public string GetAddSql(resource res)
        {
            // props is read once and used for both lists, so column names and parameter names stay
            // in the same order. For example, properties id and name registered as @p7 and @p8
            // give INSERT OR REPLACE INTO resource (id, name) VALUES (@p7, @p8);. Those values
            // stay pending until SqliteDBHelper.ExecuteNonQuery runs text containing those names.
            var props = typeof(resource).GetProperties();
            var names = props.Select(p => DorlaTo.Common.DBHelper.SqliteDBHelper.GetInstance.AddParameter(p.GetValue(res, null))).ToList();
            return string.Format("INSERT OR REPLACE INTO resource ({0}) VALUES ({1});",
                string.Join(", ", props.Select(p => p.Name)), string.Join(", ", names));
        }
    }
}
