namespace DorlaTo.ImpEntity
{
    /// <summary>
    /// One app search hit. It does not derive from BaseEntity, so id and name are declared here;
    /// hasdownload defaults to false and size to zero.
    /// </summary>
    public class AppsearchItemEntity
    {
        /// <summary>
        /// 应用Id
        /// </summary>

        public string id { get;set; }
        /// <summary>
        /// 平台所需应用Id
        /// </summary>
        public string PlatformId { get;set; }
        /// <summary>
        /// 应用平台名称
        /// </summary>
        public string name { get;set ;}
        /// <summary>
        /// 应用平台的封面url
        /// </summary>
        public string coverFileNameUrl { get;set; }
        /// <summary>
        /// 评论
        /// </summary>
        public string assess { get;set; }
        /// <summary>
        /// 应用大小
        /// </summary>
        public long size { get;set; }
        /// <summary>
        /// 应用版本
        /// </summary>
        public string version { get;set;}
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get;set; }

        /// <summary>
        /// 已经下载
        /// </summary>
        public bool hasdownload { get;set; }
    }
}
