/*
 * Lays out the shelf view as rows of horizontal StackPanels, each with a shelf background image,
 * added to BookWrap. Each row holds as many item buttons as fit across BookWrap's current width.
 * Refresh clears the panel and, for one specific AppID, fills it from App.bblist.ShareList, newest
 * first. panlie applies the same row layout to a list of source IDs, shown as BookBtn controls.
 * Both derive the per-row count from BookWrap.ActualWidth, so the panel must already be laid out
 * when they run.
 */
using Newtonsoft.Json;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.ServiceData;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace SchoolbagControl
{
    public partial class BookShelf : UserControl
    {

        bool IsNeedPreread = false;
        /// <summary>
        /// 本地书
        /// </summary>
        public static List<object> ExistObjects { get; set; }
        /// <summary>
        /// 当前页码
        /// </summary>
        private int CurrentPageIndex { get; set; }
        /// <summary>
        /// 最大页码
        /// </summary>
        private int MaxPageIndex { get; set; }

        public BookShelf()
        {
            InitializeComponent();
            // ExistObjects is static, so each construction replaces the single list that all
            // BookShelf instances share.
            ExistObjects = new List<object>();
            CurrentPageIndex = 1;
        }

        void Page_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Splits list into rows of num items, where num is how many BookBtn widths fit in
        /// BookWrap.ActualWidth; the panel must be at least one button wide so num is not zero, and
        /// an empty list adds no rows.
        /// </summary>
        void panlie(List<string> list)
        {
            Control.BookBtn cb = new Control.BookBtn();
            int num = (int)(BookWrap.ActualWidth / cb.LayoutRoot.Width);
            int row = list.Count % num;

            // Ceiling division: with 7 items and num 3, 7 % 3 is 1, so row becomes 7 / 3 + 1 = 3;
            // with 6 items it is exactly 2.
            row = (row == 0) ? (list.Count / num) : ((list.Count / num) + 1);
            StackPanel stack = null;
            for (int i = 0; i < row; i++)
            {
                stack = new StackPanel();
                stack.Height = 190;
                stack.Orientation = Orientation.Horizontal;
                BitmapImage theBitmapImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img/22.png"));

                stack.Background = new ImageBrush(theBitmapImage);
                int min = num * i;
                int max = num * (i + 1);
                for (int j = 0; j < list.Count; j++)
                {

                    // Row i takes the items whose index lies in [num*i, num*(i+1)), so only the
                    // last row can be shorter than num.
                    if (j >= min && j < max)
                    {
                        cb = new Control.BookBtn();
                        cb.SourceID = list[j];
                        cb.Margin = new Thickness(10, 0, 2, 0);
                        stack.Children.Add(cb);
                    }

                }
                BookWrap.Children.Add(stack);
            }

            // A single filled row gets an extra empty shelf row beneath it, so the view shows at
            // least two shelves once anything is listed.
            if (row == 1)
            {
                stack = new StackPanel();
                stack.Height = 190;
                stack.Orientation = Orientation.Horizontal;
                BitmapImage theBitmapImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img/22.png"));

                stack.Background = new ImageBrush(theBitmapImage);
                BookWrap.Children.Add(stack);
            }
        }

        /// <summary>
        /// 刷新最新
        /// </summary>
        public void Refresh()
        {
            // Children are cleared before the AppID checks, so an empty AppID or an ID with an
            // empty branch leaves the shelf blank.
            BookWrap.Children.Clear();

            if (string.IsNullOrEmpty(DataCacheHelper.AppID))
            {
                return;
            }

            // Only this AppID fills the shelf; the three other IDs below have empty branches.
            if (DataCacheHelper.AppID == "4580BAE1-803A-43CB-BC5E-880BE8A18827")
            {
                #region 电子书

                if (App.bblist != null && App.bblist.ShareList != null)
                {
                    Control.BlackboardBtn q = new Control.BlackboardBtn();
                    int num = (int)(BookWrap.ActualWidth / q.LayoutRoot.Width);
                    // Same ceiling-division row count as panlie, using BlackboardBtn's width
                    // instead.
                    int row = App.bblist.ShareList.Length % num;

                    row = (row == 0) ? (App.bblist.ShareList.Length / num) : ((App.bblist.ShareList.Length / num) + 1);
                    StackPanel stack = null;


                    // Sorting by SendTime descending puts the newest share in the first slot of
                    // the first row.
                    List<SBService.Blackboard> templist = App.bblist.ShareList.OrderByDescending(bb => bb.SendTime).ToList();

                    for (int i = 0; i < row; i++)
                    {
                        stack = new StackPanel();
                        stack.Height = 190;
                        stack.Orientation = Orientation.Horizontal;
                        BitmapImage theBitmapImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img/22.png"));

                        stack.Background = new ImageBrush(theBitmapImage);
                        int min = num * i;
                        int max = num * (i + 1);
                        for (int j = 0; j < templist.Count; j++)
                        {

                            if (j >= min && j < max)
                            {
                                q = new Control.BlackboardBtn();
                                q.ShareID = templist[j].ShareID.ToString();
                                q.Margin = new Thickness(10, 0, 2, 0);
                                stack.Children.Add(q);
                            }

                        }
                        BookWrap.Children.Add(stack);
                    }

                    // Adds the same empty second shelf as panlie when all shares fit in one row.
                    if (row == 1)
                    {
                        stack = new StackPanel();
                        stack.Height = 190;
                        stack.Orientation = Orientation.Horizontal;
                        BitmapImage theBitmapImage = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img/22.png"));

                        stack.Background = new ImageBrush(theBitmapImage);
                        BookWrap.Children.Add(stack);
                    }
                }
                #endregion
            }
            else if (DataCacheHelper.AppID == "75829896-3D86-45B5-A990-29825B38E063")
            {

            }
            else if (DataCacheHelper.AppID == "06B1FCD6-0702-4CF2-A1CE-9F6A3F7297B7")
            {

            }
            else if (DataCacheHelper.AppID == "95C866D2-832D-4747-BDFA-84AC4C15BB11")
            {

            }
        }

        private void Border_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void btnShop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the bundled shop page with whatever program the shell associates with .htm
            // files.
            Process.Start(AppDomain.CurrentDomain.BaseDirectory + @"\Resource\htm\shop.htm");
        }
    }
}
