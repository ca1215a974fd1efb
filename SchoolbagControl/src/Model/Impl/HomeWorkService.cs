using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using System;
using System.Windows;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// Wraps the ResourceDic web-service client. Each call subscribes its completion handler just
    /// before the async call, and the handler removes itself when it fires, so one subscription is
    /// used up per completed call. GetHomeWork keeps a single subscription while calls are pending.
    /// </summary>
    public class HomeWorkService : IHomeWork
    {
        /// <summary>
        /// Backing delegates for the explicit event accessors. The completion handlers invoke them
        /// directly and return early when nothing is subscribed.
        /// </summary>
        private EventHandler<CompleteEventArgs> _GetCompletedEvent;
        private EventHandler<CompleteEventArgs> _DelCompletedEvent;
        private EventHandler<CompleteEventArgs> _SendCompletedEvent;
        private int _getPending;
        //获取作业
        public event EventHandler<CompleteEventArgs> GetCompletedEvent
        {
            add
            {
                _GetCompletedEvent += value;
            }
            remove
            {
                _GetCompletedEvent -= value;
            }
        }

        public event EventHandler<CompleteEventArgs> DelCompletedEvent
        {
            add
            {
                _DelCompletedEvent += value;
            }
            remove
            {
                _DelCompletedEvent -= value;
            }
        }

        public event EventHandler<CompleteEventArgs> SendCompletedEvent
        {
            add
            {
                _SendCompletedEvent += value;
            }
            remove
            {
                _SendCompletedEvent -= value;
            }
        }
        ResourceDic dic = new ResourceDic();
        /// <summary>
        /// The cached user ID and DataCacheHelper.Rows go along with the homework ID. The result
        /// arrives through GetCompletedEvent.
        /// </summary>
        public void GetHomeWork(string homeworkID)
        {
            if (_getPending++ == 0)
                dic.GetHomeWorkCompleted += new GetHomeWorkCompletedEventHandler(dic_GetHomeWorkCompleted);
            dic.GetHomeWorkAsync(DataCacheHelper.UserInfo.ID, homeworkID, DataCacheHelper.Rows);
        }

        void dic_GetHomeWorkCompleted(object sender, GetHomeWorkCompletedEventArgs e)
        {
            try
            {
                // Unsubscribe once no call is pending, so the next GetHomeWork call does not leave a
                // second copy of this handler attached.
                if (--_getPending == 0)
                    dic.GetHomeWorkCompleted -= new GetHomeWorkCompletedEventHandler(dic_GetHomeWorkCompleted);
                if (_GetCompletedEvent == null) return;
                // Reading e.Result throws when the call failed or was cancelled, so it is only
                // read after a successful call; otherwise the event carries the error.
                _GetCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));
            }
            catch (Exception ex)
            {
                SchoolbagControl.Common.CommonHelp.Log("获取作业远程链接问题",ex);
            }
        }

        public void DeleteHwl(MsgRequest_DelHomeWork delReq)
        {
            dic.DelHomeWorkCompleted += new DelHomeWorkCompletedEventHandler(rd_DelHomeWorkCompleted);
            dic.DelHomeWorkAsync(delReq);
        }

        void rd_DelHomeWorkCompleted(object sender, DelHomeWorkCompletedEventArgs e)
        {
            try
            {
                dic.DelHomeWorkCompleted -= new DelHomeWorkCompletedEventHandler(rd_DelHomeWorkCompleted);
                if (_DelCompletedEvent == null) return;
                _DelCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));
            }
            catch (Exception ex)
            {
                SchoolbagControl.Common.CommonHelp.Log("删除作业远程链接问题", ex);
            }
        }


        /// <summary>
        /// Teacher ID, name and ticket come from the cache. Only StartTime and EndTime are trimmed,
        /// so both must be non-null.
        /// </summary>
        public void SendHwk(string Recevice, string Title, string Content, string FileID, string FileName, string StartTime, string EndTime)
        {
            dic.SendHomeWorkCompleted += new SendHomeWorkCompletedEventHandler(ssb_SendHomeWorkCompleted);
            dic.SendHomeWorkAsync(DataCacheHelper.UserInfo.ID, DataCacheHelper.UserInfo.Name, DataCacheHelper.UserInfo.UserTicket,
                Recevice, Title, Content, FileID, FileName, StartTime.Trim(), EndTime.Trim());

        }

        void ssb_SendHomeWorkCompleted(object sender, SendHomeWorkCompletedEventArgs e)
        {
            try
            {
                dic.SendHomeWorkCompleted -= new SendHomeWorkCompletedEventHandler(ssb_SendHomeWorkCompleted);
                if (_SendCompletedEvent == null) return;
                _SendCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));
            }

            catch (Exception ex)
            {
                SchoolbagControl.Common.CommonHelp.Log("布置作业远程链接问题", ex);
            }

        }
    }
}
