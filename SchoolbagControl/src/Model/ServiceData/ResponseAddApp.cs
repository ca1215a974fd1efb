/*
 * Data shapes for service messages. ResponseAddApp reuses the RequestHeart2 envelope and puts an
 * AddApp payload into body.content. ReponseSpaceApp declares its own nested Body2, so inside it
 * the name Body2 means the nested type with an AppInfo content, not the base namespace's Body2.
 * ContentBase supplies an untyped result, and GetPwdValidateClientParam extends Headers2.Paramters
 * with user, client and random identifiers.
 */
using System;
using System.Collections.Generic;
using SchoolbagControl.Model.ServiceData.Base;

namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseAddApp:RequestHeart2
    {
        public ResponseAddApp()
        {
            // Base constructors run first, so body already exists when AddApp is placed in it.
            this.body.content = new AddApp();
        }

        public class AddApp:ContentBase
        {
            public string proId { get; set; }
            public string userId { get; set; }
            /// <summary>
            /// Counts of inserted and updated records, carried as returned by the service.
            /// </summary>
            public int inserted { get; set; }
            public int updated { get; set; }
        }
    }

    public class ContentBase
    {
        /// <summary>
        /// Typed as Object, so readers must cast or inspect it themselves.
        /// </summary>
        public Object result { get; set; }
    }

    public class ReponseSpaceApp
    {
        /// <summary>
        /// Nothing is created here, so headers and body stay null until they are set.
        /// </summary>
        public ReponseSpaceApp()
        {
        }

        public Headers2 headers { get; set; }
        public Body2 body { get; set; }

        public class Body2
        {
            public AppInfo content { get; set; }
        }
        public class AppInfo
        {
            public int total { get; set; }
            /// <summary>
            /// total is its own field and need not equal data.Count.
            /// </summary>
            public List<SpaceApp> data { get; set; }
            public PicDevice picDevice { get; set; }
            public AppDevice appDevice { get; set; }
        }

        public class SpaceApp:ContentBase
        {
            public string Logo_link { get; set; }
            public string Pro_id { get; set; }
            public string Pro_name { get; set; }
            public string Pro_link_address { get; set; }
            public string Total_core { get; set; }
            public int Pro_type { get; set; }
        }

        /// <summary>
        /// PicDevice and AppDevice carry the same fields but are separate types, so values cannot
        /// be assigned between them directly.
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
            /// <summary>
            /// The FTP port and credentials are all kept as strings.
            /// </summary>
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

    public class GetPwdValidateClientParam:Headers2.Paramters
    {
        public string userId { get; set; }

        public string clientSN { get; set; }

        public string randomId { get; set; }
    }
}
