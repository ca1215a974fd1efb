/*
 * Loads and saves a user's course schedule, reporting results through events instead of return
 * values. GetData fetches the schedule synchronously, converts each entry to a SyllabusInfo and
 * raises GetDataCompletedEvent with either the array or an exception built from the server's error
 * text. SetData sends the courses through the ResourceDic client asynchronously and raises
 * SetDataCompletedEvent from its completion handler. Both read DataCacheHelper.UserInfo, so a user
 * must be loaded first.
 */
using System;
using System.Collections.Generic;
using SchoolbagControl.Common;
using SchoolbagControl.SBService;
using System.Web.Script.Serialization; 
using SchoolBag.Common;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.ScheduleData;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Model.Impl
{
    public class ScheduleServiceBeta:ISchedule 
    {

        #region ISchedule 成员

        public event EventHandler<CompleteEventArgs> GetDataCompletedEvent;
        public event EventHandler<CompleteEventArgs> SetDataCompletedEvent;
        /// <summary>
        /// Shared service client; SetData attaches the completion handler on each call, and the
        /// handler detaches itself.
        /// </summary>
        private ResourceDic dic = new ResourceDic();

        public void GetData()
        { 
            try
            {
                string ret = Net.GetResponseEncryption(GlobalDataCache.MessageService + "batchgetmsginfo", DataCacheHelper.UserInfo.ID, "", 10); 

                JavaScriptSerializer jss = new JavaScriptSerializer();
                Schedule kb = jss.Deserialize<Schedule>(ret);  
                Msg_ReusltSyllabus s = new Msg_ReusltSyllabus();
                s.Header = new MsgResponseHeader { State = "1" };
                // Conversion runs before result is checked, so a reply with null scheduleData
                // throws into the catch and no event is raised.
                s.Syllabuses = kb.scheduleData.ConvertAll(d => new SyllabusInfo { SName = d.Name, SNode = d.Node }).ToArray();

                // The comparison ignores case, so "Success" also counts.
                if (kb.result.ToLower() == "success")
                {
                    if (GetDataCompletedEvent != null) this.GetDataCompletedEvent(this, new CompleteEventArgs(s, null));
                }
                else
                {
                    if (GetDataCompletedEvent != null) this.GetDataCompletedEvent(this, new CompleteEventArgs(null, new Exception(kb.errormsg)));
                }
            }
            catch (Exception e)
            {
                // The exception is only logged; subscribers get no GetDataCompletedEvent in this
                // case.
                CommonHelp.Log("获取课程表远程链接问题", e);
            }
        }

        public void SetData(List<Course> courSource)
        { 
            try
            { 
                Msg_SyllabusRequestToService request = new Msg_SyllabusRequestToService(); 
                request.Header = new SBService.MsgRequestHeader();
                // The user ticket goes in the request header along with the courses.
                request.Header.Token = DataCacheHelper.UserInfo.UserTicket;
                List<SyllabusInfo> Syllabuse = new List<SyllabusInfo>();
                SyllabusInfo temp;
                foreach (Course item in courSource)
                {
                    temp = new SyllabusInfo();
                    temp.SName = item.Name;
                    temp.SNode = item.Node;
                    Syllabuse.Add(temp);
                }
                request.Syllabuses = Syllabuse.ToArray();
                dic.SyncToServiceCompleted += new SyncToServiceCompletedEventHandler(dic_SyncToServiceCompleted);
                dic.SyncToServiceAsync(request);
            }
            catch (Exception e)
            {
                CommonHelp.Log("同步到服务端请求错误", e);
            }
        }
         
        void dic_SyncToServiceCompleted(object sender, SyncToServiceCompletedEventArgs e)
        {
            try
            {
                // Detaching here makes each subscription one-shot, so handlers from earlier
                // SetData calls do not pile up on the shared client.
                dic.SyncToServiceCompleted -= new SyncToServiceCompletedEventHandler(dic_SyncToServiceCompleted);
                // The result is passed only when the call neither failed nor was cancelled;
                // otherwise it is null and e.Error carries any error.
                if (this.SetDataCompletedEvent != null) this.SetDataCompletedEvent(this, new CompleteEventArgs(e.Error == null && !e.Cancelled ? e.Result : null, e.Error));

            }
            catch (Exception ex)
            {
                CommonHelp.Log("同步到服务端请求问题", ex);
            }
        }
        #endregion

        private void GetSchedule(Schedule msg)
        {
        }
    }
}
