/*
 * Wraps the message calls of the ResourceDic service client (message list, read, delete, send,
 * new-message count, unread list) behind six events that carry a CompleteEventArgs. Each public
 * method makes a fresh client in dic, attaches the matching completion handler and starts the
 * async call. That handler detaches itself from the client that raised it, then raises the event
 * with either the result or the error. GetMessages, GetNewMessages and GetOnlyUnreadMsg build a
 * header from DataCacheHelper.UserInfo.UserTicket and ReadMessage passes that ticket directly, so
 * user info must be set first; DeleteMsg and SendMsg send the caller's request as it is.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using System;
using System.Net.NetworkInformation;

namespace SchoolbagControl.Model.Impl
{
    public class MessageService : IMessage
    {
        //消息列表
        private EventHandler<CompleteEventArgs> _GetMessagesCompletedEvent;
        //读取消息
        private EventHandler<CompleteEventArgs> _ReadMessageCompletedEvent;
        //删除消息
        private EventHandler<CompleteEventArgs> _DeleteMsgCompletedEvent;
        //发送消息
        private EventHandler<CompleteEventArgs> _SendMsgCompletedEvent;
        //最新消息
        private EventHandler<CompleteEventArgs> _GetNewMessagesCompletedEvent;
        //未读消息
        private EventHandler<CompleteEventArgs> _GetOnlyUnreadMsgCompletedEvent;

        /// <summary>
        /// Explicit accessors keep subscribers in the private delegate fields so the completion
        /// handlers can invoke them; with no subscriber the result is simply dropped.
        /// </summary>
        public event EventHandler<CompleteEventArgs> GetMessagesCompletedEvent
        {
            add { _GetMessagesCompletedEvent += value; }
            remove { _GetMessagesCompletedEvent -= value; }
        }

        public event EventHandler<CompleteEventArgs> ReadMessageCompletedEvent
        {
            add { _ReadMessageCompletedEvent += value; }
            remove { _ReadMessageCompletedEvent -= value; }
        }

        public event EventHandler<CompleteEventArgs> DeleteMsgCompletedEvent
        {
            add { _DeleteMsgCompletedEvent += value; }
            remove { _DeleteMsgCompletedEvent -= value; }
        }

        public event EventHandler<CompleteEventArgs> SendMsgCompletedEvent
        {
            add { _SendMsgCompletedEvent += value; }
            remove { _SendMsgCompletedEvent -= value; }
        }

        public event EventHandler<CompleteEventArgs> GetNewMessagesCompletedEvent
        {
            add { _GetNewMessagesCompletedEvent += value; }
            remove { _GetNewMessagesCompletedEvent -= value; }
        }

        public event EventHandler<CompleteEventArgs> GetOnlyUnreadMsgCompletedEvent
        {
            add { _GetOnlyUnreadMsgCompletedEvent += value; }
            remove { _GetOnlyUnreadMsgCompletedEvent -= value; }
        }

        #region 消息列表

        /// <summary>
        /// Every public method below replaces this instance. A completion handler detaches from
        /// the instance that raised it.
        /// </summary>
        ResourceDic dic = new ResourceDic();
        public void GetMessages(string messID, int rows)
        {
            // A new client per call means overlapping calls each complete and raise their own
            // event, in whatever order the service answers, while dic refers only to the latest
            // client.
            dic = new ResourceDic();
            Msg_MoreMsgRequeest msgMsgRequeest = new Msg_MoreMsgRequeest();
            MsgRequestHeader header = new MsgRequestHeader();
            header.Token = DataCacheHelper.UserInfo.UserTicket;
            msgMsgRequeest.Header = header;
            msgMsgRequeest.MsgID = messID;
            msgMsgRequeest.Rows = rows;

            // The handler is attached before the call starts so the completion cannot be missed.
            dic.GetMoreMessCompleted += new GetMoreMessCompletedEventHandler(dic_GetMoreMessCompleted);
            dic.GetMoreMessAsync(msgMsgRequeest);

        }

        /// <summary>
        /// Detaching through sender rather than dic matters because dic may already hold a newer
        /// client by the time this one completes.
        /// </summary>
        void dic_GetMoreMessCompleted(object sender, GetMoreMessCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).GetMoreMessCompleted -= new GetMoreMessCompletedEventHandler(dic_GetMoreMessCompleted);

                if (_GetMessagesCompletedEvent != null)
                {
                    // Reading e.Result throws when e.Error is set, so a failed call passes no
                    // result and only the error.
                    _GetMessagesCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                // Also catches exceptions thrown by subscribers; they are logged and never reach
                // the caller.
                CommonHelp.Log("获取消息远程链接问题", ex);
            }
        }

        #endregion

        #region
        //读取消息
        public void ReadMessage(string msgID)
        {
            // This call takes the message id and ticket as separate arguments instead of a request
            // object with a header.
            dic = new ResourceDic();
            dic.ReadMessageCompleted += new ReadMessageCompletedEventHandler(dic_ReadMessageCompleted);
            dic.ReadMessageAsync(msgID, DataCacheHelper.UserInfo.UserTicket);
        }

        void dic_ReadMessageCompleted(object sender, ReadMessageCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).ReadMessageCompleted -= new ReadMessageCompletedEventHandler(dic_ReadMessageCompleted);

                if (_ReadMessageCompletedEvent != null)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("读取消息远程链接问题", ex);
            }
        }

        #endregion

        #region
        //删除消息
        public void DeleteMsg(MsgRequest_DelMessages delReq)
        {
            // The request is sent unchanged, so the caller must fill in its header and token.
            dic = new ResourceDic();
            dic.DelMessageCompleted += new DelMessageCompletedEventHandler(rd_DelMessageCompleted);
            dic.DelMessageAsync(delReq);
        }

        void rd_DelMessageCompleted(object sender, DelMessageCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).DelMessageCompleted -= new DelMessageCompletedEventHandler(rd_DelMessageCompleted);

                if (_DeleteMsgCompletedEvent != null)
                {
                    _DeleteMsgCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除消息远程链接问题", ex);
            }
        }

        public void SendMsg(MsgRequest_SendMessage msgRequest)
        {
            // As with DeleteMsg, the caller builds the whole request, including its header.
            dic = new ResourceDic();
            dic.SendMessageCompleted += new SendMessageCompletedEventHandler(dic_SendMessageCompleted);
            dic.SendMessageAsync(msgRequest);
        }

        void dic_SendMessageCompleted(object sender, SendMessageCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).SendMessageCompleted -= new SendMessageCompletedEventHandler(dic_SendMessageCompleted);

                if (_SendMsgCompletedEvent != null)
                {
                    _SendMsgCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("发送消息远程链接问题", ex);
            }
        }

        #endregion

        #region
        //最新消息，
        public void GetNewMessages(bool IsGetMsg, string messID, int rows)
        {
            // Despite the method name, this calls GetUnreadMessCount, and IsGetMsg is copied into
            // IsGetData together with the message id and row count.
            dic = new ResourceDic();
            Msg_CommonRequeest msg = new Msg_CommonRequeest();
            MsgRequestHeader header = new MsgRequestHeader();
            header.Token = DataCacheHelper.UserInfo.UserTicket;
            msg.IsGetData = IsGetMsg;
            msg.MsgID = messID;
            msg.Rows = rows;
            msg.Header = header;
            dic.GetUnreadMessCountCompleted += new GetUnreadMessCountCompletedEventHandler(dic_GetUnreadMessCountCompleted);
            dic.GetUnreadMessCountAsync(msg);
        }

        void dic_GetUnreadMessCountCompleted(object sender, GetUnreadMessCountCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).GetUnreadMessCountCompleted -= new GetUnreadMessCountCompletedEventHandler(dic_GetUnreadMessCountCompleted);

                if (_GetNewMessagesCompletedEvent != null)
                {
                    _GetNewMessagesCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取新消息远程链接问题", ex);
            }
        }

        #endregion

        #region
        //未读消息,
        public void GetOnlyUnreadMsg(string messID)
        {
            dic = new ResourceDic();
            Msg_MoreMsgRequeest msg = new Msg_MoreMsgRequeest();
            MsgRequestHeader header = new MsgRequestHeader();
            header.Token = DataCacheHelper.UserInfo.UserTicket;
            msg.Header = header;
            msg.MsgID = messID;
            // The row count comes from DataCacheHelper.Rows rather than from a parameter, unlike
            // GetMessages.
            msg.Rows = DataCacheHelper.Rows;
            dic.GetMoreUnReadMessCompleted += new GetMoreUnReadMessCompletedEventHandler(dic_GetMoreUnReadMessCompleted);
            dic.GetMoreUnReadMessAsync(msg);
        }

        void dic_GetMoreUnReadMessCompleted(object sender, GetMoreUnReadMessCompletedEventArgs e)
        {
            try
            {
                ((ResourceDic)sender).GetMoreUnReadMessCompleted -= new GetMoreUnReadMessCompletedEventHandler(dic_GetMoreUnReadMessCompleted);

                if (_GetOnlyUnreadMsgCompletedEvent != null)
                {
                    // Raised the same way as the other five completion events: the result on
                    // success, otherwise null with the error.
                    _GetOnlyUnreadMsgCompletedEvent(this, new CompleteEventArgs(e.Error == null ? e.Result : null, e.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取未读消息远程链接问题", ex);
            }
        }

        #endregion

    }
}
