/*
 * View model for one blackboard entry. A click runs a fetch-extract-show flow. If the content
 * folder is missing, it either extracts an existing zip in the background or downloads the zip
 * first and then extracts it. Once the folder exists, it marks the entry read and opens a
 * Picturebrow dialog on the main page's dispatcher. Extraction goes through
 * ZipHadeler.BeginInvoke, so GetZip finishes the flow on a worker thread. IsEnabledCanvas acts as
 * the busy flag across these asynchronous steps.
 */
using System;
using System.Linq;
using System.Windows;
using SchoolbagControl.Common;
using System.Data.SQLite;
using System.IO;
using SchoolbagControl.View;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.SBService;
using SchoolbagControl.Control;
using System.Windows.Threading;
using System.Runtime.Remoting.Messaging;

namespace SchoolbagControl.ViewModel
{
    public class BoardUserViewModel : NotificationObject
    {
        /// <summary>
        /// Matches ZipDemo.ExtractZip so that it can be run asynchronously with BeginInvoke; the
        /// returned BoardDataPram reports the outcome through its Error property.
        /// </summary>
        public delegate BoardDataPram ZipHadeler(string zipFilename, string destFolder,BoardDataPram param);

        #region 黑板属性


        /// <summary>
        /// Public backing field of ShareID; neither it nor ShareID raises PropertyChanged, unlike
        /// the other properties.
        /// </summary>
        public string m_ShareID;

        private string _Title;

        private string _ShareURI;

        private char _Flag;

        private string _SenderID;

        private string _SenderName;


        private string _SendTime;

        /// <summary>
        /// 图片显示状态
        /// </summary>
        private Visibility _ImgVisibility;

        /// <summary>
        /// Static, so every instance shares it and each constructor call overwrites the previous
        /// value.
        /// </summary>
        private static BlackboardUser _BlackboardUser;

        /// <summary>
        /// 附件标志
        /// </summary>
        private string _Tag;

        /// <summary>
        /// 图片地址
        /// </summary>
        private string _Imgpath;

        /// <summary>
        /// 是否划入
        /// </summary>
        private bool _IsEnabledCanvas;

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _IsChecked;

        private Visibility _IsCheckVisibility;

        /// <summary>
        /// Folder that holds the extracted content: MyResousePath\Blackboard\Tag, set on each
        /// click.
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// Path of the zip without its extension: MyResouseBoardPath\Tag; ".zip" is appended
        /// wherever it is used.
        /// </summary>
        public string LocalBoardPath { get; set; }
        #endregion

        #region 黑板属性
        /// <summary>
        /// 黑板的唯一标识
        /// </summary>
        public string ShareID {
            get {
                return m_ShareID;
            }
            set {
                m_ShareID = value;
            }
        }

        /// <summary>
        /// 黑板标题
        /// </summary>
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 黑板附件地址
        /// </summary>
        public string ShareURI
        {
            get
            {
                return _ShareURI;
            }
            set
            {
                _ShareURI = value;
                RaisePropertyChanged("ShareURI");
            }
        }

        /// <summary>
        /// 黑板已读标志1 未读 2 已读
        /// </summary>
        public char Flag
        {
            get
            {
                return _Flag;
            }
            set
            {
                _Flag = value;
                RaisePropertyChanged("Flag");
            }
        }



        /// <summary>
        /// 发送者标识
        /// </summary>
        public string SenderID {
            get {
                return _SenderID;
            }
            set {
                _SenderID = value;
                RaisePropertyChanged("SenderID");
            }
        }

