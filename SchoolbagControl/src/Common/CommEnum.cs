/*
 * Maps MessageEumn values, cast to int, to display labels, and fills one shared static dictionary
 * on the first read of EnumMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchoolbagControl.Common
{
    public class CommEnum
    {
        static Dictionary<int, string> _EnumMessage = new Dictionary<int, string>();
        public static Dictionary<int, string> EnumMessage
        {
            get
            {
                lock (_EnumMessage)
                {
                    // This is checked inside the lock, so concurrent first reads add the four
                    // entries once rather than throwing on duplicate keys.
                    if (_EnumMessage.Count <= 0)
                    {
                        _EnumMessage.Add((int)MessageEumn.BlackBoardShare, "黑板分享");
                        _EnumMessage.Add((int)MessageEumn.HomeWork, "家庭作业");
                        _EnumMessage.Add((int)MessageEumn.Ordinary, "普通消息");
                        _EnumMessage.Add((int)MessageEumn.AppShare, "应用分享");
                    }
                    return _EnumMessage;
                }
            }

        }
    }
}
