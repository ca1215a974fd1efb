/*
 * Wraps the ResourceDic service client to fetch the newest blackboard entries, fetch older ones
 * and delete entries. Each fetch request carries the cached user ticket in its header. All three
 * async completions are forwarded through the single CompletedEvent, which carries the result
 * object and any error, so listeners get no other sign of which operation finished.
 */
namespace SchoolbagControl.Model.Impl
{
    using Data;
    using SchoolbagControl.Common;
    using SchoolbagControl.Model.Interface;
    using SchoolbagControl.SBService;
    using System;


    public class BlackboardImp : IBlackboard
    {
        /// <summary>
        /// This client is shared by GetNewBBord and GetMoreBBord. DeleteBord replaces it, so later
        /// fetches go through the client that the last delete created.
        /// </summary>
        private SchoolbagControl.SBService.ResourceDic dic = new SchoolbagControl.SBService.ResourceDic();

        private EventHandler<CompleteEventArgs> _completedEvent;

        public void GetNewBBord(string BID, int Rows)
        {
            try
            {

                SchoolbagControl.SBService.Msg_NewBBordRequest msg_Bbord = new SchoolbagControl.SBService.Msg_NewBBordRequest();
                msg_Bbord.BID = BID;
                msg_Bbord.Rows = Rows;
                SchoolbagControl.SBService.MsgRequestHeader headTest = new SchoolbagControl.SBService.MsgRequestHeader();
                // If the cached user info is missing, the exception is swallowed by the catch
                // below, no request is sent and no event is raised.
                headTest.Token = DataCacheHelper.UserInfo.UserTicket;
                msg_Bbord.Header = headTest;
                dic.GetNewBBordAsync(msg_Bbord);

                // Removing the handler before adding it keeps exactly one subscription on this
                // client across repeated calls, so each completion raises CompletedEvent once.
                dic.GetNewBBordCompleted -= new SBService.GetNewBBordCompletedEventHandler(dic_GetNewBBordCompleted);
                dic.GetNewBBordCompleted += new SBService.GetNewBBordCompletedEventHandler(dic_GetNewBBordCompleted);
            }
            catch { }
        }

        void dic_GetNewBBordCompleted(object sender, SchoolbagControl.SBService.GetNewBBordCompletedEventArgs e)
        {
            try
            {
                // With no subscribers, the service result is dropped.
                if (this._completedEvent == null)
                    return;

                _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                // If building the args or a subscriber throws, the event is raised again with a
                // null result and the same error. An exception thrown here leaves the handler.
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }

        public void GetMoreBBord(string BID, int Rows)
        {
            try
            {
                SchoolbagControl.SBService.Msg_MoreBBordRequest msg_Bbord = new SchoolbagControl.SBService.Msg_MoreBBordRequest();
                msg_Bbord.BID = BID;
                msg_Bbord.Rows = Rows;
                SchoolbagControl.SBService.MsgRequestHeader headTest = new SchoolbagControl.SBService.MsgRequestHeader();
                headTest.Token = DataCacheHelper.UserInfo.UserTicket;
                msg_Bbord.Header = headTest;
                dic.GetMoreBBordAsync(msg_Bbord);
                dic.GetMoreBBordCompleted -= new SBService.GetMoreBBordCompletedEventHandler(dic_GetMoreBBordCompleted);
                dic.GetMoreBBordCompleted += new SBService.GetMoreBBordCompletedEventHandler(dic_GetMoreBBordCompleted);
                
            }
            catch { }
        }

        void dic_GetMoreBBordCompleted(object sender, SchoolbagControl.SBService.GetMoreBBordCompletedEventArgs e)
        {
            try
            {
                if (this._completedEvent == null)
                    return;

                _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }

        public void DeleteBord(SBService.MsgRequest_DelBBord delReq)
        {
            try
            {
                // Each delete creates a new client and subscribes with += only, so its handler
                // fires once for that call.
                dic = new SBService.ResourceDic();
                dic.DelBBordCompleted += new SBService.DelBBordCompletedEventHandler(dic_DelBBordCompleted);
                dic.DelBBordAsync(delReq);
            }
            catch { }
        }

        void dic_DelBBordCompleted(object sender, SchoolbagControl.SBService.DelBBordCompletedEventArgs e)
        {
            try
            {
                if (this._completedEvent == null)
                    return;

                _completedEvent(this, new CompleteEventArgs(e.Result, e.Error));
            }
            catch
            {
                _completedEvent(this, new CompleteEventArgs(null, e.Error));
            }
        }

        /// <summary>
        /// The custom accessors keep subscribers in _completedEvent, which all three completion
        /// handlers invoke directly.
        /// </summary>
        public event EventHandler<CompleteEventArgs> CompletedEvent
        {
            add { _completedEvent += value; }
            remove { _completedEvent -= value; }
        }
    }
}
