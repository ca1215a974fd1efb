/*
 * Shows the homework list, lets the user tick items, and deletes them through the service. Data
 * comes from App.homework.HomeWork_Dic, newest SendTime first. Each record is wrapped in a
 * HomeWork that carries a check flag, and the wrappers are bound to HomeworkList1. On delete, the
 * ticked WorkIDs go to DelHomeWorkAsync as a ';'-joined string. A state "1" reply has its
 * Header.Message read as the removed IDs. UpUI then rebuilds both the bound list and App.homework
 * on the main page dispatcher. Double-click stores the chosen WorkID in App.hwid and switches to
 * the detail view through MainPage storyboards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.Common;
using SchoolbagControl.SBService;
using System.Collections.ObjectModel;

namespace SchoolbagControl.Control
{
    public partial class HomeworkList : UserControl
    {
        ResourceDic rd = new ResourceDic();
        public HomeworkList()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 家庭作业
        /// </summary>
        public ObservableCollection<HomeWork> HomeWorks { get; set; }

        private void InitHomeWork()
        {
            // The list is sorted by SendTime, newest first, and every item starts unticked.
            List<HomeWork_Dic> workdic = App.homework.HomeWork_Dic.OrderByDescending(f => f.SendTime).ToList();
            HomeWorks = new ObservableCollection<HomeWork>();
            foreach(HomeWork_Dic hmw in workdic)
            {
                HomeWorks.Add(new HomeWork(hmw,false));
            }
            this.HomeworkList1.ItemsSource = HomeWorks;
        }

        public void HomeworkDataBind()
        {
            try
            {
                if(App.homework!=null)
                {
                    // InitHomeWork runs later on the main page dispatcher. Its own exceptions are
                    // therefore not caught by this try block; only errors while queuing it are.
                    MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(InitHomeWork));
                }
            }
            catch(Exception ex)
            {
                CommonHelp.Log("初始化家庭作业",ex);
            }
        }


        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            MainPage.CurrentPage.CommHide();
        }

        private void HomeworkList1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var mp = MainPage.CurrentPage;
                var work = HomeworkList1.SelectedItem as HomeWork;
                if (work == null)
                    return;
                // App.hwid is set before the storyboards start, so the detail view shown by
                // ShowHwd can read which work was chosen.
                App.hwid = work.Work.WorkID.ToString();
                var sb1 = (System.Windows.Media.Animation.Storyboard)mp.Resources["HideHwl2"];
                var sb2 = (System.Windows.Media.Animation.Storyboard)mp.Resources["ShowHwd"];
                sb1.Begin();
                sb2.Begin();
            }
            catch 
            { 
            }
            
        }

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            CheckBox _cb = sender as CheckBox;
            // Copies the header checkbox state onto every item. Each IsCheck setter reports the
            // change, so the row checkboxes follow.
            foreach(HomeWork hw in HomeWorks)
            {
                hw.IsCheck = _cb.IsChecked.Value;
            }
        }

        public void Button_Click_Del(object sender, RoutedEventArgs e)
        {
            try
            {
                string ids = null;
                ItemCollection ic = HomeworkList1.Items;
                foreach(var a in ic)
                {
                    var h = a as HomeWork;
                    if(h.IsCheck)
                    {
                        // Builds a trailing-separated list. For example, WorkIDs 12 and 15 give
                        // "12;15;".
                        ids += string.Format("{0};",h.Work.WorkID);
                    }
                }
                if(string.IsNullOrEmpty(ids))
                {
                    WinBox wb = new WinBox("请选择要删除的数据", "提示", 1);
                    wb.ShowDialog();
                    return;
                }
                // Drops the final ';', so "12;15;" becomes "12;15".
                ids = ids.Remove(ids.LastIndexOf(";"), 1);
                var request = new MsgRequest_DelHomeWork();
                var header = new MsgRequestHeader();
                header.Token = App.userInfo.UserTicket;
                request.Header = header;

                request.IDs = ids.ToString();
                // The result arrives in rd_DelHomeWorkCompleted. UI updates then go back through
                // the dispatcher.
                rd.DelHomeWorkCompleted += new DelHomeWorkCompletedEventHandler(rd_DelHomeWorkCompleted);
                rd.DelHomeWorkAsync(request);


            }
            catch(Exception ex)
            {
                CommonHelp.Log("删除消息",ex);
            }
        }

        private void UpUI(string obj)
        {
            try
            {
                if (string.IsNullOrEmpty(obj))
                    return;
                // The server's Header.Message is treated as the deleted IDs. For example, "12;15"
                // removes the works with WorkID 12 and 15 from the list.
                string[] ids = obj.Split(';');
                // The query is lazy. It is enumerated once for the new collection and again by
                // ToArray, and both runs read the unchanged source before it is replaced.
                var wk= from f in App.homework.HomeWork_Dic.OrderByDescending(f=>f.SendTime)
                        where !ids.Contains(f.WorkID.ToString())
                        select f;
                if (wk == null)
                    return;
                HomeWorks = new ObservableCollection<HomeWork>();
                foreach(HomeWork_Dic hmw in wk)
                {
                    HomeWorks.Add(new HomeWork(hmw,false));
                }
                this.HomeworkList1.ItemsSource = HomeWorks;
                App.homework.HomeWork_Dic = wk.ToArray();
            }
            catch(Exception ex)
            {
                CommonHelp.Log("更新Ui",ex);
            }
        }

        void rd_DelHomeWorkCompleted(object sender, DelHomeWorkCompletedEventArgs e)
        {
            try
            {
                // Failed calls and any State other than "1" leave the list as it was.
                if (e.Error != null)
                    return;
                if (e.Result.Header.State == "1")
                {
                    MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action<string>(this.UpUI), e.Result.Header.Message);
                }
            }
            catch(Exception ex)
            {
                CommonHelp.Log("删除作业",ex);
            }
        }

        /// <summary>
        /// List row model that pairs a homework record with the row's tick state. Both setters call
        /// RaisePropertyChanged with the property name.
        /// </summary>
        public class HomeWork : NotificationObject
        {
            public HomeWork(HomeWork_Dic work,bool ischeck)
            {
                Work = work;
                IsCheck = ischeck;
            }

            private HomeWork_Dic _Work;

            public HomeWork_Dic Work
            {
                get { return _Work; }
                set { 
                    _Work = value;
                    this.RaisePropertyChanged("Work");
                }
            }

            private bool _IsCheck;

            public bool IsCheck
            {
                get { return _IsCheck; }
                set { 
                    _IsCheck = value;
                    this.RaisePropertyChanged("IsCheck");
                }
            }

        }
    }
}
