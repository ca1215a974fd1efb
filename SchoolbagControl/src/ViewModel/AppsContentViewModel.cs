/*
 * View model for the app area. It keeps a static list of installed function buttons and a static
 * app cache, both shared by every instance, wires the load, wheel and resize commands, and
 * animates horizontal paging. Resize requests, each install or uninstall, and load requests made
 * while an area ID is set all queue InitApps on the main page's dispatcher. Changes to the cached
 * spaces therefore show on the UI thread only after the current call returns.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SchoolbagControl.ViewModel
{
    public class AppsContentViewModel : NotificationObject
    {
        public static string ImgResouseURI { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public static string DirID { get; set; }

        #region --屏、页运算
        /// <summary>
        /// PageMove moves this transform; between moves its X offset is expected to sit on whole
        /// multiples of ActualWidth.
        /// </summary>
        private TranslateTransform NavigationPanelTranslateTransform;

        //同步锁
        private static readonly object objLock = new object();

        /// <summary>
        /// 安装的应用集合
        /// </summary>
        public static List<FunctionBtn> InstallFunctioned { get; set; }

        //当前页面是第几页
        private int CurrentPageIndex { get; set; }

        //页的最大值
        private int MaxPageIndex { get; set; }

        private int _ActualWidth;

        private int _ActualHeight;

        /// <summary>
        /// 缓存应用资源
        /// </summary>
        public static Dictionary<string, FunctionBtn> LoadedMemoryApp = new Dictionary<string, FunctionBtn>();

        public static AppsContentViewModel AppContent { get; set; }

        /// <summary>
        /// Width of one page in pixels; PageMove uses it as the distance per page step.
        /// </summary>
        public int ActualWidth
        {
            get { return _ActualWidth; }
            set
            {
                _ActualWidth = value;
                RaisePropertyChanged("ActualWidth");
            }
        }

        public int ActualHeight
        {
            get { return _ActualHeight; }
            set
            {
                _ActualHeight = value;
                RaisePropertyChanged("ActualHeight");
            }
        }

        #endregion --屏、页运算

        #region --内容加载后事件

        public AppsContentViewModel()
        {
            // The list is static and replaced on each construction, so creating another instance
            // discards the list that earlier instances held.
            InstallFunctioned = new List<FunctionBtn>();
            Init();
            EventInit();
        }

        #region Events

        #region EventInit

        private void EventInit()
        {
            // The ?? keeps any command already assigned; the wheel command reuses the load
            // handler, so wheel input also reloads apps.
            this.LoadedCommand = this.LoadedCommand ?? new RelayCommand(() => AppsContent_Loaded());//加载
            this.MouseWheelCommand = this.MouseWheelCommand ?? new RelayCommand(() => AppsContent_Loaded());//放大缩小
            this.SizeChangedCommand = this.SizeChangedCommand ?? new RelayCommand(() => UCAppsContent_SizeChanged());//大小改变
        }

        #endregion EventInit

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand MouseWheelCommand { get; set; }

        public RelayCommand SizeChangedCommand { get; set; }

        #endregion Events

        /// <summary>
        /// 加载安装app
        /// </summary>
        private void AppsContent_Loaded()
        {
            if (MainPage.CurrentPage != null)
            {
                IsMouseWheel = true;
            }
            else
            {
                IsMouseWheel = false;
            }

            if (!string.IsNullOrEmpty(DirID) && MainPage.CurrentPage != null)
            {
                // BeginInvoke queues InitApps on the page's UI thread and returns at once; the
                // argument is the DirID value at the time of queuing.
                MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action<string>(InitApps), DirID);
            }
        }

        /// <summary>
        /// 大小改变事件
        /// </summary>
        private void UCAppsContent_SizeChanged()
        {
            // Queues the parameterless InitApps, which neither resets the space ID nor clears the
            // installed list.
            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(InitApps));
        }

        private void border_MouseDown()
        {
        }

        private void LayoutRoot_MouseWheel()
        {
        }

        private void Init()
        {
            this.ShowborderWidth = 100;
        }

        #endregion --内容加载后事件

        /// <summary>
        /// 初始化应用
        /// </summary>
        public void InitApps()
        {
        }

        /// <summary>
        /// 初始化应用
        /// </summary>
        /// <param name="spaceID"></param>
        public void InitApps(string spaceID)
        {
            // Stores the area ID in the shared cache and empties the installed list before
            // rebuilding; any exception is logged here and not rethrown.
            try
            {
                DataCacheHelper.SpaceID = spaceID;
                InstallFunctioned.Clear();
                InitApps();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("安装应用", ex);
            }
        }

        #region --屏、页运算,页划过渡动画

        /// <summary>
        /// Static flag shared by all instances, set again on each load depending on whether a main
        /// page exists.
        /// </summary>
        private static bool IsMouseWheel = false;

        private void Draw(int pageCount)
        {
        }

        private void PageMove(int i, int page)
        {
            lock (objLock)
            {
                double transX = NavigationPanelTranslateTransform.X;

                // X is on a page boundary only when it is a whole multiple of ActualWidth; any
                // other value means a move is still animating, so the call is ignored. With an
                // ActualWidth of 0 the remainder is NaN, and the call also returns.
                if (transX % ActualWidth != 0)
                    return;

                double targetX = 0;
                // An i of 1 slides content right toward earlier pages, and an i of 2 slides it
                // left toward later ones; any other i animates back to X = 0 and leaves the index
                // unchanged. Example: width 800, X -1600, current page 2, target page 0 and i 1
                // give a target of 0, and the index becomes 0.
                if (i == 1)
                {
                    targetX = transX + ActualWidth * Math.Abs(page - CurrentPageIndex);
                }
                else if (i == 2)
                {
                    targetX = transX - ActualWidth * Math.Abs(page - CurrentPageIndex);
                }

                DoubleAnimation animationT = new DoubleAnimation(transX, targetX, TimeSpan.FromMilliseconds(300));
                // The index changes only when the animation finishes, which happens outside the
                // lock; Draw is then called with MaxPageIndex.
                animationT.Completed += (o1, e1) =>
                {
                    if (i == 1)
                    {
                        CurrentPageIndex -= Math.Abs(page - CurrentPageIndex);
                    }
                    else if (i == 2)
                    {
                        CurrentPageIndex += Math.Abs(page - CurrentPageIndex);
                    }

                    Draw(MaxPageIndex);
                };

                NavigationPanelTranslateTransform.BeginAnimation(TranslateTransform.XProperty, animationT);
            }
        }

        #endregion --屏、页运算

        #region --页面窗口更改设置、使用FunctionBtn代替插入应用的方式。

        private System.Windows.Visibility _ShowborderVisibility;

        public System.Windows.Visibility ShowborderVisibility
        {
            get { return _ShowborderVisibility; }
            set
            {
                _ShowborderVisibility = value;
                RaisePropertyChanged("ShowborderVisibility");
            }
        }

        private double _ShowborderWidth;

        public double ShowborderWidth
        {
            get { return _ShowborderWidth; }
            set
            {
                _ShowborderWidth = value;
                RaisePropertyChanged("ShowborderWidth");
            }
        }

        private UIElementCollection _Childrens;

        public UIElementCollection Childrens
        {
            get { return _Childrens; }
            set
            {
                _Childrens = value;
                RaisePropertyChanged("Childrens");
            }
        }

        /// <summary>
        /// 卸载Uninstall应用
        /// </summary>
        /// <param name="appID"></param>
        public void UninstallApp(string appID)
        {
            AppProduct appProduct = null;
            foreach (Space space in DataCacheHelper.AllSpaces.Values)
            {
                if (space.Apps != null && space.Apps.Count > 0)
                {
                    // SingleOrDefault throws if one space holds two apps with the same ID; only
                    // the first space that contains the app loses it.
                    appProduct = space.Apps.SingleOrDefault(app => app.ID == appID);
                    if (appProduct != null)
                    {
                        space.Apps.Remove(appProduct);
                        break;
                    }
                }
            }
            // The refresh is queued even when no app matched.
            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(InitApps));
        }

        /// <summary>
        /// 安装新应用
        /// </summary>
        public void InstallApp(string appID)
        {
            FunctionBtn fb = new FunctionBtn();
            fb.FunctionID = appID;

            // Inserts before the last button, so an existing final entry stays last. With 3
            // buttons the new one goes to index 2, and Math.Max turns the empty-list index of -1
            // into 0.
            InstallFunctioned.Insert(Math.Max(0, InstallFunctioned.Count - 1), fb);

            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(InitApps));
        }

        /// <summary>
        /// 安装新应用
        /// </summary>
        public void InstallApp(AppProduct app)
        {
            // Adds the app to the first space whose ID matches; if none matches, the app is not
            // stored, but the refresh below still runs.
            foreach (Space space in DataCacheHelper.AllSpaces.Values)
            {
                if (space.ID == app.SpaceID)
                {
                    space.Apps.Add(app);
                    break;
                }
            }

            MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(InitApps));
        }

        #endregion --页面窗口更改设置、使用FunctionBtn代替插入应用的方式。
    }
}
