/*
 * Drives a WPF bookshelf screen that shows either resource tiles (for directory-type apps) or
 * blackboard tiles, laid out as rows of horizontal StackPanels inside the view's BookWrap panel.
 * Nearly all state is static and shared between calls: the bound view, the per-app tile cache in
 * DataCacheHelper.DirFilesData keyed by DataCacheHelper.AppID, the pending result lists, and the
 * last clicked "load more" tile with its surrounding panels. Loads run either as a delegate
 * started with BeginInvoke or as a service call whose CompletedEvent handler unsubscribes itself,
 * and then a bind method rebuilds the rows. Each bind clears BookWrap and re-lays the cached
 * tiles, taking the number of tiles per row from BookWrap.ActualWidth divided by one tile's
 * LayoutRoot.Width and ending with a "load more" tile. The constructor has to run before Loaded or
 * Black, because both use the static view reference it sets.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.SBService;
using SchoolbagControl.View;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// Instance members back the manage, select-all, delete and teacher-filter commands and their
    /// bound captions. The loading and layout code is static and works on whichever view the last
    /// constructed instance stored.
    /// </summary>
    public class BookShelfViewModel : NotificationObject
    {
    
        /// <summary>
        /// FileManage compares the caption against this exact text to decide which mode to switch
        /// into, so changing the text here means changing the comparison as well.
        /// </summary>
        private string _FileMang = "管  理";
        public string FileMang
        {
            get { return _FileMang; }
            set { _FileMang = value; RaisePropertyChanged("FileMang"); }
        }
        /// <summary>
        /// CheckAll switches this caption between the select and cancel texts, and only when the
        /// cached tile list has at least one entry, because the assignment sits inside the loop.
        /// </summary>
        private string _ChekAll = "全  选";
        public string ChekAll
        {
            get { return _ChekAll; }
            set { _ChekAll = value; RaisePropertyChanged("ChekAll"); }
        }
        /// <summary>
        /// Starts Hidden. FileManage sets it Visible on entering manage mode and Hidden on leaving
        /// it.
        /// </summary>
        private Visibility _DelOrCheckALLMang = Visibility.Hidden;
        public Visibility DelOrCheckALLMang
        {
            get { return _DelOrCheckALLMang; }
            set { _DelOrCheckALLMang = value; RaisePropertyChanged("DelOrCheckALLMang"); }
        }
        /// <summary>
        /// Signature of the first directory load, which runs GetLoded off the UI thread through
        /// BeginInvoke.
        /// </summary>
        private delegate void BookShelfHandler(AppProduct app);
        /// <summary>
        /// Non-null while a first directory load is in flight. Loaded returns at once while it is
        /// set, and NewOrgBind resets it to null so a later Loaded can start another load.
        /// </summary>
        private static BookShelfHandler GetBookShelfData;
        private Visibility _FileMangVisb ;
        public Visibility FileMangVisb
        {
            get { return _FileMangVisb; }
            set { _FileMangVisb = value; RaisePropertyChanged("FileMangVisb"); }
        }
        private int CurrentPageIndex
        {
            get;
            set;
        }
        /// <summary>
        /// Tile count used by the most recent layout in NewOrgBind, CheckedBind or NewBind.
        /// </summary>
        private static int MaxIndex
        {
            get;
            set;
        }
        #region 书架通用
        /// <summary>
        /// Looks up the current app by DataCacheHelper.AppID, first in RegularApps and otherwise in
        /// the current space's app list. Directory-type apps clear the shelf, hide the manage
        /// controls and load resources in the background. Every other app is routed to the
        /// blackboard path through Black.
        /// </summary>
        public static void Loaded()
        {
            try
            {
                // Guard against a second directory load while GetBookShelfData still refers to a
                // running one.
                if (GetBookShelfData != null)
                {
                    return;
                }
                AppProduct app=null;
                if (!DataCacheHelper.RegularApps.ContainsKey(DataCacheHelper.AppID))
                {
                    // SingleOrDefault returns null when no app has the ID and throws when several
                    // share it. A null app then throws on the AppType check, and the catch only
                    // logs it.
                    app= DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.SingleOrDefault(m => m.ID == DataCacheHelper.AppID);
                }
                else
                {
                    app = DataCacheHelper.RegularApps[DataCacheHelper.AppID];
                }
                // AppType holds an int, so the enum member is converted before the comparison.
                if (app.AppType == Convert.ToInt32(AppType.Dir))
                {
                    
                    // The old rows are cleared and the manage, filter, select-all and delete
                    // controls are hidden before the asynchronous load starts.
                    _BookShelfView.BookWrap.Children.Clear();
                    _BookShelfView.fManage.Visibility = Visibility.Hidden;
                    _BookShelfView.Check.Visibility = Visibility.Hidden;
                    _BookShelfView.CheckAll.Visibility = Visibility.Hidden;
                    _BookShelfView.Del.Visibility = Visibility.Hidden;
                    // The field is assigned before BeginInvoke so the guard above is already set
                    // by the time the worker starts. GetLodedCallBack runs when GetLoded returns.
                    GetBookShelfData = GetLoded;
                    GetBookShelfData.BeginInvoke(app, GetLodedCallBack, null);
                }
                else
                {
                    // An empty id with mode 0 makes Black use the cached blackboard tiles when
                    // there are any, and fetch BlackNum entries from the service otherwise.
                    Black("", DataCacheHelper.BlackNum, 0);
                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("书架初始化", ex);
            }
        }
        /// <summary>
        /// Runs on a worker thread. With an empty cache it requests the first page of resources,
        /// passing a null last id. With tiles already cached it sets resul to null, which tells
        /// NewOrgBind to re-lay the cache without adding anything.
        /// </summary>
        private static void GetLoded(AppProduct app)
        {
            try
            {
                // Ensures a list exists for the app, because NewOrgBind reads the entry through
                // TryGetValue and then uses the list.
                if (!DataCacheHelper.DirFilesData.ContainsKey(DataCacheHelper.AppID))
                {
                    DataCacheHelper.DirFilesData.Add(DataCacheHelper.AppID, new List<UserControl>());
                }
                if (DataCacheHelper.DirFilesData[DataCacheHelper.AppID].Count == 0)
                {
                    // The handler is attached before the request so the completion cannot be
                    // missed. Loded_CompletedEvent detaches it again.
                    Res.CompletedEvent += Loded_CompletedEvent;
                    Res.GetMoreResource(app.WebURL, null);
                }
                else
                {
                    resul = null;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("资源获取初始化", ex);
            }
        }

        /// <summary>
        /// Completion of the first resource request. It detaches itself, reports an error through
        /// the main page's dispatcher, and stores the page in resul for NewOrgBind.
        /// </summary>
        private static void Loded_CompletedEvent(object sender, CompleteEventArgs e)
        {

            try
            {
                // Detaching first keeps later requests on the shared Res service from calling this
                // handler again.
                Res.CompletedEvent -= Loded_CompletedEvent;
                // The error branch does not return, so execution continues and resul is still
                // taken from e.Result.
                if (e.Error != null)
                {
                    DataCacheHelper.CurrentMainPage2.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                                                   {
                                                       _BookShelfView.BookWrap.Children.Clear();
                                                       //绑定数据失败
                                                       WinBox b = new WinBox("获取数据失败", "提示", 1,2, "确 定", "取 消", 61, 61);
                                                       b.Show();
                                                   }
                        )
                     );
                }
                // "as" gives null when Result is not a List<AppResourceInfo>. Count() on null then
                // throws, and the catch only logs it.
                resul = e.Result as List<AppResourceInfo>;
                // An empty page clears the shelf and leaves resul as the empty list rather than
                // null.
                if (resul.Count() == 0)
                {
                    _BookShelfView.BookWrap.Children.Clear();
                    return;
                }
                if (!DataCacheHelper.DirFilesData.ContainsKey(DataCacheHelper.AppID))
                {
                    DataCacheHelper.DirFilesData.Add(DataCacheHelper.AppID, new List<UserControl>());
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("资源获取初始化完成", ex);

            }
        }
        /// <summary>
        /// Runs when GetLoded returns and binds the static resul as it stands at that moment.
        /// Dispatcher.Invoke blocks this thread until NewOrgBind finishes on the main page's
        /// thread.
        /// </summary>
        public static void GetLodedCallBack(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                DataCacheHelper.CurrentMainPage2.Dispatcher.Invoke(DispatcherPriority.Normal,
                       new Action(() =>
                       {
                           NewOrgBind(resul);
                       }));
            }
        }
        /// <summary>
        /// Items of the first resource page still to be turned into tiles. Null means there is
        /// nothing new to add and only the cache is laid out.
        /// </summary>
        static List<AppResourceInfo> resul = null;//首次未与宫格发生关系
        /// <summary>
        /// The latest load-more page, set by Res_CompletedEvent and read by
        /// BindRes.
        /// </summary>
        static List<AppResourceInfo> result = null; //加载更多
        /// <summary>
        /// Set by the constructor. Every static method reads it, so it always refers to the view of
        /// the last constructed view model.
        /// </summary>
        public static BookShelfView _BookShelfView;

        /// <summary>
        /// Appends a tile for each new resource to the cached list, then lays out the whole cache
        /// into rows followed by a "load more" tile. For example, an ActualWidth of 800 and a tile
        /// width of 150 give 5 tiles per row after int truncation. With 7 cached tiles, (7+1) % 5 =
        /// 3, so there are 8/5+1 = 2 rows: row 0 holds tiles 0–4, row 1 holds tiles 5–6 plus the
        /// "load more" tile.
        /// </summary>
        private static void NewOrgBind(List<AppResourceInfo> resul)
        {
            try
            {
                // Nothing cached and nothing new: the guard is released and the shelf is left
                // empty.
                if (DataCacheHelper.DirFilesData[DataCacheHelper.AppID].Count == 0 && resul == null)
                {
                    GetBookShelfData = null;
                    _BookShelfView.BookWrap.Children.Clear();
                    return;
                }

                // The "load more" tile is built anew on every bind and wired to
                // Res_MouseLeftButtonDown.
                CommUserView u = new CommUserView();
                CommUserViewModel cu = new CommUserViewModel();
                cu.Title = "加载更多";
                cu.ImgSouce = "../Img/BookShelf/More.png";
                cu.RuningVisbi = Visibility.Hidden;
                cu.ImgVisbi = Visibility.Visible;
                u.DataContext = cu;
                u.Margin = new Thickness(20, 0, 2, 0);
                u.MouseLeftButtonDown += Res_MouseLeftButtonDown;
                // The list always exists here, because GetLoded adds it before any request is
                // made.
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                // Created before the loop so the width calculation below has a tile to measure
                // even when resul is null.
                BookUserView userview = new BookUserView();
                //首次加载
                if (resul != null)
                {
                    for (int i = 0; i < resul.Count(); i++)
                    {
                        userview = new BookUserView();
                        BookUserViewModel viewmodel = new BookUserViewModel(userview);
                        userview.DataContext = viewmodel;
                        viewmodel.Imgpath = CommonHelp.GetAppImageByResURL(resul[i].Image);
                        viewmodel.Title = resul[i].Title;
                        viewmodel.SourceID = resul[i].ID;
                        viewmodel.App = resul[i];
                        // Ends as the ID of the last item on the page, which
                        // Res_MouseLeftButtonDown sends as the last id for the next page.
                        appresocefirst = resul[i].ID;
                        List.Add(userview);
                    }
                }
                // Clears the old row panels. The tiles they held still have them as parents, which
                // is handled further down.
                _BookShelfView.BookWrap.Children.Clear();//清除3个小父类，在添加
                if (string.IsNullOrEmpty(DataCacheHelper.AppID))
                {
                    return;
                }
                // The "load more" tile is counted in the row calculation as one extra slot.
                MaxIndex = List.Count;
                // When ActualWidth is smaller than one tile, perpagenum is 0 and the modulo below
                // throws DivideByZeroException, which the catch logs.
                int perpagenum = (int)(_BookShelfView.BookWrap.ActualWidth / userview.LayoutRoot.Width); //计算每一行应该放几个图片
                // Ceiling of (tiles + 1) / perpagenum. With 9 tiles and 5 per row, 10 % 5 = 0
                // gives 2 rows. With 10 tiles, 11 % 5 = 1 gives 3 rows, the last of which holds
                // only the "load more" tile.
                int pagecount = (MaxIndex + 1) % perpagenum == 0 ? (MaxIndex + 1) / perpagenum : ((MaxIndex + 1) / perpagenum + 1);//计算一共会有几行
                StackPanel SP = null;
                for (int index = 0; index < pagecount; index++)
                {
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    // Row index maps to the half-open tile range [perpagenum·index,
                    // perpagenum·(index+1)).
                    int startIndex = perpagenum * index;
                    int endindex = perpagenum * (index + 1);
                    // Scans the whole list for every row and keeps only indexes inside the current
                    // range.
                    for (int i = 0; i < MaxIndex; i++)
                    {
                        if (i >= startIndex && i < endindex)
                        {
                            // A WPF element can have only one logical parent, so a cached tile is
                            // detached from its previous row before it is added here.
                            if (List[i].Parent != null && List[i].Parent is StackPanel)
                            {
                                (List[i].Parent as StackPanel).Children.Remove(List[i]);
                            }
                            List[i].Margin = new Thickness(20, 0, 2, 0);
                            SP.Children.Add(List[i]);
                        }
                    }
                    _BookShelfView.BookWrap.Children.Add(SP);
                    // On the last row, the "load more" tile goes into a new row when the row is
                    // already full, and at the end of the row otherwise.
                    if (index == pagecount - 1)
                    {
                        if (SP.Children.Count >= perpagenum)
                        {
                            SP = new StackPanel();
                            SP.Height = 190;
                            SP.Orientation = Orientation.Horizontal;
                            BitmapImage bit1 = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                            SP.Background = new ImageBrush(bit1);
                            SP.Children.Add(u);
                            _BookShelfView.BookWrap.Children.Add(SP);
                        }
                        else
                        {
                            SP.Children.Add(u);
                        }
                    }
                }
                //若一个也没有
                if (pagecount == 1)
                {
                    // When everything fits in one row, an extra empty shelf row is added beneath
                    // it. BindRes removes that row again when it extends the first row.
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    _BookShelfView.BookWrap.Children.Add(SP);
                }
                // Releases the guard so Loaded can start another load.
                GetBookShelfData = null;
            }

            catch (Exception ex)
            {
                CommonHelp.Log("期刊书架界面绑定", ex);
                GetBookShelfData = null;
            }
        }
        #region 加载更多
        /// <summary>
        /// ID of the last resource tile bound. Res_MouseLeftButtonDown sends it as the last id for
        /// the next page.
        /// </summary>
        private static string appresocefirst = null;
        /// <summary>
        /// The "load more" tile clicked last. The resource path and the blackboard path both use
        /// it, showing its busy look during a load and re-adding it after the new tiles.
        /// </summary>
        static UserControl gg;
        static StackPanel sp;//加在最后要移除的加载更多所在的父容器
        static StackPanel firstSp;//第一个...
        /// <summary>
        /// Captured at click time so the bind methods can check whether the clicked tile sat in the
        /// first row.
        /// </summary>
        static StackPanel parentSp;//加载...的父容器
        /// <summary>
        /// One shared resource service. Each request attaches its own CompletedEvent handler, and
        /// that handler detaches itself.
        /// </summary>
        static IAppRes Res = new AppResService();
        delegate void BookShelfHand(string lastid);
        /// <summary>
        /// Non-null while a resource "load more" is running. BindRes resets it on every exit,
        /// including its catch.
        /// </summary>
        static BookShelfHand GetcommData;
        /// <summary>
        /// Handles a click on the resource "load more" tile. It ignores the click while a load is
        /// running, switches the tile to its busy look, records the tile's row and that row's
        /// parent, and starts GetResMore in the background with GetBindResCallBack as the
        /// continuation.
        /// </summary>
        static void Res_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Ignores clicks while an earlier "load more" is running.
                if (GetcommData != null)
                {
                    return;
                }
                // The next page is requested after the last resource already shown.
                string lastid = appresocefirst;
                // The sender must be a UserControl whose DataContext is a CommUserViewModel.
                // Otherwise the accesses below throw and the catch only logs.
                gg = sender as UserControl;
                (gg.DataContext as CommUserViewModel).ImgVisbi = Visibility.Hidden;
                (gg.DataContext as CommUserViewModel).RuningVisbi = Visibility.Visible;
                (gg.DataContext as CommUserViewModel).Title = "加载中";
                // Panels are captured before anything changes the layout. BindRes compares sp with
                // firstSp later.
                sp = ((sender as UserControl).Parent as StackPanel);
                parentSp = (sp.Parent as StackPanel);
                firstSp = parentSp.Children[0] as StackPanel;
                // The guard is set before BeginInvoke, so a second click is ignored until BindRes
                // clears it.
                GetcommData = GetResMore;
                GetcommData.BeginInvoke(lastid, GetBindResCallBack, null);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("期刊书架加载更多", ex);
            }
        }
        //获取更多资源方法
        private static void GetResMore(string lastID)
        {
            try
            {
                // Resolves the app the same way as Loaded, to get the WebURL the next page is
                // requested from.
                AppProduct app = null;
                if (!DataCacheHelper.RegularApps.ContainsKey(DataCacheHelper.AppID))
                {
                    app = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.SingleOrDefault(m => m.ID == DataCacheHelper.AppID);
                }
                else
                {
                    app = DataCacheHelper.RegularApps[DataCacheHelper.AppID];
                }
                // The handler is attached before the request so the completion cannot be missed.
                // Res_CompletedEvent detaches it.
                Res.CompletedEvent += Res_CompletedEvent;
                Res.GetMoreResource(app.WebURL, lastID);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取更多期刊", ex);
            }

        }
        //获取更多资源完成
        private static void Res_CompletedEvent(object sender, CompleteEventArgs e)
        {
            try
            {
                // An error leaves result null. BindRes then throws on Count() and its catch
                // releases the guard.
                Res.CompletedEvent -= Res_CompletedEvent;
                // Stored before GetResMore returns, so BindRes reads this page.
                result = e.Error == null ? e.Result as List<AppResourceInfo> : null;

                    // The completion may arrive off the UI thread, so the tile is
                    // updated through the view's dispatcher.
                    _BookShelfView.Dispatcher.BeginInvoke(new Action(() =>
                                                      {
                                                          (gg.DataContext as CommUserViewModel).ImgVisbi = Visibility.Visible;
                                                          (gg.DataContext as CommUserViewModel).RuningVisbi = Visibility.Hidden;
                                                          (gg.DataContext as CommUserViewModel).Title = "加载更多";
                                                      }));
            }
            catch (Exception ex)
            {

                CommonHelp.Log("更多资源获取完成", ex);
            }
        }
        //绑定获取更多资源
        public static void GetBindResCallBack(IAsyncResult result)
        {
            // Runs when GetResMore returns. BindRes runs synchronously on the main page's
            // dispatcher and reads the static result.
            if (result.IsCompleted)
            {
                DataCacheHelper.CurrentMainPage2.Dispatcher.Invoke(new Action(BindRes));
            }
        }
        /// <summary>
        /// Adds the new page after the existing tiles. It first fills the row that held the "load
        /// more" tile, then opens new rows, re-adds the "load more" tile at the end, and appends
        /// every new tile to the cache.
        /// </summary>
        private static void BindRes()
        {
            try
            {
                // An empty page hides the "load more" tile for good and releases the guard.
                if (result.Count() == 0)
                {
                    gg.Visibility = Visibility.Hidden;
                    GetcommData = null;
                    return;
                }
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                #region 移除没有加载更多时就存在的那个父容器的"加载更多"
                // When the clicked tile sat in the first row, the shelf had one row plus the empty
                // row NewOrgBind adds beneath it. That empty row is removed here before new rows
                // are appended.
                if (sp == firstSp && parentSp.Children.Count > 1)
                {
                    parentSp.Children.RemoveAt(1);
                }
                // The "load more" tile is taken out so it can be added back after the new tiles.
                sp.Children.Remove(gg);


                #endregion
                #region 将加载更多后的数据添加到第一行中
                int reslength = result.Count();//获取条数
                BookUserView userview = new BookUserView();
                BookUserViewModel viewmodel = new BookUserViewModel(userview);
                userview.DataContext = viewmodel;
                // A throwaway tile is built only to measure the per-row width. It is never added
                // to the shelf.
                int perpagenum = (int)(_BookShelfView.BookWrap.ActualWidth / userview.LayoutRoot.Width); //计算每一行应该放几个图片
                int ss = result.Count() % perpagenum;
                // Number of new rows needed for the whole page, as a ceiling division by
                // perpagenum.
                int xs = ss == 0 ? result.Count() / perpagenum : result.Count() / perpagenum + 1;
                // Checks whether the page overflows the current row once the "load more" tile is
                // counted. For example, with 5 per row, 3 tiles left in sp and 4 new items, 4 + 4
                // − 5 = 3 > 0. Two items fill sp, startln becomes 2, xs is 1, and items 2–3 form a
                // new row. With 1 new item, 1 + 4 − 5 = 0, so the item is simply appended to sp.
                if (result.Count() + (sp.Children.Count + 1) - perpagenum > 0)
                {
                    int startln = 0;
                    // A row that is already full gets nothing here, and startln stays 0.
                    if (sp.Children.Count != perpagenum)//达到每行指定的数目就不再进入了
                    {
                        // Free slots in the current row. The first ww items of the page fill them.
                        int ww = perpagenum - sp.Children.Count;//还需要添加的资源条数
                        for (int i = 0; i < ww; i++)
                        {
                            userview = new BookUserView();
                            viewmodel = new BookUserViewModel(userview);
                            userview.DataContext = viewmodel;
                            viewmodel.Imgpath = CommonHelp.GetAppImageByResURL(result[i].Image);
                            viewmodel.SourceID = result[i].ID;
                            viewmodel.Title = result[i].Title;
                            appresocefirst = result[i].ID;
                            viewmodel.App = result[i];
                            userview.Margin = new Thickness(20, 0, 2, 0);
                            sp.Children.Add(userview);
                            List.Add(userview);
                        } startln = ww;
                    }
                    // Rows are cut by each item's index within the page, not by its offset after
                    // startln. With 5 per row, 8 items and startln 2, row 0 takes items 2–4 and
                    // row 1 takes items 5–7.
                    for (int index = 0; index < xs; index++)
                    {
                        sp = new StackPanel();
                        sp.Height = 190;
                        sp.Orientation = Orientation.Horizontal;
                        BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                        sp.Background = new ImageBrush(bit);

                        int startIndex = perpagenum * index;
                        int endindex = perpagenum * (index + 1);
                        // Items already placed in the current row are skipped by starting at
                        // startln.
                        for (int i = startln; i < reslength; i++)
                        {
                            if (i >= startIndex && i < endindex)
                            {
                                userview = new BookUserView();
                                viewmodel = new BookUserViewModel(userview);
                                userview.DataContext = viewmodel;
                                viewmodel.Imgpath = CommonHelp.GetAppImageByResURL(result[i].Image);
                                viewmodel.SourceID = result[i].ID;
                                viewmodel.Title = result[i].Title;
                                appresocefirst = result[i].ID;
                                viewmodel.App = result[i];
                                userview.Margin = new Thickness(20, 0, 2, 0);
                                sp.Children.Add(userview);
                                List.Add(userview);
                            }
                        }
                        _BookShelfView.BookWrap.Children.Add(sp);
                    }
                }
                else
                {
                    foreach (var item in result)
                    {
                        userview = new BookUserView();
                        viewmodel = new BookUserViewModel(userview);
                        userview.DataContext = viewmodel;
                            viewmodel.Title = item.Title;
                            viewmodel.SourceID = item.ID;
                            viewmodel.Imgpath = CommonHelp.GetAppImageByResURL(item.Image);
                            appresocefirst = item.ID;
                            viewmodel.App = item;
                            userview.Margin = new Thickness(20, 0, 2, 0);
                            sp.Children.Add(userview);
                            List.Add(userview);
                    }
                }
                    // The "load more" tile goes at the end of whichever row sp now refers to: the
                    // last new row, or the original row when nothing overflowed.
                    sp.Children.Add(gg);
                    // Releases the guard so the next "load more" click is accepted.
                    GetcommData = null;
                    #endregion
            }
            catch (Exception ex)
            {
                GetcommData = null;
                CommonHelp.Log("期刊更多资源获取完成", ex);
            }

        }
        #endregion


        #endregion

        #region 书架管理
        /// <summary>
        /// Stores the view in the static field that all loading and layout code uses, then wires
        /// the commands.
        /// </summary>
        public BookShelfViewModel(BookShelfView book)
        {
            // Each new instance replaces the view used by every static method.
            _BookShelfView = book;
            EventInit();
        }
        private void EventInit()
        {
            // "??" keeps commands that are already assigned, so calling EventInit again does not
            // replace them.
            FileManageCommand = FileManageCommand ?? new RelayCommand(() => this.FileManage());
            CheckAllCommand = CheckAllCommand ?? new RelayCommand((obj) => CheckAll(obj));
            DeleteCommand = DeleteCommand ?? new RelayCommand(() => this.Delete());
            CheckTeacherCommand = CheckTeacherCommand ?? new RelayCommand(() => this.CheckTeacher());
        }
        public RelayCommand CheckTeacherCommand { get; set; }
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand CheckAllCommand { get; set; }//全选
        public RelayCommand DeleteCommand { get; set; }//删除
        public RelayCommand FileManageCommand { get; set; }//文件管理命令

        /// <summary>
        /// Toggles manage mode based on the current caption. In manage mode each cached tile shows
        /// its checkbox, and the select-all and delete buttons appear. Each tile's DataContext is
        /// read as BoardUserViewModel; any other type gives null, the access throws, and the catch
        /// only logs.
        /// </summary>
        private void FileManage()
        {
            try
            {
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                // The caption doubles as the mode flag. Because the caption and button states are
                // set inside the loop, an empty cached list leaves them unchanged.
                if (FileMang == "管  理")
                {
                    for (int i = 0; i < List.Count(); i++)
                    {
                        (List[i].DataContext as BoardUserViewModel).IsCheckVisibilit = Visibility.Visible;
                        FileMang = "完成管理";
                        _BookShelfView.CheckAll.Visibility = Visibility.Visible;
                        _BookShelfView.Del.Visibility = Visibility.Visible;
                        DelOrCheckALLMang = Visibility.Visible;
                    }
                }
                else
                {
                    for (int i = 0; i < List.Count(); i++)
                    {
                        (List[i].DataContext as BoardUserViewModel).IsCheckVisibilit = Visibility.Hidden;
                        FileMang = "管  理";
                        _BookShelfView.CheckAll.Visibility = Visibility.Hidden;
                        _BookShelfView.Del.Visibility = Visibility.Hidden;
                        DelOrCheckALLMang = Visibility.Hidden;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("管  理", ex);
            }

        }
        /// <summary>
        /// Teacher ID currently filtered on, or null for no filter. bb_CompletedEvent and
        /// bb_MoreCompletedEvent call CheckBoard again after each load while it is set.
        /// </summary>
        private static string currentTea = null;
        /// <summary>
        /// 筛选
        /// </summary>
        private void CheckTeacher()
        {
            // Builds the teacher picker: a "show all" entry followed by one entry per distinct
            // teacher of the user's first class only, then shows the picker panel.
            try
            {
                // Both the class list and the first class's teacher list must be non-empty.
                // Otherwise a modal notice is shown and nothing else happens.
                if (DataCacheHelper.UserInfo.UserClasses == null || DataCacheHelper.UserInfo.UserClasses.Count == 0)
                {
                  WinBox bd=  new WinBox("当前没有班级信息", "提示", 1, 1, "确 定", "取 消", 61, 61);
                    bd.ShowDialog();
                    return;
                }
                if (DataCacheHelper.UserInfo.UserClasses[0].AllTeachers == null || DataCacheHelper.UserInfo.UserClasses[0].AllTeachers.Count == 0)
                {
                    WinBox bd = new WinBox("当前班级没有教师信息", "提示", 1, 1, "确 定", "取 消", 61, 61);
                    bd.ShowDialog();
                    return;
                }
                // The picker is cleared first so that opening it again does not duplicate entries.
                _BookShelfView.TeasList.Items.Clear();
                TeaEqualityComparer ge = new TeaEqualityComparer();
                // Duplicate teachers are removed using TeaEqualityComparer's notion of equality.
                List<UserEntity> timesList = DataCacheHelper.UserInfo.UserClasses[0].AllTeachers.Distinct(ge).ToList();
                Border allTextBorder = new Border();
                allTextBorder.Background = new SolidColorBrush(Color.FromRgb(252, 252, 252));
                allTextBorder.BorderBrush = new SolidColorBrush(Color.FromRgb(224, 224, 224));
                allTextBorder.BorderThickness = new Thickness(1);
                allTextBorder.Width = 100;
                allTextBorder.Height = 70;
                // bor_MouseLeftButtonDown compares a Border's Tag text with this marker to tell
                // the "show all" entry from a teacher entry.
                allTextBorder.Tag = "showall";
                allTextBorder.MouseLeftButtonDown += bor_MouseLeftButtonDown;
                allTextBorder.Margin = new Thickness(5, 5, 0, 0);
                TextBlock alltext = new TextBlock();
                alltext.HorizontalAlignment = HorizontalAlignment.Center;
                alltext.VerticalAlignment = VerticalAlignment.Center;
                alltext.TextTrimming = TextTrimming.WordEllipsis;
                alltext.ToolTip = "查看全部";
                alltext.Text = "查看全部";
                alltext.FontSize = 16;
                allTextBorder.Child = alltext;
                _BookShelfView.TeasList.Items.Add(allTextBorder);
                foreach (var item in timesList)
                {

                    // A failure while building one teacher's entry is swallowed, so the remaining
                    // teachers are still listed.
                    try
                    {
                        Border bor = new Border();
                        bor.Background = new SolidColorBrush(Color.FromRgb(252, 252, 252));
                        bor.BorderThickness = new Thickness(1);
                        bor.Width = 100;
                        bor.BorderBrush = new SolidColorBrush(Color.FromRgb(224, 224, 224));
                        bor.Height = 70;
                        // CheckBoard matches this ID against the text of each tile's bttext.Tag.
                        bor.Tag = item.ID;
                        bor.MouseLeftButtonDown += bor_MouseLeftButtonDown;
                        bor.Margin = new Thickness(5, 5, 0, 0);
                        TextBlock alltext1 = new TextBlock();
                        alltext1.HorizontalAlignment = HorizontalAlignment.Center;
                        alltext1.VerticalAlignment = VerticalAlignment.Center;
                        alltext1.TextTrimming = TextTrimming.WordEllipsis;
                        alltext1.ToolTip = item.Name;
                        alltext1.Text = item.Name;
                        alltext1.FontSize = 16;
                        bor.Child = alltext1;
                        _BookShelfView.TeasList.Items.Add(bor);
                    }
                    catch
                    {

                    }
                }
                // The picker is shown only after all entries are added. Both click paths collapse
                // it again.
                _BookShelfView.CheckTea.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("筛选", ex);
            }

        }
        /// <summary>
        /// Tiles that passed the last teacher filter. It is rebuilt on every CheckBoard call.
        /// </summary>
        private static List<UserControl> currentList = new List<UserControl>();
        /// <summary>
        /// Handles a click on a picker entry. A Border with a null Tag throws on ToString, and the
        /// catch only logs it.
        /// </summary>
        private void bor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border bor = sender as Border;
                // "Show all" clears the filter and re-lays every cached tile through NewBind with
                // no new data.
                if (bor.Tag.ToString() == "showall")//如果是全部
                {
                    currentTea = null;//清空需要过滤的教师ID
                    NewBind(null);
                    _BookShelfView.CheckTea.Visibility = Visibility.Collapsed;
                    return;
                }
                // Any other entry filters the shelf by that entry's teacher ID.
                CheckBoard(bor.Tag.ToString());
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择教师", ex);
            }

        }
        /// <summary>
        /// Shows only the cached tiles whose bttext.Tag text equals ID, and remembers ID so later
        /// loads apply it again. The cache itself is not changed.
        /// </summary>
        private static void CheckBoard(string ID)
        {
            try
            {
                currentTea = ID;
                // The indexer throws KeyNotFoundException when the app has no cached list, and the
                // outer catch logs it.
                List<UserControl> List = DataCacheHelper.DirFilesData[DataCacheHelper.AppID];
                currentList = new List<UserControl>();
                BlackboardUser item;
                foreach (UserControl U in List)
                {
                    try
                    {
                        item = U as BlackboardUser;
                        // A tile that is not a BlackboardUser makes item null, and the inner catch
                        // skips it along with the rest of its checks.
                        if (item.bttext.Tag.ToString() != ID)
                        {
                            continue;
                        }
                        currentList.Add(U);
                    }
                    catch
                    {

                    }
                }
                // CheckedBind clears BookWrap again, so this clear only matters if CheckedBind
                // throws before reaching its own.
                _BookShelfView.BookWrap.Children.Clear();
                CheckedBind(currentList);
                _BookShelfView.CheckTea.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("筛选操作", ex);
            }


        }
        /// <summary>
        /// Lays out a filtered tile list with a "get newest" tile first and a "load more" tile
        /// last. Its row arithmetic matches NewBind, but it uses the given list instead of the
        /// cache.
        /// </summary>
        private static void CheckedBind(List<UserControl> lst)
        {
            try
            {
                // Both fixed tiles are built anew on each call and wired to the same handlers
                // NewBind uses.
                CommUserView u = new CommUserView();
                CommUserViewModel cu = new CommUserViewModel();
                cu.Title = "获取最新";
                cu.ImgSouce = "../Img/BookShelf/New1.png";
                cu.RuningVisbi = Visibility.Hidden;
                cu.ImgVisbi = Visibility.Visible;
                u.DataContext = cu;
                u.Margin = new Thickness(20, 0, 2, 0);
                u.MouseLeftButtonDown += u_MouseLeftButtonDown;

                CommUserView u2 = new CommUserView();
                CommUserViewModel cu2 = new CommUserViewModel();
                cu2.Title = "加载更多";
                cu2.ImgSouce = "../Img/BookShelf/More.png";
                cu2.RuningVisbi = Visibility.Hidden;
                cu2.ImgVisbi = Visibility.Visible;

                u2.DataContext = cu2;
                u2.Margin = new Thickness(20, 0, 2, 0);

                u2.MouseLeftButtonDown += u2_MouseLeftButtonDown;
                BlackboardUser userview = new BlackboardUser();
                // The rows are cleared before the AppID check, so an empty AppID leaves the shelf
                // blank.
                _BookShelfView.BookWrap.Children.Clear();//清除3个小父类，在添加
                if (string.IsNullOrEmpty(DataCacheHelper.AppID))
                {
                    return;
                }
                // An empty filter result shows a single row holding only the "get newest" and
                // "load more" tiles.
                if ((lst.Count()) == 0 || lst == null)
                {
                    StackPanel emptySP = new StackPanel();
                    emptySP = new StackPanel();
                    emptySP.Height = 190;
                    emptySP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    emptySP.Background = new ImageBrush(bit);
                    emptySP.Children.Add(u);
                    emptySP.Children.Add(u2);
                    _BookShelfView.BookWrap.Children.Add(emptySP);
                    return;
                }
                _BookShelfView.fManage.Visibility = Visibility.Visible;
                _BookShelfView.Check.Visibility = Visibility.Visible;

                // Only the filtered count is used for the rows. The full cache is left untouched.
                MaxIndex = lst.Count;
                int perpagenum = (int)(_BookShelfView.BookWrap.ActualWidth / userview.LayoutRoot.Width); //计算每一行应该放几个图片
                // +2 counts the "get newest" and "load more" tiles. For example, with 5 per row
                // and 4 tiles, 6 % 5 = 1 gives 2 rows: row 0 holds "get newest" plus tiles 0–3,
                // and row 1 holds only "load more".
                int pagecount = (MaxIndex + 2) % perpagenum == 0 ? (MaxIndex + 2) / perpagenum : ((MaxIndex + 2) / perpagenum + 1);//计算一共会有几行
                StackPanel SP = null;
                for (int index = 0; index < pagecount; index++)
                {
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    int startIndex = perpagenum * index;
                    int endindex = perpagenum * (index + 1);
                    for (int i = 0; i < MaxIndex; i++)
                    {
                        // Tile i takes slot i+1, because slot 0 of the first row belongs to the
                        // "get newest" tile.
                        if (i + 1 >= startIndex && i + 1 < endindex)
                        {
                            // i is 0 only while row 0 is being built, so the "get newest" tile is
                            // added exactly once, ahead of the first tile.
                            if (i == 0)
                            {
                                SP.Children.Add(u);
                            }
                            if (lst[i].Parent != null && lst[i].Parent is StackPanel)
                            {
                                (lst[i].Parent as StackPanel).Children.Remove(lst[i]);
                            }
                            lst[i].Margin = new Thickness(20, 0, 2, 0);
                            SP.Children.Add(lst[i]);
                        }
                    }
                    _BookShelfView.BookWrap.Children.Add(SP);
                    if (index == pagecount - 1)
                    {
                        if (SP.Children.Count >= perpagenum)
                        {
                            SP = new StackPanel();
                            SP.Height = 190;
                            SP.Orientation = Orientation.Horizontal;
                            BitmapImage bit1 = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                            SP.Background = new ImageBrush(bit1);
                            SP.Children.Add(u2);
                            _BookShelfView.BookWrap.Children.Add(SP);
                        }
                        else
                        {
                            SP.Children.Add(u2);
                        }
                    }
                }
                //若一个也没有
                if (pagecount == 1)
                {
                    // As in NewBind, a single-row layout gets an empty shelf row beneath it.
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    _BookShelfView.BookWrap.Children.Add(SP);
                }
            }

            catch (Exception ex)
            {
                CommonHelp.Log("黑板书架界面绑定", ex);
            }


        }

        /// <summary>
        /// 全选
        /// </summary>
        private void CheckAll(object obj)
        {
            // The command parameter must be a ToggleButton; anything else makes checkbox null, and
            // the access throws into the logging catch.
            try
            {
                var checkbox = obj as ToggleButton;
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                // Sets IsChecked on every cached tile to match the toggle. Only cached tiles are
                // affected, whether or not a filter is hiding some of them.
                if (checkbox.IsChecked == true)
                {
                    for (int i = 0; i < List.Count(); i++)
                    {
                        (List[i].DataContext as BoardUserViewModel).IsChecked = true;
                        ChekAll = "取  消";
                    }
                }
                else
                {
                    for (int i = 0; i < List.Count(); i++)
                    {
                        (List[i].DataContext as BoardUserViewModel).IsChecked = false;
                        ChekAll = "全  选";
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("全  选", ex);
            }

        }
        /// <summary>
        /// Holds the selected IDs from Delete until Delet_CompletedEvent, which splits it to know
        /// which tiles to remove. It is reset to null on cancel and once the delete completes.
        /// </summary>
        private static string IDs = null;
        /// <summary>
        /// 删除
        /// </summary>
        private void Delete()
        {
            // Collects the IdentityField of each checked cached tile, asks for confirmation, and
            // sends the IDs as one semicolon-separated string to the blackboard service.
            List<UserControl> List = null;
            DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
            // Reset first. Appending to a null string in C# treats it as empty, so the first
            // append produces "A;".
            IDs = null;
            for (int i = 0; i < List.Count(); i++)
            {
                if ((List[i].DataContext as BoardUserViewModel).IsChecked)
                {
                    // Each selected ID is followed by ';'. Selecting A and B gives "A;B;".
                    IDs += string.Format("{0};", (List[i].DataContext as BoardUserViewModel).IdentityField);
                }
            }
            // With nothing selected, a modal notice is shown and no request is sent.
            if (string.IsNullOrEmpty(IDs))
            {
                //请选择要删除的内容
                WinBox b = new WinBox("请选择要删除的数据", "提示", 1, 1, "确 定", "取 消", 61, 61);
                b.ShowDialog();
                return;
            }
            // ShowDialog blocks until the user answers, and IsYes is read afterwards.
            WinBox a = new WinBox("确认删除这些数据？", "提示", 3, 1, "确 定", "取 消", 61, 61);
            a.ShowDialog();
            if (!(bool)a.IsYes)//点取消只是关闭窗体，不进行任何操作
            {
                IDs = null;
                return;
            }
            // Drops the trailing separator, so "A;B;" becomes "A;B" before it is sent.
            IDs = IDs.Remove(IDs.LastIndexOf(";"), 1);
            MsgRequest_DelBBord request = new MsgRequest_DelBBord();
            MsgRequestHeader hearder = new MsgRequestHeader();
            hearder.Token = DataCacheHelper.UserInfo.UserTicket;
            request.Header = hearder;
            request.IDs = IDs.ToString();
            // The handler is attached before the call and detaches itself. It reads the static
            // IDs, which must stay unchanged until the completion arrives.
            bb.CompletedEvent += Delet_CompletedEvent;
            bb.DeleteBord(request);
        }

        /// <summary>
        /// On success, removes the cached tiles whose IdentityField is in IDs and re-lays the shelf
        /// from the cache. On failure, clears IDs and shows a modal notice.
        /// </summary>
        private void Delet_CompletedEvent(object sender, CompleteEventArgs e)
        {
            bb.CompletedEvent -= Delet_CompletedEvent;
            if (e.Error == null)
            {
                // Splitting the string without its trailing separator gives exactly one entry per
                // selected ID.
                string[] IDss = IDs.Split(';');
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                #region 恢复原来内容
                for (int i = 0; i < List.Count(); i++)
                {
                    for (int j = 0; j < IDss.Length; j++)
                    {
                        if ((List[i].DataContext as BoardUserViewModel).IdentityField == IDss[j])
                        {
                            // Removing shifts later tiles down by one, so i is stepped back to
                            // re-examine the same index. For [A,B,C] with A deleted, i goes 0 → −1
                            // → 0 and B is checked next.
                            List.Remove(List[i]);
                            i--;
                            break;
                        }
                    }
                }

                // Cleared so a later Delete starts from an empty selection.
                IDs = null;
                _BookShelfView.BookWrap.Children.Clear();
                NewBind(null);
                #endregion
            }
            else
            {
                //删除失败！
                IDs = null;
                WinBox b = new WinBox("删除失败！", "提示", 1, 1, "确 定", "取 消", 61, 61);
                b.ShowDialog();
            }

        }
        #region 黑板架
        /// <summary>
        /// One shared blackboard service used for first loads, "get newest", "load more" and
        /// delete. Each call attaches a handler that detaches itself on completion.
        /// </summary>
        static IBlackboard bb = new BlackboardImpBeta();
        /// <summary>
        /// Blackboard entry point. Bid is passed on as the id for GetNewBBord, row as the entry
        /// count, and roe set to 1 forces a fetch even when tiles are cached. Otherwise an empty
        /// cache triggers a fetch, and a non-empty one is re-laid from memory.
        /// </summary>
        public static void Black(string Bid, int row, int roe)
        {
            try
            {
                if (!DataCacheHelper.DirFilesData.ContainsKey(DataCacheHelper.AppID))
                {
                    DataCacheHelper.DirFilesData.Add(DataCacheHelper.AppID, new List<UserControl>());
                }
                // Mode 1 is what the "get newest" tile passes, so a refresh always reaches the
                // service.
                if (DataCacheHelper.DirFilesData[DataCacheHelper.AppID].Count == 0 || roe == 1)
                {
                    bb.CompletedEvent += bb_CompletedEvent;
                    bb.GetNewBBord(Bid, row);//判断从后台取（第一次加载，）还是从内存中取（加载我的书架）
                }
                else
                {
                    // Cached tiles are re-laid without a request. This does not apply the teacher
                    // filter.
                    _BookShelfView.BookWrap.Children.Clear();
                    NewBind(null);
                }
            }
            catch
            {
                // Any failure leaves an empty shelf, and nothing is logged.
                _BookShelfView.BookWrap.Children.Clear();
            }


        }
        /// <summary>
        /// Last non-empty GetNewBBord result. NewBind reverses its BBoard array in place, and
        /// u_MouseLeftButtonDown reads that reversed array.
        /// </summary>
        static Msg_ReusltBBord resultfirst;
        /// <summary>
        /// The "get newest" tile clicked last. bb_CompletedEvent restores its normal look whatever
        /// the outcome.
        /// </summary>
        static UserControl newestButton;
        /// <summary>
        /// True while a blackboard "load more" request is running. Clicks on the tile are ignored
        /// until its completion clears the flag.
        /// </summary>
        static bool bbMoreLoading;
        /// <summary>
        /// Completion of a first load or a "get newest" request. The new entries go to the front of
        /// the cache through NewBind, and an active teacher filter is then applied again.
        /// </summary>
        static void bb_CompletedEvent(object sender, CompleteEventArgs e)
        {
            try
            {
                bb.CompletedEvent -= bb_CompletedEvent;
                #region 最新中可能未绑定数据失败
                // Restored before the error check, so the busy look ends even when the request
                // failed.
                if (newestButton != null)
                {
                    (newestButton.DataContext as CommUserViewModel).ImgVisbi = Visibility.Visible;
                    (newestButton.DataContext as CommUserViewModel).RuningVisbi = Visibility.Hidden;
                    (newestButton.DataContext as CommUserViewModel).Title = "获取最新";
                }
                #endregion
                // The shelf is cleared only when nothing is cached, so earlier tiles stay visible
                // after a failed refresh. The non-modal box does not block this handler.
                if (e.Error != null)
                {
                    if (DataCacheHelper.DirFilesData.ContainsKey(DataCacheHelper.AppID) && DataCacheHelper.DirFilesData[DataCacheHelper.AppID].Count == 0)
                    {
                        _BookShelfView.BookWrap.Children.Clear();
                    }
                    //绑定数据失败
                    WinBox b = new WinBox("获取数据失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                    b.Show();

                    return;
                }
                // "as" gives null for any other result type, and the BBoard access then throws
                // into the catch, which clears the shelf.
                Msg_ReusltBBord a = e.Result as Msg_ReusltBBord;

                // No new entries: a non-modal notice is shown, and existing tiles stay unless the
                // cache is empty.
                if (a.BBoard.Length == 0)
                {
                    if (DataCacheHelper.DirFilesData.ContainsKey(DataCacheHelper.AppID) && DataCacheHelper.DirFilesData[DataCacheHelper.AppID].Count == 0)
                    {
                        _BookShelfView.BookWrap.Children.Clear();
                    }
                    WinBox bd = new WinBox("没有数据了", "提示", 1, 2, "确 定", "取 消", 61, 61);
                    bd.Show();
                    return;
                }
                // The manage and filter buttons are shown only once there is blackboard data.
                _BookShelfView.fManage.Visibility = Visibility.Visible;
                _BookShelfView.Check.Visibility = Visibility.Visible;
                resultfirst = a;//第一次加载
                NewBind(a);
                // NewBind first lays out every cached tile, then CheckBoard narrows the view to
                // the filtered teacher.
                if (currentTea != null)//过滤
                {
                    CheckBoard(currentTea);
                }
            }
            catch (Exception ex)
            {
                _BookShelfView.BookWrap.Children.Clear();
                CommonHelp.Log("黑板架获取完成", ex);
            }
        }
        //获取更多资源
        private static void u2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Requests the next page of blackboard entries after the last cached tile, and uses
            // the same captured panels as the resource "load more".
            try
            {
                if (bbMoreLoading)
                {
                    return;
                }
                // The id sent is the ShareID of the last cached tile. NewBind fills ShareID from
                // ShareFileName, while bb_MoreCompletedEvent fills it from the entry's ShareID. An
                // empty cache makes LastOrDefault return null, the access throws, and the flag
                // stays false.
                string lastid = (DataCacheHelper.DirFilesData[DataCacheHelper.AppID].LastOrDefault().DataContext as BoardUserViewModel).ShareID;
                gg = sender as UserControl;
                (gg.DataContext as CommUserViewModel).ImgVisbi = Visibility.Hidden;
                (gg.DataContext as CommUserViewModel).RuningVisbi = Visibility.Visible;
                (gg.DataContext as CommUserViewModel).Title = "加载中";
                sp = ((sender as UserControl).Parent as StackPanel);
                parentSp = (sp.Parent as StackPanel);
                firstSp = parentSp.Children[0] as StackPanel;
                // The flag is set before the handler is attached and the request is sent, so
                // repeated clicks are ignored from this point on.
                bbMoreLoading = true;
                bb.CompletedEvent += bb_MoreCompletedEvent;
                bb.GetMoreBBord(lastid, DataCacheHelper.BlackNum);
            }
            catch (Exception ex)
            {
                bbMoreLoading = false;
                CommonHelp.Log("黑板架加载更多", ex);

            }
        }
        static void bb_MoreCompletedEvent(object sender, CompleteEventArgs e)
        {
            try
            {
                bb.CompletedEvent -= bb_MoreCompletedEvent;
                // The flag is cleared first, so a failure later in this handler still allows
                // another click.
                bbMoreLoading = false;

                (gg.DataContext as CommUserViewModel).ImgVisbi = Visibility.Visible;
                (gg.DataContext as CommUserViewModel).RuningVisbi = Visibility.Hidden;
                (gg.DataContext as CommUserViewModel).Title = "加载更多";
                if (e.Error != null)
                {
                    //绑定数据失败
                    WinBox b = new WinBox("获取数据失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                    b.Show();

                    return;
                }
                Msg_ReusltBBord a = e.Result as Msg_ReusltBBord;
                // An empty page hides the "load more" tile, the same as the resource path.
                if (a.BBoard.Count() == 0)
                {
                    gg.Visibility = Visibility.Hidden;
                    return;
                }
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);
                #region 移除没有加载更多时就存在的那个父容器的"加载更多"
                // Removes the empty row that a single-row layout adds, as in BindRes.
                if (sp == firstSp && parentSp.Children.Count > 1)
                {
                    parentSp.Children.RemoveAt(1);
                }
                sp.Children.Remove(gg);


                #endregion
                #region 将加载更多后的数据添加到第一行中
                int reslength = a.BBoard.Length;//获取条数
                BlackboardUser userview = new BlackboardUser();
                BoardUserViewModel viewmodel = new BoardUserViewModel(userview);
                userview.DataContext = viewmodel;
                // A throwaway tile is built only to measure the per-row width.
                int perpagenum = (int)(_BookShelfView.BookWrap.ActualWidth / userview.LayoutRoot.Width); //计算每一行应该放几个图片
                int ss = a.BBoard.Length % perpagenum;
                int xs = ss == 0 ? a.BBoard.Length / perpagenum : a.BBoard.Length / perpagenum + 1;
                // Same overflow test as BindRes. For example, with 5 per row, 3 tiles left in the
                // row and 4 entries, 4 + 4 − 5 = 3 > 0, so 2 entries fill the row and the other 2
                // start a new row.
                if (a.BBoard.Length + (sp.Children.Count + 1) - perpagenum > 0)
                {
                    int startln = 0;
                    if (sp.Children.Count != perpagenum)//达到每行指定的数目就不再进入了
                    {
                        int ww = perpagenum - sp.Children.Count;//还需要添加的资源条数
                        for (int i = 0; i < ww; i++)
                        {
                            userview = new BlackboardUser();
                            viewmodel = new BoardUserViewModel(userview);
                            userview.DataContext = viewmodel;
                            viewmodel.IdentityField = a.BBoard[i].IdentityField;
                            viewmodel.Title = a.BBoard[i].Title;
                            viewmodel.Tag = a.BBoard[i].Title;
                            viewmodel.SenderID = a.BBoard[i].SendObj;
                            viewmodel.SenderName = a.BBoard[i].SendName.ToString();
                            viewmodel.SendTime = a.BBoard[i].SendTime.ToString();
                            viewmodel.ShareID = a.BBoard[i].ShareID.ToString();
                            viewmodel.Flag = a.BBoard[i].Flag;
                            userview.Margin = new Thickness(20, 0, 2, 0);
                            viewmodel.ImgVisibility = Visibility.Visible;
                            viewmodel.Imgpath = "../Img/BookShelf/bg.png";
                            viewmodel.IsChecked = false;
                            viewmodel.IsCheckVisibilit = Visibility.Hidden;
                            sp.Children.Add(userview);
                            List.Add(userview);
                        } startln = ww;
                    }
                    // New rows are cut by each entry's index in the page, starting after the
                    // startln entries already used to fill the current row.
                    for (int index = 0; index < xs; index++)
                    {
                        sp = new StackPanel();
                        sp.Height = 190;
                        sp.Orientation = Orientation.Horizontal;
                        BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                        sp.Background = new ImageBrush(bit);

                        int startIndex = perpagenum * index;
                        int endindex = perpagenum * (index + 1);
                        // Unlike NewBind, entries here are appended to the end of the cache with
                        // List.Add and keep the server's order.
                        for (int i = startln; i < reslength; i++)
                        {
                            if (i >= startIndex && i < endindex)
                            {
                                userview = new BlackboardUser();
                                viewmodel = new BoardUserViewModel(userview);
                                userview.DataContext = viewmodel;
                                viewmodel.IdentityField = a.BBoard[i].IdentityField;
                                viewmodel.Title = a.BBoard[i].Title;
                                viewmodel.Tag = a.BBoard[i].Title;
                                viewmodel.SenderID = a.BBoard[i].SendObj;
                                viewmodel.SenderName = a.BBoard[i].SendName.ToString();
                                viewmodel.SendTime = a.BBoard[i].SendTime.ToString();
                                viewmodel.ShareID = a.BBoard[i].ShareID.ToString();
                                viewmodel.Flag = a.BBoard[i].Flag;
                                viewmodel.ImgVisibility = Visibility.Visible;
                                viewmodel.Imgpath = "../Img/BookShelf/bg.png";
                                viewmodel.IsChecked = false;
                                viewmodel.IsCheckVisibilit = Visibility.Hidden;
                                userview.Margin = new Thickness(20, 0, 2, 0);
                                sp.Children.Add(userview);
                                List.Add(userview);
                            }
                        }
                        _BookShelfView.BookWrap.Children.Add(sp);
                    }
                }
                else
                {
                    // The page fits in the current row once the "load more" tile is counted, so
                    // each entry is appended there.
                    foreach (var item in a.BBoard)
                    {
                        userview = new BlackboardUser();
                        viewmodel = new BoardUserViewModel(userview);
                        userview.DataContext = viewmodel;
                        viewmodel.IdentityField = item.IdentityField;
                        viewmodel.Title = item.Title;
                        viewmodel.Tag = item.Title;
                        viewmodel.SenderID = item.SendObj;
                        viewmodel.SenderName = item.SendName.ToString();
                        viewmodel.SendTime = item.SendTime.ToString();
                        viewmodel.ShareID = item.ShareID.ToString();
                        viewmodel.Flag = item.Flag;
                        viewmodel.ImgVisibility = Visibility.Visible;
                        viewmodel.Imgpath = "../Img/BookShelf/bg.png";
                        viewmodel.IsChecked = false;
                        viewmodel.IsCheckVisibilit = Visibility.Hidden;
                        userview.Margin = new Thickness(20, 0, 2, 0);
                        sp.Children.Add(userview);
                        List.Add(userview);
                    }
                }
                // The "load more" tile goes back at the end of the last row written.
                sp.Children.Add(gg);

                // With a filter active, CheckBoard rebuilds the shelf from the cache, replacing
                // the rows just laid out.
                if (currentTea != null)
                {
                    CheckBoard(currentTea);
                }
                #endregion
            }
            catch (Exception ex)
            {
                CommonHelp.Log("黑板书架加载更多获取完成", ex);
            }

        }
        /// <summary>
        /// Handles a click on the "get newest" tile. It shows the busy look and asks Black for a
        /// forced fetch starting from an id taken from the last first-load result.
        /// </summary>
        static void u_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Stored so bb_CompletedEvent can restore this tile's look when the request
                // completes.
                newestButton = sender as UserControl;
                (newestButton.DataContext as CommUserViewModel).ImgVisbi = Visibility.Hidden;
                (newestButton.DataContext as CommUserViewModel).RuningVisbi = Visibility.Visible;
                (newestButton.DataContext as CommUserViewModel).Title = "加载中";
                // Because NewBind reversed resultfirst.BBoard in place, its last element is the
                // entry that came first in the server's order.
                string lastid = resultfirst.BBoard.LastOrDefault().ShareID.ToString();
                // Mode 1 forces a request even though tiles are cached.
                Black(lastid, DataCacheHelper.BlackNum, 1);

            }
            catch (Exception)
            {

            }

        }


        /// <summary>
        /// With a result, turns each entry into a tile and puts the new tiles at the front of the
        /// cache. It then lays out the whole cache with a "get newest" tile first and a "load more"
        /// tile last, using the same row arithmetic as CheckedBind.
        /// </summary>
        private static void NewBind(Msg_ReusltBBord resul)
        {
            try
            {
                // Both fixed tiles are built anew on each call, so the tiles from a previous
                // layout no longer appear.
                CommUserView u = new CommUserView();
                CommUserViewModel cu = new CommUserViewModel();
                cu.Title = "获取最新";
                cu.ImgSouce = "../Img/BookShelf/New1.png";
                cu.RuningVisbi = Visibility.Hidden;
                cu.ImgVisbi = Visibility.Visible;
                u.DataContext = cu;
                u.Margin = new Thickness(20, 0, 2, 0);
                u.MouseLeftButtonDown += u_MouseLeftButtonDown;

                CommUserView u2 = new CommUserView();
                CommUserViewModel cu2 = new CommUserViewModel();
                cu2.Title = "加载更多";
                cu2.ImgSouce = "../Img/BookShelf/More.png";
                cu2.RuningVisbi = Visibility.Hidden;
                cu2.ImgVisbi = Visibility.Visible;

                u2.DataContext = cu2;
                u2.Margin = new Thickness(20, 0, 2, 0);
                u2.MouseLeftButtonDown += u2_MouseLeftButtonDown;
                List<UserControl> List = null;
                DataCacheHelper.DirFilesData.TryGetValue(DataCacheHelper.AppID, out List);

                #region 加载数据
                BlackboardUser userview = new BlackboardUser();
                // Null means there is nothing new, and only the cache is laid out again.
                if (resul != null)
                {
                    // Reversing and then inserting each entry at index 0 keeps the server's order.
                    // [X,Y,Z] reversed is [Z,Y,X], and inserting Z, then Y, then X at the front
                    // gives [X,Y,Z, older tiles…]. The reversal also changes the caller's array.
                    Array.Reverse(resul.BBoard, 0, resul.BBoard.Count());
                    for (int i = 0; i < resul.BBoard.Length; i++)
                    {
                        userview = new BlackboardUser();
                        BoardUserViewModel viewmodel = new BoardUserViewModel(userview);
                        userview.DataContext = viewmodel;
                        viewmodel.IdentityField = resul.BBoard[i].IdentityField;
                        viewmodel.Title = resul.BBoard[i].Title;
                        viewmodel.Tag = resul.BBoard[i].Title;
                        viewmodel.SenderID = resul.BBoard[i].SendObj;
                        viewmodel.SenderName = resul.BBoard[i].SendName.ToString();
                        viewmodel.SendTime = resul.BBoard[i].SendTime.ToString();
                        // ShareID is filled from ShareFileName here. u2_MouseLeftButtonDown later
                        // sends this value as the last id.
                        viewmodel.ShareID = resul.BBoard[i].ShareFileName;
                        viewmodel.ShareURI = resul.BBoard[i].ShareURI;
                        viewmodel.Flag = resul.BBoard[i].Flag;
                        viewmodel.ImgVisibility = Visibility.Visible;
                        viewmodel.Imgpath = "../Img/BookShelf/bg.png";
                        viewmodel.IsChecked = false;
                        viewmodel.IsCheckVisibilit = Visibility.Hidden;
                        // Newer entries go before older cached tiles.
                        List.Insert(0, userview);
                    }
                }
                // Rows are cleared before the AppID and empty-cache checks, so either early return
                // leaves a blank shelf.
                _BookShelfView.BookWrap.Children.Clear();//清除3个小父类，在添加

                #region 否则

                if (string.IsNullOrEmpty(DataCacheHelper.AppID))
                {
                    return;
                }
                // An empty cache returns with no fixed tiles at all, unlike CheckedBind, which
                // still shows "get newest" and "load more".
                if (List.Count() == 0 || List == null)
                {
                    return;
                }
                _BookShelfView.fManage.Visibility = Visibility.Visible;
                _BookShelfView.Check.Visibility = Visibility.Visible;
                #region 翻页
                MaxIndex = List.Count;
                // The last tile created in the loop, or the placeholder when there was no new
                // data, is used only for its LayoutRoot.Width.
                int perpagenum = (int)(_BookShelfView.BookWrap.ActualWidth / userview.LayoutRoot.Width); //计算每一行应该放几个图片
                // +2 reserves slots for the two fixed tiles. For example, with 5 per row and 3
                // tiles, 5 % 5 = 0 gives 1 row: "get newest", tiles 0–2 and "load more", followed
                // by the empty filler row.
                int pagecount = (MaxIndex + 2) % perpagenum == 0 ? (MaxIndex + 2) / perpagenum : ((MaxIndex + 2) / perpagenum + 1);//计算一共会有几行
                StackPanel SP = null;
                for (int index = 0; index < pagecount; index++)
                {
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    int startIndex = perpagenum * index;
                    int endindex = perpagenum * (index + 1);
                    for (int i = 0; i < MaxIndex; i++)
                    {
                        // Tile i takes slot i+1, because slot 0 of the first row belongs to the
                        // "get newest" tile.
                        if (i + 1 >= startIndex && i + 1 < endindex)
                        {
                            if (i == 0)
                            {
                                SP.Children.Add(u);
                            }
                            if (List[i].Parent != null && List[i].Parent is StackPanel)
                            {
                                (List[i].Parent as StackPanel).Children.Remove(List[i]);
                            }
                            List[i].Margin = new Thickness(20, 0, 2, 0);
                            SP.Children.Add(List[i]);
                        }
                    }
                    _BookShelfView.BookWrap.Children.Add(SP);
                    // On the last row, "load more" starts a new row when the row is full, and is
                    // appended otherwise.
                    if (index == pagecount - 1)
                    {
                        if (SP.Children.Count >= perpagenum)
                        {
                            SP = new StackPanel();
                            SP.Height = 190;
                            SP.Orientation = Orientation.Horizontal;
                            BitmapImage bit1 = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                            SP.Background = new ImageBrush(bit1);
                            SP.Children.Add(u2);
                            _BookShelfView.BookWrap.Children.Add(SP);
                        }
                        else
                        {
                            SP.Children.Add(u2);
                        }
                    }
                }
                //若一个也没有
                if (pagecount == 1)
                {
                    // A single-row layout gets an empty shelf row beneath it.
                    // bb_MoreCompletedEvent removes that row when it extends the first row.
                    SP = new StackPanel();
                    SP.Height = 190;
                    SP.Orientation = Orientation.Horizontal;
                    BitmapImage bit = new BitmapImage(new Uri((AppDomain.CurrentDomain.BaseDirectory + "Img/BookShelf/22.png")));
                    SP.Background = new ImageBrush(bit);
                    _BookShelfView.BookWrap.Children.Add(SP);
                }

                #endregion

                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                CommonHelp.Log("黑板书架界面绑定", ex);
            }


        }
        #endregion
        #endregion
    }
}
