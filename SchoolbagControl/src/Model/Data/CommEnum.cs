/*
 * Keeps one shared table that maps integer message-type codes to their Chinese display names, and
 * fills it the first time it is read.
 */
namespace SchoolbagControl.Model.Data
{
    using System.Collections.Generic;

    public class CommEnum
    {
        private static Dictionary<int, string> _EnumMessage = new Dictionary<int, string>();

        public static Dictionary<int, string> EnumMessage
        {
            get
            {

                lock (_EnumMessage)
                {
                    // The table is filled only while it is empty. Without this check, a second
                    // read would call Add with keys already present and throw ArgumentException.
                    // The lock on the dictionary makes concurrent first reads fill it only once.
                    if (_EnumMessage.Count <= 0)
                    {
                        _EnumMessage.Add(6, "黑板分享");
                        _EnumMessage.Add(5, "家庭作业");
                        _EnumMessage.Add(1, "普通消息");
                        _EnumMessage.Add(7, "应用分享");
                    }
                    return _EnumMessage;
                }
            }
        }
    }
}
