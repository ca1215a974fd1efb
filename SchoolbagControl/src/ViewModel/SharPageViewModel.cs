/*
 * Drives the share dialog. Loaded builds one tab per class of the current user, each holding a
 * teacher list and a student list. Share gathers every checked person from all tabs into
 * DataCacheHelper.SelectUsers and removes duplicates. In selection-only mode it returns that list
 * through the dialog; otherwise it sends a type-7 message with the recipients and the app's
 * parameters through MessageServiceBeta. Callers set isTitle, web, ShareParam, ShareTag and
 * isOnlySelectPerson before the view loads. Close turns ShareState into the window's DialogResult.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.View;
using SchoolbagControl.Model.Data;
using SchoolbagControl.SBService;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Impl;

namespace SchoolbagControl.ViewModel
{
    public class SharPageViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so each new instance overwrites it and every instance then works on the most
        /// recently created view.
        /// </summary>
        public static SharPageView _SharPageView = null;
        /// <summary>
        /// 分享状态
        /// </summary>
        public bool ShareState { get; set; }
        /// <summary>
        /// 分享地址
        /// </summary>
        public string Url { get; set; }
        /// <summary>
        /// 微博分享专用tag
        /// </summary>
        public string ShareTag { get; set; }
        /// <summary>
        /// 是否显示标题输入框
        /// </summary>
        public bool isTitle { get; set; }
        /// <summary>
        /// 是否只能选人
        /// </summary>
        public bool isOnlySelectPerson { get; set; }
        /// <summary>
        /// 分享的参数
        /// </summary>
        public string ShareParam { get; set; }
        /// <summary>
        /// 分享的App
        /// </summary>
        public AppProduct web { get; set; }


        public SharPageViewModel(SharPageView sharpage)
        {
            _SharPageView = sharpage;
            EventInit();
        }
        private void EventInit()
        {
            this.LoadedCommand = this.LoadedCommand ?? new RelayCommand(() => { this.Loaded(); });
            this.ShareCommand = this.ShareCommand ?? new RelayCommand(() => { this.Share(); });
            this.CloseCommand = this.CloseCommand ?? new RelayCommand(() => { this.Close(); });
        }
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand ShareCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }

       

        /// <summary>
        /// Runs when LoadedCommand fires, so isTitle must already be set. Any exception leaves the
        /// tabs partly built, with nothing shown or logged.
        /// </summary>
        private void Loaded()
        {
            try
            {
                if (!isTitle)
                {
                    _SharPageView.title.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    _SharPageView.title.Visibility = System.Windows.Visibility.Visible;
                }


                // Each tab's Tag holds the class ID. Both lists get the same ClasID and fill
                // themselves in their own Loaded handlers.
                foreach (var item in DataCacheHelper.UserInfo.UserClasses)
                {
                    TabItem tabItems = new TabItem();
                    tabItems.Tag = item.ID;
                    tabItems.Header = item.Name;

                    StackPanel stackPanel = new StackPanel();
                    stackPanel.Orientation = Orientation.Vertical;

                    View.TClass temp = new View.TClass();
                    temp.ClasID = item.ID;
                    temp.Margin = new Thickness(10, 5, 5, 0);
                    temp.BorderThickness = new Thickness(0);
                    temp.VerticalAlignment = VerticalAlignment.Top;
                    temp.Height = 135;

                    View.TClassTea _temp = new View.TClassTea();
                    _temp.ClasID = item.ID;
                    _temp.Margin = new Thickness(10, 5, 5, 0);
                    _temp.BorderThickness = new Thickness(0);
                    _temp.VerticalAlignment = VerticalAlignment.Top;
                    _temp.Height = 135;

                    // The teacher list is added before the student list. Share tells them apart by
                    // type, not by position.
                    stackPanel.Children.Add(_temp);
                    stackPanel.Children.Add(temp);

                    tabItems.Content = stackPanel;
                    _SharPageView.tabControl.Items.Add(tabItems);
                }
                _SharPageView.tabControl.SelectedIndex = 0;
            }
            catch
            {


            }
        
        }


        private void Share()
        {
            try
            {
                string SelectID = null;
                // The shared list is cleared first, so each Share starts from an empty selection.
                DataCacheHelper.SelectUsers.Clear();
                //获取所有学生
                foreach (var item in _SharPageView.tabControl.Items)
                {
                    TabItem t = item as TabItem;
                    // Each tab is selected in turn while its lists are read, so the last tab
                    // remains selected afterwards.
                    t.IsSelected = true;
                    _SharPageView.tabControl.SelectedItem = t;
                    StackPanel Stacks = t.Content as StackPanel;
                    foreach (var s in Stacks.Children)
                    {
                        // Any child that is not exactly a TClass is treated as a TClassTea.
                        if (s.GetType() == typeof(View.TClass))
                        {
                            View.TClass tclass = s as View.TClass;
                            var items = tclass.listview.Items;
                            for (int i = 0; i < items.Count; i++)
                            {
                                View.TClass.Student Stu = items[i] as View.TClass.Student;
                                if (Stu != null)
                                {
                                    // Both true and null, the indeterminate state, count as
                                    // selected.
                                    if (Stu.IsCheck != false)
                                    {
                                        DataCacheHelper.SelectUsers.Add(Stu.Stu);
                                    }
                                }
                            }
                        }
                        else
                        {
                            View.TClassTea ts = s as View.TClassTea;
                            var items = ts.listview.Items;
                            for (int i = 0; i < items.Count; i++)
                            {
                                View.TClassTea.Teachers tch = items[i] as View.TClassTea.Teachers;
                                if (tch != null)
                                {
                                    if (tch.IsCheck != false)
                                    {
                                        DataCacheHelper.SelectUsers.Add(tch.Tea);
                                    }
                                }
                            }
                        }
                    }
                }

                #region 清除数组中重复的内容

                // A person listed in several classes is added once per tab. Distinct with
                // TeaEqualityComparer keeps the first entry of each duplicate and preserves list
                // order.
                TeaEqualityComparer comp = new TeaEqualityComparer();
                DataCacheHelper.SelectUsers = (DataCacheHelper.SelectUsers.Distinct<UserEntity>(comp)).ToList();
                #endregion
                // In selection-only mode, the result is left in DataCacheHelper.SelectUsers and
                // nothing is sent. DialogResult is set, so ShowDialog returns true.
                if (isOnlySelectPerson)
                {
                    _SharPageView.DialogResult = true;
                    _SharPageView.Close();
                    return;
                }

                // With nobody selected, a prompt appears and the dialog stays open.
                if (DataCacheHelper.SelectUsers.Count == 0)
                {
                    WinBox tip = new WinBox("请选择要分享的人", "提示", 1, 1, "确 定", "取 消", 61,61);
                    tip.ShowDialog();
                    return;
                }

                // SelectID starts null, and C# string concatenation treats null as empty. For IDs
                // A, B and C it becomes "A;B;C", with no trailing separator.
                for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
                {
                    if ((DataCacheHelper.SelectUsers.Count - 1) == i)
                        SelectID += DataCacheHelper.SelectUsers[i].ID;
                    else
                        SelectID += DataCacheHelper.SelectUsers[i].ID + ";";

                }
                //发送消息
                var hs = new MessageServiceBeta();

                SBService.MsgRequest_PersonType mrpt = new SBService.MsgRequest_PersonType();
                // One recipient entry per selected user. PIdty is "1" for teachers and "2" for
                // every other user type.
                mrpt.PersonType = new Msg_PersonType[DataCacheHelper.SelectUsers.Count];
                for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
                {
 
                    mrpt.PersonType[i] = new Msg_PersonType
                     {
                         PID = DataCacheHelper.SelectUsers[i].ID,
                         PIdty = DataCacheHelper.SelectUsers[i].UserType == UserType.Teacher ? "1" : "2",
                         PName = DataCacheHelper.SelectUsers[i].Name
                     };

                }

                //订阅的应用
                web = web == null ? CommonHelp.GetAppInfoByAppID(DataCacheHelper.AppID) : web;
                // web was defaulted just above to the app for DataCacheHelper.AppID. Url therefore
                // copies its WebURL.
                this.Url = web.WebURL;
                // CompanyID always comes from DataCacheHelper.AppID's app, even when the caller
                // supplied a different web.
                string CompanyID = CommonHelp.GetAppInfoByAppID(DataCacheHelper.AppID).CompanyID;
                string strParam = string.Format("{0}~{1}~{2}~{3}~{4}~{5}~{6}",
                    DataCacheHelper.AppID, web.WebURL,
                    (string.IsNullOrEmpty(this.Url) ? 1 : 2), web.Height, web.Width, web.ImgURI, ShareParam);

                MsgRequest_SendMessage mrsm = new MsgRequest_SendMessage();
                mrsm.Header = new MsgRequestHeader();
                mrsm.Header.Token = DataCacheHelper.UserInfo.UserTicket;
                mrsm.Title = _SharPageView.tbtitle.Text.Trim();
                mrsm.Content = "如果您对该应用分享有兴趣，请点击下面“打开分享”按钮进行查看！";
                mrsm.MsgParam = strParam;
                mrsm.MsgType = 7;
                // A null CompanyID is sent as an empty string.
                mrsm.CompanyID = CompanyID == null ? "" : CompanyID;
                mrsm.Tag = this.ShareTag;
                mrsm.Recipients = mrpt;
                mrsm.SendObjs = new Msg_PersonType();
                mrsm.SendObjs.PID = DataCacheHelper.UserInfo.ID;
                mrsm.SendObjs.PName = DataCacheHelper.UserInfo.Name;
                mrsm.SendObjs.PIdty = DataCacheHelper.UserInfo.UserType == UserType.Teacher ? "1" : "2";

                // Success is reported only after SendMsg returns without throwing. An exception
                // skips to the catch, which shows the failure box and leaves the dialog open.
                hs.SendMsg(mrsm, "7");
             
                var win = new WinBox("分享成功", "提示", 1, 3, "确 定", "取 消", 61, 61);
                win.Show();

                // ShareState is set before Close, so Close sets DialogResult to true.
                this.ShareState = true;
                this.Close();

            }
            catch (Exception ex)
            {
                CommonHelp.Log("设置文字", ex);
                var win = new WinBox("分享失败", "提示", 1, 3, "确 定", "取 消", 61, 61);
                win.Show();
            }
          
        }

        /// <summary>
        /// Completion handler for an asynchronous send. It sets ShareState from whether e.Error is
        /// null, shows the matching message and then closes the dialog.
        /// </summary>
        void service_SendMessageCompleted(object sender, SendMessageCompletedEventArgs e)
        {
            if (e.Error == null)
            {
                //分享成功 
                this.ShareState = true;
                var win = new WinBox("分享成功", "提示", 1, 3, "确 定", "取 消", 61,61);
                win.Show();
            }
            else
            {
                this.ShareState = false;
                var win = new WinBox("分享失败", "提示", 1, 3, "确 定", "取 消", 61, 61);
                win.Show();
            }
            this.Close();
        }

        /// <summary>
        /// DialogResult can only be set on a window opened with ShowDialog; otherwise WPF throws
        /// InvalidOperationException. DialogResult follows ShareState, which stays false when
        /// CloseCommand cancels.
        /// </summary>
        private void Close()
        {
            _SharPageView.DialogResult = this.ShareState;
            _SharPageView.Close();
        }
    }
}
