/*
 * Keeps the transfer panel's upload and download lists, bound to the shared App.Uploads and
 * App.Downloads collections, in step with background transfers. FileUpload and FileDownload each
 * add a DownloadManage entry keyed by file name, with a shell icon, and then start an UploadFile
 * or DownloadFile. The progress and completion events of those transfers are queued onto a page
 * dispatcher. There the UpData overloads update the matching entry's Value, and the RemoveData
 * overloads remove the entry and raise UploadComplete or DownloadComplete through the static
 * Current instance. Collection-change handlers swap between an empty-list message and the list,
 * and Path_MouseLeftButtonDown slides the panel with a storyboard.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Bitmap = System.Drawing.Bitmap;
using SchoolbagControl.Common;
using DownAndUpload;

namespace SchoolbagControl.Control
{
    public partial class UpDownManage
    {
        /// <summary>
        /// Each constructor call sets this to the newest instance, and the static RemoveData
        /// overloads raise their events through it, so completion events always go to the last
        /// panel constructed.
        /// </summary>
        private static UpDownManage Current
        {
            get;
            set;
        }

        /// <summary>
        /// Binds both lists directly to the shared App collections, so entries added by FileUpload
        /// or FileDownload appear in the lists without any copying. It also subscribes to changes
        /// in both collections so the empty-list messages can be toggled.
        /// </summary>
        public UpDownManage()
        {
            InitializeComponent();
            Current = this;
            this.download.ItemsSource = App.Downloads;
            this.upload.ItemsSource = App.Uploads;
            App.Downloads.CollectionChanged += Downloads_CollectionChanged;
            App.Uploads.CollectionChanged += Uploads_CollectionChanged;
        }

        public event EventHandler<UpDownManageArgs> UploadComplete;

        /// <summary>
        /// Raises UploadComplete with this panel as sender; nothing happens when no handler is
        /// attached.
        /// </summary>
        public void OnUploadComplete(UpDownManageArgs e)
        {
            if (UploadComplete != null)
                UploadComplete(this, e);
        }

        /// <summary>
        /// Runs on every add or remove in App.Uploads. With zero entries it shows upMsg and
        /// collapses the upload list; with one or more entries it does the reverse.
        /// </summary>
        private void Uploads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (App.Uploads.Count == 0)
                {
                    this.upMsg.Visibility = Visibility.Visible;
                    this.upload.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.upMsg.Visibility = Visibility.Collapsed;
                    this.upload.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传友好提示转换", ex);
            }
        }

        /// <summary>
        /// Registers and starts one upload. Entries are matched only by the bare file name, so a
        /// call for C:\a\x.doc while D:\x.doc is still listed returns without uploading. The lock
        /// keeps the duplicate check and the Add together for callers that lock App.Uploads too.
        /// </summary>
        public void FileUpload(string sortName, string filename, string location)
        {
            lock (App.Uploads)
            {
                try
                {
                    var up = App.Uploads.FirstOrDefault(m => m.Filename == Path.GetFileName(filename));
                    if (up != null)
                        return;
                    var download = new DownloadManage();
                    download.SortName = sortName;
                    download.Filename = Path.GetFileName(filename);
                    download.IsComplete = false;
                    // Total is fixed at 100, so Value, which is later set from the progress
                    // percentage, reads directly as a percent.
                    download.Total = 100;
                    download.Value = 0;
                    download.Speed = "0KB/s";
                    var downloadimg = new Image();
                    downloadimg.Width = 50;
                    downloadimg.Height = 50;
                    // Gets the shell icon for the name, turns it into a GDI bitmap handle and
                    // wraps that handle as a WPF ImageSource for the list row.
                    var icon = SystemIcon.GetIcon(download.Filename, true);
                    var bmp = icon.ToBitmap();
                    var p = bmp.GetHbitmap();
                    var imageSource = Imaging.CreateBitmapSourceFromHBitmap(p, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    download.Image = imageSource;
                    // The handle from GetHbitmap is not released by the garbage collector, so it
                    // is deleted here once the BitmapSource has been built.
                    SystemIcon.DeleteObject(p);
                    bmp.Dispose();
                    icon.Dispose();
                    // The entry is added before the transfer starts so that the first progress
                    // event can already find it by name.
                    App.Uploads.Add(download);

                    var file = new UploadFile();
                    file.UploadCompleted += file_UploadCompleted;
                    file.UploadProgress += file_UploadProgress;
                    // The progress and completion events carry a FileName that the handlers reduce
                    // with Path.GetFileName to find this entry.
                    file.UploadFileAsync(location, filename);
                }
                catch (Exception ex)
                {
                    CommonHelp.Log("开始上传", ex);
                }
            }
        }

        private void file_UploadCompleted(object sender, UploadFile.UploadCompletedEventArgs e)
        {
            // A failed upload has its entry removed without raising UploadComplete.
            if (e.Error != null)
            {
                // Both branches run on MainPage.CurrentPage's dispatcher, so App.Uploads, which
                // the upload list is bound to, is changed on that thread.
                MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var t = App.Uploads.FirstOrDefault(m => m.Filename == Path.GetFileName(e.FileName));
                    if (t != null)
                        App.Uploads.Remove(t);
                }));
                return;
            }
            // On success, RemoveData removes the entry and raises UploadComplete with a null
            // error.
            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action<UploadFile.UploadCompletedEventArgs>(RemoveData), e);
        }

        /// <summary>
        /// Runs on the dispatcher. It finds the entry by the event's bare file name and sets Value
        /// to the reported percentage, so a report of 40 shows 40 of a Total of 100. Events for
        /// names that are no longer listed are ignored.
        /// </summary>
        private static void UpData(UploadFile.UploadProgressEventArgs up)
        {
            try
            {
                var t = App.Uploads.FirstOrDefault(m => m.Filename == Path.GetFileName(up.FileName));
                if (t != null)
                {
                    t.Total = 100;
                    t.Value = up.UploadArge.ProgressPercentage;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传更新进度条", ex);
            }
        }

        /// <summary>
        /// UploadComplete is raised only when an entry was actually removed, so a repeated
        /// completion for the same name raises nothing.
        /// </summary>
        private static void RemoveData(UploadFile.UploadCompletedEventArgs arge)
        {
            try
            {
                var t = App.Uploads.FirstOrDefault(m => m.Filename == Path.GetFileName(arge.FileName));
                if (t != null)
                {
                    App.Uploads.Remove(t);
                    Current.OnUploadComplete(new UpDownManageArgs(null));
                }
            }
            catch (Exception)
            {
                //注：主线程和子线程 同时操作App.Uploads ，主线程已操作完毕，子线程无法操作
                CommonHelp.Log("移除临时数据");
            }
        }

        /// <summary>
        /// Progress can arrive off the UI thread, so it is queued to the dispatcher rather than
        /// touching App.Uploads here.
        /// </summary>
        private void file_UploadProgress(object sender, UploadFile.UploadProgressEventArgs e)
        {
            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action<UploadFile.UploadProgressEventArgs>(UpData), e);
        }

        /// <summary>
        /// Registers and starts one download. The entry is named newFileName when that is given,
        /// otherwise the bare name of filename. For example, filename "files/report.pdf" with a
        /// null newFileName is listed as "report.pdf", and that name is also passed to
        /// DownloadFile.FileDownload.
        /// </summary>
        public void FileDownload(string filename, string saveName, string newFileName)
        {
            lock (App.Downloads)
            {
                try
                {
                    // Duplicate check on the name the entry is stored under, under the same lock as
                    // the Add.
                    var up = App.Downloads.FirstOrDefault(m => m.Filename == (string.IsNullOrEmpty(newFileName) ? Path.GetFileName(filename) : newFileName));
                    if (up != null)
                        return;
                    var download = new UpDownManage.DownloadManage();
                    download.SortName = string.IsNullOrEmpty(newFileName) ? Path.GetFileName(filename) : newFileName;
                    download.Filename = string.IsNullOrEmpty(newFileName) ? Path.GetFileName(filename) : newFileName;
                    download.IsComplete = false;
                    download.Total = 100;
                    download.Value = 0;
                    download.SaveName = saveName;
                    download.Speed = "0KB/s";
                    var downloadimg = new Image();
                    downloadimg.Width = 50;
                    downloadimg.Height = 50;
                    var icon = SystemIcon.GetIcon(download.Filename, true);
                    var bmp = icon.ToBitmap();
                    var p = bmp.GetHbitmap();
                    var imageSource = Imaging.CreateBitmapSourceFromHBitmap(p, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    download.Image = imageSource;
                    SystemIcon.DeleteObject(p);
                    bmp.Dispose();
                    icon.Dispose();
                    App.Downloads.Add(download);
                    var file = new DownloadFile();
                    file.DownloadCompleted += down_DownloadCompleted;
                    file.DownloadProgress += down_DownloadProgress;

                    // Progress and completion events only find this entry when the bare name of
                    // their FileName equals the name stored above.
                    file.FileDownload(filename, saveName, download.SortName, null);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Download events are queued through DataCacheHelper.CurrentMainPage2's dispatcher,
        /// whereas upload events use MainPage.CurrentPage's dispatcher.
        /// </summary>
        private void down_DownloadProgress(object sender, DownloadFile.DownloadProgressEventArgs e)
        {
            
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownloadFile.DownloadProgressEventArgs>(UpData), e);
        }

        /// <summary>
        /// Failed and successful downloads both go to RemoveData, with any error carried in the
        /// event args.
        /// </summary>
        private void down_DownloadCompleted(object sender, DownloadFile.DownloadCompletedEventArgs e)
        {
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<DownloadFile.DownloadCompletedEventArgs>(RemoveData), e);
        }

        public event EventHandler<UpDownManageArgs> DownloadComplete;

        /// <summary>
        /// Raises DownloadComplete, whose args carry the error the download reported; nothing
        /// happens when no handler is attached.
        /// </summary>
        public void OnDownloadComplete(UpDownManageArgs e)
        {
            if (DownloadComplete != null)
                DownloadComplete(this, e);
        }

        /// <summary>
        /// Applies the same toggle as for uploads, using downMsg and the download list.
        /// </summary>
        private void Downloads_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                if (App.Downloads.Count == 0)
                {
                    this.downMsg.Visibility = Visibility.Visible;
                    this.download.Visibility = Visibility.Collapsed;
                }
                else
                {
                    this.downMsg.Visibility = Visibility.Collapsed;
                    this.download.Visibility = Visibility.Visible;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This overload is chosen by the download event type. DownloadArge is assigned to Value as
        /// it stands and is shown against a Total of 100.
        /// </summary>
        private static void UpData(DownloadFile.DownloadProgressEventArgs down)
        {
            try
            {
                var t = App.Downloads.FirstOrDefault(m => m.Filename == Path.GetFileName(down.FileName));
                if (t != null)
                {
                    t.Total = 100;
                    t.Value = down.DownloadArge;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("更新进度条", ex);
            }
        }

        /// <summary>
        /// DownloadComplete is raised only if an entry with the event's bare file name is still
        /// listed.
        /// </summary>
        private static void RemoveData(DownloadFile.DownloadCompletedEventArgs down)
        {
            try
            {
                var t = App.Downloads.FirstOrDefault(m => m.Filename == Path.GetFileName(down.FileName));
                if (t != null)
                {
                    // Removes the entry before raising DownloadComplete with the download's error.
                    App.Downloads.Remove(t);
                    Current.OnDownloadComplete(new UpDownManageArgs(down.Error));
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("移除数据", ex);
            }
        }

        private void BtnSuspend_Click_1(object sender, RoutedEventArgs e)
        { }

        private void BtnContinue_Click_1(object sender, RoutedEventArgs e)
        { }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Delegates the close to MainPage.CurrentPage.CommHide.
            MainPage.CurrentPage.CommHide();
        }

        /// <summary>
        /// Records which animation the next click runs. False means the next click runs the
        /// three-frame animation and shows the right arrow.
        /// </summary>
        private bool IsClick = false;

        /// <summary>
        /// Animates Canvas.Right of the element named by this control's Name. When IsClick is
        /// false, Right reaches -378 at 0.2 s, -20 at 0.5 s and 0 at 0.6 s. Otherwise, because key
        /// frames play in KeyTime order, Right reaches 0 at 0.2 s and -378 at 0.6 s.
        /// </summary>
        private void Path_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                lock (this)
                {
                    var da = new DoubleAnimationUsingKeyFrames();
                    if (!IsClick)
                    {
                        var one = new EasingDoubleKeyFrame(-378, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2)));
                        var tow = new EasingDoubleKeyFrame(-20, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.5)));
                        var three = new EasingDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.6)));
                        da.KeyFrames.Add(one);
                        da.KeyFrames.Add(tow);
                        da.KeyFrames.Add(three);
                        IsClick = true;
                        this.NavImg.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/upload/right.png", UriKind.RelativeOrAbsolute));
                    }
                    else
                    {
                        var one = new EasingDoubleKeyFrame(-378, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.6)));
                        var two = new EasingDoubleKeyFrame(0, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.2)));
                        da.KeyFrames.Add(one);
                        da.KeyFrames.Add(two);
                        IsClick = false;
                        this.NavImg.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/upload/left.png", UriKind.RelativeOrAbsolute));
                    }
                    var story = new Storyboard();
                    // The target is set by name, so Begin against
                    // MainPageViewModel.CurrentMainPage needs this control's Name to resolve in
                    // that page's name scope.
                    Storyboard.SetTargetName(da, Name);
                    Storyboard.SetTargetProperty(da, new PropertyPath(Canvas.RightProperty));
                    story.Children.Add(da);
                    story.Begin(SchoolbagControl.ViewModel.MainPageViewModel.CurrentMainPage);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("展开隐藏动画", ex);
            }
        }

        /// <summary>
        /// One row of either list. Total, Value, IsComplete and Speed raise PropertyChanged when
        /// set, so bound progress displays update. SortName, Filename, SaveName and Image do not
        /// raise it, and FileUpload and FileDownload set them before the entry is added.
        /// </summary>
        public class DownloadManage : NotificationObject
        {
            public string SortName
            {
                get;
                set;
            }
            public string Filename
            {
                get;
                set;
            }

            public string SaveName
            {
                get;
                set;
            }

            public ImageSource Image
            {
                get;
                set;
            }

            /// <summary>
            /// There is no equality check, so every set raises PropertyChanged even when the value
            /// is unchanged.
            /// </summary>
            private double _Total ;
            public double Total
            {
                get { return _Total; }
                set
                {
                    _Total = value;
                    RaisePropertyChanged("Total");
                }
            }

            private double _Value ;
            public double Value
            {
                get { return _Value; }
                set
                {
                    _Value = value;
                    RaisePropertyChanged("Value");
                }
            }

            private bool _IsComplete ;
            public bool IsComplete
            {
                get { return _IsComplete; }
                set
                {
                    _IsComplete = value;
                    RaisePropertyChanged("IsComplete");
                }
            }

            private string _Speed;
            public string Speed
            {
                get { return _Speed; }
                set
                {
                    _Speed = value;
                    RaisePropertyChanged("Speed");
                }
            }
        }

        /// <summary>
        /// Carries the outcome of a finished transfer. Uploads always pass null, and downloads pass
        /// whatever error DownloadFile reported.
        /// </summary>
        public class UpDownManageArgs : EventArgs
        {
            public UpDownManageArgs(Exception error)
            {
                Error = error;
            }
            public Exception Error
            {
                get;
                set;
            }
        }
    }
}
