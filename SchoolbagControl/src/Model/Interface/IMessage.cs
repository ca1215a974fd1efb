/*
 * Declares six void message calls and six CompleteEventArgs events named after them, so a
 * subscriber can tell which kind of call finished by which event fired. DeleteMsg and SendMsg take
 * the proxy's request types directly instead of loose values.
 */
using System;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 消息服务 (MessageServiceBeta).
    /// </summary>
    public interface IMessage
    {
        event EventHandler<CompleteEventArgs> GetMessagesCompletedEvent;
        event EventHandler<CompleteEventArgs> ReadMessageCompletedEvent;
        event EventHandler<CompleteEventArgs> DeleteMsgCompletedEvent;
        event EventHandler<CompleteEventArgs> SendMsgCompletedEvent;
        event EventHandler<CompleteEventArgs> GetNewMessagesCompletedEvent;
        event EventHandler<CompleteEventArgs> GetOnlyUnreadMsgCompletedEvent;

        void GetMessages(int allMsgPage);

        void ReadMessage(string msgID, int type);

        void DeleteMsg(SBService.MsgRequest_DelMessages delReq);

        void SendMsg(SBService.MsgRequest_SendMessage msgRequest);

        void GetOnlyUnreadMsg(int pageNum);

        /// <summary>
        /// Unlike the paged reads, this takes a flag and a message ID with a row count instead of a
        /// page number.
        /// </summary>
        void GetNewMessages(bool IsGetMsg, string messID, int rows);
    }
}
