/*
 * Exposes share, share-list, pay and user-ticket operations on a COM-visible object, so callers
 * reach its public methods through COM automation. Share checks a JSON dictionary of parameters,
 * then opens a modal share dialog owned by DataCacheHelper.CurrentMainPage2 and reports its
 * ShareState. GetShare builds a service request from DataCacheHelper.AppID and the user ticket,
 * then flattens the reply into ShareMessage objects and returns them as JSON. The methods report
 * failure through a false result, a null or a false State, not an exception, except Pay, which has
 * no try block.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// ComVisible(true) on the class makes its public members, including the nested message
    /// classes, reachable through COM.
    /// </summary>
    [ComVisible(true)]//这里的可见性必须放在第一位
    public class JsFromServer
    {

        /// <summary>
        /// This is the envelope that GetShare serializes. Msgs is filled only when the service
        /// reports success and stays null otherwise.
        /// </summary>
        public class ShareMessages
        {
            /// <summary>
            /// 消息列表
            /// </summary>
            /// 
            public List<ShareMessage> Msgs { get; set; }

            /// <summary>
            /// 状态 true：成功  false:失败
            /// </summary>
            /// 
            public bool State { get; set; }
        }

        /// <summary>
        /// 返回值
        /// </summary>
        public class ShareMessage
        {
            #region Properties

            /// <summary>
            /// Get or set the MessageID
            /// /// </summary>
            public string MessageID { get; set; }

            /// <summary>
            /// Get or set the SendObjID
            /// </summary>
            public string SendObjID { get; set; }

            /// <summary>
            /// Get or set the SendObjName
            /// </summary>
            public string SendObjName { get; set; }

            /// <summary>
            /// Get or set the SendObjID Type
            /// </summary>
            public string SendObjIdtType { get; set; }

            /// <summary>
            /// Get or set the SendTime
            /// </summary>
            [System.Xml.Serialization.XmlElement(IsNullable = true)]
            public DateTime? SendTime { get; set; }

            /// <summary>
            /// Get or set the Param
            /// </summary>
            public string Param { get; set; }

            /// <summary>
            /// Get or set the AppID
            /// </summary>
            public string AppID { get; set; }

            /// <summary>
            /// 标签
            /// </summary>
            public string Tag { get; set; }
            #endregion
        }


        /// <summary>
        /// 分享
        /// </summary>
        /// <param name="tag">分享消息类型</param>
        /// <param name="param">分享参数</param>
        /// <returns></returns>
        public bool Share(string tag, string param)
        {
            // This stays false when validation fails, when anything throws, and when the dialog
            // does not close with a true result.
            bool state = false;
            try
            {
                //反序列化参数
                var paramList = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(param);

                // The pattern is not anchored, so IsMatch is true whenever at least one ASCII
                // letter or digit appears anywhere. For example, "a b!" passes and "!!" fails.
                Regex myRegex = new Regex(@"[A-Za-z0-9]+");
                // A param of JSON null deserializes to a null dictionary, and a null value makes
                // IsMatch throw. Both end in the catch block, which logs the error and returns
                // false.
                foreach (var item in paramList)
                {
                    //校验数据
                    if (!myRegex.IsMatch(item.Key) || !myRegex.IsMatch(item.Value))
                        return state;
                }

                //调用分享应用界面
                SchoolbagControl.View.SharPageView win = new View.SharPageView();
                // The dialog is owned by the main page kept in DataCacheHelper, which ties its
                // placement and lifetime to that window.
                win.Owner = DataCacheHelper.CurrentMainPage2;

                // The view model is handed the window itself, and the same object becomes the
                // window's DataContext.
                ViewModel.SharPageViewModel sharPage = new ViewModel.SharPageViewModel(win);

                win.DataContext = sharPage;

                sharPage.ShareTag = tag;
                // The raw JSON text is passed on, not the dictionary parsed above, which only
                // served the check.
                sharPage.ShareParam = param;

                // Only a true dialog result lets the view model's ShareState through; any other
                // result keeps state false.
                if (win.ShowDialog().Value)
                {
                    state = sharPage.ShareState;
                }
            }
            catch (Exception ex)
            {
                Common.CommonHelp.Log("分享", ex);
            }
            return state;
        }

        /// <summary>
        /// 获取分享
        /// </summary>
        /// <param name="tag">消息类型</param>
        /// <param name="pageSize">每页大小</param>
        /// <param name="pageIndex">页码</param>
        /// <returns></returns>
        public string GetShare(string tag, int pageSize, int pageIndex)
        {
            // result is set only after the try block, so every path returns serialized JSON.
            string result = null;

            ShareMessages shareMsg = new ShareMessages();

            try
            {
                SchoolbagControl.SBService.Msg_GetShareRequeest request = new SBService.Msg_GetShareRequeest();
                // The company ID comes from the app registered under the current
                // DataCacheHelper.AppID. If that lookup fails, the catch block sets State to
                // false.
                request.CompanyID = CommonHelp.GetAppInfoByAppID(DataCacheHelper.AppID).CompanyID;
                request.Header = new SBService.MsgRequestHeader { Token = DataCacheHelper.UserInfo.UserTicket, Version = "1.0.0.2" };
                // The enum is sent as the text of its numeric value.
                request.MsgType = Convert.ToString((int)SBService.MSGTYPE.SHARE);
                request.PageIndex = pageIndex;
                request.PageSize = pageSize;
                request.Tag = tag;

                SchoolbagControl.SBService.ResourceDic rd = new SBService.ResourceDic();

                SchoolbagControl.SBService.Msg_ReusltGetShare response = rd.MsgGetShare(request);

                // The header state "1" is the only success value; any other state returns State
                // false with no messages.
                if (response.Header.State == "1")
                {
                    shareMsg.State = true;

                    ShareMessage temp = null;
                    List<ShareMessage> shares = new List<ShareMessage>();

                    for (int i = 0; i < response.Message.Length; i++)
                    {
                        temp = new ShareMessage();
                        temp.AppID = response.Message[i].AppID;
                        temp.MessageID = response.Message[i].MessageID;
                        // Param is split on '~' and only the seventh field, index 6, is kept; for
                        // example, "a~b~c~d~e~f~g" becomes "g". With fewer than seven fields the
                        // split throws, and the whole reply is turned into a failure.
                        temp.Param = response.Message[i].Param.Split('~')[6];
                        temp.SendObjID = response.Message[i].SendObjID;
                        temp.SendObjName = response.Message[i].SendObj;
                        temp.SendObjIdtType = response.Message[i].SendObjIdtType;
                        temp.SendTime = response.Message[i].SendTime;
                        temp.Tag = response.Message[i].Tag;

                        shares.Add(temp);
                    }
                    shareMsg.Msgs = shares;
                }
                else
                    shareMsg.State = false;
            }
            catch
            {
                // Any failure serializes to {"Msgs":null,"State":false}, because Newtonsoft
                // includes null properties by default.
                shareMsg.State = false;
            }
            result = Newtonsoft.Json.JsonConvert.SerializeObject(shareMsg);
            return result;
        }

        /// <summary>
        /// 支付
        /// </summary>
        /// <param name="appID"></param>
        /// <param name="userID"></param>
        public void Pay(string appID,string userID)
        {
            // The box shows appID and userID joined by "==", for example "x==y", and its result is
            // not used.
            SchoolbagControl.Control.WinBox win = new Control.WinBox(appID + "==" + userID, "提示", 1, 1, "确 定", "取 消", 61, 61);
            win.ShowDialog();

        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        public string GetUserInfo()
        {


            string result = null;
            try
            {
                // This hands the current user's ticket to the caller; it is null if no ticket has
                // been stored.
                result = DataCacheHelper.UserInfo.UserTicket;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("网页获取用户信息", ex);
                return result;
            }

            return result;
        }

    }
}
