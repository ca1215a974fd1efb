using System.Collections.Generic;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 应用资源搜索实体
    /// </summary>
    public class AppsearchEntity
    {
        public string OrganizationId { get; set; }

        /// <summary>
        /// 空间ID
        /// </summary>
        public string Spacesid { get; set; }

        public int PageNo { get; set; }

        public int RecordCount { get; set; }

        /// <summary>
        /// Result items for this page. Nothing here assigns it, so it stays null until set.
        /// </summary>
        public List<AppsearchItemEntity> AppsearchItemEntityList { get; set; }
    }
    /// <summary>
    /// 应用资源搜索子实体
    /// </summary>
    public class AppsearchItemEntity:AppProduct
    {
        /// <summary>
        /// V4.2.1新增字段，用于应用广场中对产品评价
        /// </summary>
        public string Assess { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long Size { get; set; }
        
        public string Description { get; set; }

        /// <summary>
        /// V4.2.2已下载 （主要是查询空间下载记录）
        /// </summary>
        public bool HasDownload { get; set; }

        public string Author { get; set; }

        /// <summary>
        /// 已下载次数
        /// </summary>
        public int DownloadedIts { get; set; }

    }
}
