/*
 * Holds a result state and message text, the common leading part of a service response.
 */
namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 响应体前置
    /// </summary>
    public class ResponseHeader
    {
        public MsgState State { get; set; }

        public string Message { get; set; }
    }
}
