/*
 * Main full-screen window of the client. It builds its view model, maximizes itself, puts an icon
 * in the system tray, and plays the overlay animations the rest of the program calls for. Popups,
 * shelves and blackboards all work the same way: the window or MainGrid is first captured into a
 * RenderTargetBitmap, and that frozen picture is painted onto mask elements, which are then moved,
 * split or scaled. The shelf openers store their From/To pairs in the static postion array, and
 * the mask click handlers read those pairs back to play the reverse, so a shelf must be opened
 * before its mask is clicked. Several static methods reach the window through
 * DataCacheHelper.CurrentMainPage2 instead of this, so that reference must point at the live
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SchoolbagControl.ViewModel;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows.Forms;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Control;

namespace SchoolbagControl.View
{
    public partial class ViewMainPage : Window
    {
        /// <summary>
        /// Holds three "to,from" strings written by ShowShelf or ShowFileManager and parsed by the
        /// mask click handlers. Index 0 is the shelf frame, 1 the upper mask and 2 the lower mask.
        /// For example, ShowShelf(300) with threshold 200 stores "200,300" at index 0. The entries
        /// stay null until a shelf has been opened once.
        /// </summary>
        private static string[] postion = new string[3];
        /// <summary>
        /// The three shelf storyboards are replaced on every open. The close handlers append the
        /// reverse animation to these same instances and begin them again, so they are only usable
        /// after an open has assigned them.
        /// </summary>
        private static Storyboard storyboard;
        private static Storyboard storyboard1;
        private static Storyboard storyboard2;
        /// <summary>
        /// Created in StartNotifyIcon during construction, so the tray handlers and Timer can rely
        /// on it after the constructor has run.
        /// </summary>
        NotifyIcon notifyIcon = null;
        /// <summary>
        /// Tells tm_Tick which image to load next: true means the message icon comes next, false
        /// means the normal icon.
        /// </summary>
        bool icon = true;
        /// <summary>
        /// 计时器
        /// </summary>
        public DispatcherTimer tm = null;
        /// <summary>
        /// The external IM process launched by tb_IM_MouseLeftButtonDown. It is null until the
        /// first launch, and MainWindow_Closing closes or kills it and then sets it back to null.
        /// </summary>
        private Process p_IM = null;

        /// <summary>
        /// The order here matters. Named elements exist only after InitializeComponent, the view
        /// model receives this window, the Loaded hook runs the view model's load command, and
        /// StartNotifyIcon also registers the Closing handler.
        /// </summary>
        public ViewMainPage()
        {
            InitializeComponent();

            // The view model is handed the window itself so it can call back into the public
            // Show/Hide methods defined here.
            ViewModel.MainPageViewModel viewModel = new MainPageViewModel(this);
            this.DataContext = viewModel;
            // The view model loads the user's organisations, spaces and apps when the window has loaded.
            this.Loaded += (s, e) => viewModel.LoadedCommand.Execute(null);
            this.WindowState = System.Windows.WindowState.Maximized;
            // Called after the state is set to Maximized, so the helper receives a window that is
            // already maximized.
            FullScreenManager.RepairWpfWindowFullScreenBehavior(this);

            StartNotifyIcon();
        }

        /// <summary>
        /// Handles a network-availability change. When the network returns while the cache is
        /// marked offline, it logs in again with the cached login name and password, copies the new
        /// ticket and sets IsOnNet. Any other case clears the ticket and sets the flag to offline.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, System.Net.NetworkInformation.NetworkAvailabilityEventArgs e)
        {
            // The empty catch swallows any exception, for example from the login call, so the
            // cached state keeps whatever was set before the throw.
            try
            {
                if (e.IsAvailable && !DataCacheHelper.IsOnNet)
                {
                    IUser userService = new Model.Impl.UserService();
                    UsersInfo temp = userService.Login(DataCacheHelper.UserInfo.LoginName, DataCacheHelper.UserInfo.Password);
                    // A null login result leaves IsOnNet false, so the next availability change
                    // will try to log in again.
                    if (temp != null)
                    {
                        DataCacheHelper.UserInfo.UserTicket = temp.UserInfo.UserTicket;
                        DataCacheHelper.IsOnNet = true;
                        CommonHelp.Log("net sucess");
                    }
                }
                else
                {
                    DataCacheHelper.UserInfo.UserTicket = null;
                    DataCacheHelper.IsOnNet = false;
                    CommonHelp.Log(" not net");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void SwitchingMechanismMouse(object sender, MouseButtonEventArgs e)
        {
            // Opens the search page as a web app. It builds an AppProduct with a fixed ID and a
            // 1025x768 size, takes its URL from the searchURL app setting, and passes it to
            // FunctionBtn.OpenWebApp. Any exception is swallowed.
            try
            {
                AppProduct app = new AppProduct();
                app.ID = "95C866D2-832D-4747-BDFA-84AC4C15BB33";
                app.Width = 1025;
                app.Height = 768;
                // This RegularAppProduct is built only so its ImgURI (search.png under the base
                // directory) can be copied onto app. Only app is passed on.
                AppProduct ap = new RegularAppProduct()
                {
                    ID = "95C866D2-832D-4747-BDFA-84AC4C15BB33",
                    Name = "搜索",
                    ImgURI = AppDomain.CurrentDomain.BaseDirectory + "Img/search.png",
                    OpenGroups = true
                };
                app.Name = "搜索";
                app.ImgURI = ap.ImgURI; //搜索应用的图标地址
                // If the searchURL key is missing from the configuration,
                // ConfigurationManager.AppSettings returns null, and WebURL is null.
                app.WebURL = System.Configuration.ConfigurationManager.AppSettings["searchURL"];
                FunctionBtn.OpenWebApp(app);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles a power-mode change. Only a resume from suspend matters: it logs in again with
        /// the cached credentials and replaces the ticket. Unlike the network handler, it never
        /// touches IsOnNet, and exceptions are swallowed.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            try
            {
                if (e.Mode == PowerModes.Resume)
                {
                    CommonHelp.Log("恢复挂起");
                    IUser userService = new Model.Impl.UserService();
                    UsersInfo temp = userService.Login(DataCacheHelper.UserInfo.LoginName, DataCacheHelper.UserInfo.Password);
                    if (temp != null)
                    {
                        DataCacheHelper.UserInfo.UserTicket = temp.UserInfo.UserTicket;
                        CommonHelp.Log("恢复挂起sucess");
                    }
                }
            }
            catch { }
        }

        #region 组织结构管理
        /// <summary>
        /// Shows the organisation popup over a frozen picture of the window. The snapshot becomes
        /// the unstretched, top-left aligned background of organImg, so the backdrop matches the
        /// page pixel for pixel, and clicking it calls HideOrganManage.
        /// </summary>
        public void ShowOrganManage()
        {

            // The pointer position in window coordinates is the anchor: the popup opens 20 units
            // below it.
            Point p = Mouse.GetPosition(this);
            //设置创建目标位图的宽、高、横向和纵向的分辨率以及像素格式
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)this.ActualWidth,
                (int)this.ActualHeight, 96D, 96D, PixelFormats.Pbgra32);
            //渲染
            renderTargetBitmap.Render(this);
            Canvas.SetTop(organManage, p.Y + 20);
            // If the popup would run past the right edge, it is pinned 20 units from that edge.
            // Otherwise it starts 10 units left of the pointer. For example, with a window 1920
            // wide, a popup 400 wide and the pointer at x 1700, 2100 exceeds 1920, so left becomes
            // 1500.
            if (p.X + DataCacheHelper.CurrentMainPage2.organManage.Width > this.ActualWidth)
            {
                Canvas.SetLeft(organManage, this.ActualWidth - DataCacheHelper.CurrentMainPage2.organManage.Width - 20);
            }
            else
            {
                Canvas.SetLeft(organManage, p.X - 10);
            }
            // Keeps the popup's inner grid at least 100 units shorter than the window, so the list
            // scrolls inside it instead of overflowing.
            organManage.gd.MaxHeight = this.ActualHeight - 100;
            ImageBrush imb = new ImageBrush(renderTargetBitmap);
            imb.Stretch = Stretch.None;
            imb.AlignmentX = AlignmentX.Left;
            imb.AlignmentY = AlignmentY.Top;
            organImg.Background = imb;

            organImg.Visibility = Visibility.Visible;
            organManage.Visibility = Visibility.Visible;
            // The show animation is defined in the window's XAML resources under this key.
            Storyboard sb = (Storyboard)this.Resources["ShowOrganMangage"];
            sb.Begin();
        }

        /// <summary>
        /// 切换机构：机构列表
        /// </summary>
        private void SwitchOrgan(object sender, RoutedEventArgs e)
        {
            // Refreshes the organisation list data before the popup is positioned and shown.
            OrganManageViewModel.InitData();
            ShowOrganManage();
        }

        private void organImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideOrganManage();
        }

        /// <summary>
        /// The backdrop is collapsed right away, but the popup itself stays visible until the hide
        /// storyboard completes.
        /// </summary>
        public void HideOrganManage()
        {
            Storyboard sb = (Storyboard)this.Resources["HideOrganMangage"];
            // This handler is added on every hide, and ShowOrganManage_Completed removes it again
            // when it runs.
            sb.Completed += new EventHandler(ShowOrganManage_Completed);
            sb.Begin();
            organImg.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Runs when the hide storyboard ends. It unsubscribes itself from the shared resource
        /// storyboard, then collapses the popup.
        /// </summary>
        private void ShowOrganManage_Completed(object sender, EventArgs e)
        {
            Storyboard StoryboardConfirmed = (Storyboard)this.Resources["HideOrganMangage"];
            StoryboardConfirmed.Completed -= ShowOrganManage_Completed;
            organManage.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 进度管理
        /// <summary>
        /// Works like ShowOrganManage for the progress popup. When the view model's progresss
        /// collection is empty it returns at once, so there is no snapshot and no popup.
        /// </summary>
        public void ShowProManage()
        {
            if (ViewModel.ProManageViewModel.progresss.Count == 0)
            {
                return;
            }
            Point p = Mouse.GetPosition(this);
            //设置创建目标位图的宽、高、横向和纵向的分辨率以及像素格式
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)this.ActualWidth,
                (int)this.ActualHeight, 96D, 96D, PixelFormats.Pbgra32);
            //渲染
            renderTargetBitmap.Render(this);
            Canvas.SetTop(proManage, p.Y + 20);
            // The same edge rule as the organisation popup applies: pin 20 units from the right
            // edge, or else start 10 units left of the pointer.
            if (p.X + DataCacheHelper.CurrentMainPage2.proManage.Width > this.ActualWidth)
            {
                Canvas.SetLeft(proManage, this.ActualWidth - DataCacheHelper.CurrentMainPage2.proManage.Width - 20);
            }
            else
            {
                Canvas.SetLeft(proManage, p.X - 10);
            }
            proManage.gd.MaxHeight = this.ActualHeight - 100;
            ImageBrush imb = new ImageBrush(renderTargetBitmap);
            imb.Stretch = Stretch.None;
            imb.AlignmentX = AlignmentX.Left;
            imb.AlignmentY = AlignmentY.Top;
            proImg.Background = imb;

            proImg.Visibility = Visibility.Visible;
            proManage.Visibility = Visibility.Visible;
            Storyboard sb = (Storyboard)this.Resources["ShowProMangage"];
            sb.Begin();
        }

        private void proImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HideProManage();
        }

        /// <summary>
        /// Collapses the backdrop at once. The popup is collapsed by ShowProManage_Completed when
        /// the hide animation ends.
        /// </summary>
        public void HideProManage()
        {
            Storyboard sb = (Storyboard)this.Resources["HideProMangage"];
            sb.Completed += new EventHandler(ShowProManage_Completed);
            sb.Begin();
            proImg.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Detaches itself from the shared HideProMangage storyboard before collapsing the popup,
        /// so a later hide adds exactly one handler again.
        /// </summary>
        public void ShowProManage_Completed(object sender, EventArgs e)
        {
            Storyboard StoryboardConfirmed = (Storyboard)this.Resources["HideProMangage"];
            StoryboardConfirmed.Completed -= ShowProManage_Completed;
            proManage.Visibility = Visibility.Collapsed;
        }
        #endregion

        /// <summary>
        /// 点击作业学案组件居中
        /// </summary>
        /// <param name="user"></param>
        public void SetToCenter(System.Windows.Controls.UserControl user)
        {
            // Uses a one-second time base, so the drop keyframes fall at 0.5 s and 0.8 s.
            SetToCenter(user, 1);
        }

        /// <summary>
        /// Records the control in App.CurrentUserControl so CommHide can remove it later. It then
        /// centers the control horizontally and drops it to its vertical center with a small
        /// bounce, and disables every other MainGrid child so only this control takes input.
        /// </summary>
        public void SetToCenter(System.Windows.Controls.UserControl user, double time)
        {
            App.CurrentUserControl = user;

            // A control wider than the window is aligned to the left edge instead of getting a
            // negative offset.
            if (user.ActualWidth > this.ActualWidth)
            {
                Canvas.SetLeft(user, 0);
            }
            else
            {
                user.SetValue(Canvas.LeftProperty, (this.ActualWidth - user.ActualWidth) / 2);
            }

            double top = 0;
            // The top offset stays 0 for controls at least as tall as the window. For example, a
            // window 1080 high and a control 600 high give top = 240.
            if (user.ActualHeight < this.ActualHeight)
            {
                top = (this.ActualHeight - user.ActualHeight) / 2;
            }
            DoubleAnimationUsingKeyFrames dake = new DoubleAnimationUsingKeyFrames();
            // The control passes 40 units below its target at half the time, then settles at the
            // target by 0.8 × time. With top 240 and time 1, it reaches 280 at 0.5 s and 240 at
            // 0.8 s, starting from its current Canvas.Top.
            EasingDoubleKeyFrame edk = new EasingDoubleKeyFrame(top + 40, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time * 0.5)));
            EasingDoubleKeyFrame edk1 = new EasingDoubleKeyFrame(top, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time * 0.8)));
            dake.KeyFrames.Add(edk);
            dake.KeyFrames.Add(edk1);
            Storyboard sto = new Storyboard();

            // The animation targets the control by name and begins on this window, so user.Name
            // must be set and resolvable in the window's name scope.
            Storyboard.SetTargetName(dake, user.Name);
            Storyboard.SetTargetProperty(dake, new PropertyPath(Canvas.TopProperty));
            sto.Children.Add(dake);
            sto.Begin(this);
            this.MouseWheel += MainGrid_MouseWheel1;
            foreach (UIElement s in MainGrid.Children)
            {
                if (s != user)
                {
                    s.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Slides the current control upward off screen, to minus its height minus 300 (for example
        /// -900 for a control 600 high), within 0.8 s. It then clears App.CurrentUserControl and
        /// re-enables every MainGrid child. If no control is current, only the re-enable and the
        /// wheel hook run.
        /// </summary>
        public void CommHide()
        {
            if (App.CurrentUserControl != null)
            {
                DoubleAnimationUsingKeyFrames dak = new DoubleAnimationUsingKeyFrames();
                EasingDoubleKeyFrame edk2 = new EasingDoubleKeyFrame(-(App.CurrentUserControl.ActualHeight) - 300, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.8)));
                dak.KeyFrames.Add(edk2);
                Storyboard sto1 = new Storyboard();

                Storyboard.SetTargetName(dak, App.CurrentUserControl.Name);
                Storyboard.SetTargetProperty(dak, new PropertyPath(Canvas.TopProperty));
                sto1.Children.Add(dak);
                sto1.Begin(this);
                App.CurrentUserControl = null;
            }
            foreach (UIElement s in MainGrid.Children)
            {
                s.IsEnabled = true;
            }
            // MainGrid_MouseWheel marks each wheel event as handled. MainGrid_MouseWheel1, added
            // in SetToCenter, marks events as not handled.
            this.MouseWheel += MainGrid_MouseWheel;
        }

        private void MainGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }

        private void MainGrid_MouseWheel1(object sender, MouseWheelEventArgs e)
        {
            e.Handled = false;
        }

        #region 文件管理
        /// <summary>
        /// Opens the file shelf. A snapshot of MainGrid is split at height into an upper mask
        /// (MaskBord5) and a lower mask (MaskBord6). Three 300 ms animations then move the shelf
        /// and both masks so the page seems to part around the shelf. It is static, so every
        /// element is reached through DataCacheHelper.CurrentMainPage2, and any exception is
        /// logged.
        /// </summary>
        public static void ShowFileManager(double height)
        {
            try
            {
                double tempOffsetTop = 0;
                double thresholdTop = 220;
                // newtop is the lower mask's alternative start point. It is used only when it lies
                // below height. For example, height 100 and a shelf 400 high give (100 + 400 -
                // 220) / 2 = 140, which is greater than 100, so the lower mask starts at 140.
                double newtop = (height + DataCacheHelper.CurrentMainPage2.FileShelf.ActualHeight - thresholdTop) / 2;
                //3D效果素材图片高度为220、修改该高度需同时修改3D效果素材图片；否则会出现书架上面看得到下面看不到等错误
                if (height > thresholdTop)
                {
                    // For an opening point below the threshold, everything shifts up so the shelf
                    // frame ends at 220. For example, height 400 gives an offset of -180. At or
                    // above the threshold, the offset stays 0 and only the lower mask moves.
                    tempOffsetTop = thresholdTop - height;
                }

                // The upper mask covers rows 0 to height, and the lower mask covers the rest of
                // the window.
                DataCacheHelper.CurrentMainPage2.MaskBord5.Height = height;
                DataCacheHelper.CurrentMainPage2.MaskBord6.Height = DataCacheHelper.CurrentMainPage2.ActualHeight - height;
                RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)DataCacheHelper.CurrentMainPage2.MainGrid.ActualWidth, (int)DataCacheHelper.CurrentMainPage2.MainGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                renderTargetBitmap.Render(DataCacheHelper.CurrentMainPage2.MainGrid);
                ImageBrush brush = new ImageBrush(renderTargetBitmap);
                brush.Stretch = Stretch.None;
                // Top alignment makes the upper mask show the top slice of the snapshot. The lower
                // mask's bottom alignment shows the bottom slice, so together they rebuild the
                // unchanged page.
                brush.AlignmentY = AlignmentY.Top;
                DataCacheHelper.CurrentMainPage2.MaskBord5.Background = brush;
                ImageBrush brush1 = new ImageBrush(renderTargetBitmap);
                brush1.Stretch = Stretch.None;
                brush1.AlignmentY = AlignmentY.Bottom;
                DataCacheHelper.CurrentMainPage2.MaskBord6.Background = brush1;
                DataCacheHelper.CurrentMainPage2.fileManageShelf.Visibility = Visibility.Visible;

                storyboard = new Storyboard();
                DoubleAnimation ano4 = new DoubleAnimation();
                ano4.To = height + tempOffsetTop; ;
                ano4.From = height;
                // Stored as "to,from" so the close handler can swap the two values. For height 400
                // this gives "220,400".
                postion[0] = (height + tempOffsetTop) + "," + height;
                TimeSpan m_time4 = new TimeSpan(0, 0, 0, 0, 300);
                ano4.Duration = new Duration(m_time4);
                Storyboard.SetTarget(ano4, DataCacheHelper.CurrentMainPage2.FileShelf);
                Storyboard.SetTargetProperty(ano4, new PropertyPath("(Canvas.Top)"));
                storyboard.Children.Add(ano4);
                storyboard.Begin();

                storyboard1 = new Storyboard();
                DoubleAnimation ano5 = new DoubleAnimation();
                ano5.To = tempOffsetTop;
                ano5.From = 0;
                // The upper mask moves from 0 to the offset, for example up by 180 for height 400.
                postion[1] = (tempOffsetTop) + "," + 0;
                TimeSpan m_time5 = new TimeSpan(0, 0, 0, 0, 300);
                ano5.Duration = new Duration(m_time5);
                Storyboard.SetTarget(ano5, DataCacheHelper.CurrentMainPage2.MaskBord5);
                Storyboard.SetTargetProperty(ano5, new PropertyPath("(Canvas.Top)"));
                storyboard1.Children.Add(ano5);
                storyboard1.Begin();

                storyboard2 = new Storyboard();
                DoubleAnimation ano6 = new DoubleAnimation();
                // The lower mask always ends just below the shelf. With height 400 and a shelf 300
                // high it ends at 400 + 300 - 180 = 520, which is 220 + 300.
                ano6.To = height + DataCacheHelper.CurrentMainPage2.FileShelf.ActualHeight + tempOffsetTop;
                TimeSpan m_time6 = new TimeSpan(0, 0, 0, 0, 300);
                ano6.Duration = new Duration(m_time6);
                Storyboard.SetTarget(ano6, DataCacheHelper.CurrentMainPage2.MaskBord6);
                if (newtop <= height)
                {
                    ano6.From = height;
                    postion[2] = (height + DataCacheHelper.CurrentMainPage2.FileShelf.ActualHeight + tempOffsetTop) + "," + height;
                }
                else
                {
                    ano6.From = newtop;
                    postion[2] = (height + DataCacheHelper.CurrentMainPage2.FileShelf.ActualHeight + tempOffsetTop) + "," + newtop;
                }

                Storyboard.SetTargetProperty(ano6, new PropertyPath("(Canvas.Top)"));
                storyboard2.Children.Add(ano6);
                storyboard2.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("文件管理动画", ex);
            }
        }

        /// <summary>
        /// Runs when the frame's close storyboard finishes. It hides both the 3D shelf and the file
        /// shelf, whichever one was open.
        /// </summary>
        void storyboard_Completed(object sender, EventArgs e)
        {
            BlackboardShelf.Visibility = Visibility.Hidden;
            fileManageShelf.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Closes the file shelf. It reads postion back, swaps each pair, and appends 200 ms
        /// reverse animations to the three storyboards from ShowFileManager before restarting them.
        /// Before any file shelf has been opened, the parse or the storyboard use throws, and the
        /// exception is logged.
        /// </summary>
        private void MaskBord5_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                DoubleAnimation ano5 = new DoubleAnimation();
                // postion[0] was written as "to,from", so index 1 becomes To and index 0 becomes
                // From. With "220,400" the shelf returns from 220 to 400.
                ano5.To = Convert.ToDouble(postion[0].Split(new char[] { ',' })[1]);
                ano5.From = Convert.ToDouble(postion[0].Split(new char[] { ',' })[0]);
                TimeSpan m_time5 = new TimeSpan(0, 0, 0, 0, 200);
                ano5.Duration = new Duration(m_time5);
                Storyboard.SetTarget(ano5, DataCacheHelper.CurrentMainPage2.FileShelf);
                Storyboard.SetTargetProperty(ano5, new PropertyPath("(Canvas.Top)"));
                // The completion handler is attached on every close, and it hides the shelf
                // elements when the frame animation ends.
                storyboard.Completed += new EventHandler(storyboard_Completed);
                storyboard.Children.Add(ano5);
                storyboard.Begin();

                DoubleAnimation ano6 = new DoubleAnimation();
                ano6.To = Convert.ToDouble(postion[1].Split(new char[] { ',' })[1]);
                ano6.From = Convert.ToDouble(postion[1].Split(new char[] { ',' })[0]);
                TimeSpan m_time6 = new TimeSpan(0, 0, 0, 0, 200);
                ano6.Duration = new Duration(m_time6);
                Storyboard.SetTarget(ano6, DataCacheHelper.CurrentMainPage2.MaskBord5);
                Storyboard.SetTargetProperty(ano6, new PropertyPath("(Canvas.Top)"));
                storyboard1.Children.Add(ano6);
                storyboard1.Begin();

                DoubleAnimation ano7 = new DoubleAnimation();
                ano7.To = Convert.ToDouble(postion[2].Split(new char[] { ',' })[1]);
                TimeSpan m_time7 = new TimeSpan(0, 0, 0, 0, 200);
                ano7.Duration = new Duration(m_time7);
                Storyboard.SetTarget(ano7, DataCacheHelper.CurrentMainPage2.MaskBord6);
                ano7.From = Convert.ToDouble(postion[2].Split(new char[] { ',' })[0]);
                Storyboard.SetTargetProperty(ano7, new PropertyPath("(Canvas.Top)"));
                storyboard2.Children.Add(ano7);
                storyboard2.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("关闭书架动画", ex);
            }
        }
        #endregion

        #region 获取相关url
        /// <summary>
        /// These helpers give the Canvas.Left that centers a control in the window. The value is
        /// negative when the control is wider. For example, a window 1920 wide and a control 800
        /// wide give 560, then 460 with OffLeft 100, or 660 with OffRight 100.
        /// </summary>
        internal double GetUserControlLeft(System.Windows.Controls.UserControl user)
        {
            return (this.ActualWidth - user.ActualWidth) / 2;
        }
        internal double GetUserControlLeftOffLeft(System.Windows.Controls.UserControl user, double OffLeft)
        {
            return (this.ActualWidth - user.ActualWidth) / 2 - OffLeft;
        }
        internal double GetUserControlLeftOffRight(System.Windows.Controls.UserControl user, double OffRight)
        {
            return (this.ActualWidth - user.ActualWidth) / 2 + OffRight;
        }
        #endregion

        #region 3d和黑板缩放动画
        /// <summary>
        /// Captures the window into a bitmap at MainGrid's size, shows it as MaskbdBordImg inside
        /// MaskBlackboard1, and shrinks it to 0.2 on both axes over one second. The web view is
        /// shown right after the storyboard starts, without waiting for it to finish.
        /// </summary>
        public static void ShowBlackBorad1()
        {
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)DataCacheHelper.CurrentMainPage2.MainGrid.ActualWidth,
                        (int)DataCacheHelper.CurrentMainPage2.MainGrid.ActualHeight, 96D, 96D, PixelFormats.Default);
            renderTargetBitmap.Render(DataCacheHelper.CurrentMainPage2);

            ImageBrush imb_left = new ImageBrush(renderTargetBitmap);
            imb_left.Stretch = Stretch.Fill;

            DataCacheHelper.CurrentMainPage2.MaskbdBordImg.Source = renderTargetBitmap;

            DataCacheHelper.CurrentMainPage2.MaskBlackboard1.Visibility = Visibility.Visible;

            Storyboard sto = new Storyboard();
            // A fresh ScaleTransform starts each run at scale 1. HieBlackBorad1 needs this
            // transform to animate the image back.
            DataCacheHelper.CurrentMainPage2.MaskbdBordImg.RenderTransform = new ScaleTransform();
            DoubleAnimation tb_left = new DoubleAnimation();
            tb_left.To = 0.2;
            tb_left.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_left, DataCacheHelper.CurrentMainPage2.MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(tb_left, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            sto.Children.Add(tb_left);

            DoubleAnimation tb_left1 = new DoubleAnimation();
            tb_left1.To = 0.2;
            tb_left1.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_left1, DataCacheHelper.CurrentMainPage2.MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(tb_left1, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            sto.Children.Add(tb_left1);

            // Begins on the window because the animations target MaskbdBordImg by name.
            sto.Begin(DataCacheHelper.CurrentMainPage2);

            ViewModel.WebAppViewModel._Web.Show();
        }

        /// <summary>
        /// 黑板
        /// </summary>
        public static void HideBlackBorad()
        {
            Storyboard sto = new Storyboard();

            DoubleAnimation tb_left = new DoubleAnimation();
            tb_left.To = 0;
            tb_left.Duration = new Duration(TimeSpan.FromSeconds(1));
            sto.Children.Add(tb_left);

            DoubleAnimation tb_right = new DoubleAnimation();
            tb_right.To = 0;
            tb_right.Duration = new Duration(TimeSpan.FromSeconds(1));
            sto.Children.Add(tb_right);

            Storyboard.SetTargetName(tb_left, DataCacheHelper.CurrentMainPage2.MaskbdBord1.Name);
            Storyboard.SetTargetName(tb_right, DataCacheHelper.CurrentMainPage2.MaskbdBord2.Name);
            // The property path expects the TranslateTransform that ShowBlackBorad installs on
            // each half.
            Storyboard.SetTargetProperty(tb_left, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(tb_right, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sto.Completed += new EventHandler(ShowBlackBoradStoryboard_Completed);
            // The true argument makes the storyboard controllable, matching the way ShowBlackBorad
            // begins its own storyboard.
            sto.Begin(DataCacheHelper.CurrentMainPage2, true);
        }

        private static void ShowBlackBoradStoryboard_Completed(object sender, EventArgs e)
        {
            DataCacheHelper.CurrentMainPage2.MaskBlackboard.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 3D书架
        /// </summary>
        /// <param name="height"></param>
        public void ShowShelf(double height)
        {
            DateTime d1 = System.DateTime.Now;
            CommonHelp.Log(d1.ToString("yyyy-MM-dd hh:mm:ss sss"));
            double tempOffsetTop = 0;
            double thresholdTop = 200;
            double newtop = (height + ShelfFrame.ActualHeight -
                                   thresholdTop) / 2;
            //3D效果素材图片高度为200、修改该高度需同时修改3D效果素材图片；否则会出现书架上面看得到下面看不到等错误
            if (height > thresholdTop)
            {
                // For height 150, which is not above 200, the offset stays 0. The frame animates
                // from 150 to 150 and the upper mask from 0 to 0, so only the lower mask moves
                // down, revealing the frame under it.
                tempOffsetTop = thresholdTop - height;
            }

            MaskBord3.Height = height;
            // The lower mask's height comes from the named viewMainPage element, and it covers
            // everything below the split point.
            MaskBord4.Height = viewMainPage.ActualHeight - height;
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)MainGrid.ActualWidth, (int)MainGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(MainGrid);
            ImageBrush brush = new ImageBrush(renderTargetBitmap);
            brush.Stretch = Stretch.None;
            brush.AlignmentY = AlignmentY.Top;
            MaskBord3.Background = brush;
            ImageBrush brush1 = new ImageBrush(renderTargetBitmap);
            brush1.Stretch = Stretch.None;
            brush1.AlignmentY = AlignmentY.Bottom;
            MaskBord4.Background = brush1;
            BlackboardShelf.Visibility = Visibility.Visible;
            storyboard = new Storyboard();
            DoubleAnimation ano = new DoubleAnimation();
            ano.To = height + tempOffsetTop; ;
            ano.From = height;
            postion[0] = (height + tempOffsetTop) + "," + height;
            TimeSpan m_time = new TimeSpan(0, 0, 0, 0, 300);
            ano.Duration = new Duration(m_time);
            Storyboard.SetTarget(ano, ShelfFrame);
            Storyboard.SetTargetProperty(ano, new PropertyPath("(Canvas.Top)"));
            storyboard.Children.Add(ano);
            storyboard.Begin();
            storyboard1 = new Storyboard();
            DoubleAnimation ano2 = new DoubleAnimation();
            ano2.To = tempOffsetTop;
            ano2.From = 0;
            postion[1] = (tempOffsetTop) + "," + 0;
            TimeSpan m_time2 = new TimeSpan(0, 0, 0, 0, 300);
            ano2.Duration = new Duration(m_time2);
            Storyboard.SetTarget(ano2, MaskBord3);
            Storyboard.SetTargetProperty(ano2, new PropertyPath("(Canvas.Top)"));
            storyboard1.Children.Add(ano2);
            storyboard1.Begin();
            storyboard2 = new Storyboard();
            DoubleAnimation ano3 = new DoubleAnimation();
            ano3.To = height + ShelfFrame.ActualHeight + tempOffsetTop;
            TimeSpan m_time3 = new TimeSpan(0, 0, 0, 0, 300);
            ano3.Duration = new Duration(m_time3);
            Storyboard.SetTarget(ano3, MaskBord4);
            // When newtop is at or above height, the lower mask starts at the split point itself.
            // Otherwise it starts lower, at newtop. In both cases it ends at height + frame height
            // + offset.
            if (newtop <= height)
            {
                ano3.From = height;
                postion[2] = (height + ShelfFrame.ActualHeight + tempOffsetTop) + "," + height;
            }
            else
            {
                ano3.From = newtop;
                postion[2] = (height + ShelfFrame.ActualHeight + tempOffsetTop) + "," + newtop;
            }
            Storyboard.SetTargetProperty(ano3, new PropertyPath("(Canvas.Top)"));
            storyboard2.Children.Add(ano3);
            storyboard2.Begin();
            CommonHelp.Log(System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss sss"));
        }

        /// <summary>
        /// Scales MaskbdBordImg back to full size over one second, reversing ShowBlackBorad1. It
        /// depends on the ScaleTransform that method installed. On completion,
        /// ShowBlackBoradStoryboard_Completed1 hides the overlay and shows the web view.
        /// </summary>
        public void HieBlackBorad1()
        {
            Storyboard sto = new Storyboard();
            DoubleAnimation tb_left = new DoubleAnimation();
            tb_left.To = 1;
            tb_left.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_left, MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(tb_left, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            sto.Children.Add(tb_left);

            DoubleAnimation tb_left1 = new DoubleAnimation();
            tb_left1.To = 1;
            tb_left1.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_left1, MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(tb_left1, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            sto.Children.Add(tb_left1);
            sto.Completed += new EventHandler(ShowBlackBoradStoryboard_Completed1);
            sto.Begin(this);
        }

        /// <summary>
        /// Runs after the scale-up ends. It hides MaskBlackboard1 and shows WebAppViewModel._Web.
        /// </summary>
        private void ShowBlackBoradStoryboard_Completed1(object sender, EventArgs e)
        {
            MaskBlackboard1.Visibility = Visibility.Hidden;
            ViewModel.WebAppViewModel._Web.Show();
        }

        /// <summary>
        /// 黑板
        /// </summary>
        public void ShowBlackBorad()
        {
            BlackboardViewModel.OpenWay = 1;
            RenderTargetBitmap renderTargetBitmap = new RenderTargetBitmap((int)this.MainGrid.ActualWidth,
                (int)this.MainGrid.ActualHeight, 96D, 96D, PixelFormats.Pbgra32);
            renderTargetBitmap.Render(this.MainGrid);
            ImageBrush imb_left = new ImageBrush(renderTargetBitmap);
            imb_left.Stretch = Stretch.None;
            imb_left.AlignmentX = AlignmentX.Left;
            // The left half uses a left-aligned brush and the right half a right-aligned one, so
            // together the unstretched snapshot appears whole.
            this.MaskbdBord1.Background = imb_left;
            ImageBrush imb_right = new ImageBrush(renderTargetBitmap);
            imb_right.Stretch = Stretch.None;
            imb_right.AlignmentX = AlignmentX.Right;
            this.MaskbdBord2.Background = imb_right;
            this.MaskbdBord1.Width = viewMainPage.ActualWidth / 2;
            this.MaskbdBord2.Width = viewMainPage.ActualWidth / 2;
            // This evaluates to 0, so the left half starts at the left edge and the right half
            // starts at the middle.
            this.MaskbdBord1.SetValue(Canvas.LeftProperty, this.viewMainPage.ActualWidth - this.viewMainPage.ActualWidth);
            this.MaskbdBord2.SetValue(Canvas.LeftProperty, this.viewMainPage.ActualWidth / 2);
            this.MaskBlackboard.Visibility = Visibility.Visible;
            Storyboard sto = new Storyboard();
            this.MaskbdBord1.RenderTransform = new TranslateTransform();
            DoubleAnimation tb_left = new DoubleAnimation();
            // The halves move by half the window width each way. For a window 1920 wide, the
            // halves are 960 wide, and one slides to -960 while the other slides to +960, leaving
            // the screen clear.
            tb_left.To = -(viewMainPage.ActualWidth / 2);
            tb_left.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_left, MaskbdBord1.Name);
            Storyboard.SetTargetProperty(tb_left, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sto.Children.Add(tb_left);
            this.MaskbdBord2.RenderTransform = new TranslateTransform();
            DoubleAnimation tb_right = new DoubleAnimation();
            tb_right.To = viewMainPage.ActualWidth / 2;
            tb_right.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(tb_right, MaskbdBord2.Name);
            Storyboard.SetTargetProperty(tb_right, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sto.Children.Add(tb_right);
            // The storyboard is begun as controllable on this window, because the halves are
            // targeted by name.
            sto.Begin(this, true);
        }

        /// <summary>
        /// Closes the 3D shelf by replaying the positions in postion in reverse within 200 ms on
        /// the storyboards from ShowShelf. Before any shelf has been opened, the entries are null,
        /// and the exception this causes is absorbed by the empty catch.
        /// </summary>
        private void MaskBord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DoubleAnimation ano = new DoubleAnimation();
                // The stored "to,from" pair is read back swapped, so the frame returns to the
                // height it started from.
                ano.To = Convert.ToDouble(postion[0].Split(new char[] { ',' })[1]);
                ano.From = Convert.ToDouble(postion[0].Split(new char[] { ',' })[0]);
                TimeSpan m_time = new TimeSpan(0, 0, 0, 0, 200);
                ano.Duration = new Duration(m_time);
                Storyboard.SetTarget(ano, ShelfFrame);
                Storyboard.SetTargetProperty(ano, new PropertyPath("(Canvas.Top)"));
                storyboard.Completed += new EventHandler(storyboard_Completed);
                storyboard.Children.Add(ano);
                storyboard.Begin();
                DoubleAnimation ano2 = new DoubleAnimation();
                ano2.To = Convert.ToDouble(postion[1].Split(new char[] { ',' })[1]);
                ano2.From = Convert.ToDouble(postion[1].Split(new char[] { ',' })[0]);
                TimeSpan m_time2 = new TimeSpan(0, 0, 0, 0, 200);
                ano2.Duration = new Duration(m_time2);
                Storyboard.SetTarget(ano2, MaskBord3);
                Storyboard.SetTargetProperty(ano2, new PropertyPath("(Canvas.Top)"));
                storyboard1.Children.Add(ano2);
                storyboard1.Begin();
                DoubleAnimation ano3 = new DoubleAnimation();
                ano3.To = Convert.ToDouble(postion[2].Split(new char[] { ',' })[1]);
                TimeSpan m_time3 = new TimeSpan(0, 0, 0, 0, 200);
                ano3.Duration = new Duration(m_time3);
                Storyboard.SetTarget(ano3, MaskBord4);
                ano3.From = Convert.ToDouble(postion[2].Split(new char[] { ',' })[0]);
                Storyboard.SetTargetProperty(ano3, new PropertyPath("(Canvas.Top)"));
                storyboard2.Children.Add(ano3);
                storyboard2.Begin();
            }
            catch
            {

            }
        }

        /// <summary>
        /// IPAD图标
        /// </summary>
        private void MaskbdBordImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the shrunken snapshot restores it to full size through HieBlackBorad1.
            HieBlackBorad1();
        }
        #endregion

        #region 托盘
        /// <summary>
        /// 最小化到托盘
        /// </summary>
        public void Minimize()
        {
            try
            {
                this.WindowState = WindowState.Minimized;
                this.WindowStyle = WindowStyle.ThreeDBorderWindow;
                this.notifyIcon.Visible = true;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("最小化到托盘错误", ex);
            }
        }

        private void Minimize(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.WindowState = WindowState.Minimized;
                this.WindowStyle = WindowStyle.ThreeDBorderWindow;
                this.notifyIcon.Visible = true;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("最小化到托盘错误", ex);
            }
        }

        /// <summary>
        /// Creates the tray icon from Img/app.ico, resolved against the process's current
        /// directory. It shows the running balloon for 1000 ms, adds a menu with show-window and
        /// exit items, and hooks Closing so that closing the window shuts the application down.
        /// </summary>
        private void StartNotifyIcon()
        {
            notifyIcon = new NotifyIcon();
            notifyIcon.BalloonTipText = "学习空间正在运行！";
            notifyIcon.Text = "学习空间";
            notifyIcon.Icon = new System.Drawing.Icon("Img/app.ico");
            notifyIcon.Visible = true;
            notifyIcon.ShowBalloonTip(1000);
            notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(notifyIcon_MouseClick);
            System.Windows.Forms.MenuItem item1 = new System.Windows.Forms.MenuItem("显示主界面");
            item1.Click += new System.EventHandler(item1_Click);
            System.Windows.Forms.MenuItem item2 = new System.Windows.Forms.MenuItem("退出");
            item2.Click += new System.EventHandler(item2_Click);
            System.Windows.Forms.MenuItem[] childen = new System.Windows.Forms.MenuItem[] { item1, item2 };
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu(childen);
            this.Closing += MainWindow_Closing;
        }

        /// <summary>
        /// Starts the three-second blink timer, but only while the tray icon exists and is visible.
        /// Each call creates a new timer and assigns it to tm.
        /// </summary>
        public void Timer()
        {
            if (notifyIcon == null)
                return;
            if (notifyIcon.Visible == false)
                return;

            tm = new System.Windows.Threading.DispatcherTimer();
            tm.Interval = new TimeSpan(0, 0, 0, 3, 0);
            tm.Tick += new EventHandler(tm_Tick);
            tm.Start();
        }

        /// <summary>
        /// Alternates between the message icon and the normal icon, loading a new Icon from disk on
        /// each tick. The first tick after StopTick shows the message icon.
        /// </summary>
        private void tm_Tick(object sender, EventArgs e)
        {
            if (icon)
            {
                notifyIcon.Icon = new System.Drawing.Icon("Icon/msgIcon.ico");
                icon = false;
            }
            else
            {
                notifyIcon.Icon = new System.Drawing.Icon("Icon/skiy.ico");
                icon = true;
            }
        }

        /// <summary>
        /// Stops the timer and resets the tray to the normal icon. The next tick would then show
        /// the message icon again. It does nothing if no timer was ever started.
        /// </summary>
        public void StopTick()
        {
            if (tm == null)
                return;
            tm.Stop();
            notifyIcon.Icon = new System.Drawing.Icon("Icon/skiy.ico");
            icon = true;
        }

        /// <summary>
        /// Before shutting the application down, it ends the IM process if one is still running. It
        /// asks that process to close its main window and, if the request is accepted, releases the
        /// Process object. Otherwise it kills the process. The tray icon is disposed last so it
        /// leaves the tray.
        /// </summary>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (p_IM != null)
            {
                if (!p_IM.HasExited)
                {
                    // CloseMainWindow returns false when the process has no main window or cannot
                    // take the close message, and in that case the process is killed.
                    if (p_IM.CloseMainWindow())
                    {
                        p_IM.Close();
                    }
                    else
                    { p_IM.Kill(); }
                }
                p_IM = null;
            }
            System.Windows.Application.Current.Shutdown();
            notifyIcon.Dispose();
        }

        /// <summary>
        /// When the window becomes minimized, this switches it to borderless and sets the state
        /// back to Normal.
        /// </summary>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.WindowState == WindowState.Minimized)
                {
                    this.WindowStyle = WindowStyle.None;
                    this.WindowState = WindowState.Normal;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("托盘错误", ex);
            }
        }

        /// <summary>
        /// Exits through the view model's WinExit. If DataContext is not a MainPageViewModel, the
        /// as cast yields null, and the resulting exception is logged.
        /// </summary>
        private void item2_Click(object sender, EventArgs e)
        {
            try
            {
                (DataCacheHelper.CurrentMainPage2.DataContext as MainPageViewModel).WinExit();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("托盘错误", ex);
            }
        }

        /// <summary>
        /// Restores the window as a borderless maximized window and brings it to the front.
        /// </summary>
        private void item1_Click(object sender, EventArgs e)
        {
            try
            {
                this.WindowStyle = WindowStyle.None;
                this.WindowState = WindowState.Maximized;
                this.Activate();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("托盘错误", ex);
            }
        }

        /// <summary>
        /// Any click on the tray icon stops and discards the blink timer. A left click then toggles
        /// the window between maximized and minimized. Right clicks fall through to the context
        /// menu.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (this.tm != null)
                {
                    this.tm.Stop();
                    this.tm = null;
                }
                if (e.Button == MouseButtons.Left)
                {
                    if (this.WindowState == WindowState.Minimized)
                    {
                        this.WindowState = WindowState.Maximized;
                        this.Activate();
                    }
                    else
                    {
                        this.WindowState = WindowState.Minimized;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("托盘错误", ex);
            }
        }
        #endregion

        #region 网络检测等
        /// <summary>
        /// Launches the IM executable from the application base directory, with its folder as the
        /// working directory. It passes the cached user's ID, password, name and numeric user type
        /// as space-separated arguments. If the process is already running, it only shows a
        /// balloon, and launch errors are logged.
        /// </summary>
        private void tb_IM_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A new launch happens only when no process was started yet or the last one has
                // exited, so at most one instance is tracked in p_IM.
                if (p_IM == null || p_IM.HasExited)
                {
                    string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GG2014.exe");
                    p_IM = new Process();
                    FileInfo f = new FileInfo(path);
                    p_IM.StartInfo.WorkingDirectory = f.Directory.FullName;
                    p_IM.StartInfo.FileName = path;
                    p_IM.StartInfo.Arguments = DataCacheHelper.UserInfo.ID + " "
                       + DataCacheHelper.UserInfo.Password + " " + DataCacheHelper.UserInfo.Name + " "
                       + (int)DataCacheHelper.UserInfo.UserType;
                    p_IM.StartInfo.CreateNoWindow = true;
                    p_IM.Start();
                    notifyIcon.BalloonTipText = "IM正在启动！";
                    notifyIcon.ShowBalloonTip(500);
                }
                else
                {
                    notifyIcon.BalloonTipText = "IM已经启动！";
                    notifyIcon.ShowBalloonTip(500);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("IM启动失败", ex);
                return;
            }
        }
        #endregion
    }
}
