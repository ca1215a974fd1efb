/*
 * Data-access contract for teach_flow_node entities, with a predicate query, an add-or-update and
 * a delete.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>teach_flow_node 表</summary>
    public interface ITeachFlownodeDao
    {
        IEnumerable<teach_flow_node> GetFlownodesByCriteria(Expression<Func<teach_flow_node, bool>> predicate);
        void AddOrUpdateFlownode(teach_flow_node entity);
        void DeleteFlownode(teach_flow_node entity);
    }
}
