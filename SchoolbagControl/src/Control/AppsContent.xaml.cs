/*
 * Shows the current space's apps as draggable tiles spread over horizontally sliding pages, with
 * numbered dots below for jumping between pages. InitApps rebuilds everything from
 * DataCacheHelper. It gathers the space's apps, plus in one case the regular apps, and turns each
 * into a FunctionBtn reused from a static cache. It then splits the tiles into FluidWrapPanel
 * pages sized to the control and redraws the dots. Mouse wheel and dot clicks call PageMove, which
 * animates one TranslateTransform shared by all pages. Dropping a dragged tile rewrites the Sort
 * of every tile on that page in memory and, in the background, in the local database; install and
 * uninstall change the cached spaces and then queue a rebuild on the main page's dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.IO.IsolatedStorage;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;
using SchoolbagControl.ViewModel;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.LocalDBData;
using Newtonsoft.Json;
using WPFSpark;

namespace SchoolbagControl.Control
{
    public partial class AppsContent : UserControl
    {
        /// <summary>
        /// Tiles in display order from the last rebuild; the list is static, so every instance
        /// shares it, and each constructor replaces it with an empty list.
        /// </summary>
        public static List<FunctionBtn> InstallFunctioned { get; set; }
        public static string ImgResouseURI { get; set; }
        /// <summary>
        /// 公共数据文件位置
        /// </summary>
        public static string DirID { get; set; }
        /// <summary>
        /// Set to the most recently constructed instance.
        /// </summary>
        public static AppsContent AppContent { get; set; }
        /// <summary>
        /// 1-based number of the page now in view; InitApps resets it to 1 and PageMove's animation
        /// callback moves it.
        /// </summary>
        private int CurrentPageIndex { get; set; }
        /// <summary>
        /// Number of pages built by the last InitApps; it is 0 when the control had no room for a
        /// tile.
        /// </summary>
        private int MaxPageIndex { get; set; }

        /// <summary>
        /// Used only so SortLocalSave can be started with BeginInvoke off the UI thread.
        /// </summary>
        private delegate void LocalHandler(FunctionBtn btn, int index);
        private LocalHandler SortLocalData;

        public AppsContent()
        {           
            InitializeComponent();
            InstallFunctioned = new List<FunctionBtn>();
            this.Loaded += AppsContent_Loaded;
            AppContent = this;               
        }

        void AppsContent_Loaded(object sender, RoutedEventArgs e)
        {
            // The wheel handler goes on the main page rather than on this control, so scrolling
            // anywhere over that page turns pages; without a main page the wheel does nothing.
            if (DataCacheHelper.CurrentMainPage2 != null)
            {
                DataCacheHelper.CurrentMainPage2.MouseWheel += LayoutRoot_MouseWheel;
            }
            // Every size change rebuilds the pages, since the number of tiles per page depends on
            // ActualWidth and ActualHeight.
            this.SizeChanged += UCAppsContent_SizeChanged;
            // The rebuild is queued on the main page's dispatcher; InitApps(string) also copies
            // SpaceID into OgranID.
            if (!string.IsNullOrEmpty(DataCacheHelper.SpaceID))
            {
                //初始化该学校下的应用
                if (DataCacheHelper.CurrentMainPage2 != null)
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<string>(InitApps), DataCacheHelper.SpaceID);
            }
        }

        void UCAppsContent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Rebuilds only once spaces are cached, using the current SpaceID.
            if (DataCacheHelper.AllSpaces.Count > 0)
            {
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(this.InitApps), null);
            }

        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Tag holds the 1-based page number that Draw gave the dot.
            Border bt = sender as Border;
            int page = Convert.ToInt32(bt.Tag);
            // Direction 2 slides forward to a higher page and 1 slides back to a lower one;
            // clicking the current page does nothing.
            if (page > CurrentPageIndex)
            {
                this.PageMove(2, page);
            }
            else if (page < CurrentPageIndex)
            {
                this.PageMove(1, page);
            }

        }

        private void LayoutRoot_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A zero or positive Delta goes back one page and a negative one goes forward; both
            // stop at the first and last page.
            if (e.Delta >= 0)
            {
                if (this.CurrentPageIndex <= 1)
                {
                    return;
                }
                this.PageMove(1, this.CurrentPageIndex - 1);
            }
            else
            {
                if (this.CurrentPageIndex == this.MaxPageIndex)
                {
                    return;
                }
                this.PageMove(2, this.CurrentPageIndex + 1);
            }
        }

        #region 安装显示的数据
        /// <summary>
        /// Static lock around the rebuild, shared by every instance.
        /// </summary>
        private static object lockobject = new object();
        /// <summary>
        /// Tiles kept across rebuilds and keyed by app ID only; a reused tile keeps the user, space
        /// and organ IDs it was created with, and uninstalling does not remove it.
        /// </summary>
        public static Dictionary<string,FunctionBtn> LoadedMemoryApp=new Dictionary<string, FunctionBtn>();
        public void InitApps()
        {
            // Progress stays visible until the rebuild ends or finds no room for a tile.
            Progress.Visibility = System.Windows.Visibility.Visible;
                int pageFunctionCount;
                int pageFunctionCountRow;
                int pageFunctionCountColumn;
            lock (lockobject)
            {
                //当前页面顶端跳转
                foreach (FluidWrapPanel item in NavigationPanel.Children)
                {
                    // Old pages are emptied, including their fluidElements order list, so cached
                    // tiles lose their parent before they are placed again.
                    item.Children.Clear();
                    item.fluidElements.Clear();
                }
                NavigationPanel.Children.Clear();
                MaxPageIndex = 1;
                InstallFunctioned.Clear();
                if (DataCacheHelper.AllSpaces != null && DataCacheHelper.AllSpaces.Count > 0)
                {
                    // Placeholder so btu is never null when its LayoutRoot size is measured below,
                    // even if no tile gets built.
                    FunctionBtn btu = new FunctionBtn();

                    Space currentSpace = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID];
                    if (currentSpace != null && currentSpace.Apps != null && currentSpace.Apps.Count > 0)
                    {
                        // Replaces the space's list with a copy ordered by Sort.
                        currentSpace.Apps = currentSpace.Apps.OrderBy(a => a.Sort).ToList();
                    }
                    var rapps = new List<AppProduct>();
                    // Regular apps are merged in only for a normal space whose ID equals
                    // DataCacheHelper.IsFirst, and only when the user's organization with the
                    // current OgranID is of province type.
                    if(currentSpace!=null &&currentSpace.SpaceType==SpaceType.Nomal && currentSpace.ID == DataCacheHelper.IsFirst)
                    { 
                    if (DataCacheHelper.UserOrgan.Organization.Count(o => o.ID == DataCacheHelper.OgranID && o.OrganType == OrganType.Province) > 0)
                    {
                        // Returns the user's saved position for a regular app from the
                        // RegularAppSort rows that SortLocalSave writes, or the app's default Sort
                        // when none is stored.
                        Func<string, int, int> getAppSort = (appID, appSort) =>
                        {
                            var a = LocalDB.Select<RegularAppSort>(new LocalDB.Params { Field = "AppID", Value = appID },
                                new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID }).SingleOrDefault();
                            if (a != null)
                            {
                                return a.Sort;
                            }
                            else
                            {
                                return appSort;
                            }
                        };
                        foreach (RegularAppProduct ra in DataCacheHelper.RegularApps.Values)
                        {
                            //只有我的应该比较特别。不需要聚合进来。我的应用目前固定。
                            if (ra.ID != "1000")
                            {
                                // Each regular app is copied field by field into a new AppProduct,
                                // with Sort taken from getAppSort.
                                var rab = new AppProduct();
                                rab.ID = ra.ID;
                                rab.AppType = ra.AppType;
                                rab.AppDownloadState = ra.AppDownloadState;
                                rab.AppPreStart = ra.AppPreStart;
                                rab.FileName = ra.FileName;
                                rab.ftpPwd = ra.ftpPwd;
                                rab.ftpUserName = ra.ftpUserName;
                                rab.Height = ra.Height;
                                rab.ImgDownloadState = ra.ImgDownloadState;
                                rab.ImgURI = ra.ImgURI;
                                rab.Name = ra.Name;
                                rab.OrganiztionId = ra.OrganiztionId;
                                rab.OpenGroups = ra.OpenGroups;
                                rab.Sort = getAppSort(ra.ID, ra.Sort);
                                rab.SpaceID = ra.SpaceID;
                                rab.UserType = ra.UserType;
                                rab.Version = ra.Version;
                                rab.WebURL = ra.WebURL;
                                rab.Width = ra.Width;
                                rapps.Add(rab);
                            }
                        }
                    }
                    }
                    // Union drops any space app that AppProduct's default equality finds equal to
                    // an item already in the list.
                    if (currentSpace != null && currentSpace.Apps != null)
                        rapps = rapps.Union(currentSpace.Apps).ToList();
                    if (currentSpace != null && rapps != null && rapps.Count > 0)
                    {                        
                            // Both sources are then ordered together by Sort.
                            rapps = rapps.OrderBy(a => a.Sort).ToList();
                            foreach (AppProduct item in rapps)
                            {
                                if (item != null)
                                {
                                    // A cached tile is reused as is; otherwise a new one is built,
                                    // stamped with the current user, space and organ, and cached.
                                    if (LoadedMemoryApp.TryGetValue(item.ID, out btu))
                                    {
                                        InstallFunctioned.Add(btu);
                                    }
                                    else
                                    {
                                        btu = new FunctionBtn();
                                        btu.FunctionID = item.ID;
                                        btu.UserId = DataCacheHelper.UserInfo.ID;
                                        btu.SpaceId = DataCacheHelper.SpaceID;
                                        btu.OrganId = DataCacheHelper.OgranID;
                                        btu.AppName = item.Name;
                                        // Apps without OpenGroups get no teastu background.
                                        if (!item.OpenGroups)
                                        {
                                            btu.teastu.Background = null;
                                        }
                                        LoadedMemoryApp.Add(item.ID, btu);
                                        InstallFunctioned.Add(btu);
                                    }
                                }
                            }                        
                    }
                    // The "1000" tile is built fresh each time, never cached, and always ends the
                    // list.
                    if (currentSpace == null || currentSpace.SpaceType == SpaceType.Nomal)
                    {
                        btu = new FunctionBtn();
                        btu.FunctionID = "1000";
                        btu.teastu.Background = null;
                        InstallFunctioned.Add(btu);
                    }

                    // Page capacity is how many tiles of the last built tile's LayoutRoot size fit
                    // in the control. Example: a 700-wide, 400-high control with 128 by 128 tiles
                    // gives 3 rows and 5 columns, so 15 per page; 31 tiles then need 31 / 15 = 2
                    // pages plus 1 for the remainder, so 3.
                    pageFunctionCountRow = (int)(this.ActualHeight / btu.LayoutRoot.Height);
                    pageFunctionCountColumn = (int)(this.ActualWidth / btu.LayoutRoot.Width);
                    pageFunctionCount = pageFunctionCountRow * pageFunctionCountColumn;
                    MaxPageIndex = pageFunctionCount == 0
                                      ? 0
                                      : (InstallFunctioned.Count % pageFunctionCount == 0
                                             ? InstallFunctioned.Count / pageFunctionCount
                                             : InstallFunctioned.Count / pageFunctionCount + 1);
                    // Zero capacity, as when the control has no size yet, ends the rebuild with
                    // the dots hidden, no pages in the panel and the page index unchanged.
                    if (MaxPageIndex == 0)
                    {
                        Progress.Visibility = System.Windows.Visibility.Collapsed;
                        showborder.Visibility = System.Windows.Visibility.Hidden;
                        return;
                    }

                    
                    
                    // Position counter over InstallFunctioned, reset after each page.
                    int sort = 0;
                    FluidWrapPanel warpPanelChild = null;

                    for (int i = 1; i <= MaxPageIndex; ++i)
                    {
                        warpPanelChild = new FluidWrapPanel();
                        //添加结束事件获取排序好的顺序，然后重新写入数据库。

                        warpPanelChild.ChangedCompletedEvent += fluidWrapPanel_ChangedCompletedEvent;
                        // Panel slots are fixed at 128 pixels, whatever tile size was measured
                        // above.
                        warpPanelChild.ItemHeight = 128;
                        warpPanelChild.ItemWidth = 128;
                        warpPanelChild.HorizontalAlignment = HorizontalAlignment.Left;
                        warpPanelChild.VerticalAlignment = VerticalAlignment.Top;
                        warpPanelChild.Orientation = System.Windows.Controls.Orientation.Horizontal;
                        warpPanelChild.IsComposing = true;                  
                        warpPanelChild.DragOpacity = .55;
                        warpPanelChild.DragScale = 1;
                        BackEase ease = new BackEase();
                        ease.EasingMode = EasingMode.EaseOut;
                        ease.Amplitude = .99;
                        // This leads to "bounce into place" behavior.
                        warpPanelChild.ElementEasing = ease;
                        // This also leads to something similar to "bounce into place" behavior.
                        warpPanelChild.DragEasing = ease;
                        warpPanelChild.Width = this.ActualWidth;
                        warpPanelChild.Height = this.ActualHeight;
                        warpPanelChild.Name = "warpPanel" + i.ToString();
                        // Page i takes the tiles at 0-based positions from (i - 1) * capacity up
                        // to but not including i * capacity; with 15 per page, page 2 gets
                        // positions 15 to 29.
                        int upIndex = i * pageFunctionCount;
                        int downIndex = (i - 1) * pageFunctionCount;

                        foreach (var child in InstallFunctioned)
                        {
                            // Positions past this page end the scan early.
                            if (sort == upIndex)
                            {
                                break;
                            }
                            if (sort >= downIndex && sort < upIndex)
                            {
                                // A WPF element can have only one parent, so a cached tile still
                                // inside another panel is detached before it is added.
                                if (child.Parent != null && child.Parent is FluidWrapPanel)
                                {
                                    (child.Parent as FluidWrapPanel).Children.Remove(child);
                                }                              
                                warpPanelChild.Children.Add(child);
                            }
                            sort += 1;
                        }
                        sort = 0;
                        this.NavigationPanel.Children.Add(warpPanelChild);
                    }
                }

                //重新排序
                this.CurrentPageIndex = 1;

                this.Draw(MaxPageIndex);

                //滚动
                NavigationPanelTranslateTransform = new TranslateTransform();
                foreach (FrameworkElement item in NavigationPanel.Children)
                {
                    item.RenderTransform = NavigationPanelTranslateTransform;
                }
            }
            Progress.Visibility = System.Windows.Visibility.Collapsed;

        }
    

        /// <summary>
        /// fluidElements holds the new visual order of this page only, so Sort becomes the 0-based
        /// position within the page plus the tile count of the preceding pages.
        /// </summary>
        void fluidWrapPanel_ChangedCompletedEvent(object sender, CompleteEventArgs e)
        {
            try
            {
                var FWP = sender as FluidWrapPanel;
                // Sum of the tile counts on the pages before the one that changed. Example: with
                // 15 tiles per page, the tile now third on page 3 gets Sort 30 + 2 = 32.
                int offset = 0;
                foreach (FluidWrapPanel p in NavigationPanel.Children)
                {
                    if (p == FWP) break;
                    offset += p.Children.Count;
                }
                for (int i = 0; i < FWP.fluidElements.Count; i++)
                {
                    var btn = FWP.fluidElements[i] as FunctionBtn;
                    // The app record is looked up in the current organization's current space; a
                    // tile not found there is looked up among the regular apps.
                    var org = DataCacheHelper.UserOrgan.Organization.Where(o => o.ID == DataCacheHelper.OgranID).SingleOrDefault();
                    var space = org.Spaces.Where(s => s.ID == DataCacheHelper.SpaceID).SingleOrDefault();
                    var app = space.Apps.Where(a => a.ID == btn.FunctionID).SingleOrDefault();
                    if (app == null)
                    {
                        app = DataCacheHelper.RegularApps[btn.FunctionID];
                    }
                    // Sort changes in memory at once, while the database write runs later.
                    app.Sort = offset + i;
                    SortLocalData = new LocalHandler(SortLocalSave);
                    // BeginInvoke on the delegate runs SortLocalSave on a thread-pool thread, one
                    // call per tile, so the writes may run concurrently and in any order.
                    SortLocalData.BeginInvoke(btn, offset + i, null, null);
                }
            }
            catch (Exception ex)
            {
                // Any exception ends the loop for the remaining tiles and is only logged.
                CommonHelp.Log("拖动完毕", ex);
            }
        }
        /// <summary>
        /// Saves one tile's new position. A matching AppInfoLocal row for the tile's organ, app,
        /// space and user gets its Sort updated. Failing that, a regular app gets its per-user
        /// RegularAppSort row updated or inserted, and InitApps reads that row back; other apps are
        /// not saved.
        /// </summary>
        void SortLocalSave(FunctionBtn btn,int index)
        {
          
            try
            {
                // Serializes the saves started in parallel by the drag handler, so one tile's
                // select and update or insert do not interleave with another's.
                lock (this)
                {

                    var localData = LocalDB.Select<AppInfoLocal>(
                                        new LocalDB.Params { Field = "OrganID", Value = btn.OrganId },
                                        new LocalDB.Params { Field = "AppID", Value = btn.FunctionID },
                                        new LocalDB.Params { Field = "SpaceID", Value = btn.SpaceId },
                                        new LocalDB.Params { Field = "UserID", Value = btn.UserId }).SingleOrDefault();



                    if (localData != null)
                    {
                        localData.Sort = index;
                        LocalDB.Update<AppInfoLocal>(localData,
                                                     new LocalDB.Params { Field = "OrganID", Value = btn.OrganId },
                                                     new LocalDB.Params { Field = "AppID", Value = btn.FunctionID },
                                                     new LocalDB.Params { Field = "SpaceID", Value = btn.SpaceId },
                                                     new LocalDB.Params { Field = "UserID", Value = btn.UserId });
                    }
                    //系统应用写入一个本人的数据目录。或者写入文件。考虑到打印应用在企业与教师空间存在的情况。
                    //为方便，还是写入本地吧。
                    else
                    {
                        if(DataCacheHelper.RegularApps.Keys.Contains(btn.FunctionID))//Regular app
                        {
                            var localSort =
                                LocalDB.Select<RegularAppSort>(new LocalDB.Params { Field = "AppID", Value = btn.FunctionID },
                                                               new LocalDB.Params
                                                               {
                                                                   Field = "UserID",
                                                                   Value = btn.UserId
                                                               }).SingleOrDefault();
                            if (localSort != null)
                            {
                                localSort.Sort = index;
                                LocalDB.Update<RegularAppSort>(localSort, new LocalDB.Params
                                                                               { Field = "AppID", Value = btn.FunctionID },
                                                                               new LocalDB.Params
                                                                               {
                                                                                   Field = "UserID",
                                                                                   Value = btn.UserId
                                                                               });
                            }
                            else
                            {
                                // The first saved position for this user and regular app creates
                                // its row.
                                localSort=new RegularAppSort();
                                localSort.Sort = index;
                                localSort.UserID = btn.UserId;
                                localSort.AppID = btn.FunctionID;
                                localSort.AppName = btn.AppName;
                                LocalDB.Insert<RegularAppSort>(localSort);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the tile's stored position stays as it was.
                CommonHelp.Log("拖动完毕，记录到本地数据库", ex);
            }

        }

        /// <summary>
        /// 安装应用
        /// </summary>
        /// <param name="spaceID"></param>
        public void InitApps(string spaceID)
        {
            try
            {
                // Sets both OgranID and SpaceID to the given ID before rebuilding; any error from
                // the rebuild is logged rather than thrown.
                DataCacheHelper.OgranID = spaceID;
                DataCacheHelper.SpaceID = spaceID;
                InstallFunctioned.Clear();
                this.InitApps();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("安装应用", ex);
            }
        }
        #endregion

        #region 滚动
        /// <summary>
        /// 画页面底部分页标记
        /// </summary>
        /// <param name="pageCount"></param>
        private void Draw(int pageCount)
        {
            // Old dots are removed, so each call redraws them all with the current page
            // highlighted.
            ShowPageCount.Children.Clear();
            // A single page shows no dots; InitApps never calls this with 0 because it returns
            // earlier.
            if (pageCount == 1)
            {
                showborder.Visibility = Visibility.Hidden;
                return;
            }
            else
            {
                showborder.Visibility = Visibility.Visible;
            }
            // Width is (pageCount + 1) * 22, for example 88 for 3 pages; each dot takes 24 pixels
            // with its 2-pixel margin on each side.
            showborder.Width = (pageCount + 1) * 22;
            for (int i = 0; i < pageCount; i++)
            {
                TextBlock nxt = new TextBlock();
                nxt.Text = Convert.ToString(i + 1);
                nxt.TextAlignment = TextAlignment.Center;
                nxt.FontSize = 15;
                Ellipse ple = new Ellipse();
                // The current page's circle is opaque white and the others are almost transparent.
                if (this.CurrentPageIndex == i + 1)
                {
                    ple.Fill = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                }
                else
                {
                    ple.Fill = new SolidColorBrush(Color.FromArgb(22, 22, 22, 22));
                }
                ple.Height = 20;
                ple.Width = 20;


                // The circle is painted through a VisualBrush as the Border background, so the
                // page number sits on top as the Border's child.
                VisualBrush visualBrush = new VisualBrush();
                visualBrush.Visual = ple;

                Border pnext = new Border();
                pnext.Margin = new Thickness(2);
                pnext.Width = 20;
                pnext.Height = 20;
                pnext.Background = visualBrush;
                pnext.Child = nxt;
                // 1-based page number that border_MouseDown reads back.
                pnext.Tag = i + 1;

                pnext.MouseDown += border_MouseDown;
                this.ShowPageCount.Children.Add(pnext);
            }
        }

        /// <summary>
        /// Static lock shared by all instances; it guards only the start of an animation, not its
        /// run.
        /// </summary>
        private static readonly object objLock = new object();

        /// <summary>
        /// 滚动效果
        /// </summary>
        /// <param name="i">向左/向右滚动</param>
        /// <param name="page">下一页的序列</param>
        private void PageMove(int i, int page)
        {
            lock (objLock)
            {
                // An X that is not a whole multiple of the width means a slide is still running,
                // so the request is dropped; this check, not the lock, keeps slides from
                // overlapping.
                double old = NavigationPanelTranslateTransform.X;
                if (old % this.ActualWidth != 0)
                {
                    return;
                }
                double to = 0;
                // Direction 1 raises X to move back and 2 lowers it to move forward, by one width
                // per page skipped. Example: at width 800, going from page 1 to 3 gives 0 - 800 *
                // 2 = -1600. Any other direction leaves the target at 0.
                if (i == 1)
                {
                    to = old + this.ActualWidth * Math.Abs(page - this.CurrentPageIndex);
                }
                else if (i == 2)
                {
                    to = old - this.ActualWidth * Math.Abs(page - this.CurrentPageIndex);
                }
                DoubleAnimation anim = new DoubleAnimation(old, to, TimeSpan.FromMilliseconds(300));
                // The page index changes only when the 300 ms slide ends, and then the dots are
                // redrawn to match; moving from page 3 to page 1 subtracts 2.
                anim.Completed += (o, e) =>
                {

                    if (i == 1)
                    {
                        this.CurrentPageIndex -= Math.Abs(page - this.CurrentPageIndex);
                    }
                    else if (i == 2)
                    {
                        this.CurrentPageIndex += Math.Abs(page - this.CurrentPageIndex);
                    }
                    this.Draw(this.MaxPageIndex);
                };

                NavigationPanelTranslateTransform.BeginAnimation(TranslateTransform.XProperty, anim);
            }
        }
        /// <summary>
        /// Replaced by each rebuild that gets past the size check; PageMove animates its X.
        /// </summary>
        TranslateTransform NavigationPanelTranslateTransform;
        #endregion

        #region 终端卸载应用
        public void UninstallApp(string appID)
        {
            AppProduct app = null;
            // Removes the app from the first cached space that holds it, leaving any other spaces'
            // copies in place; the pages are rebuilt even if no space had it.
            foreach (Space sp in DataCacheHelper.AllSpaces.Values)
            {
                if (sp.Apps != null && sp.Apps.Count != 0)
                {
                    app = sp.Apps.SingleOrDefault(a => a.ID == appID);
                    if (app != null)
                    {
                        sp.Apps.Remove(app);
                        break;
                    }
                }

            }
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(this.InitApps), null);
        }
        #endregion

        #region 终端安装该功能
        public void InstallApp(string appID)
        {
            // The tiles are rebuilt from the spaces, so the app joins the current space.
            InstallApp(new AppProduct { ID = appID, SpaceID = DataCacheHelper.SpaceID });
        }
        #endregion

        #region systemstart
        public void InstallApp(AppProduct app)
        {
            // Adds the app to the cached space named by its SpaceID and rebuilds; an unknown
            // space, or an app ID already in that space, leaves everything unchanged.
            Space sp = DataCacheHelper.AllSpaces.Values.SingleOrDefault(m => m.ID == app.SpaceID);
            if (sp == null) return;
            if (sp.Apps == null)
            {
                sp.Apps = new List<AppProduct>();
            }
            else if (sp.Apps.Exists(m => m.ID == app.ID))
            {
                return;
            }
            sp.Apps.Add(app);
            // AppsManagerViewModel.Init is queued before the rebuild, so the dispatcher runs it
            // first.
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(AppsManagerViewModel.Init), null);
            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(this.InitApps), null);
        }
        #endregion
    }
}
