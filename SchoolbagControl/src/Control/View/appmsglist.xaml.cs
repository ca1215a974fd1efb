/*
 * Hides itself when the pointer leaves, and reacts to a pick in the message list. A pick opens the
 * message's app when the message has type 1. The message's Param is split on '~' into an app ID
 * and a unit ID. For example, "A12~U3" gives functionid "A12" and unitid "U3". An unread message
 * (Flag "0") is passed to ResourceDic.ReadMessage with the app token. The app is looked up across
 * every cached space.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.SBService;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;


namespace SchoolbagControl.Control.View
{
    public partial class AppMsgList : UserControl
    {
        public AppMsgList()
        {
            InitializeComponent();

            this.MouseLeave += new MouseEventHandler(AppMsgList_MouseLeave);
        }
        /// <summary>
        /// Service client; here it is only used for ReadMessage.
        /// </summary>
        ResourceDic rd=new ResourceDic();
        void AppMsgList_MouseLeave(object sender, MouseEventArgs e)
        {
            // Collapsing here is also what makes lvMsg_SelectionChanged ignore later selection
            // changes until the list is shown again.
            this.Visibility = Visibility.Collapsed;
        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void lvMsg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Visibility must be collapsed before SelectedIndex is reset to -1. That reset raises
            // SelectionChanged again with an empty AddedItems, and this check keeps the second
            // call from indexing AddedItems[0].
            if (this.Visibility == Visibility.Visible)
            {
                Msg_Message msg = (Msg_Message)e.AddedItems[0];
                this.Visibility = Visibility.Collapsed;
                lvMsg.SelectedIndex = -1;
                string functionid = string.Empty;
                string unitid = string.Empty;
                int? messagetype = msg.MsgType;
                string functionurl = string.Empty;
                string[] param = msg.Param.Split('~');
                functionid = param[0];
                if (param.Length >= 2)
                {
                    unitid = param[1];
                }
                if (msg.Flag == "0")
                {
                    rd.ReadMessage(msg.MessageID.ToString(),App.token);
                }
                if (messagetype == 1)
                {
                    AppProduct ap = null;
                    // The search stops at the first space holding an app with this ID, so
                    // duplicates in later spaces are never reached.
                    foreach (Space space in DataCacheHelper.AllSpaces.Values)
                    {
                        ap = space.Apps.Find(app => app.ID == functionid);
                        if (ap != null)
                            break;
                    }
                    if (ap == null)
                    {
                        new WinBox("该应用不存在或者已经被移除", "提示", 1).ShowDialog();
                        return;
                    }
                    // This is an exact type check, so subclasses of WebPageAppInfo are also
                    // skipped without a message.
                    if(ap.GetType() != typeof(WebPageAppInfo))
                    {
                        return;
                    }
                    var appInfo = ap as WebPageAppInfo;
                    FunctionBtn.OpenWebApp(appInfo);
                }

            }
        }
    }
}
