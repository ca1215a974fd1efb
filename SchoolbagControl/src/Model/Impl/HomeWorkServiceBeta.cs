/*
 * Implements IHomeWork against a message service: each public method calls a service endpoint with
 * Net.GetResponseEncryption, deserializes the JSON reply into Messages and raises the matching
 * event. The call is synchronous, so the event fires on the caller's thread before the method
 * returns, and a handler must be attached beforehand or the reply is dropped. Failures are
 * reported as an event carrying an Exception built from the reply's errormsg. Paging state for
 * GetHomeWork is a static counter shared by every instance. SendHwk builds its message from
 * DataCacheHelper.UserInfo, and ReadMessage converts replies into Msg_Message arrays through
 * GetMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SchoolbagControl.SBService;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.Impl
{
    public class HomeWorkServiceBeta : IHomeWork
    {
        #region 事件
        /// <summary>
        /// Each event has an explicit backing delegate so the class can test it for null and invoke
        /// it directly; with no subscriber the result is silently discarded.
        /// </summary>
        private EventHandler<CompleteEventArgs> _GetCompletedEvent;

        public event EventHandler<CompleteEventArgs> GetCompletedEvent
        {
            add { _GetCompletedEvent += value; }
            remove { _GetCompletedEvent -= value; }
        }

        private EventHandler<CompleteEventArgs> _DelCompletedEvent;

        public event EventHandler<CompleteEventArgs> DelCompletedEvent
        {
            add { _DelCompletedEvent += value; }
            remove { _DelCompletedEvent -= value; }
        }

        private EventHandler<CompleteEventArgs> _SendCompletedEvent;

        public event EventHandler<CompleteEventArgs> SendCompletedEvent
        {
            add { _SendCompletedEvent += value; }
            remove { _SendCompletedEvent -= value; }
        }

        private EventHandler<CompleteEventArgs> _ReadMessageCompletedEvent;

        public event EventHandler<CompleteEventArgs> ReadMessageCompletedEvent
        {
            add { _ReadMessageCompletedEvent += value; }
            remove { _ReadMessageCompletedEvent -= value; }
        }
        /// <summary>
        /// Shared by all instances. A fetch without a homework ID requests page 1, a fetch with one
        /// the next page.
        /// </summary>
        private static int page = 1;
        #endregion 事件

        private ResourceDic dic = new ResourceDic();

        /// <summary>
        /// 获取家庭作业信息
        /// </summary>
        /// <param name="homeworkID"></param>
        public void GetHomeWork(string homeworkID)
        {
            // An empty or null ID resets to page 1 and any other ID advances one page; the calls
            // "", "a", "b" request pages 1, 2 and 3, even when made on different instances.
            page = string.IsNullOrEmpty(homeworkID) ? 1 : page + 1;
            // With page 1 the path argument becomes "5/1/0", with page 2 "5/2/0".
            string ret = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "batchgetallmsg"
                , DataCacheHelper.UserInfo.ID, string.Format("5/{0}/{1}", page, 0), 10);
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            Model.MessageData.Messages result = js.Deserialize<Model.MessageData.Messages>(ret);
            // Success is matched case-insensitively. If the reply deserializes to null or has no
            // result field, a NullReferenceException leaves the method and no event is raised.
            if (result.result.ToLower() == "success")
            {
                if (_GetCompletedEvent != null)
                {
                    _GetCompletedEvent(this, new CompleteEventArgs(result, null));
                }
            }
            else
            {
                if (_GetCompletedEvent != null)
                {
                    // On failure the result is null and the exception's message is the service's
                    // errormsg text.
                    _GetCompletedEvent(this, new CompleteEventArgs(null, new Exception(result.errormsg)));
                }
            }
        }

        /// <summary>
        /// 删除家庭作业
        /// </summary>
        /// <param name="delReq"></param>
        public void DeleteHwl(SBService.MsgRequest_DelHomeWork delReq)
        {
            // delReq.IDs goes to the service unchanged as the path argument, so the caller must
            // build it in the form the delMsgInfo endpoint expects.
            string ret = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "delMsgInfo", DataCacheHelper.UserInfo.ID, delReq.IDs, 10);
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            Model.MessageData.Messages result = js.Deserialize<Model.MessageData.Messages>(ret);
            if (result.result.ToLower() == "success")
            {
                if (_DelCompletedEvent != null)
                {
                    _DelCompletedEvent(this, new CompleteEventArgs(result, null));
                }
            }
            else
            {
                if (_DelCompletedEvent != null)
                {
                    _DelCompletedEvent(this, new CompleteEventArgs(null, new Exception(result.errormsg)));
                }
            }

        }

        /// <summary>
        /// Handler for ResourceDic's DelHomeWorkCompleted. It unsubscribes itself first so one
        /// completion raises DelCompletedEvent once, and any exception, including one thrown by a
        /// subscriber, is logged instead of rethrown.
        /// </summary>
        private void rd_DelHomeWorkCompleted(object sender, DelHomeWorkCompletedEventArgs e)
        {
            try
            {
                dic.DelHomeWorkCompleted -= new DelHomeWorkCompletedEventHandler(rd_DelHomeWorkCompleted);
                if (_DelCompletedEvent != null)
                {
                    this._DelCompletedEvent(this, new Model.Data.CompleteEventArgs(e.Result, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除作业远程链接问题", ex);
            }
        }
        /// <summary>
        /// 发送作业
        /// </summary>
        /// <param name="Recevice"></param>
        /// <param name="Title"></param>
        /// <param name="Content"></param>
        /// <param name="FileID"></param>
        /// <param name="FileName"></param>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        public void SendHwk(string Recevice, string Title, string Content, string FileID, string FileName, string StartTime, string EndTime)
        {
            Model.MessageData.Messages msg = new Model.MessageData.Messages();
            Model.MessageData.Message msgss = new Model.MessageData.Message();
            msgss.from = DataCacheHelper.UserInfo.ID;
            msgss.name = DataCacheHelper.UserInfo.Name;
            // A null recipient string becomes empty, so Regex.Matches receives a non-null input
            // and the recipient list comes out empty.
            msgss.to = GetRecivers(Recevice ?? string.Empty);
            // The send time is the local clock in a 24-hour, sortable form, such as 2000-01-31
            // 13:05:09.
            msgss.messagesendtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The enum's integer value is sent as plain decimal text, matching the string
            // comparison GetMessage makes on messagetype.
            msgss.messagetype = ((int)Model.Data.MessageType.HomeWordMsg).ToString("d");
            msgss.title = Title;
            Model.MessageData.MessageContent mc = new Model.MessageData.MessageContent();
            mc.content = Content;
            // An attachment entry is added only when a file name is given; otherwise attachfiles
            // stays as MessageContent created it.
            if (FileName != null)
            {
                mc.attachfiles.Add(FileName);
            }
            msgss.msgcontent = mc;
            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            string msgs = js.Serialize(msgss);
            // This overload receives the serialized message in place of the user ID and path
            // arguments used by the other calls.
            string ret = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "send", msgs, 10);
            Model.MessageData.Messages result = js.Deserialize<Model.MessageData.Messages>(ret);
            if (result.result.ToLower() == "success")
            {
                if (_SendCompletedEvent != null)
                {
                    // Send reports "1" as its result on success and "2" on failure, and only the
                    // failure carries an exception.
                    _SendCompletedEvent(this, new CompleteEventArgs("1", null));
                }
            }
            else
            {
                if (_SendCompletedEvent != null)
                {
                    _SendCompletedEvent(this, new CompleteEventArgs("2", new Exception(result.errormsg)));
                }
            }
        }

        /// <summary>
        /// Extracts names from a list such as "Tom,12;Ann,7;". A match starts at the beginning or
        /// right after a ';' and lazily runs up to a comma followed by digits, giving "Tom" and
        /// "Ann".
        /// </summary>
        private List<string> GetRecivers(string receives)
        {
            string pattern = @"(?<=^|;).*?(?=,\d+;*)";
            Regex r = new Regex(pattern, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            List<string> result = new List<string>();
            MatchCollection mc = r.Matches(receives);

            for (int i = 0; i < mc.Count; i++)
            {
                result.Add(mc[i].ToString());
            }
            return result;
        }
        public void ReadMessage(string msgID, int type)
        {
            // The argument is always replaced by 5, so the request path is the message ID followed
            // by "/5", for example "abc/5".
            type = 5;
            
            string ret = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "getMsgInfo", DataCacheHelper.UserInfo.ID, msgID + "/" + type, 10);

            System.Web.Script.Serialization.JavaScriptSerializer js = new System.Web.Script.Serialization.JavaScriptSerializer();
            Model.MessageData.Messages result = js.Deserialize<Model.MessageData.Messages>(ret);

            Msg_ReusltMoreMessage msg = new Msg_ReusltMoreMessage();

            if (result.result.ToLower() == "success")
            {
                // Only a successful reply is converted; a failure may carry no messages list.
                msg.Message = GetMessage(result);
                if (_ReadMessageCompletedEvent != null)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(msg, null));
                }
            }
            else
            {
                if (_ReadMessageCompletedEvent != null)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(null, new Exception(result.errormsg)));
                }
            }
        }

        /// <summary>
        /// Maps every wire message to a Msg_Message. Convert.ToInt32 on messagetype and
        /// Convert.ToDateTime on messagesendtime throw on text they cannot parse, and a message
        /// with a null msgcontent throws when its content is read.
        /// </summary>
        private Msg_Message[] GetMessage(Model.MessageData.Messages resultMsg)
        {
            List<Msg_Message> lisMsg = new List<Msg_Message>();

            for (int i = 0; i < resultMsg.messages.Count; i++)
            {
                Msg_Message msg = new Msg_Message();
                msg.MessageID = resultMsg.messages[i].messageid;
                msg.MsgType = Convert.ToInt32(resultMsg.messages[i].messagetype);
                msg.SendContent = resultMsg.messages[i].msgcontent.content;
                msg.SendTime = Convert.ToDateTime(resultMsg.messages[i].messagesendtime);
                msg.SendObj = resultMsg.messages[i].name;
                msg.SendObjID = resultMsg.messages[i].from;
                msg.Title = resultMsg.messages[i].title;
                msg.Flag = resultMsg.messages[i].flag;
                // Only share messages copy their first attachment into Param; other types, and
                // share messages without attachments, leave Param at its default.
                if (resultMsg.messages[i].messagetype == ((int)Model.Data.MessageType.ShareMsg).ToString("d"))
                {
                    if (resultMsg.messages[i].msgcontent.attachfiles.Count > 0)
                    {
                        msg.Param = resultMsg.messages[i].msgcontent.attachfiles[0];
                    }
                }
                lisMsg.Add(msg);
            }
            return lisMsg.ToArray();
        }
    }
}
