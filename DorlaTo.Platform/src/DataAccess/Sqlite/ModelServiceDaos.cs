/*
 * SQLite daos for the shelf, resource, bookmark and teaching-project tables, plus a generator for
 * GUID text keys. Each dao owns one SqliteTable created with its table name and the id column. Its
 * interface methods map onto Select, Insert, Update, InsertOrReplace or Delete, and no dao keeps
 * results between calls. Single-row add-or-update methods wrap the entity in a one-element array
 * so they can reuse the batch InsertOrReplace. DbDatasSerializerRepository combines several of
 * these daos to save and reopen whole projects. DataBaseTools supplies new id values for rows
 * created elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DorlaTo.ICore;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;

namespace DorlaTo.DataAccess.Sqlite
{
    /// <summary>书架、资源、书签与教学项目各表（主键 id）</summary>
    public class CommiditySqliteDao : ICommidityDao
    {
        readonly SqliteTable<commidity> table = new SqliteTable<commidity>("commidity", "id");
        public IEnumerable<commidity> GetCommiditysByCriteria(Expression<Func<commidity, bool>> criteria) { return table.Select(criteria); }
        public void AddOrUpdateCommidity(commidity entity) { table.InsertOrReplace(new[] { entity }); }
        /// <summary>
        /// Goes through SqliteTable.Update, not the replacing write that AddOrUpdateCommidity uses.
        /// </summary>
        public void UpdateCommidity(commidity entity) { table.Update(entity); }
        public void DeleteCommidity(commidity entity) { table.Delete(entity); }
    }

    public class CommidityBookSqliteDao : ICommidityBookDao
    {
        readonly SqliteTable<commidity_book> table = new SqliteTable<commidity_book>("commidity_book", "id");
        public IEnumerable<commidity_book> GetCommidityBooksByCriteria(Expression<Func<commidity_book, bool>> criteria) { return table.Select(criteria); }
        /// <summary>
        /// entity is null when nothing matches. When several rows match, the first one Select
        /// yields is taken.
        /// </summary>
        public bool TryGetCommidityBook(Expression<Func<commidity_book, bool>> criteria, out commidity_book entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        public void AddCommidityBook(commidity_book entity) { table.Insert(entity); }
        public void UpdateCommidityBook(commidity_book entity) { table.Update(entity); }
        public void DeleteCommidityBook(commidity_book entity) { table.Delete(entity); }
    }

    public class ExcResourceSqliteDao : IExcResourceDao
    {
        readonly SqliteTable<commidity_res_treasure> table = new SqliteTable<commidity_res_treasure>("commidity_res_treasure", "id");
        public IEnumerable<commidity_res_treasure> GetExcResourcesByCriteria(Expression<Func<commidity_res_treasure, bool>> criteria) { return table.Select(criteria); }
        public bool TryGetExcResource(Expression<Func<commidity_res_treasure, bool>> criteria, out commidity_res_treasure entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        public void AddExcResourceBook(commidity_res_treasure entity) { table.Insert(entity); }
        public void UpdateExcResource(commidity_res_treasure entity) { table.Update(entity); }
        public void DeleteExcResource(commidity_res_treasure entity) { table.Delete(entity); }
    }

    public class ResourceSqliteDao : IResourceDao
    {
        readonly SqliteTable<resource> table = new SqliteTable<resource>("resource", "id");
        public IEnumerable<resource> GetResourcesByCriteria(Expression<Func<resource, bool>> criteria) { return table.Select(criteria); }
        public bool TryGetResource(Expression<Func<resource, bool>> criteria, out resource entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        /// <summary>
        /// Uses plain Insert, so unlike AddResources and AddOrUpdateResource it does not ask for a
        /// row with the same id to be replaced.
        /// </summary>
        public void AddResource(resource entity) { table.Insert(entity); }
        /// <summary>同 id 的行被替换（再次导入同一个包时）</summary>
        public void AddResources(IEnumerable<resource> entities) { table.InsertOrReplace(entities); }
        public void AddOrUpdateResource(resource entity) { table.InsertOrReplace(new[] { entity }); }
        /// <summary>
        /// A null entity is ignored instead of being passed to Delete.
        /// </summary>
        public void DeleteResource(resource entity) { if (entity != null) table.Delete(entity); }
        public void DeletResourcesByCommityId(string commidityId)
        {
            // Reads the matching rows first, then deletes each one with its own Delete call. A
            // commodity with no resources deletes nothing.
            foreach (var row in table.Select(r => r.commidity_id == commidityId)) table.Delete(row);
        }
    }

    public class BookmarkSqliteDao : IBookmarkDao
    {
        /// <summary>
        /// Bookmarks can only be queried, added and deleted; there is no update.
        /// </summary>
        readonly SqliteTable<book_mark> table = new SqliteTable<book_mark>("book_mark", "id");
        public IEnumerable<book_mark> GetBookmarksByCriteria(Expression<Func<book_mark, bool>> criteria) { return table.Select(criteria); }
        public void AddBookmark(book_mark entity) { table.Insert(entity); }
        public void DeleteBookmark(book_mark entity) { table.Delete(entity); }
    }

    public class TeachProjectSqliteDao : ITeachProjectDao
    {
        readonly SqliteTable<teach_project> table = new SqliteTable<teach_project>("teach_project", "id");
        /// <summary>
        /// OpenProject calls this and treats a null project as having no default page fill.
        /// </summary>
        public bool TryGetProject(Expression<Func<teach_project, bool>> criteria, out teach_project entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        public void AddProject(teach_project entity) { table.Insert(entity); }
        public void UpdateProject(teach_project entity) { table.Update(entity); }
        public void AddOrUpdateProject(teach_project entity) { table.InsertOrReplace(new[] { entity }); }
        /// <summary>
        /// The stub has only id set, which is the column the table was created with; every other
        /// field keeps its default value.
        /// </summary>
        public void DeleteProject(string id) { table.Delete(new teach_project { id = id }); }
    }

    public class TeachPageSqliteDao : ITeachPageDao
    {
        readonly SqliteTable<teach_page> table = new SqliteTable<teach_page>("teach_page", "id");
        public IEnumerable<teach_page> GetPagesByCriteria(Expression<Func<teach_page, bool>> criteria) { return table.Select(criteria); }
        /// <summary>
        /// SaveProject uses this, so re-importing a project replaces pages that have the same id.
        /// </summary>
        public void AddOrUpdatePage(teach_page entity) { table.InsertOrReplace(new[] { entity }); }
        public void DeletePage(teach_page entity) { table.Delete(entity); }
    }

    public class TeachFlownodeSqliteDao : ITeachFlownodeDao
    {
        readonly SqliteTable<teach_flow_node> table = new SqliteTable<teach_flow_node>("teach_flow_node", "id");
        public IEnumerable<teach_flow_node> GetFlownodesByCriteria(Expression<Func<teach_flow_node, bool>> criteria) { return table.Select(criteria); }
        public void AddOrUpdateFlownode(teach_flow_node entity) { table.InsertOrReplace(new[] { entity }); }
        public void DeleteFlownode(teach_flow_node entity) { table.Delete(entity); }
    }

    public class TeachObjectSqliteDao : ITeachObjectDao
    {
        readonly SqliteTable<teach_object_property> table = new SqliteTable<teach_object_property>("teach_object_property", "id");
        public IEnumerable<teach_object_property> GetObjectsByCriteria(Expression<Func<teach_object_property, bool>> criteria) { return table.Select(criteria); }
        public bool TryGetObject(Expression<Func<teach_object_property, bool>> criteria, out teach_object_property entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        public void AddOrUpdateObject(teach_object_property entity) { table.InsertOrReplace(new[] { entity }); }
        public void DeleteObject(teach_object_property entity) { table.Delete(entity); }
        /// <summary>
        /// Removes every property row of one resource that has the given name, one Delete per row.
        /// No match deletes nothing.
        /// </summary>
        public void DeleteObject(string resId, string name)
        {
            foreach (var row in table.Select(o => o.res_id == resId && o.name == name)) table.Delete(row);
        }
    }

    public class FillSqliteDao : IFillDao
    {
        readonly SqliteTable<fill> table = new SqliteTable<fill>("fill", "id");
        public IEnumerable<fill> GetFillsByCriteria(Expression<Func<fill, bool>> criteria) { return table.Select(criteria); }
        public bool TryGetFill(Expression<Func<fill, bool>> criteria, out fill entity) { entity = table.Select(criteria).FirstOrDefault(); return entity != null; }
        public void AddOrUpdateFill(fill entity) { table.InsertOrReplace(new[] { entity }); }
        public void DeleteFill(fill entity) { table.Delete(entity); }
    }

    /// <summary>
    /// Implements no interface. DbDatasSerializerRepository uses it directly for rows tied to a
    /// project through ext1.
    /// </summary>
    public class TableExtensionSqliteDao
    {
        readonly SqliteTable<table_extension> table = new SqliteTable<table_extension>("table_extension", "id");
        public IEnumerable<table_extension> GetTableExtensionsByCriteria(Expression<Func<table_extension, bool>> criteria) { return table.Select(criteria); }
        public void AddOrUpdateTableExtension(table_extension entity) { table.InsertOrReplace(new[] { entity }); }
    }

    /// <summary>主键：GUID 文本（32 位十六进制）</summary>
    public class DataBaseTools : IDataBaseTools
    {
        /// <summary>
        /// tableName is not used: every table gets a fresh random GUID formatted with "N", which is
        /// 32 lowercase hex digits without hyphens.
        /// </summary>
        public string GetPid(string tableName)
        {
            return Guid.NewGuid().ToString("N");
        }

        public string[] GetPids(string tableName, int count)
        {
            // Calls GetPid count times. A count of 0 gives an empty array, and a negative count
            // makes Enumerable.Range throw ArgumentOutOfRangeException.
            return Enumerable.Range(0, count).Select(i => GetPid(tableName)).ToArray();
        }

        public string GenerateEncKey()
        {
            // Uses the same format as the ids: a new random GUID as 32 hex digits, not derived
            // from any input.
            return Guid.NewGuid().ToString("N");
        }
    }
}
