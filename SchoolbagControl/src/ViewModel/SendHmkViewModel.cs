/*
 * Backs the form for sending homework: the user picks recipients through a dialog, enters title,
 * content and a start and end date, and may attach one file of at most 1 MB. Submit checks the
 * inputs in a fixed order and stops at the first failure with a message box. Without a file it
 * sends at once through the homework service; with a file it starts an upload and the send happens
 * in the upload-complete handler. The outcome of each send is shown from the service's completion
 * event. Recipients are kept in the shared DataCacheHelper.SelectUsers list.
 */
using System;
using SchoolbagControl.Common;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows;
using System.IO;
using Microsoft.Win32;
using SchoolbagControl.Model.Data;
using System.Configuration;
using SchoolbagControl.View;
using System.Text.RegularExpressions;
using SchoolbagControl.Control;

namespace SchoolbagControl.ViewModel
{
    public class SendHmkViewModel : NotificationObject
    {
        #region 字段

        /// <summary>
        /// Service used for SendHwk; its SendCompletedEvent delivers the outcome handled in
        /// homeWork_SendCompletedEvent.
        /// </summary>
        private SchoolbagControl.Model.Interface.IHomeWork homeWork = new Model.Impl.HomeWorkServiceBeta();

        /// <summary>
        /// Display text only: recipient names joined by ';', set by OpenReceiveList; the IDs
        /// actually sent are built from SelectUsers.
        /// </summary>
        private string _Receive;
        private string _WAttachment;
        private string _WTitle;
        private string _WContent;
        /// <summary>
        /// Both dates start at midnight today, which passes every date check in Submit unchanged.
        /// </summary>
        private DateTime _StartTime = DateTime.Today;
        private DateTime _EndTime = DateTime.Today;
        /// <summary>
        /// Holds the bare file name first and is then replaced with the download URL in Submit;
        /// manager_UploadComplete sends it together with FileID.
        /// </summary>
        private string FileName { get; set; }
        private string FileID { get; set; }
        /// <summary>
        /// Full local path of the chosen attachment; empty means no attachment, so Submit sends at
        /// once.
        /// </summary>
        private string filepath = string.Empty;
        private string _WSubject;
        private SolidColorBrush _WAttachmentBackground;
        private Cursor _WAttachmentCursor;
        #endregion

        #region Property

        public string Receive
        {
            get { return _Receive; }
            set
            {
                _Receive = value;
                RaisePropertyChanged("Receive");
            }
        }

        public string WAttachment
        {
            get { return _WAttachment; }
            set
            {
                _WAttachment = value;
                RaisePropertyChanged("WAttachment");
            }
        }

        public DateTime StartTime
        {
            get { return _StartTime; }
            set
            {
                _StartTime = value;
                RaisePropertyChanged("StartTime");
            }
        }

        public DateTime EndTime
        {
            get { return _EndTime; }
            set
            {
                _EndTime = value;
                RaisePropertyChanged("EndTime");
            }
        }
        public string WTitle
        {
            get { return _WTitle; }
            set
            {
                _WTitle = value;
                RaisePropertyChanged("WTitle");
            }
        }

        public string WContent
        {
            get { return _WContent; }
            set
            {
                _WContent = value;
                RaisePropertyChanged("WContent");
            }
        }

        public string WSubject
        {
            get { return _WSubject; }
            set
            {
                _WSubject = value;
                RaisePropertyChanged("WSubject");
            }
        }
        public SolidColorBrush WAttachmentBackground
        {
            get { return _WAttachmentBackground; }
            set
            {
                _WAttachmentBackground = value;
                RaisePropertyChanged("WAttachmentBackground");
            }
        }
        public Cursor WAttachmentCursor
        {
            get { return _WAttachmentCursor; }
            set
            {
                _WAttachmentCursor = value;
                RaisePropertyChanged("WAttachmentCursor");
            }
        }
        #endregion

        #region Command
        public RelayCommand WAttachmentDownCommand { get; set; }

        public RelayCommand WAttachmentDragEnterCommand { get; set; }

        public RelayCommand WAttachmentDropCommand { get; set; }

        public RelayCommand WAttachmentDragLeaveCommand { get; set; }

        public RelayCommand OpenReceiveListCommand { get; set; }

        public RelayCommand SubmitCommand { get; set; }

        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        #endregion

        #region 构造函数

        public SendHmkViewModel()
        {
            // Commands are created before Init sets the cursor; the subject and attachment prompt
            // are set later by Loaded.
            EventInit();
            Init();
        }

        #endregion

