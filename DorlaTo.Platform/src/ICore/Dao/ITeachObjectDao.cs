/*
 * Data-access contract for teach_object_property entities: a predicate query, a try-get, an
 * add-or-update, and two deletes, one taking the entity and one taking a resource id and a name.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>teach_object_property 表</summary>
    public interface ITeachObjectDao
    {
        IEnumerable<teach_object_property> GetObjectsByCriteria(Expression<Func<teach_object_property, bool>> predicate);
        bool TryGetObject(Expression<Func<teach_object_property, bool>> predicate, out teach_object_property entity);
        void AddOrUpdateObject(teach_object_property entity);
        void DeleteObject(teach_object_property entity);
        void DeleteObject(string resId, string name);
    }
}
