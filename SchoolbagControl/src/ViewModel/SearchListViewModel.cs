/*
 * View model for an app list with "load more" paging. The view's Name picks the source:
 * "NewAppList" loads new apps, "GoodAppList" loads recommended apps, and any other name runs a
 * keyword search using the app store view's keyword box. BindMore runs AppStoreViewModel's fetch
 * methods on a thread-pool thread through delegate BeginInvoke. The completion callbacks call
 * EndInvoke to get the AppsearchEntity. They then hand the result to the main page's Dispatcher,
 * where AppStoreViewModel.BindStore fills the UI. Both commands end in BindMore; only the isMore
 * flag differs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.View;

namespace SchoolbagControl.ViewModel
{
    public class SearchListViewModel : NotificationObject
    {
        public SearchListView SearchListViewState { get; set; }
        public static SearchListView SeachList { get; set; }

        private int curentCount = 0;

        private String m_Type;
        /// <summary>
        /// The setter upper-cases the value, so "newapp" is stored as "NEWAPP". Assigning null
        /// throws a NullReferenceException.
        /// </summary>
        public String Type
        {
            get { return m_Type; }

            set
            {
                //将传进来的值转换为大写后再赋给m_Type
                m_Type = value.ToUpper();
            }
        }
        private string _Lb_moreContent;
        /// <summary>
        /// Lb_更多
        /// </summary>
        public string Lb_moreContent
        {
            get { return _Lb_moreContent; }
            set
            {
                _Lb_moreContent = value;
                this.RaisePropertyChanged("Lb_moreContent");
            }
        }

        /// <summary>
        /// Init does not set this field. It keeps the default Visibility value, which is Visible.
        /// </summary>
        private Visibility _Lb_moreVisibility;
        /// <summary>
        /// Lb_更多视图
        /// </summary>
        public Visibility Lb_moreVisibility
        {
            get { return _Lb_moreVisibility; }
            set
            {
                _Lb_moreVisibility = value;
                this.RaisePropertyChanged("Lb_moreVisibility");
            }
        }

        private Visibility _MarkBordVisibility;
        /// <summary>
        /// Btn_遮罩层视图
        /// </summary>
        public Visibility MarkBordVisibility
        {
            get { return _MarkBordVisibility; }
            set
            {
                _MarkBordVisibility = value;
                this.RaisePropertyChanged("MarkBordVisibility");
            }
        }

        private Visibility _SviewVisibility;
        /// <summary>
        /// Sview视图
        /// </summary>
        public Visibility SviewVisibility
        {
            get { return _SviewVisibility; }
            set
            {
                _SviewVisibility = value;
                this.RaisePropertyChanged("SviewVisibility");
            }
        }

        private void EventInit()
        {
            // The ?? keeps a command that was already assigned. Border clicks always pass true,
            // asking for the next batch.
            this.BorderButtonDownCommand = this.BorderButtonDownCommand ?? new RelayCommand(() => { this.BindMore(true); });
            this.RefuribishCommand = this.RefuribishCommand ?? new RelayCommand(() => { this.Refuribish(); });
        }

        public RelayCommand BorderButtonDownCommand { get; set; }
        public RelayCommand RefuribishCommand { get; set; }

        private void Refuribish()
        {
            // With at most one child in mainwp, BindMore gets false as its IsMore flag; otherwise
            // it gets true. For example, an empty panel passes false and a panel of twelve items
            // passes true.
            if (this.SearchListViewState.mainwp.Children.Count <= 1)
            {
                BindMore(false);
            }
            else
            {
                BindMore(true);
            }
        }

        #region 变量
        private int curentPage = 1;
        private int pageSize = 12;
        private string keyword = string.Empty;
        #endregion


        public SearchListViewModel(SearchListView view)
        {

            this.SearchListViewState = view;
            Init();
            EventInit();
        }

        private void Init()
        {
            Lb_moreContent = "点击加载更多";
            MarkBordVisibility = Visibility.Visible;
            SviewVisibility = Visibility.Visible;
        }
        //获取推荐应用
        public void GetRecommendAPP()
        {
        }

        /// <summary>
        /// Matches AppStoreViewModel.GetMoreData, so that method can be started with BeginInvoke
        /// and recovered in the callback.
        /// </summary>
        public delegate AppsearchEntity GetMoreData(AppStoreViewModel.AppStoreType type, bool IsMore);
        private void GetNewAppCompleteMethod(IAsyncResult async)
        {
            // The callback runs on the worker thread once the delegate has finished.
            if (async.IsCompleted)
            {
                // Delegate BeginInvoke returns a remoting AsyncResult, whose AsyncDelegate is the
                // delegate that ran. EndInvoke returns its result, or rethrows any exception
                // GetMoreData raised.
                System.Runtime.Remoting.Messaging.AsyncResult ar = (System.Runtime.Remoting.Messaging.AsyncResult)async;
                GetMoreData gettest = (GetMoreData)ar.AsyncDelegate;

                AppsearchEntity result = gettest.EndInvoke(async);

                // UI objects may only be touched on their own dispatcher thread, so binding is
                // queued on CurrentMainPage2's Dispatcher. The Name is checked again here; any
                // other name binds nothing.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (SearchListViewState.Name == "NewAppList")
                    {
                        AppStoreViewModel.BindStore(AppStoreViewModel.AppStoreType.NewApp, result);
                    }
                    else if (SearchListViewState.Name == "GoodAppList")
                    {
                        AppStoreViewModel.BindStore(AppStoreViewModel.AppStoreType.CommandApp, result);
                    }
                }));
            }
        }

        private void BindMore(bool isMore)
        {
            try
            {
                // Runs on the UI thread before the work starts. It writes the label directly on
                // the control, not through Lb_moreContent.
                this.SearchListViewState.lb_more.Content = "应用加载中...";
                //定义异步对象和调用线程
                GetMoreData _asynGet = new GetMoreData(AppStoreViewModel.GetMoreData);
                // For example, a view named "GoodAppList" fetches CommandApp. Any name other than
                // the two tested runs the keyword search as SeacherApp.
                if (this.SearchListViewState.Name == "NewAppList")
                {
                    _asynGet.BeginInvoke(AppStoreViewModel.AppStoreType.NewApp, isMore, new AsyncCallback(GetNewAppCompleteMethod), null);
                }
                else if (this.SearchListViewState.Name == "GoodAppList")
                {
                    _asynGet.BeginInvoke(AppStoreViewModel.AppStoreType.CommandApp, isMore, new AsyncCallback(GetNewAppCompleteMethod), null);
                }
                else
                {
                    GetMoreDataByKeyWord _asynGetkey = new GetMoreDataByKeyWord(AppStoreViewModel.GetMoreDataByKeyWord);
                    // The keyword is read from the text box and trimmed here, on the UI thread,
                    // before the worker starts.
                    _asynGetkey.BeginInvoke(AppStoreViewModel.AppStoreType.SeacherApp, isMore, AppStoreViewModel.AppStoreViewState.txtkeyword.Text.Trim(), new AsyncCallback(GetSeacherAppCompleteMethod), null);
                }
            }
            catch (Exception ex)
            {

                // This catch covers only starting the calls. Failures inside the worker appear at
                // EndInvoke in the callbacks.
                CommonHelp.Log("绑定应用BindMore", ex);
            }
          
        }

        public delegate AppsearchEntity GetMoreDataByKeyWord(AppStoreViewModel.AppStoreType type, bool IsMore, string keyWord);
        private void GetSeacherAppCompleteMethod(IAsyncResult async)
        {
            if (async.IsCompleted)
            {
                System.Runtime.Remoting.Messaging.AsyncResult ar = (System.Runtime.Remoting.Messaging.AsyncResult)async;
                GetMoreDataByKeyWord gettest = (GetMoreDataByKeyWord)ar.AsyncDelegate;

                AppsearchEntity result = gettest.EndInvoke(async);
                // BindStore is queued on the main page's Dispatcher through a typed Action with
                // its arguments in an array. It always receives SeacherApp, whatever the view's
                // name.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<AppStoreViewModel.AppStoreType, AppsearchEntity>(AppStoreViewModel.BindStore), new object[] { AppStoreViewModel.AppStoreType.SeacherApp, result });
            }
        }
         
    }
}
