/*
 * Data shape for a space-list response. It extends RequestHeart, and its constructor puts a
 * SpaceList into body.content.result, so callers can read the result as that type. SpaceList
 * carries the per-space Data rows, a PicDevice and an AppDevice record, and the
 * space-to-organization rows in SpaceOrgData. Every value is a string except space_type.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.ServiceData
{
    public class ReponseSpaceList : RequestHeart
    {
        public ReponseSpaceList()
        {
            // Sets the typed result so that casting body.content.result to SpaceList works right
            // after construction.
            body.content.result = new SpaceList();
        }
        public class SpaceList : ContentBase
        {
            /// <summary>
            /// This list starts out empty, unlike the other members, which stay null until they are
            /// assigned.
            /// </summary>
            public List<Data> spaceData = new List<Data>();
            public PicDevice picDevice { get; set; }

            public AppDevice appDevice { get; set; }

            public List<SpaceOrgData>  spaceOrgData { get; set; }
        }

        /// <summary>
        /// One space row; dates and flags such as Issued, Configured and del are kept as raw
        /// strings and are not parsed.
        /// </summary>
        public class Data
        {
            public string Space_id { get; set; }

            public string user_type_s { get; set; }
            public string user_type_t { get; set; }

            public string Logo_address { get; set; }

            public string Create_date { get; set; }

            public string First_online_date { get; set; }

            public string Issued { get; set; }

            public string Configured { get; set; }

            public string del { get; set; }

            public string space_name { get; set; }

            public int space_type { get; set; }
        }


        /// <summary>
        /// Has the same fields as AppDevice, but the two are separate types, so values move between
        /// them only by copying each field; ftpPort is a string, not a number.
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

        /// <summary>
        /// Links a space to an organization by ID and name, next to the space's own name and logo.
        /// </summary>
        public class  SpaceOrgData
         {
            public string Space_id { get; set; }
            public string Space_name { get; set; }
            public string Logo_address { get; set; }
            public string  Org_id { get; set; }
            public string Org_name { get; set; }
        }


    }
}
