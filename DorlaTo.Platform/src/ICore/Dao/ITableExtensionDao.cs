using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.Model.Database;

namespace DorlaTo.ICore.Dao
{
    /// <summary>table_extension 表</summary>
    public interface ITableExtensionDao
    {
        IEnumerable<table_extension> GetTableExtensionsByCriteria(Expression<Func<table_extension, bool>> predicate);
        void AddOrUpdateTableExtension(table_extension entity);
        void DeleteTableExtension(table_extension entity);
    }
}