        private void EventInit()
        {
            this.CancelCommand = this.CancelCommand ?? new RelayCommand(() => { this.Cancel(); });
            this.OpenReceiveListCommand = this.OpenReceiveListCommand??new RelayCommand(() => { this.OpenReceiveList();});
            this.LoadedCommand = this.LoadedCommand??new RelayCommand(()=>{this.Loaded();});
            this.SubmitCommand = this.SubmitCommand ?? new RelayCommand(() => { this.Submit(); });
            this.WAttachmentDownCommand = this.WAttachmentDownCommand ?? new RelayCommand(() => { this.WAttachmentDown(); });
        }
        private static bool IsFirst = true;
        private void Init()
        {
            this.WAttachmentCursor = Cursors.Hand;
        }

        private void Cancel()
        {
            // Hides the panel and clears the form and the shared recipient list, so the next
            // opening starts empty.
            DataCacheHelper.CurrentMainPage2.CommHide();
            DataCacheHelper.SelectUsers.Clear();
            this.Receive = null;
            this.WTitle = null;
            this.WContent = null;
            this.WAttachment = null;
            StartTime = DateTime.Today;
            EndTime = DateTime.Today;
        }

        private void Loaded()
        {
            // Runs each time the view loads, setting a fixed subject and the attachment prompt
            // text.
            WSubject = "数学";
            WAttachment = "请用鼠标左键点击此处选择文件(不超过1M)";
        }
        private void hide()
        {
            DataCacheHelper.CurrentMainPage2.CommHide();
        }

        #region Method

