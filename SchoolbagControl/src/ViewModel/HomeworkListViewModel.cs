/*
 * Drives the homework list panel. Loading goes through InitHomeWork, started by setting IsChecked
 * or by NextPage. The service answers in homeWork_CompletedEvent, which wraps each Message as a
 * HomeWork in HomeWorks and sets the load-more bar and the empty-data visibilities. The static
 * WorkID is the paging cursor between these steps. Delete gathers the checked items into
 * selectItem and sends one request, and homeWork_DelCompletedEvent removes those items on success.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.MessageData;
using SchoolbagControl.SBService;
using SchoolbagControl.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Message = SchoolbagControl.Model.MessageData.Message;

namespace SchoolbagControl.ViewModel
{
    public class HomeworkListViewModel : NotificationObject
    {
        #region 成员绑定
        /// <summary>
        /// Null until the first load. Its setter raises no change, so the view sees a new
        /// collection only through ListItemsSource.
        /// </summary>
        public ObservableCollection<HomeWork> HomeWorks { get; set; }

        private System.Collections.IEnumerable _ListItemsSource;
        public System.Collections.IEnumerable ListItemsSource
        {
            get { return _ListItemsSource; }
            set { _ListItemsSource = value; RaisePropertyChanged("ListItemsSource"); }
        }

        private HomeWork _ListSlectedItem;
        public HomeWork ListSlectedItem
        {
            get { return _ListSlectedItem; }
            set { _ListSlectedItem = value; RaisePropertyChanged("ListSlectedItem"); }
        }

        bool _IsAllSelect;
        public bool IsAllSelect
        {
            get { return _IsAllSelect; }
            set { _IsAllSelect = value; RaisePropertyChanged("IsAllSelect"); }
        }

        private ItemCollection _ListItems;
        public ItemCollection ListItems
        {
            get { return _ListItems; }
            set { _ListItems = value; RaisePropertyChanged("ListItems"); }
        }

        /// <summary>
        /// Paging cursor, static so that every instance shares it: null asks for the first page in
        /// a new collection, otherwise it holds the last loaded WorkID and the next page is
        /// appended.
        /// </summary>
        private static string WorkID;

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                RaisePropertyChanged("SelectItem");
                // Any value, true or false, restarts from the first page, so changing the filter
                // discards the items already loaded.
                WorkID = null;
                InitHomeWork();
            }
        }

        private string _bottomText;
        public string BottomText
        {
            get { return _bottomText; }
            set
            {
                _bottomText = value;
                RaisePropertyChanged("BottomText");
            }
        }

        private Visibility _bottomVisibility;
        /// <summary>
        /// Load-more bar: shown with 加载更多 once the list reaches DataCacheHelper.Rows, and collapsed
        /// when a later page comes back empty.
        /// </summary>
        public Visibility BottomVisibility
        {
            get { return _bottomVisibility; }
            set
            {
                _bottomVisibility = value;
                RaisePropertyChanged("BottomVisibility");
            }
        }
        #endregion


        #region 空数据
        private Visibility _BorderVisibility;
        public Visibility BorderVisibility
        {
            get { return _BorderVisibility; }
            set { _BorderVisibility = value; RaisePropertyChanged("BorderVisibility"); }
        }

        private Visibility _ListVisibility;
        public Visibility ListVisibility
        {
            get { return _ListVisibility; }
            set
            {
                _ListVisibility = value;
                RaisePropertyChanged("ListVisibility");
            }
        }
        #endregion

        #region 交互方法
        /// <summary>
        /// Each command is created only if it is not already assigned, so calling this again keeps
        /// existing bindings.
        /// </summary>
        private void EventInit()
        {
            CancelCommand = CancelCommand ?? new RelayCommand(() => { this.Cancel(); });
            CheckAllOrNoCommand = CheckAllOrNoCommand ?? new RelayCommand(() => { this.CheckAllOrNo(); });
            DoubleClickCommand = DoubleClickCommand ?? new RelayCommand(() => { this.DoubleClick(); });
            DeleteCommand = DeleteCommand ?? new RelayCommand(() => { this.Delete(); });
            NextPageCommand = NextPageCommand ?? new RelayCommand(() => { this.NextPage(); });            
        }

        /// <summary>
        /// 加载更多
        /// </summary>
        public RelayCommand NextPageCommand { get; set; }

        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand CheckAllOrNoCommand { get; set; }

        /// <summary>
        /// 删除
        /// </summary>
        public RelayCommand DeleteCommand { get; set; }

        /// <summary>
        /// 作业条目双击
        /// </summary>
        public RelayCommand DoubleClickCommand { get; set; }

        /// <summary>
        /// 关闭作业列表
        /// </summary>
        public RelayCommand CancelCommand { get; set; }
        #endregion


        /// <summary>
        /// 接口引用
        /// </summary>
        IHomeWork homeWork = new HomeWorkServiceBeta();
        public List<HomeWork> selectItem = new List<HomeWork>();
        /// <summary>
        /// Only builds the commands; no data loads until IsChecked is set or NextPage runs.
        /// </summary>
        public HomeworkListViewModel()
        {
            EventInit();
        }

     
        // <summary>
        /// 加载作业控件数据(根据选择是否已完成加载作业)
        /// </summary>
        private void InitHomeWork()
        {
            if (WorkID == null)
            {
                HomeWorks = new ObservableCollection<HomeWork>();
            }
            // Subscribes once per request. Any earlier subscription is removed first and the
            // callback removes it too, so handlers do not accumulate over repeated loads.
            homeWork.GetCompletedEvent -= new EventHandler<CompleteEventArgs>(homeWork_CompletedEvent);
            homeWork.GetCompletedEvent += new EventHandler<CompleteEventArgs>(homeWork_CompletedEvent);
            homeWork.GetHomeWork(WorkID);

        }
        /// <summary>
        /// 数据完成回调
        /// </summary>
        void homeWork_CompletedEvent(object sender, EventArgs e)
        {
            // Unsubscribes first, so this handler runs once per request even when it returns early
            // below.
            homeWork.GetCompletedEvent -= new EventHandler<CompleteEventArgs>(homeWork_CompletedEvent);
            var Args = e as CompleteEventArgs;
            // Failed or empty responses are dropped without notice, leaving the list and the
            // bottom bar unchanged.
            if (Args.Error != null) return;
            if (Args.Result == null) return;
            Messages msgs = Args.Result as Messages;
            List<Message> Works = msgs.messages;

            // A load-more request that returns no rows means the end was reached: the bar is
            // hidden and the current list is kept.
            if (WorkID != null)
            {
                if (Works.Count == 0 || Works == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "";
                    return;
                }
            }

            foreach (Message work in Works)
            {
                HomeWorks.Add(new HomeWork(work, false));
            }


            // Reassigning the source raises ListItemsSource, which is how the view picks up a
            // newly created collection.
            ListItemsSource = HomeWorks;



            //处理底部相关
            if (HomeWorks.Count == 0 || HomeWorks == null)
            {
                // No items at all: show the empty-data placeholder and hide the list.
                BottomVisibility = Visibility.Collapsed;
                BottomText = "";
                //按钮鬓角出来时，空数据提示层
                BorderVisibility = Visibility.Visible;
                ListVisibility = Visibility.Hidden;
                return;
            }
            // Compares the total count, not the page size. With Rows at 20, a first page of 20
            // shows 加载更多, while a first page of 5 leaves the bar as it was. After paging, 25 items
            // keep the bar until an empty page hides it.
            if (HomeWorks.Count >= DataCacheHelper.Rows)
            {
                BottomVisibility = Visibility.Visible;
                BottomText = "加载更多";
            }
            //按钮鬓角消失时，空数据提示层不可见
            BorderVisibility = Visibility.Hidden;
            ListVisibility = Visibility.Visible;
        }
        /// <summary>
        /// CurrentMainPage2 must be a ViewMainPage; otherwise the cast yields null and the call
        /// throws.
        /// </summary>
        private void Cancel()
        {
            (DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).CommHide();
        }
        /// <summary>
        /// Opens the selected homework's detail: stores its ID in DataCacheHelper.hwid, slides the
        /// list out and the detail panel in, and binds a new view model to Hwd. Errors are logged,
        /// not shown.
        /// </summary>
        private void DoubleClick()
        {
            try
            {
                HomeWork hw = ListSlectedItem;
                if (hw == null) return;

                DataCacheHelper.hwid = hw.Work.WorkID.ToString();
                Storyboard HideHwl = (Storyboard)(DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).Resources["HideHwl2"];
                Storyboard ShowHwd = (Storyboard)(DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).Resources["ShowHwd"];

                (ShowHwd.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[0].Value = (DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).GetUserControlLeftOffRight((DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).Hwd, 16);
                (ShowHwd.Children[0] as DoubleAnimationUsingKeyFrames).KeyFrames[1].Value = (DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).GetUserControlLeft((DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).Hwd);
                // The first animation's key frames were just set from
                // GetUserControlLeftOffRight(Hwd, 16) and GetUserControlLeft(Hwd), so the slide
                // follows the current layout.
                HideHwl.Begin();
                ShowHwd.Begin();

                // Each double-click gives the detail panel a fresh view model, set as its
                // DataContext before HwDataBind loads the work into it.
                HomeworkDetailViewModel vm = new HomeworkDetailViewModel();
                (DataCacheHelper.CurrentMainPage2 as View.ViewMainPage).Hwd.DataContext = vm;
                vm.HwDataBind(hw.Work);

            }
            catch (Exception ex)
            {
                CommonHelp.Log("双击发生", ex);
            }

        }
        /// <summary>
        /// Copies IsAllSelect to every item's IsCheck; does nothing when the list is null or empty.
        /// </summary>
        private void CheckAllOrNo()
        {
            if (HomeWorks != null && HomeWorks.Count > 0)
            {
                bool? isall = IsAllSelect;
                foreach (var item1 in HomeWorks)
                {
                    item1.IsCheck = (bool)isall;
                }
            }
        }
        /// <summary>
        /// Deletes the checked items after confirmation: it joins their IdentityField values with
        /// semicolons and sends one request, and removing them from HomeWorks is left to
        /// homeWork_DelCompletedEvent.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (HomeWorks == null || HomeWorks.Count == 0)
                {
                    WinBox winbox = new WinBox("当前没有作业", "提示", 1, 2, "确 定", "取 消", 61, 61);
                    winbox.Show();
                    return;
                }
                //询问
                string ids = null;

                // Rebuilt on every attempt, so it holds exactly the items the request will name.
                selectItem.Clear();
                HomeWork j;
                foreach (var i in HomeWorks)
                {
                    j = i;
                    if (j.IsCheck)
                    {
                        // For two checked items with IDs 12 and 34, this builds "12;34;".
                        ids += string.Format("{0};", j.Work.IdentityField);
                        selectItem.Add(j);
                    }
                }
                if (selectItem.Count == 0)
                {
                    WinBox pnbx = new WinBox("请选择要删除的数据", "提示", 1, 1, "确 定", "取 消", 61, 61);
                    pnbx.ShowDialog();
                    return;
                }
                WinBox confirmBox = new WinBox("确认删除这些数据？", "提示", 3, 1, "确 定", "取 消", 61, 61);
                confirmBox.ShowDialog();
                if (!confirmBox.IsYes)
                {
                    return;
                }
                //删除 
                ids = ids.Remove(ids.LastIndexOf(";"), 1);
                // The line above dropped the trailing separator, turning "12;34;" into "12;34";
                // ids is never null there because at least one item was selected.
                MsgRequest_DelHomeWork o = new MsgRequest_DelHomeWork();
                MsgRequestHeader header = new MsgRequestHeader();
                header.Token = DataCacheHelper.UserInfo.UserTicket;
                o.Header = header;
                o.IDs = ids.ToString();

                // The delete result arrives in homeWork_DelCompletedEvent, which relies on
                // selectItem as filled above.
                homeWork.DelCompletedEvent += new EventHandler<CompleteEventArgs>(homeWork_DelCompletedEvent);
                homeWork.DeleteHwl(o);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除消息", ex);
            }

        }
        /// <summary>
        /// On success it removes the sent items from HomeWorks, which updates the bound list, and
        /// starts a new empty selectItem; on error it shows a failure box and keeps the items.
        /// </summary>
        void homeWork_DelCompletedEvent(object sender, EventArgs e)
        {
            var Args = e as CompleteEventArgs;
            if (Args.Error == null)
            {
                foreach (var j in selectItem)
                {
                    // 移出子集合
                    HomeWorks.Remove(j);
                }
                selectItem = new List<HomeWork>();
            }
            else
            {
                WinBox pnbx = new WinBox("删除失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                pnbx.Show();
            }
        }
        /// <summary>
        /// 加载更多
        /// </summary>
        private void NextPage()
        {
            // With nothing loaded, this restarts from the first page; otherwise the last item's
            // WorkID becomes the cursor and the next page is appended.
            try
            {
                // This text stays until the callback replaces it or hides the bar; a failed
                // response leaves it showing.
                BottomText = "正在加载中...";
                if (HomeWorks == null || HomeWorks.Count == 0)
                {
                    WorkID = null;
                    this.InitHomeWork();
                    return;
                }
                var work = HomeWorks[HomeWorks.Count - 1].Work;
                WorkID = work.WorkID.ToString();
                this.InitHomeWork();
            }
            catch (Exception)
            {
                CommonHelp.Log("加载更多作业");
            }
        }
    }
}
