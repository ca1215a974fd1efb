/*
 * Looks up system dictionary entries in the local database, creating a fresh dao for each query
 * and returning names or ordered child lists.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaTo.DataAccess;
using DorlaTo.Model.Database;

namespace DorlaTo.Common.SysDicHelper
{
    /// <summary>
    /// 系统字典（本地同步的 sys_dic 表）的查询
    /// </summary>
    public static class SysDicHelper
    {
        /// <summary>多媒体书的字典号（与商品类型 multimediaBook 相同）</summary>
        const int MbookDicId = 2;

        /// <summary>字典号对应的名称，没有时为空串</summary>
        public static string MapId2Name(int id)
        {
            // When several rows match, only the first is used; when none match, the result is an
            // empty string rather than null.
            sys_dic dic = DaoFactory.CreateSysdicDao(RepositoryType.Sqlite).GetSysdicsByCriteria(d => d.id == id).FirstOrDefault();
            return dic == null ? "" : dic.dic_name;
        }

        public static string GetMbookDicName()
        {
            return MapId2Name(MbookDicId);
        }

        /// <summary>下一级字典项，按 dic_orderby 排序</summary>
        public static List<sys_dic> GetChild(int parentId)
        {
            // Sorted ascending by dic_orderby. A parent with no children gives an empty list.
            return DaoFactory.CreateSysdicDao(RepositoryType.Sqlite).GetSysdicsByCriteria(d => d.parent_id == parentId)
                .OrderBy(d => d.dic_orderby).ToList();
        }
    }
}
