/*
 * Backs the send-message panel: three bound text fields, drag properties for the attachment area,
 * and relay commands created once in the constructor. Send checks that receiver, title and content
 * each hold a visible character, builds a message request whose recipients come from the shared
 * DataCacheHelper.SelectUsers list rather than the Receive text, and passes it to the message
 * service, with the result shown later by the completion handler. SelectReceive fills that shared
 * list through a dialog and writes the names into Receive, while Send and Cancel both clear the
 * list and fields and hide the panel.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using System;

using System.Windows;
using System.Text.RegularExpressions;

namespace SchoolbagControl.ViewModel
{
    public class SendMsgPanelViewModel : NotificationObject
    {
            #region 绑定属性
        /// <summary>
        /// Display text of the chosen recipients, written by SelectReceive as names joined with
        /// ';'; editing it does not change who receives the message.
        /// </summary>
        private string _Receive;
        public string Receive
        {
            get
            {
                return _Receive;
            }
            set
            {
                _Receive = value;
                // Each setter raises PropertyChanged with its own property name so the bound view
                // refreshes.
                RaisePropertyChanged("Receive");
            }
        }

        private string _MTitle;
        public string MTitle
        {
            get
            {
                return _MTitle;
            }
            set
            {
                _MTitle = value;
                RaisePropertyChanged("MTitle");
            }
        }

        private string _MContent;
        public string MContent
        {
            get
            {
                return _MContent;
            }
            set
            {
                _MContent = value;
                RaisePropertyChanged("MContent");
            }
        }

        ////附件区拖拽绑定属性
        private System.Windows.Media.SolidColorBrush _Background;
        public System.Windows.Media.SolidColorBrush Background
        {
            get
            {
                return _Background;
            }
            set
            {
                _Background = value;
                RaisePropertyChanged("Background");
            }
        }
        private System.Windows.Input.Cursor _Cursor;
        public System.Windows.Input.Cursor Cursor
        {
            get
            {
                return _Cursor;
            }
            set
            {
                _Cursor = value;
                RaisePropertyChanged("Cursor");
            }
        }

        private string _Text;
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
                RaisePropertyChanged("Text");
            }
        }

        #endregion

        #region Command
        /// <summary>
        /// 初始化界面事件
        /// </summary>
        private void EventInit()
        {
            // The ?? keeps any command already assigned, so a second EventInit call does not
            // replace existing commands.
            SendCommand = SendCommand ?? new RelayCommand(obj =>
            {
                Send();
            });
            CancelCommand = CancelCommand ?? new RelayCommand(() =>
            {
                Cancel();
            });
            SelectReceiveCommand = SelectReceiveCommand ?? new RelayCommand(() =>
            {
                SelectReceive();
            });

            DragEnterCommand = DragEnterCommand ?? new RelayCommand(obj =>
            {
                DragEnter();
            });
            DropCommand = DropCommand ?? new RelayCommand(() =>
            {
                Drop();
            });
            DragLeaveCommand = DragLeaveCommand ?? new RelayCommand(() =>
            {
                DragLeave();
            });
        }
        /// <summary>
        /// 选择接收者
        /// </summary>
        public RelayCommand SelectReceiveCommand { get; set; }
        /// <summary>
        /// 发送
        /// </summary>
        public RelayCommand SendCommand { get; set; }
        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand CancelCommand { get; set; }

        /// <summary>
        /// 拖拽进入
        /// </summary>
        public RelayCommand DragEnterCommand { get; set; }
        /// <summary>
        /// 拖拽释放
        /// </summary>
        public RelayCommand DropCommand { get; set; }
        /// <summary>
        /// 拖拽离开
        /// </summary>
        public RelayCommand DragLeaveCommand { get; set; }

        #endregion


        //消息发送 接口
        private IMessage messInterface = new MessageServiceBeta();

        //构造函数
        public SendMsgPanelViewModel()
        {
                EventInit();
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        private void Send()
        {
            // Each field is checked twice: first for null or empty, then by the regex, which needs
            // at least one non-whitespace character; e.g. "   " passes the first check and fails
            // the second.
            if (string.IsNullOrEmpty(Receive))
            {
                new WinBox("接收人不能为空", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo).ShowDialog();
                return;
            }
            if (!Regex.IsMatch(Receive, @"[^\s]+"))
            {
                WinBox wb = new WinBox("接收人格式错误，不能全部由空格等非可见字符组成", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo);
                wb.msg.Width = 200;
                wb.ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(MTitle))
            {
                new WinBox("请输入标题", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo).ShowDialog();
                return;
            }
            if (!Regex.IsMatch(MTitle, @"[^\s]+"))
            {
                WinBox wb = new WinBox("标题格式错误，不能全部由空格等非可见字符组成", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo);
                wb.msg.Width = 200;
                wb.ShowDialog();
                return;
            }
            if (string.IsNullOrEmpty(MContent))
            {
                new WinBox("请输入消息内容", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo).ShowDialog();
                return;
            }
            if (!Regex.IsMatch(MContent, @"[^\s]+"))
            {
                WinBox wb = new WinBox("内容格式错误，不能全部由空格等非可见字符组成", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.YesNo);
                wb.msg.Width = 200;
                wb.ShowDialog();
                return;
            }
            // Title and content are trimmed before sending, so "  Hi  " is sent as "Hi"; the
            // recipient array is sized to the current selection count.
            MsgRequest_SendMessage msgsend = new MsgRequest_SendMessage()
            {
                Content = MContent.Trim(),
                Header = new MsgRequestHeader
                {
                    Token = DataCacheHelper.UserInfo.UserTicket,
                    Version = null
                },
                MsgType = 1,
                Recipients = new SBService.MsgRequest_PersonType()
                {
                    PersonType = new Msg_PersonType[DataCacheHelper.SelectUsers.Count]
                },
                SendObjs = new Msg_PersonType()
                {
                    PID = DataCacheHelper.UserInfo.ID,
                    PIdty = DataCacheHelper.UserInfo.UserType == UserType.Teacher ? "1" : "2",
                    PName = DataCacheHelper.UserInfo.Name
                },
                Title = MTitle.Trim()
            };
            // Fills the recipient array one to one from SelectUsers; PIdty is "1" for teachers and
            // "2" for every other user type, the same rule as for the sender above.
            for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
            {
                msgsend.Recipients.PersonType[i] = new Msg_PersonType()
                {
                    PID = DataCacheHelper.SelectUsers[i].ID,
                    PIdty = DataCacheHelper.SelectUsers[i].UserType == UserType.Teacher ? "1" : "2",
                    PName = DataCacheHelper.SelectUsers[i].Name
                };
            }
            
            // Removing before adding keeps exactly one subscription even when Send runs several
            // times on this instance, so each result shows a single box.
            messInterface.SendMsgCompletedEvent -= new EventHandler<Model.Data.CompleteEventArgs>(messInterface_SendMsgCompletedEvent);
            messInterface.SendMsgCompletedEvent += new EventHandler<Model.Data.CompleteEventArgs>(messInterface_SendMsgCompletedEvent);
            messInterface.SendMsg(msgsend);
            // The selection and fields are cleared as soon as SendMsg returns, without waiting for
            // the completion event.
            DataCacheHelper.SelectUsers.Clear();
            Receive = null;
            MTitle = null;
            MContent = null;
            hide();
        }
        /// <summary>
        /// 发送完成
        /// </summary>
        private void messInterface_SendMsgCompletedEvent(object sender, EventArgs e)
        {
            // An error or a missing result counts as failure.
            Model.Data.CompleteEventArgs result = e as Model.Data.CompleteEventArgs;
            if (result.Error != null || result.Result == null)
            {
                new WinBox("发送失败", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.OK).Show(); 
                return;
            }
            // Only a result that converts to 1 counts as success; any other number shows the
            // failure box.
            int num = Convert.ToInt32(result.Result);
            if (num == 1)
            {
                new WinBox("发送成功", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.OK).Show();
                return;
            }
            new WinBox("发送失败", "提示", Control.WinBoxImage.Ok, Control.WinBoxButtons.OK).Show(); 
        }

        private void hide()
        {
            // CommHide on the main page closes the panel; Cancel uses the same call.
            DataCacheHelper.CurrentMainPage2.CommHide();
        }

        /// <summary>
        /// 选择接收者页面
        /// </summary>
        private void SelectReceive()
        {
            try
            {
                // isOnlySelectPerson is set before the modal dialog opens; the loop below runs
                // after it closes and reads whatever selection it left in SelectUsers.
                SharePage sp = new SharePage();
                sp.isOnlySelectPerson = true;
                sp.ShowDialog();

                string persons = null;
                // Joins names with ';' and no trailing separator; e.g. A, B and C give "A;B;C",
                // and an empty selection leaves Receive null.
                for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
                {
                    if (DataCacheHelper.SelectUsers.Count - 1 == i)
                    {
                        persons += string.Format("{0}", DataCacheHelper.SelectUsers[i].Name);
                    }
                    else
                    {
                        persons += string.Format("{0};", DataCacheHelper.SelectUsers[i].Name);
                    }
                }
                Receive = persons;
            }
            catch (Exception ex) { CommonHelp.Log("发送消息", ex); }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            DataCacheHelper.CurrentMainPage2.CommHide();
            DataCacheHelper.SelectUsers.Clear();
            Receive = null;
            // MTitle gets "" while the others get null; Send treats both as empty.
            MTitle = "";
            MContent = null;
        }

        #region 附件上传
        static bool IsFirst = true;
        private void DragEnter()
        {
        }

        private void Drop()
        {
        }

        private void DragLeave()
        {
            // Clears the attachment area's bound background brush when a drag leaves it.
            Background = null;
        }

        #endregion
    }
}
