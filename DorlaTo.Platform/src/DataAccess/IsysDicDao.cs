/*
 * Extends the core dictionary dao contract with an expression-filtered query, which SysDicHelper
 * uses for lookups by id and by parent.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DorlaTo.ICore.Dao;
using DorlaTo.Model.Database;

namespace DorlaTo.DataAccess
{
    /// <summary>
    /// 系统字典的查询
    /// </summary>
    public interface IsysDicDao : ISysdicDao
    {
        IEnumerable<sys_dic> GetSysdicsByCriteria(Expression<Func<sys_dic, bool>> criteria);
    }
}
