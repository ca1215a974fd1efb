/*
 * RequestHeart is an envelope whose constructor creates a Headers and a Body. ResponseAppsBySpace
 * uses it to list the apps in the current user's space and places an AppListService in
 * body.content.result. AppListService groups the product rows, picture and app device records, and
 * space info.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class RequestHeart
    {
        public RequestHeart()
        {
            body = new Body();
            headers = new Headers();
        }

        public Headers headers { get; set; }
        public Body body { get; set; }
    }


    //获取当前用户空间的app应用
    public class ResponseAppsBySpace:RequestHeart
    {
        public ResponseAppsBySpace()
        {
            // body.content must already be non-null once Body is constructed, or this line throws
            // during construction.
            body.content.result = new AppListService();
        }

        public class AppListService
        {
            /// <summary>
            /// An array rather than a List, so its size is fixed once it is filled.
            /// </summary>
            public Data[] proData { get; set; }
            public PicDevice picDevice { get; set; }
            public AppDevice appDevice { get; set; }
            public Info info { get; set; }
        }

        public class Data
        {
            /// <summary>
            /// Each row pairs a space with one product, so a space with several products repeats
            /// space_id and space_name.
            /// </summary>
            public string space_id { get; set; }
            public string space_name { get; set; }
            public string Product_id { get; set; }
            public string Product_name { get; set; }
            public string Product_logo { get; set; }
        }
        /// <summary>
        /// These fields match ReponseSpaceApp.PicDevice, but the two are distinct nested types and
        /// are not interchangeable.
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
        /// Its fields are the same as PicDevice here, kept as a separate type.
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
        public class Info
        {
            public string space_name { get; set; }
            public string Logo_link { get; set; }
            public string name { get; set; }
        }
    }
}
