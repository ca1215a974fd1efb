/*
 * Data-access contract for teach_project entities: a try-get by predicate, separate add, update
 * and add-or-update calls, and deletion by id instead of by entity.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>teach_project 表</summary>
    public interface ITeachProjectDao
    {
        bool TryGetProject(Expression<Func<teach_project, bool>> predicate, out teach_project entity);
        void AddProject(teach_project entity);
        void UpdateProject(teach_project entity);
        void AddOrUpdateProject(teach_project entity);
        void DeleteProject(string id);
    }
}
