/*
 * A response for application-software information. The constructor puts an AppInfoService into
 * body.content.result, so the product data and both device records have a typed holder. Data
 * carries the product fields. PicDevice and AppDevice have identical members but are separate
 * types, one for each device entry.
 */
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 应用软件信息
    /// </summary>
    public class ResponseAppInfo : RequestHeart
    {
        public ResponseAppInfo()
        {
            // C# runs the RequestHeart constructor before this body, so this line depends on that
            // base having already created body and content; if either were null, construction
            // would throw a NullReferenceException.
            this.body.content.result = new AppInfoService();
        }
        public class AppInfoService{
            /// <summary>
            /// The property names here, data, picDevice and appDevice, are the members a
            /// name-matching deserializer fills.
            /// </summary>
            public Data data { get; set; }
            public PicDevice picDevice { get; set; }
            public AppDevice appDevice { get; set; }
        }
        public class Data
        {
            public string Pro_id { get; set; }
            public string Contract_code { get; set; }
            public int Pro_type { get; set; }
            public string Pro_key { get; set; }
            public string Pro_name { get; set; }
            public string Pro_version { get; set; }
            public string Logo_link { get; set; }
            /// <summary>
            /// Two separate boolean flags rather than one user-type value, so a product can set
            /// both, one or neither.
            /// </summary>
            public bool user_type_t { get; set; }
            public bool user_type_s { get; set; }
            public string Pro_introduce { get; set; }
            public string Compatible { get; set; }
            public string Compatible_name { get; set; }
            public string Sys_version { get; set; }
            public string Cooperator_key { get; set; }
            public string Cooperator_name { get; set; }
            public string Pass_rate { get; set; }
            public string issue_status { get; set; }
            public string Conf_status { get; set; }
            public string issue_date { get; set; }
            public string Check_status { get; set; }
            public string Total_core { get; set; }
            public string del { get; set; }
            public string Content_link { get; set; }
            public string censor_rate { get; set; }
            /// <summary>
            /// Window size is read as a double, unlike most other members of Data, which are
            /// strings.
            /// </summary>
            public double Win_height { get; set; }
            public double win_width { get; set; }
            public string Pro_link_address { get; set; }
        }

        /// <summary>
        /// Every member, including the FTP port and priority, is held as a string, so callers must
        /// parse any numbers themselves.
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
    }
}
