using System.Collections.Generic;
using System.Xml.Serialization;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// A shared blackboard item: response header, title, file name and the recipient list.
    /// </summary>
    public class ShareBlackboard
    {
        /// <summary>
        /// response头
        /// </summary>
        public ResponseHeader ReqHeader{ get;set;}

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 接收人列表
        /// </summary>
        public List<PersonType> Recipients { get; set; }
    }
}