        /// <summary>
        /// 发送者名称
        /// </summary>
        public string SenderName
        {
            get
            {
                return _SenderName;
            }
            set
            {
                _SenderName = value;
                RaisePropertyChanged("SenderName");
            }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        public string SendTime
        {
            get
            {
                return _SendTime;
            }
            set
            {
                _SendTime = value;
                RaisePropertyChanged("SendTime");
            }
        }

        /// <summary>
        /// 图片显示状态
        /// </summary>
        public Visibility ImgVisibility
        {
            get
            {
                return _ImgVisibility;
            }
            set
            {
                _ImgVisibility = value;
                RaisePropertyChanged("ImgVisibility");
            }
        }

        /// <summary>
        /// 附件标志
        /// </summary>
        public string Tag
        {
            get
            {
                return _Tag;
            }
            set
            {
                _Tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Imgpath
        {
            get
            {
                return _Imgpath;
            }
            set
            {
                _Imgpath = value;
                RaisePropertyChanged("Imgpath");
            }
        }

        /// <summary>
        /// 是否划入
        /// </summary>
        public bool IsEnabledCanvas
        {
            get
            {
                return _IsEnabledCanvas;
            }
            set
            {
                _IsEnabledCanvas = value;
                RaisePropertyChanged("IsEnabledCanvas");
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public Visibility IsCheckVisibilit {
            get {
                return _IsCheckVisibility;
            }
            set {
                _IsCheckVisibility = value;
                RaisePropertyChanged("IsCheckVisibilit");
            }
        }
        private string _IdentityField;

        public string IdentityField {
            get {
                return _IdentityField;
            }
            set {
                _IdentityField = value;
                RaisePropertyChanged("IdentityField");
            }
        }
        #endregion

        #region 构造器
        
        /// <summary>
        /// 构造器
        /// </summary>
        public BoardUserViewModel(BlackboardUser Bu)
        {
            EventInit();
            _BlackboardUser = Bu;
            // Starts idle so that the first click is accepted.
            IsEnabledCanvas = true;
        }

        /// <summary>
        /// 命令实例化
        /// </summary>
        private void EventInit()
        {
            MouseDownCommand = MouseDownCommand ?? new RelayCommand(obj => MouseDown(obj));
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        public RelayCommand MouseDownCommand { get; set; }
        #endregion

        #region 事件实现

        /// <summary>
        /// 根据ShareID给Textblock赋值
        /// </summary>
        /// <param name="ShareID"></param>
        private void SetText(string ShareID)
        {
            try
            {
                // The comparison ignores case through ToUpper; Single throws when zero or several
                // entries match, and the catch below only logs it, leaving Title and Tag
                // unchanged.
                var text = DataCacheHelper.bb.BBoard.Single(f => f.ShareID.ToString().ToUpper() == ShareID.ToUpper()).Title;
                this.Title = text;
                this.Tag = ShareID;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("设置黑板显示的文本", ex);
            }
        }

        /// <summary>
        /// 鼠标点击事件
        /// </summary>
        private void MouseDown(object obj)
        {
            try
            {
                // IsEnabledCanvas is the busy flag. It is cleared here and set back when the flow
                // ends, fails or the download fails, so a repeated click starts no second run.
                if (!IsEnabledCanvas)
                {
                    return;
                }
                IsEnabledCanvas = false;
                var PicUrl = this.ShareID;
                // Example: MyResousePath "R" and Tag "t" give LocalPath "R\Blackboard\t", and with
                // MyResouseBoardPath "B" the zip is "B\t.zip".
                LocalPath = string.Format("{0}\\{1}", CommonHelp.MyResousePath + "\\Blackboard", Tag);//顺序容器的保存路径
                LocalBoardPath = string.Format("{0}\\{1}", CommonHelp.MyResouseBoardPath, Tag);//压缩包保存路径
                // The folder tested here is named by ShareID, while LocalPath and LocalBoardPath
                // are named by Tag.
                if (!Directory.Exists(CommonHelp.MyResousePath + "\\Blackboard\\" + PicUrl))
                {
                    //存在压缩包
                    if (File.Exists(LocalBoardPath + ".zip"))
                    {
                        #region 解压压缩包
                        //解压压缩文件
                        var dir = LocalPath;//解压文件路径
                        // If the zip and the LocalPath folder both exist, this block is skipped
                        // and the flow goes straight on to marking the entry read and showing it.
                        if(!Directory.Exists(dir)){
                            //解压中...
                            this.Title = "解压中...";
                            var zip = new ZipDemo();
                            BoardUserViewModel.ZipHadeler _zipHadeler = new BoardUserViewModel.ZipHadeler(zip.ExtractZip);
                            // Runs ExtractZip on a thread-pool thread and returns at once; GetZip
                            // receives the result, so IsEnabledCanvas stays false until then.
                            _zipHadeler.BeginInvoke(LocalBoardPath + ".zip", dir + "\\", new BoardUserViewModel.BoardDataPram { FileName = LocalBoardPath + ".zip", LocalPath = dir }, GetZip, null);
                            return;
                        }
                        #endregion
                    }
                    else//不存在压缩包
                    {
                        #region 下载
                        var httpurl = this.ShareURI;
                        //下载中...
                        this.Title = "下载中...";
                        //下载图文资源
                        UpDownManageView manage = new UpDownManageView();
                        // The file is saved as Tag plus the URL's extension, so it lands at
                        // LocalBoardPath + ".zip" only when the URL ends in ".zip".
                        manage.DownloadHttp(CommonHelp.MyResouseBoardPath, httpurl, Tag+Path.GetExtension(httpurl));
                        // mange_DownloadComplete carries the flow on to extraction or to the
                        // failure message.
                        manage.DownloadComplete += new EventHandler<UpDownManageView.UpDownManageArgs>(mange_DownloadComplete);
                        return;
                        #endregion
                    }
                }
                #region 改变已阅未阅
                try
                {
                    // '1' means unread; a failed ReadMessage is swallowed so that viewing still
                    // goes ahead, and Flag then stays '1' because the assignment comes after the
                    // call.
                    if (this.Flag == '1') { 
                        var bu = new BlackboardImpBeta();
                        bu.ReadMessage(this.IdentityField, 2);
                        this.Flag = '2';
                    }
                }
                catch
                {
                }
                #endregion
                //图文资源是否存在
                if (!Directory.Exists(LocalPath))
                {
                    // Nothing to show; the busy flag is not reset on this path.
                    return;
                }
                this.ImgVisibility = Visibility.Visible;
                this.Imgpath = "";
                this.Title = Tag;
                // ShowDialog is queued on the main page's dispatcher so that it runs on the UI
                // thread, and this method returns before the dialog opens.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                {
                   var pb= new Picturebrow(LocalPath);
                    pb.ShowDialog();
                }));
                // Re-enabled as soon as the dialog is queued, not when it closes.
                IsEnabledCanvas = true;
            }
            catch (Exception ex)
            {
                IsEnabledCanvas = true;
                CommonHelp.Log("点击黑板", ex);
            }

        }
        /// <summary>
        /// AsyncCallback for both extraction paths; it runs on the worker thread that performed
        /// ExtractZip.
        /// </summary>
        private void GetZip(IAsyncResult async)
        {
            try
            {
                if (async.IsCompleted)
                {
                    // Cleared before EndInvoke, so even a failed extraction accepts the next
                    // click.
                    IsEnabledCanvas = true;
                    AsyncResult result = (AsyncResult)async;
                    ZipHadeler _zipHadeler = (ZipHadeler)result.AsyncDelegate;
                    // EndInvoke pairs with BeginInvoke and returns ExtractZip's result; an
                    // exception thrown inside ExtractZip is rethrown here and logged by the outer
                    // catch.
                    var param = _zipHadeler.EndInvoke(async);
                    if (param.Error != null)
                    {
                        this.Title = "解压失败...";
                        // Deleting the bad zip sends the next click down the download branch,
                        // because the File.Exists test then fails.
                        File.Delete(param.FileName);
                        return;
                    }
                    try
                    {
                        // Same read-marking step as in MouseDown, repeated here because the
                        // extraction path returned before reaching it.
                        if (this.Flag == '1')
                        {
                            var bu = new BlackboardImpBeta();
                            bu.ReadMessage(this.IdentityField, 2);
                            this.Flag = '2';
                        }
                    }
                    catch
                    {
                    }
                    //图文资源是否存在
                    if (!Directory.Exists(LocalPath))
                    {
                        return;
                    }
                    this.ImgVisibility = Visibility.Visible;
                    this.Imgpath = "";
                    this.Title = Tag;
                    CommonHelp.Log("查看黑板：" + LocalPath);
                    // Same dispatcher hand-off as in MouseDown; here it is needed because this
                    // code runs off the UI thread.
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var pb = new Picturebrow(LocalPath);
                        pb.ShowDialog();
                    }));
                }
            }
            catch (Exception ex)
            {
                IsEnabledCanvas = true;
                CommonHelp.Log("点击黑板", ex);
            }
        }
        /// <summary>
        /// Carries the zip path and target folder into ExtractZip and brings any error back; the
        /// download path fills only FileName.
        /// </summary>
        public class BoardDataPram
        {
            public string FileName { get; set; }
            public string LocalPath { get; set; }
            public Exception Error { get; set; }
        }
        /// <summary>
        /// 下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mange_DownloadComplete(object sender, UpDownManageView.UpDownManageArgs e)
        {
            // Re-enabled here only on a failed download; on success GetZip re-enables it.
            if (e.Error == null)
            {
                // Example: Tag "t" and MyResouseBoardPath "B" give "B\t.zip", which is the same
                // file DownloadHttp saved when the URL ends in ".zip".
                var aim = LocalBoardPath + ".zip";//压缩包路径
                var dir = LocalPath;//解压文件路径
                                //解压中...
                this.Title = "解压中...";
                var zip = new ZipDemo();
                BoardUserViewModel.ZipHadeler _zipHadeler = new BoardUserViewModel.ZipHadeler(zip.ExtractZip);
                // FileName is the downloaded file reported by the event, so GetZip deletes that
                // file if extraction fails.
                _zipHadeler.BeginInvoke(aim, dir + "\\", new BoardUserViewModel.BoardDataPram { FileName = e.FileName }, GetZip, null);
            }
            else
            {
                //下载失败...
                IsEnabledCanvas = true;
                this.Title = "下载失败...";
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Shown through the dispatcher because this handler is not guaranteed to run
                    // on the UI thread.
                    new WinBox("亲，下载出错了", "提示", 2, 2, "确 定", "取 消", 61, 61).Show();
                }));
                return;
            }
        }
        #endregion

    }
}