        /// <summary>
        /// 提交事件
        /// </summary>
        private void Submit()
        {
            try
            {
                if (String.IsNullOrEmpty(Receive))
                {
                    new WinBox("接收人不能为空！", "提示").ShowDialog();
                    return;
                }
                // The pattern matches if any non-whitespace character exists, e.g. "  a " passes
                // and "   " fails.
                if (!Regex.IsMatch(Receive, @"[^\s]+"))
                {
                    new WinBox("接收人格式错误，不能全部由空格等非可见字符组成", "提示").ShowDialog();
                    return;
                }
                if (String.IsNullOrEmpty(WTitle))
                {
                    new WinBox("请输入标题！", "提示").ShowDialog();
                    return;
                }
                if (!Regex.IsMatch(WTitle, @"[^\s]+"))
                {
                    new WinBox("标题格式错误，不能全部由空格等非可见字符组成", "提示").ShowDialog();
                    return;
                }
                if (String.IsNullOrEmpty(WContent))
                {
                    new WinBox("请输入消息内容！", "提示").ShowDialog();
                    return;
                }
                if (!Regex.IsMatch(WContent, @"[^\s]+"))
                {
                    new WinBox("内容格式错误，不能全部由空格等非可见字符组成", "提示").ShowDialog();
                    return;
                }
                if (String.IsNullOrEmpty(StartTime.ToString()))
                {
                    new WinBox("请选择开始日期！", "提示").ShowDialog();
                    return;
                }
                if (String.IsNullOrEmpty(EndTime.ToString()))
                {
                    new WinBox("请选择结束日期！", "提示").ShowDialog();
                    return;
                }
                // The start date is compared with today field by field: first the year, then the
                // month within the same year, then the day below.
                if (_StartTime.Year < DateTime.Now.Year)
                {
                    new WinBox("开始日期不能早于当前日期！", "提示").ShowDialog();
                    return;
                }
                if (_StartTime.Year == DateTime.Now.Year)
                {
                    if (_StartTime.Month < DateTime.Now.Month)
                    {
                        new WinBox("开始日期不能早于当前日期！", "提示").ShowDialog();
                        return;
                    }
                }
                // The day is checked against today when the start falls in the current month.
                // For example, with start on the 3rd and today the 10th, the start is rejected.
                if (_StartTime.Year == DateTime.Now.Year)
                {
                    if (_StartTime.Month == DateTime.Now.Month)
                    {
                        if (_StartTime.Day < DateTime.Now.Day)
                        {
                            new WinBox("开始日期不能早于当前日期！", "提示").ShowDialog();
                            return;
                        }
                    }
                }
                // The same year, month, day cascade keeps the start from being after the end;
                // equal dates pass, e.g. both set to today.
                if (_StartTime.Year > EndTime.Year)
                {
                    new WinBox("开始日期不能晚于结束日期！", "提示").ShowDialog();
                    return;
                }
                if (_StartTime.Year == EndTime.Year)
                {
                    if (_StartTime.Month > EndTime.Month)
                    {
                        new WinBox("开始日期不能晚于结束日期！", "提示").ShowDialog();
                        return;
                    }
                }
                if (_StartTime.Year == EndTime.Year)
                {
                    if (_StartTime.Month == EndTime.Month)
                    {
                        if (_StartTime.Day > EndTime.Day)
                        {
                            new WinBox("开始日期不能晚于结束日期！", "提示").ShowDialog();
                            return;
                        }
                    }
                }
                // A new GUID per submit; with an attachment its extension is appended, so a GUID g
                // with report.docx gives FileID "g.docx".
                string _FileID = Guid.NewGuid().ToString();
                string _FileName = null;
                if (!String.IsNullOrEmpty(filepath))
                {
                    FileInfo info = new FileInfo(filepath);
                    // 1048576 bytes is 1 MiB; a larger file stops the submit and leaves the form
                    // as it is.
                    if (info.Length > 1048576)
                    {
                        new WinBox("请上传1M以内的文件！", "提示").ShowDialog();
                        return;
                    }
                    // The name without extension, e.g. "report" for report.docx; the extension is
                    // added back in the remote path.
                    _FileName = Path.GetFileNameWithoutExtension(filepath);
                    _FileID += Path.GetExtension(filepath);
                    FileName = _FileName;
                    this.FileID = _FileID;
                    // The upload runs asynchronously; the homework is sent from
                    // manager_UploadComplete, which reads FileID, FileName and the form fields
                    // when it runs.
                    UpDownManageView manager = new UpDownManageView();
                    manager.UploadComplete += new EventHandler<UpDownManageView.UpDownManageArgs>(manager_UploadComplete);
                    // The remote path is "homework/", the file ID as a folder, then the original file
                    // name and extension, so files of the same name don't overwrite each other.
                    manager.FileUpload_Beta(_FileName, "homework" + @"/" + _FileID + @"/" + _FileName + Path.GetExtension(filepath), filepath);
                    // Replaced with the erssurl setting followed by the same remote path; this is
                    // the file name manager_UploadComplete passes to SendHwk.
                    FileName = ConfigurationManager.AppSettings["erssurl"] + @"homework/" + _FileID + @"/" + _FileName + Path.GetExtension(filepath);
                }
                else
                {
                    // Without an attachment the homework is sent now, with null file ID and file
                    // name.
                    string recevice = GetRecevice();
                    // Removing before adding leaves exactly one subscription of this handler, so
                    // repeated submits show one result box per send.
                    homeWork.SendCompletedEvent -= new EventHandler<CompleteEventArgs>(homeWork_SendCompletedEvent);
                    homeWork.SendCompletedEvent += new EventHandler<CompleteEventArgs>(homeWork_SendCompletedEvent);
                    homeWork.SendHwk(recevice, WTitle.Trim(), WContent.Trim(), null, null, StartTime.ToString(), EndTime.ToString());
                    // The form is reset right after the send is started, without waiting for its
                    // result.
                    DataCacheHelper.SelectUsers.Clear();
                    this.Receive = null;
                    this.WTitle = null;
                    this.WContent = null;
                    this.WAttachment = "请用鼠标左键点击此处选择文件(不超过1M)";
                    StartTime = DateTime.Today;
                    EndTime = DateTime.Today;
                    filepath = string.Empty;
                }
                // The panel is hidden in both branches; with an attachment the upload goes on
                // after the panel is hidden.
                hide();
            }
            catch (Exception e1)
            {
                // Any exception resets the form the same way as a finished send, then shows a
                // failure box and logs the error.
                DataCacheHelper.SelectUsers.Clear();
                this.Receive = null;
                this.WTitle = null;
                this.WContent = null;
                this.WAttachment = "请用鼠标左键点击此处选择文件(不超过1M)";
                StartTime = DateTime.Today;
                EndTime = DateTime.Today;
                filepath = string.Empty;
                new WinBox("作业布置失败！", "提示").ShowDialog();
                CommonHelp.Log("布置作业",e1);
            }
        }

        private void manager_UploadComplete(object sender, UpDownManageView.UpDownManageArgs e)
        {
            // On upload success the homework is sent with the form values still held in the
            // properties; on failure only a message is shown.
            if (e.Error == null)
            {
                try
                {
                    string recevice = GetRecevice();
                    homeWork.SendCompletedEvent -= new EventHandler<CompleteEventArgs>(homeWork_SendCompletedEvent);
                    homeWork.SendCompletedEvent += new EventHandler<CompleteEventArgs>(homeWork_SendCompletedEvent);
                    // Trim on FileID and FileName needs both to have been set in Submit before the
                    // upload started.
                    homeWork.SendHwk(recevice, WTitle.Trim(), WContent.Trim(), FileID.Trim(), FileName.Trim(), StartTime.ToString(), EndTime.ToString());
                    this.Receive = null;
                    this.WTitle = null;
                    this.WContent = null;
                    this.WAttachment = null;
                    filepath = string.Empty;
                }
                catch (Exception)
                {
                    CommonHelp.Log("发送作业");
                }
            }
            else
            {
                new WinBox("文件上传失败！", "提示").ShowDialog();
            }
            // The attachment prompt is restored whether the upload succeeded or not.
            WAttachment = "请用鼠标左键点击此处选择文件(不超过1M)";
        }

