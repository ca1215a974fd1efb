/*
 * Fetches the schedule from the service and pushes local edits back, reporting each result through
 * an event. GetData and SetData each build a request carrying the cached user's ticket. They hook
 * a one-shot completion handler on the shared ResourceDic and start the async call. Each
 * completion handler first unhooks itself, then raises the matching event. The event carries the
 * result only when the call neither failed nor was cancelled; otherwise it carries null and the
 * error. If building the request throws, the exception is logged and no completion event is
 * raised.
 */
using System;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using System.Windows;
using System.Collections.Generic;
using SchoolbagControl.ViewModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.Impl
{
    public class ScheduleService : ISchedule
    {
        private EventHandler<CompleteEventArgs> _GetDataCompletedEvent;
        private ResourceDic dic = new ResourceDic();
        /// <summary>
        /// Explicit accessors store subscribers in a private field, so the completion handlers can
        /// test it for null and invoke it directly.
        /// </summary>
        public event EventHandler<CompleteEventArgs> GetDataCompletedEvent
        {
            add { _GetDataCompletedEvent += value; }
            remove { _GetDataCompletedEvent -= value; }
        }

        private EventHandler<CompleteEventArgs> _SetDataCompletedEvent;
        public event EventHandler<CompleteEventArgs> SetDataCompletedEvent
        {
            add { _SetDataCompletedEvent += value; }
            remove { _SetDataCompletedEvent -= value; }
        }

        public void GetData()
        {
            try
            {
                var request = new Msg_SyllabusRequest();
                var header = new MsgRequestHeader()
                                 {
                                     Token = DataCacheHelper.UserInfo.UserTicket
                                 };
                request.Header = header;
                dic.SyncToClientCompleted +=new SyncToClientCompletedEventHandler(dic_SyncToClientCompleted);
                dic.SyncToClientAsync(request);
            }
            catch(Exception ex)
            {
                CommonHelp.Log("获取课程表请求问题",ex);
            }
            
        }

        void dic_SyncToClientCompleted(object sender, SyncToClientCompletedEventArgs e)
        {
            try
            {
                // Removing a new delegate works because delegates with the same target and method
                // compare equal. The handler therefore fires once per subscription, and repeated
                // calls do not pile up handlers.
                dic.SyncToClientCompleted -= new SyncToClientCompletedEventHandler(dic_SyncToClientCompleted);
                // With no subscribers the result is discarded.
                if (this._GetDataCompletedEvent == null)
                    return;
                // Listeners must check the error, because a failed or cancelled call passes a null
                // result.
                this._GetDataCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));
            }
            catch(Exception ex)
            {
                CommonHelp.Log("获取课程表远程链接问题",ex);
            }
        }



        public void SetData(List<Course> courSource)
        {
            try
            {
                var request = new Msg_SyllabusRequestToService();
                var header = new MsgRequestHeader()
                                 {
                                     Token = DataCacheHelper.UserInfo.UserTicket
                                 };
                request.Header = header;

                // Only Name and Node are copied from each Course, into SName and SNode. An empty
                // list sends an empty array.
                List<SyllabusInfo> series = new List<SyllabusInfo>();
                foreach (Course cou in courSource)
                {
                    SyllabusInfo courses = new SyllabusInfo();
                    courses.SName = cou.Name;
                    courses.SNode = cou.Node;
                    series.Add(courses);
                }

                request.Syllabuses = series.ToArray();
                dic.SyncToServiceCompleted += new SyncToServiceCompletedEventHandler(dic_SyncToServiceCompleted);
                dic.SyncToServiceAsync(request);
            }
            catch(Exception ex)
            {
                CommonHelp.Log("同步到服务端请求错误",ex);
            }
           
        }

        void dic_SyncToServiceCompleted(object sender, SyncToServiceCompletedEventArgs e)
        {
            try
            {
                dic.SyncToServiceCompleted -= new SyncToServiceCompletedEventHandler(dic_SyncToServiceCompleted);
                if (this._SetDataCompletedEvent == null)
                    return;
                this._SetDataCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));
            }
            catch(Exception ex)
            {
                CommonHelp.Log("同步到服务端请求问题",ex);
            }
        }
    }
}
