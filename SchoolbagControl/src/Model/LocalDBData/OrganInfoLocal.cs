namespace SchoolbagControl.Model.LocalDBData
{
    /// <summary>
    /// School record kept per user. ImgDownloadState tracks the download of the logo found at
    /// ImgURL.
    /// </summary>
    public class OrganInfoLocal
    {
        /// <summary>
        /// 学校ID
        /// </summary>
        public string OrganID { get; set; }

        /// <summary>
        /// 学校名称
        /// </summary>
        public string OrganName { get; set; }
         
        /// <summary>
        /// 学校Logo 图片URL
        /// </summary>
        public string ImgURL { get; set; }

        /// <summary>
        /// 学校Logo图片下载状态
        /// </summary>
        public int ImgDownloadState { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 学校类型
        /// </summary>
        public string OrganType { get; set; }
    }
}
