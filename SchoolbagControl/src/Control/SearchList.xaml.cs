/*
 * Lists apps in the wrap panel mainwp, whose last child always stays in place; new items are
 * inserted before it and clears remove everything except it. Keyword searches go straight to the
 * ResourceDic service and are shown by client_SearchAppCompleted. Recommended apps are requested
 * through MainPage's "appsearch" callback, and the results come back through BindAppToUI. The
 * shared curentPage and curentCount fields drive the "load more" paging, and Clear or Refresh
 * resets them. After a successful bind, the mask is hidden and the scroll view is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.Common;
using SchoolbagControl.SBService;
using DorlaTo.ImpEntity;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// SearchList.xaml 的交互逻辑
    /// </summary>
    public partial class SearchList : UserControl
    {
        /// <summary>
        /// Counts the items requested so far, in steps of 12; Clear and SetType reset it to 0.
        /// </summary>
        private int curentCount = 0;
        private int curentPage = 1;
        /// <summary>
        /// Page size for requests, and also the threshold used to decide whether another page may
        /// exist.
        /// </summary>
        private int pageSize = 12;
        public string Type
        {
            get { return m_Type; }
            // Stored upper-cased, so assigning null throws.
            set { m_Type = value.ToUpper(); }
        }
        private string m_Type;
        private string keyword = string.Empty;
        public static SearchList SeachList
        {
            get;
            set;
        }
        public SearchList()
        {
            InitializeComponent();
            SeachList = this;
        }
        /// <summary>
        /// Resets paging to page 1 and removes every child except the last one.
        /// </summary>
        private void SetType(string type)
        {
            curentCount = 0;
            curentPage = 1;
            if (mainwp.Children.Count > 1 && curentCount == 0)
            {
                // Removes all children but the last; for example, with 13 children it removes 12
                // and keeps the trailing element.
                mainwp.Children.RemoveRange(0, mainwp.Children.Count - 1);
            }
        }
        public void Refresh()
        {
            SetType(this.Type);
        }


        /// <summary>
        /// 清空界面
        /// </summary>
        public void Clear()
        {
            if (mainwp.Children.Count > 1)
            {
                mainwp.Children.RemoveRange(0, mainwp.Children.Count - 1);
            }
            curentCount = 0;
            curentPage = 1;
        }
        private string GetCurentArea()
        {
            // Maps DataCacheHelper.AppID to an area code string: "1000" gives "22", "3000" gives
            // "24", and any unlisted ID gives "22".
            string area = "22";
            switch (DataCacheHelper.AppID)
            {
                case "1000":
                    area = "22";
                    break;
                case "2000":
                    area = "23";
                    break;
                case "3000":
                    area = "24";
                    break;
                case "4000":
                    area = "25";
                    break;
                default:
                    area = "22";
                    break;
            }
            return area;
        }
        /// <summary>
        /// 搜索
        /// </summary>
        /// <param name="KeyWord"></param>
        public void Search(string KeyWord)
        {
            keyword = KeyWord.Trim();
            ResourceDic rd = new ResourceDic();
            // A new client and handler are created for each search, so every call gets only its
            // own completion.
            rd.SearchAppCompleted += new SchoolbagControl.SBService.SearchAppCompletedEventHandler(client_SearchAppCompleted);
            // Always asks for the first 12 results, starting at offset 0.
            rd.SearchAppAsync(KeyWord.Trim(), GetCurentArea(), 0, 12);
        }
        // 获取商城推荐的应用
        public void GetRecommendAPP()
        {
            try
            {
                //界面请求
                CallBlackEventArgs arg = new CallBlackEventArgs();
                arg.Tag = "appsearch";
                // The parameters are, in order: organization ID, directory ID, page 1 and page
                // size. The results return asynchronously through BindAppToUI.
                arg.param = new object[] { App.currentOrganID, AppsContent.DirID, 1, pageSize };
                MainPage.OnCallBlackEvent(arg);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("发起获取精品应用的命令", ex);
            }
        }
        //绑定精品应用
        public void BindAppToUI(DorlaTo.ImpEntity.AppsearchEntity app)
        {

            RecommendApp(app);
        }
        // 绑定推荐应用到界面
        private void RecommendApp(DorlaTo.ImpEntity.AppsearchEntity app)
        {
            try
            {
                this.lb_more.Content = "点击加载更多";
                // A full page suggests more may exist. For example, 12 items show the "load more"
                // border and 7 hide it. A final page with exactly 12 items still shows it.
                if (app.AppsearchItemEntityList.Count == pageSize)//判断是否还有更多
                {
                    this.bd_more.Visibility = Visibility.Visible;
                }
                else
                {
                    this.bd_more.Visibility = Visibility.Hidden;
                }
                foreach (DorlaTo.ImpEntity.AppsearchItemEntity resource in app.AppsearchItemEntityList)
                {
                    SearchListItem sli = new SearchListItem();
                    sli.SetApp(resource);
                    // Inserting at Count - 1 keeps the trailing child last.
                    mainwp.Children.Insert(mainwp.Children.Count - 1, sli);
                }
                this.MarkBord.Visibility = Visibility.Collapsed;
                Sview.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定精品应用到界面上", ex);
            }

        }
        /// <summary>
        /// Sends the same first-page request as GetRecommendAPP, but without its try/catch.
        /// </summary>
        public void GetLaststAPP()
        {
            MainPage.OnCallBlackEvent(new CallBlackEventArgs() { Tag = "appsearch", param = new object[] { App.currentOrganID, AppsContent.DirID, 1, pageSize } });
        }
        private void client_SearchAppCompleted(object sender, SearchAppCompletedEventArgs e)
        {
            this.lb_more.Content = "点击加载更多";
            // On error, the method logs and returns, so the mask stays visible and the "load more"
            // state is left unchanged.
            if (e.Error != null)
            {
                CommonHelp.Log("搜索应用", e.Error);
                return;
            }
            // Uses the same full-page test as RecommendApp, with the literal 12 in place of
            // pageSize.
            if (e.Result.Length == 12)//判断是否还有更多
            {
                this.bd_more.Visibility = Visibility.Visible;
            }
            else
            {
                this.bd_more.Visibility = Visibility.Hidden;
            }
            foreach (MSG_AppInfo resource in e.Result)
            {

                SearchListItem sli = new SearchListItem();
                mainwp.Children.Insert(mainwp.Children.Count - 1, sli);
            }
            MarkBord.Visibility = Visibility.Collapsed;
            Sview.Visibility = Visibility.Visible;
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Paging advances before the request is sent; the first click asks for page 2 with
            // curentCount at 12, and the results are appended through BindAppToUI.
            curentCount += 12;
            this.curentPage++;
            this.lb_more.Content = "请稍等，加载中....";
            // 获取更多的应用
            MainPage.OnCallBlackEvent(new CallBlackEventArgs() { Tag = "appsearch", param = new object[] { App.currentOrganID, AppsContent.DirID, curentPage, pageSize } });
        }
    }
}
