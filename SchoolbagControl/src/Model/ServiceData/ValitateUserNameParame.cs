/*
 * Plain data shapes for service calls. Two parameter objects, built on a shared parameter base,
 * cover checking an account name and logging out. A nested set of classes shapes the
 * recommended-apps reply: a header and a body, whose content holds a total count, the list of
 * apps, and descriptions of the picture server and the app server.
 */
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 验证账户名合法性所需的参数
    /// </summary>
    public class ValitateUserNameParam : Headers.Paramters
    {
        /// <summary>
        /// 用户账户名
        /// </summary>
        public string account { get; set; }
    }

    /// <summary>
    /// 登出的参数
    /// </summary>
    public class RequestLogout : Headers.Paramters
    {
        /// <summary>
        /// These are public fields, not properties, and they start as empty strings rather than
        /// null, unlike the property-based account in ValitateUserNameParam.
        /// </summary>
        public string CASTGC = "";
        public string CASPRIVACY = "";
        public string account = "";
    }

    /// <summary>
    /// 获取轨迹推荐应用的响应
    /// </summary>
    public class ReponseRecommendedAppcs
    {
        public Headers2 headers { get; set; }

        public Body2 body { get; set; }
        /// <summary>
        /// 具体响应体
        /// </summary>
        public class Body2
        {
            /// <summary>
            /// content stays null when it is never assigned, so readers should check it before
            /// reaching total or data.
            /// </summary>
            public Appc content
            {
                get;
                set;
            }
        }

        public class Appc
        {
            /// <summary>
            /// total is a separate number from the reply; nothing here ties it to the number of
            /// items in data.
            /// </summary>
            public int total { get; set; }

            public System.Collections.Generic.List<RecommendedAppcs> data { get; set; }
            public PicDevice picDevice { get; set; }//图片服务器
            public AppDevice appDevice { get; set; }//应用服务器
        }

        /// <summary>
        /// Pro_type uses the codes listed below; Total_core is a string, so a count must be parsed
        /// before any arithmetic.
        /// </summary>
        public class RecommendedAppcs : ContentBase
        {
            /// <summary>
            /// 应用的LOGOFTP地址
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
            /// 应用HTTP地址
            /// </summary>
            public string Pro_link_address { get; set; }
            /// <summary>
            /// 总收藏数
            /// </summary>
            public string Total_core { get; set; }
            /// <summary>
            /// 应用地址类型
            /// 1 WEB类型，2 EXE类型,3 网页类，WPF平台
            /// </summary>
            public int Pro_type { get; set; }
        }

        /// <summary>
        /// 图片服务器
        /// </summary>
        public class PicDevice
        {
            /// <summary>
            /// Has exactly the same members as AppDevice, all strings, so callers must parse values
            /// such as ftpPort and devicePriority. Despite matching, the two types cannot be
            /// assigned to each other.
            /// </summary>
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
        /// 应用服务器
        /// </summary>
        public class AppDevice
        {
            /// <summary>
            /// Mirrors PicDevice member for member; the ftp fields and httpURL give two separate
            /// ways of reaching the server.
            /// </summary>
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
    }
}
