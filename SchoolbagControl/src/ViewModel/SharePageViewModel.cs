/*
 * Drives the blackboard share window. The constructor wires the confirm button to Share and every
 * other button beside it to Close, then builds one tab per class holding teacher and student
 * pickers. Share gathers the checked people into DataCacheHelper.SelectUsers, zips the current
 * blackboard folder under a new GUID name and starts an upload. manager_UploadComplete then, on
 * the UI thread, sends a type-6 message with the zip's URL to everyone in SelectUsers. Because
 * SelectUsers is shared state that is read only when the upload ends, its contents at that moment
 * decide who receives the message.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.SBService;
using SchoolbagControl.View;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 黑板分享窗口（SharePageBBord）：选择班级成员，把当前黑板打包上传到云存储，并给选中的人发送黑板分享消息（类型6，附件为压缩包地址）。
    /// BlackboardViewModel 在打开窗口前设置 BoardviewModel 和 BlackboardState。
    /// </summary>
    public class SharePageViewModel : NotificationObject
    {
        public static BlackboardViewModel BoardviewModel { get; set; }
        public static SchoolbagControl.View.Blackboard BlackboardState { get; set; }

        private SharePageBBord _View;
        private TabControl tabControl = new TabControl();
        private string zipName;

        public SharePageViewModel(SharePageBBord view)
        {
            _View = view;
            // The title box starts out holding the blackboard's current name. Share later uses
            // whatever text the box holds as both the message title and its content.
            _View.title1.Text = BlackboardViewModel.currentName;
            _View.f_UserList.Content = tabControl;
            _View.ShareOk.Click += (s, e) => Share();
            // Every other Button in the same Grid as ShareOk closes the window without sharing.
            // The cast expects ShareOk's parent to be a Grid.
            foreach (Button b in ((Grid)_View.ShareOk.Parent).Children.OfType<Button>().Where(b => b != _View.ShareOk))
            {
                b.Click += (s, e) => _View.Close();
            }
            LoadClasses();
        }

        /// <summary>
        /// 每个班级一个标签页：教师和学生列表
        /// </summary>
        private void LoadClasses()
        {
            // When there are no classes, no tabs are built, so Share finds nobody selected and
            // shows its prompt.
            if (DataCacheHelper.UserInfo.UserClasses == null) return;
            foreach (var item in DataCacheHelper.UserInfo.UserClasses)
            {
                StackPanel sp = new StackPanel();
                View.TClassTea tea = new View.TClassTea();
                tea.ClasID = item.ID;
                tea.Height = 100;
                View.TClass stu = new View.TClass();
                stu.ClasID = item.ID;
                stu.Height = 100;
                sp.Children.Add(tea);
                sp.Children.Add(stu);
                tabControl.Items.Add(new TabItem() { Header = item.Name, Tag = item.ID, Content = sp });
            }
            tabControl.SelectedIndex = 0;
        }

        private void Share()
        {
            try
            {
                // The list is cleared first so that a second click does not add to the people
                // picked on an earlier attempt.
                DataCacheHelper.SelectUsers.Clear();
                foreach (TabItem ti in tabControl.Items)
                {
                    foreach (var c in ((StackPanel)ti.Content).Children)
                    {
                        if (c is View.TClass)
                        {
                            // A row counts as picked unless its IsCheck is false.
                            foreach (var i in ((View.TClass)c).listview.Items.OfType<View.TClass.Student>().Where(i => i.IsCheck != false))
                                DataCacheHelper.SelectUsers.Add(i.Stu);
                        }
                        else if (c is View.TClassTea)
                        {
                            foreach (var i in ((View.TClassTea)c).listview.Items.OfType<View.TClassTea.Teachers>().Where(i => i.IsCheck != false))
                                DataCacheHelper.SelectUsers.Add(i.Tea);
                        }
                    }
                }
                // A person listed in more than one class is kept once, as judged by
                // TeaEqualityComparer, so they are not sent the message twice.
                DataCacheHelper.SelectUsers = DataCacheHelper.SelectUsers.Distinct(new TeaEqualityComparer()).ToList();
                if (DataCacheHelper.SelectUsers.Count == 0)
                {
                    new WinBox("请选择要分享的人", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                    return;
                }
                // The title is checked only after the selection, so when both are missing, only
                // the prompt about choosing people appears.
                if (string.IsNullOrEmpty(_View.title1.Text.Trim()))
                {
                    new WinBox("请输入公告标题", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                    return;
                }
                string folder = CommonHelp.MyResousePath + "\\Blackboard\\" + BlackboardViewModel.currentName.Trim();
                // zipName is kept in a field because the completion handler needs it later for the
                // message's Url and MsgParam.
                zipName = Guid.NewGuid().ToString();
                string zipPath = CommonHelp.MyResouseTemporaryPath + "\\" + zipName + ".zip";
                ZipFloClass.ZipFile(folder, zipPath);

                // The loading overlay shown here is hidden only by manager_UploadComplete.
                _View.Loading.Show();
                // As SendHmkViewModel: a new view is the one UpDownManageView raises completion on.
                UpDownManageView manager = new UpDownManageView();
                manager.UploadComplete += manager_UploadComplete;
                // The remote name blackboard/<guid>.zip is the same path that the message's Url
                // points to.
                manager.FileUpload_Beta(zipName, "blackboard/" + zipName + ".zip", zipPath);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("分享黑板", ex);
            }
        }

        /// <summary>
        /// Runs when the upload finishes. It unsubscribes itself first so that it handles this
        /// manager's completion only once.
        /// </summary>
        private void manager_UploadComplete(object sender, UpDownManageView.UpDownManageArgs e)
        {
            ((UpDownManageView)sender).UploadComplete -= manager_UploadComplete;
            // All window work is sent through the view's Dispatcher, because this handler's thread
            // is not guaranteed to be the UI thread.
            _View.Dispatcher.BeginInvoke(new Action(() =>
            {
                _View.Loading.Hide();
                if (e.Error != null)
                {
                    new WinBox("分享失败", "提示", 2, 1, "确 定", "取 消", 61, 61).Show();
                    return;
                }
                SBService.MsgRequest_PersonType persons = new SBService.MsgRequest_PersonType();
                // Recipients get the identity code "1" if they are teachers and "2" otherwise, and
                // the sender is coded by the same rule below.
                persons.PersonType = DataCacheHelper.SelectUsers.Select(u => new Msg_PersonType()
                {
                    PID = u.ID,
                    PIdty = u.UserType == UserType.Teacher ? "1" : "2",
                    PName = u.Name
                }).ToArray();
                MsgRequest_SendMessage msg = new MsgRequest_SendMessage();
                msg.Header = new MsgRequestHeader();
                msg.Header.Token = DataCacheHelper.UserInfo.UserTicket;
                msg.Title = _View.title1.Text.Trim();
                msg.Content = _View.title1.Text.Trim();
                // The zip's public address; its file name is the share's ID
                // ({homeworkURL}blackboard/<ShareID>.zip is how receivers fetch it).
                msg.Url = System.Configuration.ConfigurationManager.AppSettings["erssurl"] + "blackboard/" + zipName + ".zip";
                msg.MsgParam = zipName;
                // The type appears twice, here as the number 6 and as SendMsg's second argument
                // "6", so the two have to change together.
                msg.MsgType = 6;
                msg.Recipients = persons;
                msg.SendObjs = new Msg_PersonType()
                {
                    PID = DataCacheHelper.UserInfo.ID,
                    PName = DataCacheHelper.UserInfo.Name,
                    PIdty = DataCacheHelper.UserInfo.UserType == UserType.Teacher ? "1" : "2"
                };
                MessageServiceBeta service = new MessageServiceBeta();
                // On success, the result box is shown and the window closes. On failure, the
                // window stays open, and clicking share again would zip and upload the blackboard
                // afresh under a new GUID.
                service.SendMsgCompletedEvent += (s, r) => _View.Dispatcher.BeginInvoke(new Action(() =>
                {
                    new WinBox(r.Error == null ? "分享成功" : "分享失败", "提示", r.Error == null ? 3 : 2, 2, "确 定", "取 消", 61, 61).Show();
                    if (r.Error == null) _View.Close();
                }));
                service.SendMsg(msg, "6");
            }));
        }
    }
}
