/*
 * Drives an app store view with three lists (newest, recommended and keyword search), all reached
 * through the static view AppStoreViewState, so the constructor must run before the static
 * CleanData, load or BindStore are called. A tab command points SearchListViewModel.SeachList at a
 * list and starts that tab's storyboard. For the newest and recommended tabs, the storyboard's
 * Completed handler fetches page one on a thread-pool thread through a delegate BeginInvoke, but
 * only when the list has no items yet. GetMoreDataByKeyWord keeps one static page index per list
 * and calls the IAppStoreDownload service. The completion callback posts the result through the
 * main page Dispatcher to BindStore, which inserts item views before each list's last child and
 * chooses which of the list's panels is shown. Search requests carry a version number so that a
 * late result from an older query is dropped, and CleanData empties every list when the current
 * space changes.
 */
using System;
using System.Linq;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Input;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// Most state here is static, so every instance shares the view, the page indices, the search
    /// version, the total count and the lock; each new instance replaces the view that the static
    /// methods work on.
    /// </summary>
    public class AppStoreViewModel : NotificationObject
    {
        /// <summary>
        /// One shared service instance, used by GetMoreDataByKeyWord for all three list types.
        /// </summary>
        private static IAppStoreDownload appstore = new AppStoreDownload();
        /// <summary>
        /// Taken by BindStore and by the storyboard Completed handlers, so binding and the
        /// already-loaded checks do not interleave.
        /// </summary>
        public static object objlock = new object();
        /// <summary>
        /// Page length sent to the service; BindStore also compares each returned page with it to
        /// decide whether the more button stays visible.
        /// </summary>
        private static int PageSize = 12;

        public static SearchListViewModel Seacher { get; set; }
        public static AppStoreView AppStoreViewState { get; set; }

        /// <summary>
        /// GetMoreDataByKeyWord and BindStore test NewApp and CommandApp explicitly and treat any
        /// other value, SeacherApp included, as search.
        /// </summary>
        public enum AppStoreType
        {
            NewApp = 0,
            CommandApp = 1,
            SeacherApp = 2
        }
        #region Event

        #region 属性
        #region Text属性
        private string _T2Text;

        public string T2Text
        {
            get { return _T2Text; }
            set
            {
                _T2Text = value;
                RaisePropertyChanged("T2Text");
            }
        }

        private string _T1Text;

        public string T1Text
        {
            get { return _T1Text; }
            set
            {
                _T1Text = value; RaisePropertyChanged("T1Text");
            }
        }

        private static string _TbKeyWordText;

        /// <summary>
        /// Static, and its setter raises no change notification, unlike the instance properties of
        /// this class.
        /// </summary>
        public static string TbKeyWordText
        {
            get { return _TbKeyWordText; }
            set
            {
                _TbKeyWordText = value;
            }
        } 
        #endregion

        delegate void AppStoreHander(SchoolbagControl.ViewModel.AppStoreViewModel.AppStoreType s);
        private static AppStoreHander GetData;
        #region 绑定方法
        private UIElementCollection _AppList1Children;

        private Key _TKey;

        public Key TKey
        {
            get { return _TKey; }
            set
            {
                _TKey = value;
                RaisePropertyChanged("TKey");
            }
        }

        /// <summary>
        /// Together with HbordeVisibility and TextSeacherVis, set Visible only by the search tab
        /// and collapsed by the other two tabs; Init also collapses this one and HbordeVisibility.
        /// </summary>
        private Visibility _HStackVisibility;

        public Visibility HStackVisibility
        {
            get { return _HStackVisibility; }
            set
            {
                _HStackVisibility = value;
                RaisePropertyChanged("HStackVisibility");
            }
        }
        private Visibility _HbordeVisibility;

        public Visibility HbordeVisibility
        {
            get { return _HbordeVisibility; }
            set
            {
                _HbordeVisibility = value;
                RaisePropertyChanged("HbordeVisibility");
            }
        }
        private Visibility _NewVisibility;

        public Visibility NewVisibility
        {
            get { return _NewVisibility; }
            set
            {
                _NewVisibility = value;
                RaisePropertyChanged("NewVisibility");
            }
        }
        /// <summary>
        /// 点击最新应用
        /// </summary>
        private void NewApps()
        {
            try
            {
                // The shared list is switched before the animation starts; the first fetch for
                // this tab happens in story_Completed, after Show1 finishes.
                SearchListViewModel.SeachList = AppStoreViewState.NewAppList;
                TextSeacherVis = Visibility.Collapsed;
                HbordeVisibility = Visibility.Collapsed;
                HStackVisibility = Visibility.Collapsed;

                NewStoryboard = (System.Windows.Media.Animation.Storyboard)AppStoreViewState.Resources["Show1"];
                // story_Completed removes this subscription when it runs.
                NewStoryboard.Completed += story_Completed;
                NewStoryboard.Begin();


            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击最新应用", ex);
            }
        }
        /// <summary>
        /// 点击推荐应用
        /// </summary>
        private void GoodApps()
        {
            try
            {
                TextSeacherVis = Visibility.Collapsed;
                HbordeVisibility = Visibility.Collapsed;
                HStackVisibility = Visibility.Collapsed;
                // SeachList is switched before the storyboard starts, as in NewApps.
                SearchListViewModel.SeachList = AppStoreViewState.GoodAppList;
                // GoodStoryboard_Completed does the first fetch for the recommended list once
                // Show2 finishes.
                GoodStoryboard = (System.Windows.Media.Animation.Storyboard)AppStoreViewState.Resources["Show2"];
                GoodStoryboard.Completed += GoodStoryboard_Completed;
                GoodStoryboard.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击最新应用", ex);
            }
        }
        private Visibility _TextSeacherVis;

        public Visibility TextSeacherVis
        {
            get { return _TextSeacherVis; }
            set
            {
                _TextSeacherVis = value;
                RaisePropertyChanged("TextSeacherVis");
            }
        }
        /// <summary>
        /// 点击搜索应用
        /// </summary>
        private void AppsSeacher()
        {
            try
            {
                // Opening the search tab fetches nothing by itself; search results arrive only
                // through KeyDownCommand.
                SearchListViewModel.SeachList = AppStoreViewState.AppSeacherList;

                // Shows the elements bound to these three properties, which the newest and
                // recommended tabs collapse.
                TextSeacherVis = Visibility.Visible;
                HbordeVisibility = Visibility.Visible;
                HStackVisibility = Visibility.Visible;

                SeacherStoryboard = (System.Windows.Media.Animation.Storyboard)AppStoreViewState.Resources["Show3"];
                SeacherStoryboard.Completed += SeacherStoryboard_Completed;
                SeacherStoryboard.Begin();

            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击最新应用", ex);
            }
        }
        /// <summary>
        /// 每次进入模块清空之前数据
        /// </summary>
        private static string PreSpaceID = null;
        /// <summary>
        /// Meant to run on entering the module. It keeps loaded lists while the space is unchanged;
        /// otherwise it returns all three lists to their empty, masked state, so the next tab click
        /// refetches. Because it uses AppStoreViewState, a view model must have been constructed
        /// first, or the exception is only logged.
        /// </summary>
        public static void CleanData()
        {
            try
            {
                // PreSpaceID starts null, so when SpaceID is also null on the first call, the
                // method returns without clearing anything. Example: space A was loaded and then B
                // is selected; B differs from A, so the lists are cleared and PreSpaceID becomes
                // B.
                if (PreSpaceID == SchoolbagControl.Common.DataCacheHelper.SpaceID)//判断空间是否切换
                {
                    return;
                }
                else
                {
                    PreSpaceID = SchoolbagControl.Common.DataCacheHelper.SpaceID;
                }


                #region 最新应用
                // Each mainwp keeps its last child, which BindStore always inserts in front of, so
                // RemoveRange(0, Count - 1) drops only app items. Example: 13 children, 12
                // removed, one left.
                if (AppStoreViewState.NewAppList.mainwp.Children.Count > 1)
                {
                    AppStoreViewState.NewAppList.mainwp.Children.RemoveRange(0, AppStoreViewState.NewAppList.mainwp.Children.Count - 1);
                }
                #endregion
                #region 推荐应用
                if (AppStoreViewState.GoodAppList.mainwp.Children.Count > 1)
                {
                    AppStoreViewState.GoodAppList.mainwp.Children.RemoveRange(0, AppStoreViewState.GoodAppList.mainwp.Children.Count - 1);
                }
                #endregion
                #region 搜索应用

                if (AppStoreViewState.AppSeacherList.mainwp.Children.Count > 1)
                {
                    AppStoreViewState.AppSeacherList.mainwp.Children.RemoveRange(0, AppStoreViewState.AppSeacherList.mainwp.Children.Count - 1);
                }

                // Hides the results and the no-data panel of every list and shows MarkBord
                // instead, the same state Init sets for the newest list.
                AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Collapsed;
                AppStoreViewState.NewAppList.NoData.Visibility = Visibility.Collapsed;
                AppStoreViewState.GoodAppList.Sview.Visibility = Visibility.Collapsed;
                AppStoreViewState.GoodAppList.NoData.Visibility = Visibility.Collapsed;
                AppStoreViewState.AppSeacherList.Sview.Visibility = Visibility.Collapsed;
                AppStoreViewState.AppSeacherList.NoData.Visibility = Visibility.Collapsed;

                AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Visible;
                AppStoreViewState.GoodAppList.MarkBord.Visibility = Visibility.Visible;
                AppStoreViewState.AppSeacherList.MarkBord.Visibility = Visibility.Visible;

                // The page indices return to 1 together with the cleared lists.
                NewPageIndex = 1;
                GoodPageIndex = 1;
                SeacherPageIndex = 1;

                #region 更改模块标题

                // ChangeSpaceName is an instance method, so it is reached through the view's
                // DataContext.
                if (AppStoreViewState != null)
                {
                    (AppStoreViewState.DataContext as AppStoreViewModel).ChangeSpaceName();
                }
                #endregion
                #endregion
            }
            catch (Exception ex)
            {
                CommonHelp.Log("商城清除数据", ex);
            }
        }
        /// <summary>
        /// Opens the newest tab, which through its storyboard triggers the first fetch if that list
        /// is empty, and then initialises the apps manager. It needs an AppStoreViewModel as the
        /// view's DataContext.
        /// </summary>
        public static void load()
        {
            try
            {
                AppStoreViewModel model = AppStoreViewState.DataContext as AppStoreViewModel;
                model.NewApps();
                AppsManagerViewModel.Init();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击加载商城应用", ex);
            }
        }
        #endregion
#endregion

        private string _SpanceName;

        public string SpanceName
        {
            get { return _SpanceName; }
            set
            {
                _SpanceName = value;
                RaisePropertyChanged("SpanceName");
            }
        }

        /// <summary>
        /// Sets the first-open state: the count text in te is zeroed, the two category elements are
        /// collapsed, and the newest list shows MarkBord instead of its results. Any exception here
        /// is swallowed without logging.
        /// </summary>
        private void Init()
        {
            try
            {
                AppStoreViewState.te.Text = "0";
                //分类隐藏
                HStackVisibility = Visibility.Collapsed;
                HbordeVisibility = Visibility.Collapsed;
                AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Visible;
                AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Collapsed;
                AppsManagerViewModel.Init();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The ?? guards mean that each command is created only once per instance, even if this
        /// runs again.
        /// </summary>
        private void EventInit()
        {
            #region 点击最新应用

            NewAppsCommand = NewAppsCommand ?? new RelayCommand(
                  obj =>
                  {
                      NewApps();
                  });
            GoodAppsCommand = GoodAppsCommand ?? new RelayCommand(
                obj =>
                {
                    GoodApps();
                });
            AppsSeacherCommand = AppsSeacherCommand ?? new RelayCommand(
                obj =>
                {
                    AppsSeacher();
                });
            #endregion

            #region 点击搜索模块

            CloseCommand = CloseCommand ?? new RelayCommand(() =>
            {
                Close();
            });
            // Each run starts a new search: earlier results are removed and SeacherVersion is
            // bumped, so a request still in flight is ignored when it returns.
            KeyDownCommand = KeyDownCommand ?? new RelayCommand(() =>
            {
                // An empty or whitespace-only keyword resets the count, the page index and the
                // results without calling the service; the version bump still voids any earlier
                // pending search.
                if (string.IsNullOrEmpty(AppStoreViewState.txtkeyword.Text.Trim()))
                {
                    SeacherVersion++;
                    AppStoreViewState.te.Text = "0";
                    SeacherPageIndex = 1;
                    AppStoreViewState.AppSeacherList.mainwp.Children.RemoveRange(0, AppStoreViewState.AppSeacherList.mainwp.Children.Count - 1);//清除所有搜索元素
                    return;

                }
                string key = AppStoreViewState.txtkeyword.Text.Trim();
                AppStoreViewState.AppSeacherList.mainwp.Children.RemoveRange(0, AppStoreViewState.AppSeacherList.mainwp.Children.Count - 1);//清除所有搜索元素
                // GetMoreDataByKeyWord runs on a thread-pool thread; with IsMore false, the search
                // page index restarts at 1.
                GetSeacherKeyAppDelegate get = new GetSeacherKeyAppDelegate(GetMoreDataByKeyWord);
                SeacherVersion++;
                // The current version travels as the async state, so KeyWordCompleted can compare
                // it with SeacherVersion when the result comes back.
                get.BeginInvoke(AppStoreViewModel.AppStoreType.SeacherApp, false, key, KeyWordCompleted, SeacherVersion);
            });
            #endregion
        }
        #region End
        /// <summary>
        /// Runs on the worker thread once the search call has finished; the entity returned by
        /// EndInvoke (null if the fetch threw) is bound on the main page's dispatcher thread.
        /// </summary>
        private void KeyWordCompleted(IAsyncResult async)
        {
            if (async.IsCompleted)
            {
                // The IAsyncResult from a delegate BeginInvoke is a remoting AsyncResult, and its
                // AsyncDelegate gives back the delegate that EndInvoke must be called on.
                System.Runtime.Remoting.Messaging.AsyncResult asyncret = (System.Runtime.Remoting.Messaging.AsyncResult)async;
                GetSeacherKeyAppDelegate get = (GetSeacherKeyAppDelegate)asyncret.AsyncDelegate;
                AppsearchEntity result = get.EndInvoke(async);
                int version = (int)async.AsyncState;
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Drops stale results. Example: the query ab is sent as version 1 and then abc
                    // as version 2; if the ab result returns last, 1 != 2 and nothing is bound.
                    if (version == SeacherVersion)
                    {
                        BindStore(AppStoreViewModel.AppStoreType.SeacherApp, result);
                    }
                }));

            }
        }
        /// <summary>
        /// Incremented by KeyDownCommand and read inside the dispatched action in KeyWordCompleted.
        /// </summary>
        private static int SeacherVersion = 0;
        #endregion
        #endregion
        #region 构造函数
        /// <summary>
        /// The view is stored in the static AppStoreViewState before Init and EventInit run,
        /// because both of them read it.
        /// </summary>
        public AppStoreViewModel(AppStoreView viem)
        {
            try
            {
                AppStoreViewState = viem;
                Init();
                EventInit();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("商城初始化数据", ex);
            }
        }
        #endregion
        #region Command

        #region 成员
        public RelayCommand KeyDownCommand { get; set; }
        public RelayCommand NewAppsCommand { get; set; }
        public RelayCommand GoodAppsCommand { get; set; }
        public RelayCommand AppsSeacherCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        #endregion



        #endregion
        /// <summary>
        /// Returns null when offline, which BindStore shows as the msgTip state; otherwise returns
        /// the first page of the given list.
        /// </summary>
        private SchoolbagControl.Model.Data.AppsearchEntity GetInitData(AppStoreType type)
        {
            if (!DataCacheHelper.IsOnNet)
            {
                return null;
            }
            else
            {
                return GetMoreData(type, false);
            }
        }
        /// <summary>
        /// Only the search branch of GetMoreDataByKeyWord updates it, but BindStore writes it into
        /// te for every list type.
        /// </summary>
        public static int totleCount { get; set; }
        /// <summary>
        /// 通过分页的方式获取数据
        /// </summary>
        /// <param name="IsMore">是否点击加载更多</param>
        /// <returns></returns>
        public static AppsearchEntity GetMoreData(AppStoreType type, bool IsMore)
        {
            return GetMoreDataByKeyWord(type, IsMore, null);
        }
        /// <summary>
        /// 按关键字分页获取数据
        /// </summary>
        /// <param name="type"></param>
        /// <param name="IsMore"></param>
        /// <returns></returns>
        public static AppsearchEntity GetMoreDataByKeyWord(AppStoreType type, bool IsMore, string keyword)
        {
            AppsearchEntity entiy = new Model.Data.AppsearchEntity();
            try
            {

                if (type == AppStoreType.NewApp)
                {
                    if (IsMore == false)
                    {
                        NewPageIndex = 1;
                    }
                    else
                    {
                        NewPageIndex++;
                    }
                    entiy = appstore.GetLoastApp(
                       DataCacheHelper.UserInfo.UserTicket, DataCacheHelper.OgranID, DataCacheHelper.SpaceID, NewPageIndex, PageSize);
                }
                else if (AppStoreType.CommandApp == type)
                {
                    if (IsMore == false)
                    {
                        GoodPageIndex = 1;
                    }
                    else
                    {
                        GoodPageIndex++;
                    }
                    entiy = appstore.GetRecommendApp(
                        DataCacheHelper.UserInfo.UserTicket,
                        DataCacheHelper.OgranID, DataCacheHelper.SpaceID, GoodPageIndex, PageSize);
                }
                else
                {
                    // This local shadows the static totleCount property, which is why the store
                    // below uses the class-qualified name.
                    int totleCount = 0;
                    if (IsMore == false)
                    {
                        SeacherPageIndex = 1;
                    }
                    else
                    {
                        SeacherPageIndex++;
                    }
                    // The keyword and IsMore also go to the service, and the total match count
                    // comes back through the out parameter.
                    entiy = appstore.GetSeacherApp(
                        DataCacheHelper.UserInfo.UserTicket,
                        DataCacheHelper.OgranID, DataCacheHelper.SpaceID, SeacherPageIndex, PageSize, keyword, IsMore, out totleCount);
                    AppStoreViewModel.totleCount = totleCount;
                }


                return entiy;


            }
            catch (Exception ex)
            {
                //记录日志
                CommonHelp.Log("商城点击获取更多数据", ex);
                entiy = null;
                return entiy;
            }

        }
        /// <summary>
        /// Delegate types that let the fetch methods run on a thread-pool thread through
        /// BeginInvoke, with the result collected by EndInvoke in a callback.
        /// </summary>
        public delegate AppsearchEntity GetGoodAppDelegate(AppStoreType type, bool IsMore);
        public delegate AppsearchEntity GetNewAppDelegate(AppStoreType type, bool IsMore); 
        public delegate AppsearchEntity GetSeacherKeyAppDelegate(AppStoreType type, bool IsMore, string keyword);
        public delegate AppsearchEntity GetSeacherAppDelegate(AppStoreType type, Boolean IsMore);
        //续页需要的参数
        private static int NewPageIndex = 1;
        /// <summary>
        /// One index per list, so paging one tab does not move another; CleanData and any non-more
        /// fetch set them back to 1.
        /// </summary>
        private static int GoodPageIndex = 1;
        private static int SeacherPageIndex = 1;
        /// <summary>
        /// 绑定应用数据到界面
        /// </summary>
        /// <param name="type"></param>
        /// <param name="appEntity"></param>
        public static void BindStore(AppStoreType type, AppsearchEntity appEntity)
        {
            lock (objlock)
            {
                try
                {
                    // The count text comes from the last search total, whichever list is being
                    // bound.
                    AppStoreViewState.te.Text = totleCount + "";
                    if (type == AppStoreType.NewApp)
                    {
                        // Null means the fetch threw or was skipped offline: msgTip is shown and
                        // the results, MarkBord and NoData are hidden.
                        if (appEntity == null)
                        {
                            AppStoreViewState.NewAppList.bd_more.Visibility = Visibility.Hidden;

                            AppStoreViewState.NewAppList.NoData.Visibility = Visibility.Collapsed;
                            AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Collapsed;
                            AppStoreViewState.NewAppList.msgTip.Visibility = Visibility.Visible;
                            AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Collapsed;

                        }
                        else
                        {
                            if (appEntity.AppsearchItemEntityList != null && appEntity.AppsearchItemEntityList.Count > 0)
                            {
                                foreach (AppsearchItemEntity item in appEntity.AppsearchItemEntityList)//数据表格绑定 
                                {
                                    SchoolbagControl.View.SearchListItemView view = new View.SearchListItemView();
                                    SearchListItemViewModel model = new SearchListItemViewModel();
                                    view.DataContext = model;
                                    model.SetApp(item);
                                    // Inserted before the last child, so the anchor stays last.
                                    // The index comes from this list's own child count.
                                    AppStoreViewState.NewAppList.mainwp.Children.Insert(AppStoreViewState.NewAppList.mainwp.Children.Count - 1, view);
                                }
                                AppStoreViewState.NewAppList.NoData.Visibility = Visibility.Collapsed;
                                AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Collapsed;
                                AppStoreViewState.NewAppList.msgTip.Visibility = Visibility.Collapsed;
                                AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Visible;
                                // A full page is taken to mean more data may follow. Example: with
                                // PageSize 12, a page of 12 keeps the more button visible, and a
                                // page of 7 collapses it.
                                if (appEntity.AppsearchItemEntityList.Count < PageSize)
                                {
                                    AppStoreViewState.NewAppList.bd_more.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    AppStoreViewState.NewAppList.bd_more.Visibility = Visibility.Visible;
                                }

                            }
                            else
                            {
                                // An empty page shows NoData only when the list holds nothing
                                // besides its last child; after earlier pages, the results stay
                                // visible and only the more button is hidden.
                                if (AppStoreViewState.NewAppList.mainwp.Children.Count <= 1)
                                {
                                    AppStoreViewState.NewAppList.bd_more.Visibility = Visibility.Hidden;
                                    AppStoreViewState.NewAppList.NoData.Visibility = Visibility.Visible;
                                    AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.NewAppList.msgTip.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    AppStoreViewState.NewAppList.bd_more.Visibility = Visibility.Hidden;
                                    AppStoreViewState.NewAppList.NoData.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.NewAppList.MarkBord.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.NewAppList.msgTip.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.NewAppList.Sview.Visibility = Visibility.Visible;
                                }

                            }
                        }
                        // The more button's label is reset after every bind of this list, whatever
                        // the outcome.
                        AppStoreViewState.NewAppList.lb_more.Content = "点击加载更多";
                    }
                    else if (AppStoreViewModel.AppStoreType.CommandApp == type)
                    {
                        // The recommended list follows the same state rules as the newest list.
                        if (appEntity == null)
                        {
                            AppStoreViewState.GoodAppList.bd_more.Visibility = Visibility.Hidden;
                            AppStoreViewState.GoodAppList.NoData.Visibility = Visibility.Collapsed;
                            AppStoreViewState.GoodAppList.MarkBord.Visibility = Visibility.Collapsed;
                            AppStoreViewState.GoodAppList.msgTip.Visibility = Visibility.Visible;
                            AppStoreViewState.GoodAppList.Sview.Visibility = Visibility.Collapsed;
                        }
                        else
                        {

                            if (appEntity.AppsearchItemEntityList != null && appEntity.AppsearchItemEntityList.Count > 0)
                            {
                                foreach (AppsearchItemEntity item in appEntity.AppsearchItemEntityList)//数据表格绑定 
                                {
                                    SchoolbagControl.View.SearchListItemView view = new View.SearchListItemView();
                                    SearchListItemViewModel model = new SearchListItemViewModel();
                                    view.DataContext = model;
                                    model.SetApp(item);
                                    // As in the latest list, the insert index is taken from
                                    // this list's own child count.
                                    AppStoreViewState.GoodAppList.mainwp.Children.Insert(AppStoreViewState.GoodAppList.mainwp.Children.Count - 1, view);
                                }
                                AppStoreViewState.GoodAppList.MarkBord.Visibility = Visibility.Collapsed;
                                AppStoreViewState.GoodAppList.Sview.Visibility = Visibility.Visible;
                                AppStoreViewState.GoodAppList.msgTip.Visibility = Visibility.Collapsed;
                                AppStoreViewState.GoodAppList.NoData.Visibility = Visibility.Collapsed;
                                if (appEntity.AppsearchItemEntityList.Count < PageSize)
                                {
                                    AppStoreViewState.GoodAppList.bd_more.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    AppStoreViewState.GoodAppList.bd_more.Visibility = Visibility.Visible;
                                }

                            }
                            else
                            {
                                if (AppStoreViewState.GoodAppList.mainwp.Children.Count <= 1)
                                {
                                    AppStoreViewState.GoodAppList.bd_more.Visibility = Visibility.Hidden;
                                    AppStoreViewState.GoodAppList.NoData.Visibility = Visibility.Visible;
                                    AppStoreViewState.GoodAppList.MarkBord.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.GoodAppList.msgTip.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.GoodAppList.Sview.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    AppStoreViewState.GoodAppList.bd_more.Visibility = Visibility.Hidden;
                                    AppStoreViewState.GoodAppList.NoData.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.GoodAppList.MarkBord.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.GoodAppList.msgTip.Visibility = Visibility.Collapsed;
                                    AppStoreViewState.GoodAppList.Sview.Visibility = Visibility.Visible;
                                }

                            }
                        }
                        AppStoreViewState.GoodAppList.lb_more.Content = "点击加载更多";

                    }
                    else
                    {
                        // Search keeps the same rules, with failure, non-empty and empty results
                        // as three sibling branches.
                        if (appEntity == null)
                        {
                            AppStoreViewState.AppSeacherList.bd_more.Visibility = Visibility.Hidden;
                            AppStoreViewState.AppSeacherList.NoData.Visibility = Visibility.Collapsed;
                            AppStoreViewState.AppSeacherList.MarkBord.Visibility = Visibility.Collapsed;
                            AppStoreViewState.AppSeacherList.msgTip.Visibility = Visibility.Visible;
                            AppStoreViewState.AppSeacherList.Sview.Visibility = Visibility.Collapsed;
                        }
                        else if (appEntity.AppsearchItemEntityList != null && appEntity.AppsearchItemEntityList.Count > 0)
                        {

                            foreach (AppsearchItemEntity item in appEntity.AppsearchItemEntityList)//数据表格绑定 
                            {
                                SchoolbagControl.View.SearchListItemView view = new View.SearchListItemView();
                                SearchListItemViewModel model = new SearchListItemViewModel();
                                view.DataContext = model;
                                model.SetApp(item);
                                // As in the latest list, the insert index is taken from
                                // this list's own child count.
                                AppStoreViewState.AppSeacherList.mainwp.Children.Insert(AppStoreViewState.AppSeacherList.mainwp.Children.Count - 1, view);
                            }
                            AppStoreViewState.AppSeacherList.MarkBord.Visibility = Visibility.Collapsed;
                            AppStoreViewState.AppSeacherList.Sview.Visibility = Visibility.Visible;
                            AppStoreViewState.AppSeacherList.msgTip.Visibility = Visibility.Collapsed;
                            AppStoreViewState.AppSeacherList.NoData.Visibility = Visibility.Collapsed;
                            if (appEntity.AppsearchItemEntityList.Count < PageSize)
                            {
                                AppStoreViewState.AppSeacherList.bd_more.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                AppStoreViewState.AppSeacherList.bd_more.Visibility = Visibility.Visible;
                            }

                        }
                        else
                        {
                            if (AppStoreViewState.AppSeacherList.mainwp.Children.Count <= 1)
                            {
                                AppStoreViewState.AppSeacherList.bd_more.Visibility = Visibility.Hidden;
                                AppStoreViewState.AppSeacherList.NoData.Visibility = Visibility.Visible;
                                AppStoreViewState.AppSeacherList.MarkBord.Visibility = Visibility.Collapsed;
                                AppStoreViewState.AppSeacherList.msgTip.Visibility = Visibility.Collapsed;
                                AppStoreViewState.AppSeacherList.Sview.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                AppStoreViewState.AppSeacherList.bd_more.Visibility = Visibility.Hidden;
                                AppStoreViewState.AppSeacherList.NoData.Visibility = Visibility.Collapsed;
                                AppStoreViewState.AppSeacherList.MarkBord.Visibility = Visibility.Collapsed;
                                AppStoreViewState.AppSeacherList.msgTip.Visibility = Visibility.Collapsed;
                                AppStoreViewState.AppSeacherList.Sview.Visibility = Visibility.Visible;
                            }

                            //没有更多数据
                        }
                        // As with the other lists, the more button's label is reset after every
                        // bind.
                        AppStoreViewState.AppSeacherList.lb_more.Content = "点击加载更多";

                    }


                }
                catch (Exception ex)
                {
                    CommonHelp.Log("商城应用界面绑定", ex);
                }
            }
        }
        /// <summary>
        /// 变更空间名称
        /// </summary>
        private void ChangeSpaceName()
        {
            // Falls back to a fixed title when no space is selected or the space table is missing
            // or empty; otherwise the title is the name looked up in AllSpaces by SpaceID, with a
            // suffix added.
            if (DataCacheHelper.SpaceID == null || DataCacheHelper.AllSpaces == null || DataCacheHelper.AllSpaces.Count == 0)
            {
                SpanceName = "空间应用";

            }
            else
            {
                SpanceName = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Name + "应用";
            }

        }
        #region 动画
        /// <summary>
        /// The tab methods read each storyboard from the view's resources on every click and keep
        /// it here, so its Completed handler can detach itself.
        /// </summary>
        public Storyboard NewStoryboard
        {
            get;
            set;
        }
        public Storyboard GoodStoryboard
        {
            get;
            set;
        }
        public Storyboard SeacherStoryboard
        {
            get;
            set;
        }
        /// <summary>
        /// Clears the keyword and the count text, then hides the module through the main page; any
        /// error is ignored.
        /// </summary>
        private void Close()
        {
            try
            {
                AppStoreViewState.txtkeyword.Text = (string)null;
                AppStoreViewState.te.Text = "0";
                DataCacheHelper.CurrentMainPage2.CommHide();
            }
            catch { }
        }
        /// <summary>
        /// Detaches itself first, then fetches page 1 of the newest list on a worker thread, but
        /// only when that list has no items yet; a list loaded earlier is left as it is until
        /// CleanData empties it.
        /// </summary>
        private void story_Completed(object sender, EventArgs e)
        {
            try
            {
                lock (objlock)
                {
                    NewStoryboard.Completed -= story_Completed;
                    if (AppStoreViewState.NewAppList.mainwp.Children.Count > 1)
                    {
                        return; //判断是否加载过
                    }
                    GetNewAppDelegate get = new GetNewAppDelegate(GetMoreData);
                    get.BeginInvoke(AppStoreViewModel.AppStoreType.NewApp, false, GetNewAppCompleteMethod, null);

                }
            }
            catch { }
        }
        /// <summary>
        /// Collects the result on the worker thread and posts BindStore for the newest list to the
        /// main page Dispatcher, because WPF elements may only be changed on the thread that owns
        /// them.
        /// </summary>
        private void GetNewAppCompleteMethod(IAsyncResult async)
        {
            if (async.IsCompleted)
            {
                System.Runtime.Remoting.Messaging.AsyncResult asyncret = (System.Runtime.Remoting.Messaging.AsyncResult)async;
                GetNewAppDelegate get = (GetNewAppDelegate)asyncret.AsyncDelegate;
                AppsearchEntity result = get.EndInvoke(async);
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(
                    new Action<AppStoreViewModel.AppStoreType, AppsearchEntity>(BindStore), AppStoreViewModel.AppStoreType.NewApp, result);
            }
        }



        /// <summary>
        /// 推荐管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GoodStoryboard_Completed(object sender, EventArgs e)
        {
            try
            {
                lock (objlock)
                {
                    GoodStoryboard.Completed -= GoodStoryboard_Completed;
                    if (AppStoreViewState.GoodAppList.mainwp.Children.Count > 1)
                    {
                        return; //判断是否加载过
                    }
                    GetGoodAppDelegate get = new GetGoodAppDelegate(GetMoreData);
                    get.BeginInvoke(AppStoreViewModel.AppStoreType.CommandApp, false, GetGoodCompleteMethod, null);
                }
            }
            catch { }
        }
        /// <summary>
        /// Same as GetNewAppCompleteMethod, but binds the result to the recommended list.
        /// </summary>
        private void GetGoodCompleteMethod(IAsyncResult async)
        {
            if (async.IsCompleted)
            {
                System.Runtime.Remoting.Messaging.AsyncResult asyncret = (System.Runtime.Remoting.Messaging.AsyncResult)async;
                GetGoodAppDelegate get = (GetGoodAppDelegate)asyncret.AsyncDelegate;
                AppsearchEntity result = get.EndInvoke(async);
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(
                    new Action<AppStoreViewModel.AppStoreType, AppsearchEntity>(BindStore), AppStoreViewModel.AppStoreType.CommandApp, result);
            }
        }
        /// <summary>
        /// 搜索管理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SeacherStoryboard_Completed(object sender, EventArgs e)
        {
            try
            {
                lock (objlock)
                {
                    if (AppStoreViewState.AppSeacherList.mainwp.Children.Count > 1)
                    {
                        return; //判断是否加载过
                    }
                    SeacherStoryboard.Completed -= SeacherStoryboard_Completed;
                }
            }
            catch { }
        }
        #endregion
    }
}
