/*
 * Describes the response of an app search: headers plus a body whose content holds a total count,
 * a list of AppSearch entries and two upload-device settings records. The nested classes only
 * carry data, and the constructor sets nothing, so headers, body and content stay null until a
 * caller or deserializer fills them.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.ServiceData
{
    public class ReponseAppSearch
    {
        #region 返回
        public ReponseAppSearch() { }
        public Headers2 headers { get; set; }

        public Body2 body { get; set; }
        /// <summary>
        /// Wrapper so the search result is read as body.content.
        /// </summary>
        public class Body2
        {
            public Search content
            {
                get;
                set;
            }
        }
        public class Search
        {
            /// <summary>
            /// 服务总数
            /// </summary>
            public int total { get; set; }
            /// <summary>
            /// Entries returned by the search; nothing here ties the list's Count to total.
            /// </summary>
            public List<AppSearch> data { get; set; }

            /// <summary>
            /// 图片上传json
            /// </summary>
            public PicDevice picDevice { get; set; }
            /// <summary>
            /// 应用上传json
            /// </summary>
            public AppDevice appDevice { get; set; }
        }
        /// <summary>
        /// One search hit, also carrying whatever ContentBase declares. Total_core is kept as a
        /// string, so callers must parse it before doing arithmetic.
        /// </summary>
        public class AppSearch : ContentBase
        {
            /// <summary>
            /// Logo图片链接地址
            /// </summary>
            public string Logo_link { get; set; }
            /// <summary>
            /// 应用ID
            /// </summary>
            public string Pro_id { get; set; }
            /// <summary>
            /// 应用名称
            /// </summary>
            public string Pro_name { get; set; }
            /// <summary>
            /// 应用地址
            /// </summary>
            public string Pro_link_address { get; set; }
            /// <summary>
            /// 引用的总核心数
            /// </summary>
            public string Total_core { get; set; }
            /// <summary>
            /// 应用类型（服务=3或者方案=2或者资源=1）
            /// </summary>
            public int Pro_type { get; set; }
        }

        /// <summary>
        /// Upload target for pictures: FTP host, port, user, password and relative URL plus an HTTP
        /// URL, all strings, so the port needs parsing before numeric use.
        /// </summary>
        public class PicDevice
        {
            public string deviceContent { get; set; }
            public string deviceContentName { get; set; }
            public string deviceId { get; set; }
            public string deviceName { get; set; }
            public string devicePriority { get; set; }
            public string deviceType { get; set; }
            public string ftpHost { get; set; }
            public string ftpPWD { get; set; }
            public string ftpPort { get; set; }
            public string ftpRelativeURL { get; set; }
            public string ftpUser { get; set; }
            public string httpURL { get; set; }
            public string networkType { get; set; }
            public string networkTypeName { get; set; }
            public string serverId { get; set; }
        }
        /// <summary>
        /// Declares the same fifteen string members as PicDevice but is a separate type, so one
        /// cannot be assigned to the other and an edit to one does not carry over.
        /// </summary>
        public class AppDevice
        {
            public string deviceContent { get; set; }
            public string deviceContentName { get; set; }
            public string deviceId { get; set; }
            public string deviceName { get; set; }
            public string devicePriority { get; set; }
            public string deviceType { get; set; }
            public string ftpHost { get; set; }
            public string ftpPWD { get; set; }
            public string ftpPort { get; set; }
            public string ftpRelativeURL { get; set; }
            public string ftpUser { get; set; }
            public string httpURL { get; set; }
            public string networkType { get; set; }
            public string networkTypeName { get; set; }
            public string serverId { get; set; }
        }
        #endregion
    }
}
