/*
 * Response model for a password change. The constructor sets the inherited body.content to an
 * UpdatePwd instance that holds a result string and a message.
 */
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 获取修改密码返回类
    /// </summary>
    public class ResponseUpdatePwd : Base.RequestHeart2
    {
        public ResponseUpdatePwd()
        {
            body.content = new UpdatePwd();
        }
        /// <summary>
        /// result is a string, not a bool, so callers compare its text instead of testing a flag.
        /// </summary>
        public class UpdatePwd
        {
            /// <summary>
            /// 成功为success，失败为false
            /// </summary>
            public string result { get; set; }
            /// <summary>
            /// 提示信息
            /// </summary>
            public string info { get; set; }
        }
    }
}