        void homeWork_SendCompletedEvent(object sender, EventArgs e)
        {
            try
            {
                SchoolbagControl.Model.Data.CompleteEventArgs _e = e as CompleteEventArgs;
                // An error or a missing result counts as failure, and so does an argument that
                // isn't CompleteEventArgs, through the exception it causes here.
                if (_e.Error != null || _e.Result == null)
                {
                    // Show is non-modal, so this handler returns without waiting for the box to
                    // close.
                    new WinBox("发送失败", "提示",WinBoxBotton.OK).Show();
                    return;
                }
                // The result is converted to int and only 1 means success, e.g. "1" shows success,
                // 0 shows failure, and a non-numeric value throws into the catch.
                int result = Convert.ToInt32(_e.Result);
                if (result == 1)
                {
                    new WinBox("发送成功", "提示", WinBoxBotton.OK).Show();
                }
                else
                {
                    new WinBox("发送失败", "提示", WinBoxBotton.OK).Show();
                }
            }
            catch (Exception e1)
            {
                new WinBox("发送失败", "提示", WinBoxBotton.OK).Show();
                CommonHelp.Log("发送失败",e1);
            }
        }

        /// <summary>
        /// 获得发送列表
        /// </summary>
        /// <returns></returns>
        private string GetRecevice()
        {
            // Builds "ID,type" pairs joined by ';', using the current user's UserType for every
            // recipient; e.g. users 7 and 9 with type 2 give "7,2;9,2". With no users selected it
            // returns null.
            string result = null;
            for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
            {
                if (DataCacheHelper.SelectUsers.Count - 1 == i)
                {
                    result += String.Format(@"{0},{1}", DataCacheHelper.SelectUsers[i].ID, (int)DataCacheHelper.UserInfo.UserType);
                }
                else
                {
                    result += String.Format(@"{0},{1};", DataCacheHelper.SelectUsers[i].ID, (int)DataCacheHelper.UserInfo.UserType);
                }
            }
            return result;
        }

        private void WAttachmentDragEnter(object sender, DragEventArgs e)
        {
            // Highlights the drop area and allows a link drop only when files are being dragged.
            this.WAttachmentBackground = new SolidColorBrush(Colors.Yellow);
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effects = DragDropEffects.Link;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

        }

        private void WAttachment_Drop(object sender, DragEventArgs e)
        {
            // Takes only the first dropped path and shows its file name; filepath is not changed
            // here.
            string filePath = ((Array)e.Data.GetData(DataFormats.FileDrop)).GetValue(0).ToString();
            this.WAttachment = Path.GetFileName(filePath);
            this.WAttachmentCursor = Cursors.Hand;
            this.WAttachmentBackground = null;
        }

        private void WAttachment_DragLeave(object sender, DragEventArgs e)
        {
            this.WAttachmentBackground = null;
        }

        /// <summary>
        /// 文件选择
        /// </summary>
        private void WAttachmentDown()
        {
            try
            {
                // The dialog result isn't checked: on cancel FileName and SafeFileName are empty
                // strings, so filepath becomes empty and no attachment is sent.
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.ShowDialog();
                WAttachment = openFileDialog.SafeFileName;
                filepath = openFileDialog.FileName;
            }
            catch (Exception)
            {
                new WinBox("错误", "提示",WinBoxBotton.OK).Show();
            }
        }
        /// <summary>
        /// 打开接受者列表
        /// </summary>
        private void OpenReceiveList()
        {
            try
            {
                // The modal dialog fills DataCacheHelper.SelectUsers; their names are joined with
                // ';' for display, e.g. "A;B".
                AssignedHomeWorkView view = new AssignedHomeWorkView();
                view.ShowDialog();
                string receive = null;
                for (int i = 0; i < DataCacheHelper.SelectUsers.Count; i++)
                {
                    if (DataCacheHelper.SelectUsers.Count - 1 == i)
                    {
                        receive += String.Format(@"{0}", DataCacheHelper.SelectUsers[i].Name);
                    }
                    else
                    {
                        receive += String.Format(@"{0};", DataCacheHelper.SelectUsers[i].Name);
                    }
                }
                this.Receive = receive;
            }
            catch (Exception e1)
            {
                // Shows the exception's own message in a non-modal box.
                new WinBox(e1.Message, "提示").Show();
            }
        }
        #endregion

    }
}
