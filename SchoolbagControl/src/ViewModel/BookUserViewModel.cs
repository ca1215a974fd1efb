/*
 * Drives one tile for a downloadable app package. A click looks for the package under a local
 * folder, downloads the archive over HTTP if needed, extracts it on a thread-pool thread through a
 * delegate's BeginInvoke, reads StartFile.xml for the program path and starts that program.
 * Progress reaches the view through bindable properties (Tip, ProValue, ToolTipVisibility,
 * IsEnabledCanvas), while the shared DataCacheHelper.AppDown list gets a key when a download
 * starts, and the handlers remove it again. Each package's progress is read from a SysSet.ini file
 * kept beside its archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Threading;
using System.Windows;
using System.Net;
using System.ComponentModel;
using System.Runtime.Remoting.Messaging;
using DownAndUpload;
using SchoolbagControl.Common;
using SchoolbagControl.View;
using SchoolbagControl.Model;
using SchoolbagControl.SBService;
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.Control;
using System.Diagnostics;
namespace SchoolbagControl.ViewModel
{
    public class BookUserViewModel : NotificationObject
    {

        #region  字段
        /// <summary>
        /// The package being shown: its ID names the local subfolder, and Attach is both the
        /// download source and the origin of the local archive file name.
        /// </summary>
        private AppResourceInfo _App;
        public AppResourceInfo App { get { return _App; } set { _App = value; this.RaisePropertyChanged("App"); } }
        private string _Title;
        public string Title { get { return _Title; } set { _Title = value; this.RaisePropertyChanged("Title"); } }
        private string _DefaultImgpath;
        public string DefaultImgpath { get { return _DefaultImgpath; } set { _DefaultImgpath = value; this.RaisePropertyChanged("DefaultImgpath"); } }
        private string _Tip;
        public string Tip { get { return _Tip; } set { _Tip = value; this.RaisePropertyChanged("Tip"); } }
        private Visibility _ToolTipVisibility;
        public Visibility ToolTipVisibility { get { return _ToolTipVisibility; } set { _ToolTipVisibility = value; this.RaisePropertyChanged("ToolTipVisibility"); } }
        private bool _IsEnabledCanvas;
        public bool IsEnabledCanvas { get { return _IsEnabledCanvas; } set { _IsEnabledCanvas = value; this.RaisePropertyChanged("IsEnabledCanvas"); } }
        private int _ProValue;
        public int ProValue { get { return _ProValue; } set { _ProValue = value; this.RaisePropertyChanged("ProValue"); } }
        private string _Imgpath;
        public string Imgpath { get { return _Imgpath; } set { _Imgpath = value; this.RaisePropertyChanged("Imgpath"); } }
        private string _SourceID;
        public string SourceID { get { return _SourceID; } set { _SourceID = value; this.RaisePropertyChanged("SourceID"); } }
        #endregion
        /// <summary>
        /// Static, so each new instance overwrites it and it holds the view passed to the most
        /// recently built view model.
        /// </summary>
        public static BookUserView _BookUserView;

        /// <summary>
        /// Only stores the view and creates the commands; the tile's state is reset when
        /// LodeadCommand runs Loaded.
        /// </summary>
        public BookUserViewModel(BookUserView book)
        {
            _BookUserView = book;
            this.EventInit();
        }
        #region  方法
        private void EventInit()
        {
            // The ?? keeps any command already assigned, so calling EventInit again does not
            // replace a bound command.
            MouseDownCommand = MouseDownCommand ?? new RelayCommand(() => { this.MouseDown(); });
            LodeadCommand = LodeadCommand ?? new RelayCommand(() => { this.Loaded(); });
        }
        public RelayCommand MouseDownCommand { get; set; }
        public RelayCommand LodeadCommand { get; set; }
        /// <summary>
        /// 加载
        /// </summary>
        private void Loaded()
        {
            // Resets the tile to idle: clickable, no tip, progress 0, and the displayed image set
            // from Imgpath.
            IsEnabledCanvas = true;
            Tip = "";
            ToolTipVisibility = Visibility.Collapsed;
            ProValue = 0;
            DefaultImgpath = Imgpath;
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        private void MouseDown()
        {
            // MouseDown does nothing while IsEnabledCanvas is false, which covers the time between
            // a click and the moment a handler turns it back on.
            if(!IsEnabledCanvas)
            {
                return;
            }
            // Disabled before any file work starts, so a second click during the checks below is
            // ignored.
            IsEnabledCanvas = false;
            string exePath = null;
            try
            {
                string strExeFilePath = CommonHelp.LocalAppPath;
                // Packages live under LocalAppPath\AppID\App.ID; for example, LocalAppPath
                // C:\Apps, AppID 5, App.ID 12 and Attach ending in pkg.zip give exePath
                // C:\Apps\5\12\pkg.zip.
                strExeFilePath += @"\" + DataCacheHelper.AppID + @"\" + App.ID;
                if (!Directory.Exists(strExeFilePath))
                    Directory.CreateDirectory(strExeFilePath);
             
                string RootDic = null;
                exePath = string.Format(@"{0}\{1}", strExeFilePath, Path.GetFileName(App.Attach));
                ZipDemo demo = new ZipDemo();
                // Removing the file name leaves the folder with its trailing backslash
                // (C:\Apps\5\12\ in the example). Next, the State value is read from SysSet.ini in
                // that folder, and RootDic gets the folder name that demo.DestDirectory reports
                // for the archive.
                string unZipPath = exePath.Replace(Path.GetFileName(exePath), "");
                //获取下载状态
                string stateV = NewDownload.ReadString("SysSet", "State", "", unZipPath+"SysSet.ini");
                //2解压完成,1下载完成,0没开始下载
                RootDic = demo.DestDirectory(exePath);
                // The package counts as ready only when RootDic is non-empty, that folder exists
                // under unZipPath and the recorded state equals COMP; any other combination goes
                // to downloading or extracting.
                if (string.IsNullOrEmpty(RootDic) || !Directory.Exists(unZipPath+RootDic)|| stateV != ((int)DownAndUpload.DownloadState.COMP).ToString())
                {
                    // A missing archive, or a state other than DOWNORCOM, starts a fresh download;
                    // the method returns, and the download handlers continue the work.
                    if (!File.Exists(exePath)|| stateV != ((int)DownAndUpload.DownloadState.DOWNORCOM).ToString())
                    {
                        Tip = "文件加载中...";
                        ToolTipVisibility = Visibility.Visible;
                        HttpDownLode(exePath, App);
                        return;
                    }
                    ZipHadeler ha = new ZipHadeler(demo.ExtractZip);
                    // The archive is present but not marked extracted, so only extraction runs;
                    // Down is left null, so ZipComp does not write COMP to the state file on this
                    // path.
                    ha.BeginInvoke(exePath, unZipPath, "", "", new DataP {outpath=unZipPath,RootDic= RootDic }, new AsyncCallback(this.ZipComp), null);
                    return;
                }
                // Ready package: StartFile.xml inside RootDic holds, under ExeXml/path, the
                // program path relative to that folder.
                string exeXMLPath = string.Format(@"{0}{1}\StartFile.xml", unZipPath, RootDic);
                if (File.Exists(exeXMLPath))
                {
                    XmlNode node = XMLHelp.GetXmlNodeByXpath(exeXMLPath, "ExeXml/path");
                    if (node != null)
                    {
                        string strExePath = node.InnerText;
                        // For example, C:\Apps\5\12\ + pkg + \ + bin\run.exe gives the full path
                        // that gets launched.
                        unZipPath += RootDic + @"\" + strExePath.Trim();
                        Tip = "启动应用...";
                        // The launch is queued on the main page's dispatcher, so OpenExeApp runs
                        // on that UI thread after this handler returns.
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { this.OpenExeApp(unZipPath); }));
                    }
                }
                // Reached after a launch is queued, and also when StartFile.xml or its node is
                // missing, in which case the tile just becomes clickable again without starting
                // anything.
                IsEnabledCanvas = true;
            }
            catch (Exception ex)
            {
                // Any failure resets the tile, drops the App.ID + SpaceID key from AppDown, shows
                // a message box and logs the exception.
                IsEnabledCanvas = true;
                ToolTipVisibility = Visibility.Collapsed;
                DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID);
                new WinBox("打开应用失败", "提示",2).Show();
                CommonHelp.Log("点击期刊事件", ex);
            }
        }

        #region  文件下载
        /// <summary>
        /// Extraction context passed into the ZipHadeler call and returned from it; ZipComp reads
        /// it after EndInvoke.
        /// </summary>
        public class DataP
        {
            /// <summary>
            /// 二级目录
            /// </summary>
            public string RootDic { get; set; }
            /// <summary>
            /// The folder that received the extracted files, ending in a backslash; it is the start
            /// of the StartFile.xml path.
            /// </summary>
            public string outpath { get; set; }
            /// <summary>
            /// Set only when extraction follows a download; ZipComp then uses it to write COMP into
            /// the state file.
            /// </summary>
            public NewDownload Down { get; set; }
        }

        private void HttpDownLode(string exePath, AppResourceInfo App)
        {
           // A new downloader per call, with progress and completion handled by this instance's
           // handlers.
           var Dc = new NewDownload();
            Dc.DownloadCompleted += down_DownloadCompleted;
            Dc.DownloadProgress += down_DownloadProgress;
            
            // down_DownloadCompleted splits e.Param on '~' into the archive path and the space ID,
            // so the third argument is built as path~SpaceID.
            Dc.Download(exePath, App.Attach, exePath + "~" + DataCacheHelper.SpaceID);
            // The in-progress key is App.ID followed by SpaceID, for example 12 and 7 give "127";
            // the completion handlers remove that same key.
            DataCacheHelper.AppDown.Add(App.ID + DataCacheHelper.SpaceID);
        }
        void down_DownloadProgress(object sender, NewDownload.DownloadProgressEventArgs e)
        {
            try
            {
                // Every progress report keeps the tile disabled with the tip shown, and copies the
                // percentage into ProValue for the view.
                IsEnabledCanvas = false;
                ToolTipVisibility = Visibility.Visible;
                Tip = "下载中...";
                ProValue = e.DownloadPercent;
            }
            catch { IsEnabledCanvas = true; }
        }

        void down_DownloadCompleted(object sender, NewDownload.DownloadCompletedEventArgs e)
        {
            NewDownload dc = sender as NewDownload;

            // On a download error the tile is re-enabled, the key is removed and the tip hidden;
            // nothing is extracted and the next click starts over.
            if (e.Error != null)
            {
                string[] strss = e.Param.Split('~');
                IsEnabledCanvas = true;
                DataCacheHelper.AppDown.Remove(App.ID + strss[1]);
                ToolTipVisibility = Visibility.Collapsed;
                return;
            }
            // strs[0] is the archive path and strs[1] the space ID that was recorded when the
            // download started.
            string[] strs = e.Param.Split('~');
            try
            {
                IsEnabledCanvas = true;
                DataCacheHelper.AppDown.Remove(App.ID + strs[1]);
                DefaultImgpath = this.Imgpath;
                string RootDic = null;
                string exePath = strs[0];

                Tip = "解压中...";
                string unZipPath = exePath.Replace(Path.GetFileName(exePath), "");
                ZipDemo demo = new ZipDemo();
                ZipHadeler ha = new ZipHadeler(demo.ExtractZip);
                // RootDic is null going in; ZipComp treats a returned DataP whose RootDic is empty
                // as a failed extraction. Down = dc lets ZipComp record the COMP state.
                ha.BeginInvoke(exePath, unZipPath, "", "", new DataP { outpath = unZipPath,RootDic=RootDic,Down=dc },new AsyncCallback(this.ZipComp), null);
            }
            catch (Exception ex)
            {
                IsEnabledCanvas = true;
                ToolTipVisibility = Visibility.Collapsed;
                DataCacheHelper.AppDown.Remove(App.ID + strs[1]);
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { new WinBox(ex.Message, "提示", 2).Show(); }));
                CommonHelp.Log("下载二级目录应用", ex);
            }
        }

        void dc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            NewDownload dc = sender as NewDownload;
            if (e.Error != null)
            {
                DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID);
                ToolTipVisibility = Visibility.Collapsed;
                return;
            }
            try
            {
                DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID);
                DefaultImgpath = this.Imgpath;
                ToolTipVisibility = Visibility.Collapsed;
                string RootDic = null;
                string exePath = (sender as WebClient).QueryString["FileURL"];

                Tip = "正在解压文件...";
                string unZipPath = exePath.Replace(Path.GetFileName(exePath), "");
                ZipDemo demo = new ZipDemo();
                ZipHadeler ha = new ZipHadeler(demo.ExtractZip);
                ha.BeginInvoke(exePath, unZipPath, "", "", new DataP { outpath = unZipPath, RootDic = RootDic, Down = dc}, new AsyncCallback(this.ZipComp), null);
            }
            catch (Exception ex)
            {
                ToolTipVisibility = Visibility.Collapsed;
                DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID);
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { new WinBox(ex.Message, "提示", 2).Show(); }));
                CommonHelp.Log("下载二级目录应用", ex);
            }
        }
        /// <summary>
        /// 文件解压完成后调用方法
        /// </summary>
        /// <param name="async"></param>
        private void ZipComp(IAsyncResult async)
        {
            try
            {
                IsEnabledCanvas = true;
                // Runs as the AsyncCallback of the delegate's BeginInvoke, on a thread-pool thread
                // rather than the UI thread.
                if (async.IsCompleted)
                {
                    AsyncResult asynResult = async as AsyncResult;
                    ZipHadeler ha = asynResult.AsyncDelegate as ZipHadeler;
                    // The delegate is recovered from AsyncResult because only it can call
                    // EndInvoke, which returns the DataP from ExtractZip and rethrows any
                    // exception ExtractZip threw into the catch below.
                    DataP p = ha.EndInvoke(async);
                    // A null result or an empty RootDic means nothing usable was extracted; the
                    // tip shows the failure and nothing is launched.
                    if (p == null || string.IsNullOrEmpty(p.RootDic))
                    {
                        Tip = "解压失败...";
                        return;
                    }
                    if(p.Down!= null)
                    {
                        // Recording COMP in the state file lets the next click take the ready path
                        // in MouseDown and skip downloading and extracting.
                        p.Down.Save(p.outpath, DownloadState.COMP);
                    }
                    string unZipPath = p.outpath;
                    string exeXMLPath = string.Format(@"{0}{1}\StartFile.xml", unZipPath, p.RootDic);
                    if (File.Exists(exeXMLPath))
                    {
                        XmlNode node = XMLHelp.GetXmlNodeByXpath(exeXMLPath, "ExeXml/path");
                        if (node != null)
                        {
                            string strExePath = node.InnerText;
                            unZipPath += p.RootDic + "\\" + strExePath.Trim();
                            Tip = "启动应用...";

                            // This callback is off the UI thread, so the launch is handed to the
                            // main page's dispatcher.
                            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { this.OpenExeApp(unZipPath); }));
                        }
                    }
                    ToolTipVisibility = Visibility.Collapsed;

                }
            }
            catch (Exception ex)
            {
                // On failure the tip reverts to the title, the tile is reset and the key removed,
                // and the message box is shown through the dispatcher because this runs on a
                // background thread.
                Tip = Title;
                IsEnabledCanvas = true;
                ToolTipVisibility = Visibility.Collapsed;
                DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID);
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { new WinBox(ex.Message, "提示", 2).Show(); }));
                CommonHelp.Log("下载二级目录应用", ex);
            }
        }

        void dc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            try
            {
                ToolTipVisibility = Visibility.Visible;
                ProValue = e.ProgressPercentage;
            }
            catch { DataCacheHelper.AppDown.Remove(App.ID + DataCacheHelper.SpaceID); }
        }
        //用线程执行文件解压
        public delegate DataP ZipHadeler(string fileName,string outpath,string user,string pass,DataP p);

        /// <summary>
        /// 打开应用
        /// </summary>
        /// <param name="FilePath"></param>
        public void OpenExeApp(string FilePath)
        {
            try
            {
                ToolTipVisibility = Visibility.Collapsed;
                Process process = new Process();
                var fileinfo = new FileInfo(FilePath);
                // The working directory is the program's own folder, so relative paths inside the
                // launched program resolve against its install location.
                process.StartInfo.WorkingDirectory = fileinfo.Directory.FullName;
                process.StartInfo.FileName = FilePath;
                process.StartInfo.CreateNoWindow = true;
                process.Start();
                // Close releases this Process object's resources; the started program keeps
                // running.
                process.Close();
            }
            catch (Exception ex)
            {
                ToolTipVisibility = Visibility.Collapsed;
                CommonHelp.Log("打开应用失败", ex);
            }
        }
        #endregion
        #endregion
    }
}
