/*
 * The nested reply for space information. result holds the spaces, the space-organization links
 * and the image server, with spaces and links typed directly as the local row classes.
 */
using System.Collections.Generic;
using DorlaTo.Model.Database;

namespace DorlaTo.Model.ServerModel
{
    /// <summary>
    /// 服务器返回的机构空间信息（sapce_getSapceInfo）
    /// </summary>
    public class SapceInfosvrData
    {
        public SapceInfoResult result { get; set; }

        public class SapceInfoResult
        {
            public List<app_space> spaceData { get; set; }
            public List<rel_space_org> spaceOrgData { get; set; }
            /// <summary>图片服务器</summary>
            public PicDevice picDevice { get; set; }
        }

        public class PicDevice
        {
            public string httpURL { get; set; }
        }
    }
}
