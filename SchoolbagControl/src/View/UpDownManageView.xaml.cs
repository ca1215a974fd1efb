namespace SchoolbagControl.View
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;

    using Common;
    using System.Drawing;
    using System.IO;
    using ViewModel;
    using DownAndUpload;

    /// <summary>
    /// UpDownManageView.xaml 的交互逻辑
    /// </summary>
    public partial class UpDownManageView : UserControl
    {
        /// <summary>
        /// Gets or sets the current.
        /// </summary>
        /// <value>The current.</value>
        static UpDownManageView Current { get; set; }

        /// <summary>
        /// An upload or download entry shown in the list.
        /// </summary>
        public class DownloadManage : NotificationObject
        {
            /// <summary>
            /// Gets or sets the sort name.
            /// </summary>
            /// <value>The sort name.</value>
            public string SortName { get; set; }

            /// <summary>
            /// Gets or sets the filename.
            /// </summary>
            /// <value>The filename.</value>
            public string Filename { get; set; }

            /// <summary>
            /// Gets or sets the name of the save.
            /// </summary>
            /// <value>The name of the save.</value>
            public string SaveName { get; set; }

            /// <summary>
            /// Gets or sets the image.
            /// </summary>
            /// <value>The image.</value>
            public ImageSource Image { get; set; }
            /// <summary>
            /// Total, Value, IsComplete and Speed raise PropertyChanged so the bound ProgressBar
            /// and speed text update live. SortName, Filename, SaveName and Image raise nothing, so
            /// they must be set before the entry is added to a bound collection.
            /// </summary>
            private double _Total;

            /// <summary>
            /// Gets or sets the total.
            /// </summary>
            /// <value>The total.</value>
            public double Total
            {
                get { return this._Total; }
                set
                {
                    this._Total = value;
                    this.RaisePropertyChanged("Total"); // 注意这一行
                }
            }

            private double _Value;

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            /// <value>The value.</value>
            public double Value
            {
                get { return this._Value; }
                set
                {
                    this._Value = value;
                    this.RaisePropertyChanged("Value"); // 注意这一行
                }
            }

            private bool _IsComplete;

            /// <summary>
            /// Gets or sets a value indicating whether this instance is complete.
            /// </summary>
            /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c>.</value>
            public bool IsComplete
            {
                get { return this._IsComplete; }
                set
                {
                    this._IsComplete = value;
                    this.RaisePropertyChanged("IsComplete"); // 注意这一行
                }
            }

            private string _Speed;

            /// <summary>
            /// Gets or sets the speed.
            /// </summary>
            /// <value>The speed.</value>
            public string Speed
            {
                get { return this._Speed; }
                set
                {
                    this._Speed = value;
                    this.RaisePropertyChanged("Speed"); // 注意这一行
                }
            }

        }

        private bool bl = false;

        /// <summary>
        /// Handles the MouseLeftButtonDown event of the Path control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                lock (this)
                {
                    DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();

                    // bl is true while the panel is open. It is flipped here, before the
                    // storyboard starts, so the next click always runs the opposite animation.
                    if (!bl)
                    {
                        // Key frames play in KeyTime order, not in the order they are added.
                        // Opening sets Canvas.Right to -378 at 0.2 s, to -20 at 0.5 s and to 0 at
                        // 0.6 s. At -378 the 378-wide Border is pushed past the right edge and
                        // only the 22-wide tab shows. At 0 the whole 400-wide canvas is visible.
                        EasingDoubleKeyFrame kf0 = new EasingDoubleKeyFrame(-378, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2)));
                        EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame(-20, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5)));
                        EasingDoubleKeyFrame kf2 = new EasingDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.6)));
                        animation.KeyFrames.Add(kf0);
                        animation.KeyFrames.Add(kf1);
                        animation.KeyFrames.Add(kf2);
                        bl = true;
                        NavImg.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/upload/right.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        // Because frames are sorted by KeyTime, closing reaches 0 at 0.2 s and
                        // then slides to -378 at 0.6 s, even though the 0.6 s frame is added
                        // first.
                        EasingDoubleKeyFrame kf0 = new EasingDoubleKeyFrame(-378, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.6)));
                        EasingDoubleKeyFrame kf1 = new EasingDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2)));
                        animation.KeyFrames.Add(kf0);
                        animation.KeyFrames.Add(kf1);
                        bl = false;
                        NavImg.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/upload/left.png", UriKind.RelativeOrAbsolute));
                    }
                    Storyboard storyboard = new Storyboard();
                    // The target is found by this control's Name inside the namescope of
                    // MainPageViewModel.CurrentMainPage, which is passed to Begin. Renaming the
                    // control, or hosting it outside that page, leaves the storyboard without a
                    // target. The XAML sets the name "updown".
                    Storyboard.SetTargetName(animation, this.Name);
                    // Canvas.Right only has an effect while the control sits directly in a Canvas
                    // on the host page.
                    Storyboard.SetTargetProperty(animation, new PropertyPath(Canvas.RightProperty));
                    storyboard.Children.Add(animation);
                    storyboard.Begin(MainPageViewModel.CurrentMainPage);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("展开隐藏动画", ex);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpDownManageView"/> class.
        /// </summary>
        public UpDownManageView()
        {
            this.InitializeComponent();
            // The static RemoveData methods raise completion events through Current, so only the
            // most recently constructed view receives UploadComplete and DownloadComplete.
            Current = this;
            // Both lists show the shared DataCacheHelper collections. Every view shows the same
            // entries, and entries outlive the view.
            this.download.ItemsSource = DataCacheHelper.Downloads;
            this.upload.ItemsSource = DataCacheHelper.Uploads;
            // The empty-list placeholder is recomputed only when a collection changes.
            DataCacheHelper.Downloads.CollectionChanged += this.Downloads_CollectionChanged;
            DataCacheHelper.Uploads.CollectionChanged += this.Uploads_CollectionChanged;
        }

        /// <summary>
        /// 数据流通知事件
        /// </summary>
        public class UpDownManageArgs : EventArgs
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="UpDownManageArgs"/> class.
            /// </summary>
            /// <param name="error">The error.</param>
            /// <param name="fileName">Name of the file.</param>
            public UpDownManageArgs(Exception error, string fileName)
            {
                this.Error = error;
                this.FileName = fileName;
            }

            /// <summary>
            /// Gets or sets the name of the file.
            /// </summary>
            /// <value>The name of the file.</value>
            public string FileName { get; set; }

            /// <summary>
            /// Gets or sets the error.
            /// </summary>
            /// <value>The error.</value>
            public Exception Error { get; set; }
        }

        /// <summary>
        /// Occurs when [upload complete].
        /// </summary>
        public event System.EventHandler<UpDownManageArgs> UploadComplete;

        /// <summary>
        /// Called when [upload complete].
        /// </summary>
        /// <param name="e">The <see cref="SchoolbagControl.View.UpDownManageView.UpDownManageArgs"/> instance containing the event data.</param>
        public void OnUploadComplete(UpDownManageArgs e)
        {
            if (this.UploadComplete != null)
            {
                this.UploadComplete(this, e);
            }


        }

        /// <summary>
        /// Handles the CollectionChanged event of the Uploads control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Uploads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // The upload placeholder follows the same rule as the download one: it is visible
                // only at count zero.
                if (DataCacheHelper.Uploads.Count == 0)
                {
                    upMsg.Visibility = Visibility.Visible;
                    this.upload.Visibility = Visibility.Collapsed;
                }
                else
                {
                    upMsg.Visibility = Visibility.Collapsed;
                    this.upload.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传友好提示转换", ex);
            }
        }

        /// <summary>
        /// File kaishi Upload.
        /// </summary>
        /// <param name="sortName">文件类型</param>
        /// <param name="filename">The filename.</param>
        /// <param name="location">The location.</param>
        public void FileUpload_Beta(string sortName, string filename, string location)
        {
            try
            {
                // Only the start methods take this lock. Progress and removal run on the
                // dispatcher without it.
                lock (DataCacheHelper.Uploads)
                {
                    // No upload starts when an entry's Filename already equals the file name part
                    // of filename. Such a repeat call returns without logging or raising an event.
                    DownloadManage obj = DataCacheHelper.Uploads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(filename));
                    if (obj != null)
                    {
                        return;
                    }

                    DownloadManage download = new DownloadManage();
                    download.SortName = sortName;
                    // Filename is the key that the progress and completion handlers match against
                    // the file name part of the FileName the uploader reports.
                    download.Filename = System.IO.Path.GetFileName(location);
                    download.IsComplete = false;
                    // Progress arrives as a percentage, so Total stays 100 and Value runs from 0
                    // to 100. For example, 37 fills 37 % of the bar.
                    download.Total = 100;
                    download.Value = 0;
                    download.Speed = "0KB/s";

                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Width = 50;
                    image.Height = 50;

                    // The icon is looked up from the file name, so files with the same extension
                    // get the same image.
                    System.Drawing.Icon icon = SchoolbagControl.Common.SystemIcon.GetIcon(download.Filename, true);

                    Bitmap b = icon.ToBitmap();
                    IntPtr ptr = b.GetHbitmap();
                    // This converts the GDI bitmap handle into a WPF ImageSource that the Image in
                    // the item template can bind to.
                    System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    download.Image = bitmapSource;
                    SystemIcon.DeleteObject(ptr);
                    b.Dispose();
                    icon.Dispose();

                    // The entry is added before the transfer starts so that the first progress
                    // event can find it.
                    DataCacheHelper.Uploads.Add(download);

                    DownAndUpload.UploadFile file = new DownAndUpload.UploadFile();
                    file.UploadCompleted += this.file_UploadCompleted;
                    file.UploadProgress += this.file_UploadProgress;
                    // The cloud upload takes (filename, location), while UploadFileAsync below
                    // takes (location, filename).
                    file.UploadCloudAsync(filename, location);
                }
            }
            catch (System.Exception ex)
            {
                CommonHelp.Log("开始上传", ex);
            }
        }

        /// <summary>
        /// File kaishi Upload.
        /// </summary>
        /// <param name="sortName">文件类型</param>
        /// <param name="filename">The filename.</param>
        /// <param name="location">The location.</param>
        public void FileUpload(string sortName, string filename, string location)
        {
            try
            {
                lock (DataCacheHelper.Uploads)
                {
                    // The same one-entry-per-name rule as FileUpload_Beta applies. A repeat call
                    // returns before any transfer starts.
                    DownloadManage obj = DataCacheHelper.Uploads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(filename));
                    if (obj != null)
                    {
                        return;
                    }

                    DownloadManage download = new DownloadManage();
                    download.SortName = sortName;
                    download.Filename = System.IO.Path.GetFileName(location);
                    download.IsComplete = false;
                    download.Total = 100;
                    download.Value = 0;
                    download.Speed = "0KB/s";

                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Width = 50;
                    image.Height = 50;

                    System.Drawing.Icon icon = SchoolbagControl.Common.SystemIcon.GetIcon(download.Filename, true);

                    Bitmap b = icon.ToBitmap();
                    IntPtr ptr = b.GetHbitmap();
                    System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    download.Image = bitmapSource;
                    SystemIcon.DeleteObject(ptr);
                    b.Dispose();
                    icon.Dispose();

                    DataCacheHelper.Uploads.Add(download);

                    DownAndUpload.UploadFile file = new DownAndUpload.UploadFile();
                    file.UploadCompleted += this.file_UploadCompleted;
                    file.UploadProgress += this.file_UploadProgress;
                    // This is the same entry setup as FileUpload_Beta. Only the upload call and
                    // its argument order differ.
                    file.UploadFileAsync(location, filename);
                }
            }
            catch (System.Exception ex)
            {
                CommonHelp.Log("开始上传", ex);
            }
        }

        /// <summary>
        /// Handles the UploadCompleted event of the file control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DownAndUpload.UploadFile.UploadCompletedEventArgs"/> instance containing the event data.</param>
        private void file_UploadCompleted(object sender, DownAndUpload.UploadFile.UploadCompletedEventArgs e)
        {
            // Every finished upload, with or without an error, removes its entry and raises
            // UploadComplete carrying that error.
            // Completion can arrive off the UI thread. The change to the bound collection is
            // therefore queued on the main page's dispatcher.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.UploadFile.UploadCompletedEventArgs>(RemoveData), e);
        }

        /// <summary>
        /// Ups the data.
        /// </summary>
        /// <param name="up">The up.</param>
        private static void UpData(DownAndUpload.UploadFile.UploadProgressEventArgs up)
        {
            try
            {
                // Lookup is by the file name part of the reported FileName. If no entry matches,
                // the update is dropped.
                DownloadManage download = DataCacheHelper.Uploads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(up.FileName));
                if (download != null)
                {
                    download.Total = 100;
                    // ProgressPercentage is 0 to 100 against the fixed Total of 100.
                    download.Value = up.UploadArge.ProgressPercentage;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传更新进度条", ex);
            }
        }

        /// <summary>
        /// Removes the data.
        /// </summary>
        /// <param name="arge">The up.</param>
        private static void RemoveData(DownAndUpload.UploadFile.UploadCompletedEventArgs arge)
        {
            try
            {
                // If no entry matches, nothing is removed and no event is raised.
                DownloadManage download = DataCacheHelper.Uploads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(arge.FileName));
                if (download != null)
                {
                    DataCacheHelper.Uploads.Remove(download);
                    // The error argument carries the upload's error, or null on success.
                    Current.OnUploadComplete(new UpDownManageArgs(arge.Error, arge.FileName));
                }
            }
            catch (Exception)
            {
                // The exception object is not passed to the log, so only the message text is
                // recorded.
                CommonHelp.Log("移除临时数据");
            }
        }

        /// <summary>
        /// Handles the UploadProgress event of the file control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DownAndUpload.UploadFile.UploadProgressEventArgs"/> instance containing the event data.</param>
        private void file_UploadProgress(object sender, DownAndUpload.UploadFile.UploadProgressEventArgs e)
        {
            // The progress update is queued on the UI dispatcher because it sets properties that
            // the ProgressBar is bound to.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.UploadFile.UploadProgressEventArgs>(UpData), e);
        }

        /// <summary>
        /// 添加下载内容
        /// </summary>
        /// <param name="filename">The filename.</param>
        public void FileDownload(string filename, string saveName, string newFileName)
        {
            try
            {
                lock (DataCacheHelper.Downloads)
                {
                    // No download starts when an entry is already stored under the same name.
                    DownloadManage obj = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == (string.IsNullOrEmpty(newFileName) ? System.IO.Path.GetFileName(filename) : newFileName));
                    if (obj != null)
                    {
                        return;
                    }
                    DownloadManage download = new DownloadManage();
                    // A non-empty newFileName replaces both the displayed name and the lookup key.
                    // Progress and completion events must then report that name for the entry to
                    // be found.
                    download.SortName = string.IsNullOrEmpty(newFileName) ? System.IO.Path.GetFileName(filename) : newFileName;
                    download.Filename = string.IsNullOrEmpty(newFileName) ? System.IO.Path.GetFileName(filename) : newFileName;
                    download.IsComplete = false;
                    download.Total = 100;
                    download.Value = 0;
                    // SaveName is stored only on entries created by this method.
                    download.SaveName = saveName;
                    download.Speed = "0KB/s";

                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Width = 50;
                    image.Height = 50;

                    System.Drawing.Icon icon = SchoolbagControl.Common.SystemIcon.GetIcon(download.Filename, true);

                    Bitmap b = icon.ToBitmap();
                    IntPtr ptr = b.GetHbitmap();
                    System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    download.Image = bitmapSource;
                    SystemIcon.DeleteObject(ptr);
                    b.Dispose();
                    icon.Dispose();

                    DataCacheHelper.Downloads.Add(download);

                    DownAndUpload.DownloadFile file = new DownAndUpload.DownloadFile();
                    file.DownloadCompleted += this.down_DownloadCompleted;
                    file.DownloadProgress += this.down_DownloadProgress;
                    // Progress and completion from this path arrive through DownloadProgress and
                    // DownloadCompleted. The HTTP and FTP paths use DownloadProgressChanged and
                    // DownloadDataCompleted instead.
                    file.FileDownload(filename, saveName, newFileName, null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// http外链URL文件下载
        /// </summary>
        /// <param name="filePath">下载后的存放地址</param>
        /// <param name="RemotefileName">远程文件名</param>
        /// <param name="appname">自定义文件名</param>
        public void DownloadHttp(string filePath, string RemotefileName, string appname)
        {
            try
            {
                lock (DataCacheHelper.Downloads)
                {
                    // The duplicate check and the lookup key both use the file name part of
                    // RemotefileName, even when appname replaces the displayed name.
                    DownloadManage obj = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(RemotefileName));
                    if (obj != null)
                    {
                        return;
                    }
                    DownloadManage download = new DownloadManage();
                    download.SortName = string.IsNullOrEmpty(appname) ? System.IO.Path.GetFileName(RemotefileName) : appname;
                    download.Filename = System.IO.Path.GetFileName(RemotefileName);
                    download.IsComplete = false;
                    download.Total = 100;
                    download.Value = 0;
                    download.Speed = "0KB/s";

                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Width = 50;
                    image.Height = 50;

                    System.Drawing.Icon icon = SchoolbagControl.Common.SystemIcon.GetIcon(download.Filename, true);

                    Bitmap b = icon.ToBitmap();
                    IntPtr ptr = b.GetHbitmap();
                    System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    download.Image = bitmapSource;
                    SystemIcon.DeleteObject(ptr);
                    b.Dispose();
                    icon.Dispose();
                    DataCacheHelper.Downloads.Add(download);

                    DownAndUpload.DownloadFile file = new DownAndUpload.DownloadFile();
                    // The save path is filePath, a backslash, and SortName, so appname becomes the
                    // saved file's name. For example, "D:\bag" with appname "math.ppt" gives
                    // "D:\bag\math.ppt". Without appname it is the remote file name.
                    file.HttpDownloadFileAsync(RemotefileName, filePath + "\\" + download.SortName, null);
                    file.DownloadProgressChanged += this.down_DownloadProgressChanged;
                    file.DownloadDataCompleted += this.down_DownloadDataCompleted;
                }
            }
            catch
            {
                // If starting fails, the entry for this name is taken out again. When none was
                // added, FirstOrDefault gives null, and Remove returns false without changing the
                // list.
                try
                {
                    DownloadManage download = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(RemotefileName));
                    DataCacheHelper.Downloads.Remove(download);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 添加下载内容
        /// </summary>
        /// <param name="filePath">下载后的存放地址</param>
        /// <param name="fileName">远程文件名</param>
        /// <param name="appname">自定义文件名</param>
        /// <param name="ftpUserID">Name of the ftp user.</param>
        /// <param name="ftpPassword">The ftp password.</param>
        public void DownloadFtp(string filePath, string fileName, string ftpUserID, string ftpPassword, string appname)
        {
            try
            {
                lock (DataCacheHelper.Downloads)
                {
                    // The duplicate check and the lookup key use the file name part of fileName.
                    // appname only changes the displayed name and the saved file name.
                    DownloadManage obj = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(fileName));
                    if (obj != null)
                    {
                        return;
                    }
                    DownloadManage download = new DownloadManage();
                    download.SortName = string.IsNullOrEmpty(appname) ? System.IO.Path.GetFileName(fileName) : appname;
                    download.Filename = System.IO.Path.GetFileName(fileName);
                    download.IsComplete = false;
                    download.Total = 100;
                    download.Value = 0;
                    download.Speed = "0KB/s";

                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    image.Width = 50;
                    image.Height = 50;

                    System.Drawing.Icon icon = SchoolbagControl.Common.SystemIcon.GetIcon(download.Filename, true);

                    Bitmap b = icon.ToBitmap();
                    IntPtr ptr = b.GetHbitmap();
                    System.Windows.Media.ImageSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                    ptr,
                    IntPtr.Zero,
                    Int32Rect.Empty,
                    System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    download.Image = bitmapSource;
                    SystemIcon.DeleteObject(ptr);
                    b.Dispose();
                    icon.Dispose();
                    DataCacheHelper.Downloads.Add(download);

                    DownAndUpload.DownloadFile file = new DownAndUpload.DownloadFile();
                    // The FTP credentials are passed straight to DownloadFileAsync. The local path
                    // is built the same way as in DownloadHttp.
                    file.DownloadFileAsync(fileName, filePath + "\\" + download.SortName, ftpUserID, ftpPassword, null);
                    file.DownloadProgressChanged += this.down_DownloadProgressChanged;
                    file.DownloadDataCompleted += this.down_DownloadDataCompleted;
                }
            }
            catch
            {
                // This is the same cleanup as DownloadHttp: the entry added for this name is
                // removed, and any further failure is ignored.
                try
                {
                    DownloadManage download = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(fileName));
                    DataCacheHelper.Downloads.Remove(download);
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Handles the DownloadProgressChanged event of the down control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DownAndUpload.DownloadFile.CumDownloadProgressChangedEventArgs"/> instance containing the event data.</param>
        private void down_DownloadProgressChanged(object sender, DownAndUpload.DownloadFile.CumDownloadProgressChangedEventArgs e)
        {
            // The entry key comes from the client's FileName, not from the event args. The three
            // empty strings fill fields that UpData does not read.
            DownAndUpload.DownloadFile.MyWebClient client = sender as DownAndUpload.DownloadFile.MyWebClient;
            // The percentage travels as DownloadArge, which the download UpData assigns to Value.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.DownloadFile.DownloadProgressEventArgs>(UpData),
    new DownAndUpload.DownloadFile.DownloadProgressEventArgs(e.ProgressPercentage, string.Empty, string.Empty, string.Empty, client.FileName));
        }

        /// <summary>
        /// Handles the DownloadDataCompleted event of the down control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.AsyncCompletedEventArgs"/> instance containing the event data.</param>
        private void down_DownloadDataCompleted(object sender, AsyncCompletedEventArgs e)
        {
            DownAndUpload.DownloadFile.MyWebClient client = sender as DownAndUpload.DownloadFile.MyWebClient;
            // The client's FileName, the error and Param are passed on. RemoveData removes the
            // entry whether or not e.Error is set, and reports that error to
            // DownloadComplete.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.DownloadFile.DownloadCompletedEventArgs>(RemoveData),
                    new DownAndUpload.DownloadFile.DownloadCompletedEventArgs(client.FileName, e.Error, client.Param));

        }

        /// <summary>
        /// Handles the DownloadProgress event of the down control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DownAndUpload.DownloadFile.DownloadProgressEventArgs"/> instance containing the event data.</param>
        private void down_DownloadProgress(object sender, DownAndUpload.DownloadFile.DownloadProgressEventArgs e)
        {
            // Events from DownloadFile.FileDownload are already in DownloadProgressEventArgs form,
            // so they are queued unchanged.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.DownloadFile.DownloadProgressEventArgs>(UpData), e);
        }

        /// <summary>
        /// Handles the DownloadCompleted event of the down control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DownAndUpload.DownloadFile.DownloadCompletedEventArgs"/> instance containing the event data.</param>
        private void down_DownloadCompleted(object sender, DownAndUpload.DownloadFile.DownloadCompletedEventArgs e)
        {
            // The completed entry is removed on the UI dispatcher, just like the HTTP and FTP
            // completions.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownAndUpload.DownloadFile.DownloadCompletedEventArgs>(RemoveData), e);
        }

        /// <summary>
        /// Occurs when [download complete].
        /// </summary>
        public event System.EventHandler<UpDownManageArgs> DownloadComplete;

        /// <summary>
        /// Called when [download complete].
        /// </summary>
        /// <param name="e">The <see cref="SchoolbagControl.View.UpDownManageView.UpDownManageArgs"/> instance containing the event data.</param>
        public void OnDownloadComplete(UpDownManageArgs e)
        {
            // The event is raised with the view as sender. With no handlers attached, nothing
            // happens.
            if (this.DownloadComplete != null)
            {
                this.DownloadComplete(this, e);
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the Downloads control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Downloads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // The placeholder text shows only while the list is empty. Any item collapses the
                // text and shows the list.
                if (DataCacheHelper.Downloads.Count == 0)
                {
                    downMsg.Visibility = Visibility.Visible;
                    this.download.Visibility = Visibility.Collapsed;
                }
                else
                {
                    downMsg.Visibility = Visibility.Collapsed;
                    this.download.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ups the data.
        /// </summary>
        /// <param name="down">The down.</param>
        private static void UpData(DownAndUpload.DownloadFile.DownloadProgressEventArgs down)
        {
            try
            {
                // The entry is matched by the file name part of the reported FileName. If nothing
                // matches, the update is ignored.
                DownloadManage download = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(down.FileName));
                if (download != null)
                {
                    download.Total = 100;
                    // DownloadArge is a percentage, so against the fixed Total of 100 a value of
                    // 50 shows a half-full bar.
                    download.Value = down.DownloadArge;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("更新进度条", ex);
            }
        }

        /// <summary>
        /// Removes the data.
        /// </summary>
        /// <param name="down">The down.</param>
        private static void RemoveData(DownAndUpload.DownloadFile.DownloadCompletedEventArgs down)
        {
            try
            {
                // If no entry matches, nothing is removed and DownloadComplete is not raised.
                DownloadManage download = DataCacheHelper.Downloads.FirstOrDefault(m => m.Filename == System.IO.Path.GetFileName(down.FileName));
                if (download != null)
                {
                    DataCacheHelper.Downloads.Remove(download);
                    // The completion is raised on the last constructed view, carrying the reported
                    // file name and the reported error.
                    Current.OnDownloadComplete(new UpDownManageArgs(down.Error, down.FileName));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("移除数据", ex);
            }
        }
    }
}
