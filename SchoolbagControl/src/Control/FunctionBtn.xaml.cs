/*
 * Desktop icon for one app: setting FunctionID looks the app up in the cached data and shows its
 * name and icon, and a click opens it. The ID "1000" is a placeholder that shows the add-app text
 * and opens the app store. Lookup checks regular apps first, then the current space, then every
 * space. A click routes regular apps to their panel on the main page by name, resource-folder apps
 * to the bookshelf, and the rest to a web-app window registered with the process manager, reusing
 * a window already open.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// 桌面上的应用图标。FunctionID 为应用 ID（"1000" 为添加应用），单击打开应用。
    /// </summary>
    public partial class FunctionBtn : UserControl
    {
        public enum FunctionBtnType
        {
            View,
            DownLoad,
            Add
        }

        /// <summary>
        /// 单击时是否打开应用（应用管理中只用双击卸载）
        /// </summary>
        private bool canOpen = true;

        public string AppName
        {
            get { return appName.Text; }
            set { appName.Text = value; }
        }
        public string OrganId { get; set; }
        public string SpaceId { get; set; }
        public string UserId { get; set; }
        public FunctionBtnType BtnType { get; set; }

        private string _FunctionID;
        public string FunctionID
        {
            get { return _FunctionID; }
            set
            {
                // Setting the ID refreshes name and icon at once, from whatever DataCacheHelper
                // holds at that moment, so the cache must be filled before the ID is assigned.
                _FunctionID = value;
                SetIcon();
            }
        }

        public FunctionBtn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Pass false for a display-only icon whose clicks are ignored.
        /// </summary>
        public FunctionBtn(bool canOpen)
            : this()
        {
            this.canOpen = canOpen;
        }

        /// <summary>
        /// 查找应用，显示图标与名称
        /// </summary>
        private void SetIcon()
        {
            // The add-app placeholder has no image; its text block stands in for one.
            if (_FunctionID == "1000")
            {
                addText.Visibility = Visibility.Visible;
                img.Source = null;
                AppName = "添加应用";
                return;
            }
            addText.Visibility = Visibility.Collapsed;
            AppProduct app = FindApp(_FunctionID);
            // An unknown ID leaves the previous name and image in place.
            if (app == null) return;
            AppName = app.Name;
            try
            {
                string path = CommonHelp.GetAppImageByAppID(_FunctionID);
                // An unset or missing image path keeps the current image rather than throwing.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    BitmapImage bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad reads the whole file during EndInit and lets it go, so the icon file
                    // is not held open and can later be replaced or deleted.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.UriSource = new Uri(path);
                    bitmap.EndInit();
                    img.Source = bitmap;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("应用图标", ex);
            }
        }

        /// <summary>
        /// 当前空间的应用或常用应用
        /// </summary>
        private static AppProduct FindApp(string appID)
        {
            if (string.IsNullOrEmpty(appID)) return null;
            // A regular app wins over a space app with the same ID.
            if (DataCacheHelper.RegularApps.ContainsKey(appID)) return DataCacheHelper.RegularApps[appID];
            if (DataCacheHelper.AllSpaces == null) return null;
            Space space;
            // Prefers the current space's copy; an unset or unknown SpaceID falls through to
            // searching all spaces.
            if (DataCacheHelper.SpaceID != null && DataCacheHelper.AllSpaces.TryGetValue(DataCacheHelper.SpaceID, out space)
                && space != null && space.Apps != null)
            {
                AppProduct app = space.Apps.FirstOrDefault(a => a.ID == appID);
                if (app != null) return app;
            }
            // Takes the first match among the spaces in the order the dictionary yields them,
            // skipping null spaces and spaces without apps.
            return DataCacheHelper.AllSpaces.Values.Where(s => s != null && s.Apps != null)
                                  .SelectMany(s => s.Apps).FirstOrDefault(a => a.ID == appID);
        }

        /// <summary>
        /// 清除消息提示
        /// </summary>
        public void ClearMessage()
        {
            msgCount.Text = "";
            msgBorder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 单击图标：打开应用
        /// </summary>
        public void border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!canOpen) return;
            try
            {
                ViewMainPage main = DataCacheHelper.CurrentMainPage2;
                if (_FunctionID == "1000")
                {
                    // The store data is cleared before loading, so it is fetched again each time
                    // the add icon is clicked.
                    main.SetToCenter(main.Aps);
                    AppStoreViewModel.CleanData();
                    AppStoreViewModel.load();
                    return;
                }
                AppProduct app = FindApp(_FunctionID);
                if (app == null) return;
                // The chosen app ID is recorded globally before opening, whatever kind of app it
                // is.
                DataCacheHelper.AppID = app.ID;
                if (DataCacheHelper.RegularApps.ContainsKey(app.ID))
                {
                    OpenRegularApp(main, app);
                }
                else if (app.AppType == Convert.ToInt32(AppType.Dir))
                {
                    ShowShelf(main);
                }
                else
                {
                    OpenWebApp(app);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("打开应用", ex);
            }
        }

        /// <summary>
        /// 常用应用（DataCacheHelper.SetRegularApps）打开各自的界面
        /// </summary>
        private static void OpenRegularApp(ViewMainPage main, AppProduct app)
        {
            // Dispatches on the display name; a regular app whose name matches no case does
            // nothing.
            switch (app.Name)
            {
                case "我的教案":
                case "我的电脑":
                    // Centres the panel vertically: a 900-high page with a 600-high shelf gives
                    // (900-600)/2 = 150.
                    ViewMainPage.ShowFileManager((main.ActualHeight - main.FileShelf.ActualHeight) / 2);
                    break;
                case "教学黑板":
                    main.ShowBlackBorad();
                    break;
                case "我的黑板":
                    ShowShelf(main);
                    break;
                case "课外练习":
                    main.Hwl.IsUpdate.IsChecked = true;
                    main.SetToCenter(main.Hwl);
                    break;
                case "班级通知":
                    main.Msl.IsUpdate.IsChecked = true;
                    main.SetToCenter(main.Msl);
                    break;
                case "我的课表":
                    main.SetToCenter(main.Cum);
                    break;
            }
        }

        /// <summary>
        /// 书架（资源目录类应用、黑板）
        /// </summary>
        private static void ShowShelf(ViewMainPage main)
        {
            main.ShowShelf((main.ActualHeight - main.ShelfFrame.ActualHeight) / 2);
            // Loaded is queued on the shelf's dispatcher, so it runs after this click handler has
            // returned.
            main.ShelfFrame.Dispatcher.BeginInvoke(new Action(BookShelfViewModel.Loaded), null);
        }

        /// <summary>
        /// 打开网页应用窗口；已打开的应用只激活其窗口。窗口登记在进度管理中。
        /// </summary>
        public static void OpenWebApp(AppProduct app)
        {
            // Apps without a web address are ignored.
            if (app == null || string.IsNullOrEmpty(app.WebURL)) return;
            // Matched by app ID against the registered windows, so repeated clicks bring back the
            // same window instead of opening another.
            ProAppInfo running = ProManageViewModel.progresss.FirstOrDefault(p => p.App.ID == app.ID);
            if (running != null)
            {
                running.WebApp.WindowState = WindowState.Normal;
                running.WebApp.Activate();
                return;
            }
            WebAppView view = new WebAppView();
            WebAppViewModel vm = new WebAppViewModel(view);
            vm.web = app;
            view.DataContext = vm;
            view.Title = app.Name;
            if (app.Width > 0) view.Width = app.Width;
            if (app.Height > 0) view.Height = app.Height;
            // Loading and the drag command wait until the window has loaded.
            view.Loaded += (s, e) => { vm.Loaded(); vm.WindDragCommand.Execute(null); };
            // Registered in the process list, which is what the lookup above searches on later
            // clicks.
            ProManageViewModel.progresss.Add(new ProAppInfo(app, view));
            view.Show();
        }
    }
}
