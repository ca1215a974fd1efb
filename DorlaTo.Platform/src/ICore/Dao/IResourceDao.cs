/*
 * Data-access contract for resource entities: a predicate query and a try-get, single and bulk
 * add, add-or-update, delete of one entity, and a delete keyed by a commodity id instead of an
 * entity.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>resource 表</summary>
    public interface IResourceDao
    {
        IEnumerable<resource> GetResourcesByCriteria(Expression<Func<resource, bool>> predicate);
        bool TryGetResource(Expression<Func<resource, bool>> predicate, out resource entity);
        void AddResource(resource entity);
        void AddResources(IEnumerable<resource> entities);
        void AddOrUpdateResource(resource entity);
        void DeleteResource(resource entity);
        void DeletResourcesByCommityId(string commidityId);
    }
}
