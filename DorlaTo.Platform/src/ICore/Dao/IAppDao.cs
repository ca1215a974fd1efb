/*
 * Data-access contracts for app_product, app_space and rel_space_org entities. Each supports
 * lookup by a LINQ predicate plus add and delete, and the product contract also has a try-get that
 * returns a match through an out parameter. Irel_space_productDao declares no members.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    public interface Iapp_productDao
    {
        IEnumerable<app_product> GetEntitysByCriteria(Expression<Func<app_product, bool>> criteria);
        bool TryGetEntity(Expression<Func<app_product, bool>> criteria, out app_product entity);
        void AddEntity(app_product entity);
        void DeleteEntity(app_product entity);
    }

    public interface IApp_spaceDao
    {
        IEnumerable<app_space> GetEntitysByCriteria(Expression<Func<app_space, bool>> criteria);
        void AddEntity(app_space entity);
        void DeleteEntity(app_space entity);
    }

    public interface Irel_space_orgDao
    {
        IEnumerable<rel_space_org> GetEntitysByCriteria(Expression<Func<rel_space_org, bool>> criteria);
        void AddEntity(rel_space_org entity);
        void DeleteEntity(rel_space_org entity);
    }

    public interface Irel_space_productDao
    {
    }
}
