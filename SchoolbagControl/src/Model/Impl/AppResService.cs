/*
 * Fetches a further batch of resources from a platform service and reports the outcome through
 * CompletedEvent instead of a return value. Both GetMoreResource overloads call MoreRes. MoreRes
 * sends a GET request carrying the cached user ticket, the cached row count and the last ID seen,
 * then deserializes the JSON reply into a list of resource records. Success and failure raise the
 * same event, so subscribers must check the exception in the arguments.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.ServiceData;
using WPFSparkClient;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// 黑板平台资源的服务
    /// </summary>
    public class AppResService : IAppRes
    {
        public void GetNewResource(string url, string lastID)
        {
        }

        /// <summary>
        /// 获取更多资源处理
        /// </summary>
        /// <param name="url"></param>
        /// <param name="lastID"></param>
        private void MoreRes(string url,string lastID)
        {
            List<AppResourceInfo> list = null;
            try
            {
                // A null lastID concatenates as an empty string, so the request still carries
                // lastID but with no value.
                string json = HttpUtils.SendGetRequest(url, "ticket=" + DataCacheHelper.UserInfo.UserTicket +
                  "&rows=" + DataCacheHelper.BlackNum + "&lastID=" + lastID);
                JavaScriptSerializer js = new JavaScriptSerializer();
                list = js.Deserialize<List<AppResourceInfo>>(json);
                OnCompletedEvent(new CompleteEventArgs(list, null));
            }
            catch (Exception ex)
            {
                // list is still null here if the request or deserialization threw.
                OnCompletedEvent(new CompleteEventArgs(list, ex));
            }
        }

        private void OnCompletedEvent(CompleteEventArgs e)
        {
            if (CompletedEvent != null)
            {
                CompletedEvent(this, e);
            }
        }

        public event System.EventHandler<CompleteEventArgs> CompletedEvent;
        private InitializeHandler mInitializeHandler;


        public void GetMoreResource(string url, string lastID)
        {
            MoreRes(url, lastID);
        }

        public void GetMoreResource(string url)
        {
            MoreRes(url ,null);
        }

        public delegate void InitializeHandler();
    }
}
