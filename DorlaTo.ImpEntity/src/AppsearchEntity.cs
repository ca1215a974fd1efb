/*
 * Carries one page of an app search: the organization and space ids it is scoped to, the page
 * number, the records per page and the result items for that page.
 */
using System.Collections.Generic;

namespace DorlaTo.ImpEntity
{
    public class AppsearchEntity
    {
        /// <summary>
        /// 应用机构Id
        /// </summary>

        public string OrganizationId
        {
            get;
            set;
        }

        /// <summary>
        /// 应用空间Id
        /// </summary>

        public string Spacesid
        {
            get;
            set;
        }

        /// <summary>
        /// 页号
        /// </summary>
        public int PageNo
        {
            get;set;
        }

        /// <summary>
        /// 每页的记录数
        /// </summary>
        public int RecordCount
        {
            get; set;
        }

        /// <summary>
        /// No constructor creates this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<AppsearchItemEntity> AppsearchItemEntityList
        {
            get;set;
        }
    }
}
