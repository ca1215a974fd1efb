/*
 * Backs a homework detail view: HwDataBind copies a HomeWork_Dic record into bindable properties,
 * and two RelayCommands let the view close the panel or fetch the attachment. Fetching stores the
 * file in a local folder built from the Personal special folder and opens it; while the transfer
 * runs, the progress bar replaces the attachment text, and the completion handler swaps them back.
 * newFileName is static, so every instance reads and writes the same value. Cancel drives
 * storyboards defined on DataCacheHelper.CurrentMainPage2.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.IO;
using SchoolbagControl.Control;
using SchoolbagControl.SBService;
using SchoolBag.Common;
using DownAndUpload;
using SchoolbagControl.Model.Impl;
using System.Diagnostics;
using SchoolbagControl.Model.MessageData;
namespace SchoolbagControl.ViewModel
{
    public class HomeworkDetailViewModel : NotificationObject
    {
        #region 属性定义

        #region 撰写人

        private string _Teacher;

        /// <summary>
        /// This setter and all below raise PropertyChanged on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public string Teacher
        {
            get { return _Teacher; }
            set
            {
                _Teacher = value;
                RaisePropertyChanged("Teacher");
            }
        }
        #endregion
        #region 作业标题

        private string _Title;

        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }
        #endregion
        #region 作业内容

        private string _Content;

        public string Content
        {
            get { return _Content; }
            set
            {
                _Content = value;
                RaisePropertyChanged("Content");
            }
        }
        #endregion
        #region 作业附件

        private string _WAttachmentName;

        public string WAttachmentName
        {
            get { return _WAttachmentName; }
            set
            {
                _WAttachmentName = value;
                RaisePropertyChanged("WAttachmentName");
            }
        }
        #endregion
        #region 作业类型

        private string _Type;

        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                RaisePropertyChanged("Type");
            }
        }
        #endregion
        #region 开始时间

        private string _StartDate;

        public string StartDate
        {
            get { return _StartDate; }
            set
            {
                _StartDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        #endregion
        #region 结束时间

        private string _EndDate;

        public string EndDate
        {
            get { return _EndDate; }
            set
            {
                _EndDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        #endregion
        #region 进度条是否可见

        /// <summary>
        /// ProVisibility and TextBlockVisibility are switched as a pair: the progress bar is
        /// visible only while the attachment text is hidden.
        /// </summary>
        private Visibility _ProVisibility = Visibility.Collapsed;

        public Visibility ProVisibility
        {
            get { return _ProVisibility; }
            set
            {
                _ProVisibility = value;
                RaisePropertyChanged("ProVisibility");
            }
        }
        #endregion
        #region 附件文字是否可见

        private Visibility _TextBlockVisibility = Visibility.Visible;

        public Visibility TextBlockVisibility
        {
            get { return _TextBlockVisibility; }
            set
            {
                _TextBlockVisibility = value;
                RaisePropertyChanged("TextBlockVisibility");
            }
        }
        #endregion

        #region 进度条进度
        /// <summary>
        /// Holds the last percentage reported during a download, set in
        /// down_DownloadProgressChanged.
        /// </summary>
        private double _ProValue;

        public double ProValue
        {
            get { return _ProValue; }
            set
            {
                _ProValue = value;
                RaisePropertyChanged("ProValue");
            }
        }
        #endregion
        private string _WSubject;
        public string WSubject
        {
            get { return _WSubject; }
            set
            {
                _WSubject = value;
                RaisePropertyChanged("WSubject");
            }
        }
        #endregion

        #region 事件定义

        /// <summary>
        /// The ?? keeps any command already assigned, so only unset commands are created.
        /// </summary>
        private void EventInit()
        {
            CancelCommand = CancelCommand ?? new RelayCommand(() => { Cancel(); });
            DownLoadWAttachmentCommand = DownLoadWAttachmentCommand ?? new RelayCommand(() => { DownLoadWAttachment(); });
        }
        public RelayCommand DownLoadWAttachmentCommand { set; get; }
        public RelayCommand CancelCommand { set; get; }

        #endregion
        /// <summary>
        /// 附件文件名
        /// </summary>
        private static string newFileName;
        /// <summary>
        /// Local attachment folder, filled in by DownLoadWAttachment and reused by the completion
        /// handler to rebuild the file path.
        /// </summary>
        string filepath = string.Empty;
        /// <summary>
        /// 远程附件路径
        /// </summary>
        string fileRemotePath = string.Empty;
        /// <summary>
        /// Creates the commands, then sets the visibility pair to its no-download state.
        /// </summary>
        public HomeworkDetailViewModel()
        {
            EventInit();
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            ProVisibility = Visibility.Collapsed;
            TextBlockVisibility = Visibility.Visible;
        }
        /// <summary>
        /// Fills the view from one homework record; item.Attr is both the download source and,
        /// through its file name, the shown attachment name. Failures are swallowed, so a throw
        /// partway leaves earlier properties updated and later ones still holding the previous
        /// record's values.
        /// </summary>
        public void HwDataBind(HomeWork_Dic item)
        {
            try
            {
                try
                {
                    // A record with Flag '1' is passed to ReadMessage and then set to '2' locally;
                    // the flag changes only if ReadMessage returns without throwing, and any
                    // failure is ignored so binding goes on.
                    if (item.Flag == '1')
                    {
                        HomeWorkServiceBeta getHomwWork = new HomeWorkServiceBeta();
                        getHomwWork.ReadMessage(item.IdentityField, 2);
                        item.Flag = '2';
                    }
                }
                catch { }
                // Only the last path segment without its extension is shown, so files/notes.docx
                // displays as notes.
                WAttachmentName = System.IO.Path.GetFileNameWithoutExtension(item.Attr);
                newFileName = item.Attr;
                fileRemotePath = item.Attr;
                Teacher = item.SendObj;
                Title = item.WTitle;
                // Type is always this fixed label, whatever the record holds.
                Type = "纸质作业";
                Content = item.SendContent;
                // A missing time gives an empty string; in the format, the / is replaced by the
                // current culture's date separator.
                StartDate = (item.StartTime == null) ? "" : item.StartTime.Value.ToString("yyyy/MM/dd");
                EndDate = (item.EndTime == null) ? "" : item.EndTime.Value.ToString("yyyy/MM/dd");
            }
            catch
            {
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Cancel()
        {
            // Both storyboards are fetched by resource key; a missing key gives null and the next
            // line throws, and nothing in this method catches it.
            Storyboard HideHwDetail = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["HideHwd"];
            Storyboard ShowHomworkList = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["ShowHwl2"];
            ((DoubleAnimationUsingKeyFrames)ShowHomworkList.Children[0]).KeyFrames[0].Value = DataCacheHelper.CurrentMainPage2.GetUserControlLeftOffLeft(DataCacheHelper.CurrentMainPage2.Hwd, 16);
            ((DoubleAnimationUsingKeyFrames)ShowHomworkList.Children[0]).KeyFrames[1].Value = DataCacheHelper.CurrentMainPage2.GetUserControlLeft(DataCacheHelper.CurrentMainPage2.Hwd);
            // The first two key frames of the list animation were set from the Hwd control's
            // positions before Begin, so this run slides from the current layout; the cast needs
            // that child to be a DoubleAnimationUsingKeyFrames with at least two frames.
            HideHwDetail.Begin();
            ShowHomworkList.Begin();
        }
        /// <summary>
        /// 下载作业附件
        /// </summary>
        private void DownLoadWAttachment()
        {
            try
            {
                // The folder path is the Personal folder path with the literal suffix appended;
                // DoNotVerify returns the path without checking it exists, and the folder is
                // created if missing.
                filepath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + " \\Attr";
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                // If a local file with this name already exists it is opened directly instead of
                // downloaded again.
                newFileName = Path.GetFileName(fileRemotePath);
                if (!File.Exists(filepath + "\\" + newFileName))
                {
                    // An empty name, from an Attr that is null, empty or ends in a separator,
                    // means there is nothing to fetch.
                    if (string.IsNullOrEmpty(newFileName)) { return; }
                    DownAndUpload.DownloadFile downFile = new DownAndUpload.DownloadFile();
                    // Text hidden and progress bar shown before the transfer starts;
                    // down_DownloadDataCompleted restores them.
                    TextBlockVisibility = Visibility.Hidden;
                    ProVisibility = Visibility.Visible;
                    downFile.HttpDownloadFileAsync(fileRemotePath, filepath + "\\" + Path.GetFileName(fileRemotePath), null);
                    downFile.DownloadProgressChanged += new DownAndUpload.DownloadFile.De_DownloadProgressChanged(down_DownloadProgressChanged);
                    downFile.DownloadDataCompleted += new DownAndUpload.DownloadFile.De_DownloadDataCompleted(down_DownloadDataCompleted);
                }
                else
                {
                    try
                    {
                        ProcessStartInfo psi = new ProcessStartInfo();
                        psi.FileName = filepath + "\\" + newFileName;
                        Process.Start(psi);//默认方式打开文件
                    }
                    catch (Exception ex)
                    {
                        CommonHelp.Log("启动作业附件", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("异步下载作业附件", ex);
            }
        }
        /// <summary>
        /// 下载完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void down_DownloadDataCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            try
            {
                // The visibilities are restored before the error check, so the view resets whether
                // the download failed or succeeded.
                ProVisibility = Visibility.Collapsed;
                TextBlockVisibility = Visibility.Visible;
                if (e.Error != null)
                {
                    CommonHelp.Log("异步下载作业附件", e.Error);
                    return;
                }
                // Rebuilds the local path from filepath and the shared newFileName to open the
                // downloaded file.
                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = filepath + "\\" + newFileName;
                Process.Start(psi);//默认方式打开文件
            }
            catch (Exception ex)
            {
                CommonHelp.Log("启动作业附件", ex);
            }
        }
        /// <summary>
        /// 附件下载进度发生变化时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void down_DownloadProgressChanged(object sender, DownAndUpload.DownloadFile.CumDownloadProgressChangedEventArgs e)
        {
            // Called for each progress report; copies the percentage into ProValue for the
            // progress bar.
            ProValue = e.ProgressPercentage;
        }
    }
}
