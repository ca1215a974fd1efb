using System.Xml.Serialization;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// A received blackboard item: response header, sender, title, send time as text, status flag
    /// and share ID.
    /// </summary>
    public class GetBlackboard
    {
        /// <summary>
        /// response头
        /// </summary>
        public ResponseHeader ResHeader { get; set; }

        /// <summary>
        /// 发送人
        /// </summary>
        public PersonType SendInfo { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 发送时间
        /// </summary>
        public string SendTime { get; set; }

        /// <summary>
        /// 发送状态
        /// </summary>
        public BooleanType Flag { get; set; }

        /// <summary>
        /// 通知ID
        /// </summary>
        public string ShareID { get; set; }
    }
}
