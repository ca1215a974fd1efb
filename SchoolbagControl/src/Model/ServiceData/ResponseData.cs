/*
 * Defines request-header and parameter types, local record types for class membership and apps,
 * and a message-board service. MessageServiceBeta makes each call through
 * Net.GetResponseEncryption against GlobalDataCache.MessageService plus an action name,
 * deserializes the JSON reply into Messages with JavaScriptSerializer, and reports the outcome by
 * raising the matching completion event before the method returns instead of returning a value. A
 * reply counts as success only when its result field equals "success" ignoring case; otherwise
 * subscribers receive an Exception built from errormsg. The current user and selected recipients
 * are read from DataCacheHelper, so those must be filled before any call. GetMessage converts wire
 * messages into the Msg_Message arrays shared by the list, read, unread and new-message paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SchoolBag.Common;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.MessageData;
using SchoolbagControl.SBService;

namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// Adds no members, so a single sign-on response has exactly the shape of RequestHeart.
    /// </summary>
    public class ResponseSingleSignOn : RequestHeart
    {

    }
}

namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// Envelope fields for a service request; the string fields start as empty strings, not null,
    /// and the body parameters go in paramters.
    /// </summary>
    public class Headers
    {

        public Headers()
        {

        }
        /// <summary>
        /// Stores the given parameter object as the envelope's body parameters; the parameterless
        /// constructor leaves paramters null.
        /// </summary>
        public Headers(Paramters param)
        {
            this.paramters = param;
        }

        //外部  暂时 不用。占位
        public int Status { get; set; }
        /// <summary>
        /// Headers 参数类（固定）
        /// </summary>
        public class Paramters
        {
            /// <summary>
            /// A base constructor runs before any derived constructor body, so every subclass
            /// instance already has ClassType set when its own initialisation starts.
            /// </summary>
            public Paramters()
            {
                // GetType() returns the runtime type, so a subclass gets its own name. For
                // example, RecommendedAppParam yields
                // "com.pridarex.iframe.lbox.entity.ServiceData.RecommendedAppParam".
                ClassType = "com.pridarex.iframe.lbox.entity.ServiceData." + GetType().Name;
            }
            public string ClassType;
        }

        /// <summary>
        /// /Headers游区参数
        /// </summary>
        public Paramters paramters { get; set; }
        public string ID = "";
        public string Ticket = "";
        public string JSessionID = "";
        /// <summary>
        /// Captured once, in local time, when the Headers object is constructed, not when the
        /// request is sent.
        /// </summary>
        public DateTime Date = DateTime.Now;
        public string bodyType = "";
        public string EncryptType = "";
        public string Action = "";
    }

    /// <summary>
    /// 请求推荐应用所传的参数  
    /// </summary>
    public class RecommendedAppParam : Headers.Paramters
    {
        /// <summary>
        /// Identifier of the space whose recommended apps are requested, sent along with
        /// RecommendationValue.
        /// </summary>
        public string spaceID { get; set; }
        /// <summary>
        /// 值等于全部 则获取所有的 ； 
        /// </summary>
        public string RecommendationValue { get; set; }
        
    }

    /// <summary>
    /// Parameter object that carries a numeric user id, held as a long rather than the string ids
    /// used elsewhere in this file.
    /// </summary>
    public class InstalledappParam : Headers2.Paramters
    {
        public long userId { get; set; }


    }
}

namespace SchoolbagControl.Model.LocalDBData
{
    /// <summary>
    /// Flat record linking one class to one user; TypeID holds the numeric identity code and
    /// Subject is filled only for teachers.
    /// </summary>
    public class ClassAndUser
    {
        public string ClassID { get; set; }
        public string ClassName { get; set; }
        public string UserID { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// 身份；1 描述教师 2 描述学生 
        /// </summary>
        public int TypeID { get; set; }
        /// <summary>
        /// 登录ID
        /// </summary>
        public string LoginID { get; set; }
        /// <summary>
        /// 科目名称，描述角色为教师的科目
        /// </summary>
        public string Subject { get; set; }


    }
}

namespace SchoolbagControl.Model.LocalDBData
{
    public class AppInfoLocal
    {
        /// <summary>
        /// The attribute sets IsPramaryKey = true, marking AppID as the key column of this local
        /// app record.
        /// </summary>
        [PramaryKey(IsPramaryKey = true)]
        public string AppID { get; set; }
        public int PreStart { get; set; }
        public string AppName { get; set; }
        public string ImgURL { get; set; }
        public int IsUpdate { get; set; }
        public string FileName { get; set; }
       /// <summary>
        /// 组织机构ID
       /// </summary>
        public string OrganID { get; set; }
       /// <summary>
        /// 空间类型ID
       /// </summary>
        public string SpaceID { get; set; }
        /// <summary>
        /// ftp登录账号
        /// </summary>
        public string ftpUser { get; set; }
        /// <summary>
        /// ftp 登录密码
        /// </summary>
        public string ftpPwd { get; set; }
        /// <summary>
        /// 应用的排序
        /// </summary>
        public int Sort { get; set; }
        /// <summary>
        /// 应用的长度
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// 应用的宽度
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// 应用的外部网页地址
        /// </summary>
        public string WebURL { get; set; }
        /// <summary>
        /// 应用的类型，0 客户端应用 1 M应用 2 U应用 3 C应用 4 VS工作空间
        /// </summary>
        public int AppType { get; set; }
        /// <summary>
        /// 打开方式 0 表示在w级图标页面中打开 1 表示在W级列表页面中打开
        /// </summary>
        public int OpenGroups { get; set; }

        /// <summary>
        /// 应用图片下载状态
        /// </summary>
        public int ImgDownloadState { get; set; }
        /// <summary>
        /// 应用是否下载状态，0 未下载 1 已下载
        /// </summary>
        public int AppDownloadState { get; set; }
         /// <summary>
        /// 应用发布的时间
       /// </summary>
        public string Date { get; set; }
       /// <summary>
        /// 该应用属于那个用户
       /// </summary>
        public string UserID { get; set; }
       /// <summary>
        /// 应用的版本
       /// </summary>
        public string Version { get; set; }
    }
}

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// 留言板服务
    /// </summary>
    public class MessageServiceBeta : SchoolbagControl.Model.Interface.IMessage
    {

        #region 事件
        /// <summary>
        /// Private backing delegate; the explicit add/remove accessors route subscriptions here so
        /// the class can null-check and invoke it directly.
        /// </summary>
        event EventHandler<CompleteEventArgs> _GetMessagesCompletedEvent;

        public event EventHandler<CompleteEventArgs> GetMessagesCompletedEvent
        {
            add { _GetMessagesCompletedEvent += value; }
            remove { _GetMessagesCompletedEvent -= value; }
        }
        event EventHandler<CompleteEventArgs> _ReadMessageCompletedEvent;
        /// <summary>
        /// 读消息 完成事件
        /// </summary>
        public event EventHandler<CompleteEventArgs> ReadMessageCompletedEvent
        {
            add { _ReadMessageCompletedEvent += value; }
            remove { _ReadMessageCompletedEvent -= value; }
        }


        event EventHandler<CompleteEventArgs> _DeleteMsgCompletedEvent;
        public event EventHandler<CompleteEventArgs> DeleteMsgCompletedEvent
        {
            add { _DeleteMsgCompletedEvent += value; }
            remove { _DeleteMsgCompletedEvent -= value; }
        }

        event EventHandler<CompleteEventArgs> _SendMsgCompletedEvent;
        /// <summary>
        /// 提交消息完成
        /// </summary>
        public event EventHandler<CompleteEventArgs> SendMsgCompletedEvent
        {
            add { _SendMsgCompletedEvent += value; }
            remove { _SendMsgCompletedEvent -= value; }
        }

        event EventHandler<CompleteEventArgs> _GetNewMessagesCompletedEvent;

        /// <summary>
        /// 获取新消息完成事件
        /// </summary>
        public event EventHandler<CompleteEventArgs> GetNewMessagesCompletedEvent
        {
            add { _GetNewMessagesCompletedEvent += value; }
            remove { _GetNewMessagesCompletedEvent -= value; }
        }

        /// <summary>
        /// 获取未读消息
        /// </summary>
        event EventHandler<CompleteEventArgs> _GetOnlyUnreadMsgCompletedEvent;
        public event EventHandler<CompleteEventArgs> GetOnlyUnreadMsgCompletedEvent
        {
            add { _GetOnlyUnreadMsgCompletedEvent += value; }
            remove { _GetOnlyUnreadMsgCompletedEvent -= value; }
        }
        #endregion


        /// <summary>
        /// Requests one page of messages with levels "1,7" and hasRead "0"; for example, page 2
        /// builds the path "1,7/2/0".
        /// </summary>
        public void GetMessages(int allMsgPage)
        {
            string messageLevel = "1,7";
            string hasRead = "0";
            string result = Net.GetResponseEncryption(GlobalDataCache.MessageService + "batchgetallmsg", DataCacheHelper.UserInfo.ID, messageLevel + "/" + allMsgPage + "/" + hasRead, 10);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            Messages resultMsg = jss.Deserialize<Messages>(result);

            // Created before the result check but filled and sent only on success; a failure
            // passes null as the result.
            Msg_ReusltMoreMessage res = new Msg_ReusltMoreMessage();
            // The result is compared case-insensitively. On any other value subscribers get a null
            // result and an Exception built from errormsg; only a success is converted.
            if (resultMsg.result.ToLower() == "success")
            {
                res.Message = GetMessage(resultMsg);
                if (_GetMessagesCompletedEvent != null)
                {
                    _GetMessagesCompletedEvent(this, new CompleteEventArgs(res, null));
                }
            }
            else
            {
                if (_GetMessagesCompletedEvent != null)
                {
                    _GetMessagesCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                }
            }

        }
        /// <summary>
        /// Fetches a single message with the path msgID + "/" + type, for example "abc/1", and
        /// converts the reply with GetMessage like the list calls.
        /// </summary>
        public void ReadMessage(string msgID, int type)
        {
            string result = Net.GetResponseEncryption(GlobalDataCache.MessageService + "getMsgInfo", DataCacheHelper.UserInfo.ID, msgID + "/" + type, 10);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            Messages resultMsg = jss.Deserialize<Messages>(result);

            Msg_ReusltMoreMessage res = new Msg_ReusltMoreMessage();
            if (resultMsg.result.ToLower() == "success")
            {
                res.Message = GetMessage(resultMsg);
                if (_ReadMessageCompletedEvent != null)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(res, null));
                }
            }
            else
            {
                if (_ReadMessageCompletedEvent != null)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                }
            }
        }

        /// <summary>
        /// Passes delReq.IDs unchanged as the path; on success subscribers get the raw Messages
        /// reply, not a converted Msg_Message array.
        /// </summary>
        public void DeleteMsg(MsgRequest_DelMessages delReq)
        {
            string result = Net.GetResponseEncryption(GlobalDataCache.MessageService + "delMsgInfo", DataCacheHelper.UserInfo.ID, delReq.IDs, 10);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            Messages resultMsg = jss.Deserialize<Messages>(result);
            if (resultMsg.result.ToLower() == "success")
            {
                if (_DeleteMsgCompletedEvent != null)
                {
                    _DeleteMsgCompletedEvent(this, new CompleteEventArgs(resultMsg, null));
                }
            }
            else
            {
                if (_DeleteMsgCompletedEvent != null)
                {
                    _DeleteMsgCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                }
            }
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="msgRequest"></param>
        public void SendMsg(MsgRequest_SendMessage msgRequest)
        {
            // Sends with messageType "1", the default when no type is given.
            SendMsg(msgRequest, "1");
        }


        /// <summary>
        /// Builds recipients from the selected users, serializes a Message to JSON and posts it to
        /// "send" using the overload without a user-id argument. Unlike the other calls, the event
        /// result is the string "1" on success and "2" together with the Exception on failure.
        /// </summary>
        public void SendMsg(MsgRequest_SendMessage msgRequest, string messageType)
        {

            // GetRecevice returns null when no users are selected; the empty string keeps the
            // regex call valid and yields an empty recipient list.
            var result = GetRecevice() ?? string.Empty;
            Messages resultMsg = new Messages();

            Message message = new Message();
            message.from = DataCacheHelper.UserInfo.ID;
            // Keeps only the ids from the "id,type;id,type" string; for "A,1;B,1" the list becomes
            // ["A","B"].
            message.to = GetRecivers(result);
            // Local time in a fixed 24-hour pattern, for example "2000-01-31 14:05:09",
            // independent of culture settings.
            message.messagesendtime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            message.messagetype = messageType;
            message.title = msgRequest.Title;
            message.name = DataCacheHelper.UserInfo.Name;
            MessageContent msgContent = new MessageContent();
            msgContent.content = msgRequest.Content;
            message.msgcontent = msgContent;
            // Url, when present, is added before MsgParam, so for a share message carrying a Url
            // the share parameter becomes the second attachment.
            if (msgRequest.Url != null)
            {
                msgContent.attachfiles.Add(msgRequest.Url);
            }
            // ToString("d") yields the enum's decimal digits, which is compared with the
            // messageType string passed by the caller.
            if (messageType == ((int)MessageType.ShareMsg).ToString("d"))
            {
                msgContent.attachfiles.Add(msgRequest.MsgParam);
            }
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            string senMsgInfo = jss.Serialize(message);
            var jsonResult = Net.GetResponseEncryption(GlobalDataCache.MessageService + "send", senMsgInfo, 10);
            Messages resultMessage = jss.Deserialize<Messages>(jsonResult);
            if (resultMessage.result.ToLower() == "success")
            {
                if (_SendMsgCompletedEvent != null)
                {
                    _SendMsgCompletedEvent(this, new CompleteEventArgs("1", null));
                }
            }
            else
            {
                if (_SendMsgCompletedEvent != null)
                {
                    _SendMsgCompletedEvent(this, new CompleteEventArgs("2", new Exception(resultMessage.errormsg)));
                }
            }
        }

        /// <summary>
        /// Same endpoint as GetMessages but with hasRead "1"; page 3 builds "1,7/3/1", and the
        /// result is wrapped in Msg_ReusltUnReadMessage.
        /// </summary>
        public void GetOnlyUnreadMsg(int pageNum)
        {
            string messageLevel = "1,7";
            string hasRead = "1";
            Messages m = new Messages();
            string result = Net.GetResponseEncryption(GlobalDataCache.MessageService + "batchgetallmsg", DataCacheHelper.UserInfo.ID, messageLevel + "/" + pageNum + "/" + hasRead, 10);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            Messages resultMesssages = jss.Deserialize<Messages>(result);
            Msg_ReusltUnReadMessage res = new Msg_ReusltUnReadMessage();
            if (resultMesssages.result.ToLower() == "success")
            {
                res.Message = GetMessage(resultMesssages);
                if (_GetOnlyUnreadMsgCompletedEvent != null)
                {
                    _GetOnlyUnreadMsgCompletedEvent(this, new CompleteEventArgs(res, null));
                }
            }
            else
            {
                if (_GetOnlyUnreadMsgCompletedEvent != null)
                {
                    _GetOnlyUnreadMsgCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMesssages.errormsg)));
                }
            }

        }

        /// <summary>
        /// The lookbehind anchors each match at the start or just after a ';', and the lazy .*?
        /// stops at the first ",digits"; with "u1,2;u2,2" it returns "u1" then "u2". Singleline
        /// lets '.' also match line breaks inside an id.
        /// </summary>
        private List<string> GetRecivers(string receives)
        {
            System.Text.RegularExpressions.Regex reg2 = new System.Text.RegularExpressions.Regex(@"(?<=^|;).*?(?=,\d+;*)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.Singleline);
            List<string> recivers = new List<string>();
            System.Text.RegularExpressions.MatchCollection mc = reg2.Matches(receives);
            for (int i = 0; i < mc.Count; i++)
            {
                recivers.Add(mc[i].ToString());
            }
            return recivers;
        }
        /// <summary>
        /// Joins the selected users as "id,type" pairs separated by ';' with no trailing separator;
        /// the type is the current user's UserType for every pair. For two selected users A and B
        /// with UserType 1 the result is "A,1;B,1", and with none it stays null.
        /// </summary>
        private string GetRecevice()
        {
            string recivec = null;
            for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
            {
                if (DataCacheHelper.SelectUsers.Count - 1 == i)
                {
                    // The last pair gets no ';', so the string never ends with a separator.
                    recivec += string.Format("{0},{1}", DataCacheHelper.SelectUsers[i].ID, (int)DataCacheHelper.UserInfo.UserType);
                }
                else
                {
                    recivec += string.Format("{0},{1};", DataCacheHelper.SelectUsers[i].ID, (int)DataCacheHelper.UserInfo.UserType);
                }
            }
            return recivec;
        }



        /// <summary>
        /// Maps each wire message to a Msg_Message in the same order. messagetype and
        /// messagesendtime are parsed with the current culture, so a non-numeric type or an
        /// unparsable time throws a FormatException and no completion event is raised.
        /// </summary>
        private Msg_Message[] GetMessage(Messages resultMsg)
        {
            List<Msg_Message> messages = new List<Msg_Message>();
            for (int i = 0; i < resultMsg.messages.Count; i++)
            {
                Msg_Message message = new Msg_Message();
                message.MessageID = resultMsg.messages[i].messageid;
                message.MsgType = Convert.ToInt32(resultMsg.messages[i].messagetype);
                message.SendContent = resultMsg.messages[i].msgcontent.content;
                message.SendTime = Convert.ToDateTime(resultMsg.messages[i].messagesendtime);
                message.SendObj = resultMsg.messages[i].name;
                message.SendObjID = resultMsg.messages[i].from;
                message.Title = resultMsg.messages[i].title;
                message.Flag = resultMsg.messages[i].flag;
                // Only share messages with at least one attachment get Param, and it is always the
                // first attachment; other messages leave Param unset.
                if (resultMsg.messages[i].messagetype == ((int)MessageType.ShareMsg).ToString("d") && resultMsg.messages[i].msgcontent.attachfiles.Count > 0)
                {
                    message.Param = resultMsg.messages[i].msgcontent.attachfiles[0];
                }
                messages.Add(message);
            }
            return messages.ToArray();
        }




        /// <summary>
        /// 查看新消息
        /// </summary>
        /// <param name="IsGetMsg">代表是否是要查数据</param>
        /// <param name="messID">A端此时已有的第一条消息的ID 此传参暂时无用，预留接口</param>
        /// <param name="rows">此时已有的消息条数 此传参暂时无用，预留接口</param>
        public void GetNewMessages(bool IsGetMsg, string messID, int rows)
        {
            // Asks getMsgNum with levels "1,7" and the user id only; IsGetMsg, messID and rows are
            // not sent, and the reply goes through GetMessage like the list calls.
            Messages m = new Messages();
            string messageLevel = "1,7";
            string result = Net.GetResponseEncryption(GlobalDataCache.MessageService + "getMsgNum", DataCacheHelper.UserInfo.ID, messageLevel, 10);
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            Messages resultMesssages = jss.Deserialize<Messages>(result);
            Msg_ReusltUnReadMessage res = new Msg_ReusltUnReadMessage();
            if (resultMesssages.result.ToLower() == "success")
            {
                res.Message = GetMessage(resultMesssages);
                if (_GetNewMessagesCompletedEvent != null)
                {
                    _GetNewMessagesCompletedEvent(this, new CompleteEventArgs(res, null));
                }
            }
            else
            {
                if (_GetNewMessagesCompletedEvent != null)
                {
                    _GetNewMessagesCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMesssages.errormsg)));
                }
            }
        }

    }

}
