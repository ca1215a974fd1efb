/*
 * Fetches, pages through, reads and deletes blackboard messages from a JSON message service, and
 * reports each outcome through events instead of return values. GetNewBBord and GetMoreBBord share
 * one request path: GetMoreBBord advances a static page counter, lets GetNewBBord fetch that page,
 * then sets the counter back to the first page. Boards already delivered are remembered in a
 * static table keyed by message id, so later fetches deliver only messages not yet seen, across
 * all instances. ReadMessage converts a message reply into the older Msg_Message shape and raises
 * ReadMessageCompletedEvent, while fetches and deletions raise CompletedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.MessageData;
using System.Web.Script.Serialization;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// 新的黑板接口
    /// </summary>
    public class BlackboardImpBeta : IBlackboard
    {
        SchoolbagControl.SBService.ResourceDic dic = new SchoolbagControl.SBService.ResourceDic();

        #region event
        /// <summary>
        /// The events use explicit accessors over private delegate fields so the class can test for
        /// subscribers and invoke the field directly; most raises below check the field for null
        /// first.
        /// </summary>
        private EventHandler<CompleteEventArgs> _completedEvent;        //内部使用
        public event EventHandler<CompleteEventArgs> CompletedEvent
        {
            add { _completedEvent += value; }
            remove { _completedEvent -= value; }
        }
        private EventHandler<CompleteEventArgs> _ReadMessageCompletedEvent;        //内部使用
        public event EventHandler<CompleteEventArgs> ReadMessageCompletedEvent
        {
            add { _ReadMessageCompletedEvent += value; }
            remove { _ReadMessageCompletedEvent -= value; }
        }
        #endregion
        //记录message是否有
        static Hashtable MsgIds = new Hashtable();
        /// <summary>
        /// 获取最新的黑板消息
        /// </summary>
        /// <param name="BID"></param>
        /// <param name="Rows"></param>
        public void GetNewBBord(string BID, int Rows)
        {
            try
            {
                Messages resultMsg = new Messages();
                // Calls batchgetallmsg for the current user with a path of board message type,
                // page and 0, e.g. page 2 gives "(int)BoardMsg/2/0"; the reply is a JSON string.
                // page is 1 unless GetMoreBBord has set it for the length of its call.
                string getMsgListJsonUrl = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "batchgetallmsg", Common.DataCacheHelper.UserInfo.ID, (int)Model.Data.MessageType.BoardMsg +  "/"+page+"/"+0, 10);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                resultMsg = serializer.Deserialize<Messages>(getMsgListJsonUrl);
                // The result is lowered before comparing, so "Success" also counts; any other
                // value is reported as an error carrying the service's errormsg.
                if (resultMsg.result.ToLower() == "success")
                {
                    // The loop, and with it the recording of ids in MsgIds, runs only when a
                    // handler is attached; without one, fetched messages are not remembered.
                    if (null != _completedEvent)
                    {
                        SchoolbagControl.SBService.Msg_ReusltBBord bResult = new SchoolbagControl.SBService.Msg_ReusltBBord();
                        List<SchoolbagControl.SBService.Blackboard> bBlackList = new List<SchoolbagControl.SBService.Blackboard>();
                        // MsgIds is static and keyed by message id, so a message delivered once,
                        // by any instance, is skipped on every later fetch; checking before Add
                        // also keeps a repeated id within one reply from making Hashtable.Add
                        // throw.
                        for (int i = 0; i < resultMsg.messages.Count; i++)
                        {
                            // A message without an attached board has nothing to show and is skipped.
                            if (MsgIds.ContainsKey(resultMsg.messages[i].messageid) == false && resultMsg.messages[i].msgcontent.attachfiles.Count > 0)
                            {
                                SchoolbagControl.SBService.Blackboard ItemBoard = new SchoolbagControl.SBService.Blackboard();
                                ItemBoard.IdentityField = resultMsg.messages[i].messageid;
                                ItemBoard.Title = resultMsg.messages[i].title;
                                // Only the first element of flag is kept here, whereas GetMessage
                                // copies the whole flag.
                                ItemBoard.Flag = resultMsg.messages[i].flag[0];
                                ItemBoard.SendObj = resultMsg.messages[i].from;
                                ItemBoard.SendName = resultMsg.messages[i].name;
                                ItemBoard.SendTime = Convert.ToDateTime(resultMsg.messages[i].messagesendtime);
                                // ETag and ShareURI both hold the first attachment path;
                                // ShareFileName keeps only its last segment, e.g.
                                // "files/board1.png" gives "board1.png".
                                ItemBoard.ETag = resultMsg.messages[i].msgcontent.attachfiles[0];
                                ItemBoard.ShareURI = resultMsg.messages[i].msgcontent.attachfiles[0];
                                ItemBoard.ShareFileName = System.IO.Path.GetFileName(resultMsg.messages[i].msgcontent.attachfiles[0]);
                                MsgIds.Add(ItemBoard.IdentityField, ItemBoard);
                                bBlackList.Add(ItemBoard);
                            }
                        }
                        // An empty array, not null, is delivered when every message was already
                        // seen or had no attachment.
                        bResult.BBoard = bBlackList.ToArray();
                        _completedEvent(this, new CompleteEventArgs(bResult, null));
                    }
                }
                else
                {
                    if (null != _completedEvent)
                    {
                        _completedEvent(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Request, parse and conversion failures, such as an unparsable send time, end
                // here and reach handlers as the error with a null result.
                if (null != _completedEvent)
                {
                    _completedEvent(this, new CompleteEventArgs(null, ex));
                }
            }
        }
        /// <summary>
        /// Hands a service call's result and error on to CompletedEvent unchanged; if raising with
        /// the result throws, the catch raises again with only the error.
        /// </summary>
        void dic_GetNewBBordCompleted(object sender, SchoolbagControl.SBService.GetNewBBordCompletedEventArgs e)
        {
            try
            {
                if (null != _completedEvent)
                    _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }

        /// <summary>
        /// 消息
        /// </summary>
        /// <param name="msgID"></param>
        public void ReadMessage(string msgID, int type)
        {
            // The incoming type is overwritten, so the request always asks for type 0, whose
            // msgcontent holds only the content.
            type = 0;//返回的msgcontent只有content
            // The request path is the message id and type, e.g. id "abc" gives "abc/0". No try
            // block wraps this method, so request or parse failures propagate to the caller
            // instead of reaching ReadMessageCompletedEvent.
            string getMsgListJsonUrl = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "getMsgInfo", Common.DataCacheHelper.UserInfo.ID, msgID + "/" + type, 10);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Messages resultMsg = serializer.Deserialize<Messages>(getMsgListJsonUrl);
            SchoolbagControl.SBService.Msg_ReusltMoreMessage bResult = new SchoolbagControl.SBService.Msg_ReusltMoreMessage();
            if (resultMsg.result.ToLower() == "success")
            {
                #region 转换成旧格式
                // Handlers receive a Msg_ReusltMoreMessage whose Message array holds one
                // Msg_Message per message in the reply.
                bResult.Message = GetMessage(resultMsg);
                #endregion
                if (null != _ReadMessageCompletedEvent)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(bResult, null));
                }
            }
            else
            {
                if (null != _ReadMessageCompletedEvent)
                {
                    _ReadMessageCompletedEvent(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                }
            }
        }
        //老的messageType 
        private SchoolbagControl.SBService.Msg_Message[] GetMessage(SchoolbagControl.Model.MessageData.Messages resultMsg)
        {
            // Converts each message one to one in the reply's order; an empty message list gives
            // an empty array.
            List<SchoolbagControl.SBService.Msg_Message> msgs = new List<SchoolbagControl.SBService.Msg_Message>();
            for (int i = 0; i < resultMsg.messages.Count; i++)
            {
                SchoolbagControl.SBService.Msg_Message msg = new SchoolbagControl.SBService.Msg_Message();
                msg.MessageID = resultMsg.messages[i].messageid;
                // messagetype arrives as a string, and Convert.ToInt32 throws on non-numeric text.
                msg.MsgType = Convert.ToInt32(resultMsg.messages[i].messagetype);
                msg.SendContent = resultMsg.messages[i].msgcontent.content;
                msg.SendTime = Convert.ToDateTime(resultMsg.messages[i].messagesendtime);
                msg.SendObj = resultMsg.messages[i].name;
                msg.SendObjID = resultMsg.messages[i].from;
                msg.Title = resultMsg.messages[i].title;
                msg.Flag = resultMsg.messages[i].flag;
                // ToString("d") renders ShareMsg as its number, matching the numeric string in
                // messagetype; only share messages with at least one attachment get Param set to
                // the first file path.
                if (resultMsg.messages[i].messagetype == Model.Data.MessageType.ShareMsg.ToString("d") && resultMsg.messages[i].msgcontent.attachfiles.Count > 0)//消息内容中的文件路径单独存储
                {
                    msg.Param = resultMsg.messages[i].msgcontent.attachfiles[0];
                }
                msgs.Add(msg);
            }
            return msgs.ToArray();
        }
        //记录下载第几页的黑板消息
        static int page = 1;
        //记录“更多”已加载到第几页
        static int morePage = 1;
        /// <summary>
        /// 获取更多的黑板消息
        /// </summary>
        /// <param name="BID"></param>
        /// <param name="Rows"></param>
        public void GetMoreBBord(string BID, int Rows)
        {
            // morePage and page are static, so paging is shared by all instances. morePage only
            // grows: the first call fetches page 2, the next page 3, and so on.
            morePage++;//=morePage+1
            page = morePage;
            this.GetNewBBord(BID, Rows);
            // GetNewBBord sends its request and raises its event before returning, so resetting
            // page here makes the next GetNewBBord call fetch page 1 again.
            page = 1;
        }
        /// <summary>
        /// Relays a service result and error to CompletedEvent the same way
        /// dic_GetNewBBordCompleted does.
        /// </summary>
        void dic_GetMoreBBordCompleted(object sender, SchoolbagControl.SBService.GetMoreBBordCompletedEventArgs e)
        {
            try
            {
                if (null != _completedEvent)
                    _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }
        /// <summary>
        /// 删除指定黑板消息
        /// </summary>
        /// <param name="delReq"></param>
        public void DeleteBord(SchoolbagControl.SBService.MsgRequest_DelBBord delReq)
        {
            try
            {
                // delReq.IDs is passed to delMsgInfo as the request parameter unchanged; ids of
                // deleted boards stay in MsgIds.
                string delBoardJsonUrl = SchoolBag.Common.Net.GetResponseEncryption(SchoolBag.Common.GlobalDataCache.MessageService + "delMsgInfo", Common.DataCacheHelper.UserInfo.ID, delReq.IDs, 10);
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                Messages resultMsg = serializer.Deserialize<Messages>(delBoardJsonUrl);
                if (resultMsg.result.ToLower() == "success")
                {
                    if (null != _completedEvent)
                    {
                        // On success the result is the parsed Messages reply, not a
                        // Msg_ReusltBBord, so a handler shared with the fetch methods must check
                        // the result's type.
                        _completedEvent.Invoke(this, new CompleteEventArgs(resultMsg, null));
                    }
                }
                else
                {
                    if (null != _completedEvent)
                    {
                        _completedEvent.Invoke(this, new CompleteEventArgs(null, new Exception(resultMsg.errormsg)));
                    }
                }
            }
            catch (Exception ex)
            {
                // A thrown failure is only logged and no event is raised, so handlers hear nothing
                // about it.
                Common.CommonHelp.Log("删除黑板", ex);
            }
        }
        /// <summary>
        /// Same relay as the other dic_ handlers, for a deletion's result and error.
        /// </summary>
        void dic_DelBBordCompleted(object sender, SchoolbagControl.SBService.DelBBordCompletedEventArgs e)
        {
            try
            {
                if (null != _completedEvent)
                    _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }
    }
}
