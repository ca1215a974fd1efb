/*
 * Code-behind for the main WPF window. It shows an unread-message counter refreshed by a
 * three-second timer and centres modal user controls with a drop-in animation while disabling the
 * rest of the grid. It opens and closes shelf panels by splitting a bitmap snapshot of the grid
 * into two sliding strips, and plays door and zoom transitions for the blackboard and web views.
 * It also turns horizontal touch swipes into a desktop event. The static Notification method takes
 * string-tagged requests from other parts of the program and writes the results into shared caches
 * such as DataCacheHelper, App and FunctionManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using SchoolbagControl.SBService;
using System.IO.IsolatedStorage;
using SchoolbagControl.Control;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using System.Windows.Threading;
using SchoolbagControl.Model.Impl;
using System.Threading;
using Newtonsoft.Json;
using SchoolbagControl.Model.Data;
using System.Management;

namespace SchoolbagControl
{
    public partial class MainPage : System.Windows.Window
    {


        /// <summary>
        /// Thin static wrappers over Json.NET, so callers can serialise and deserialise without
        /// referencing JsonConvert directly.
        /// </summary>
        public class JsonTools
        {
            /// <summary>
            /// Serialises any object with Json.NET's default settings and returns the JSON text.
            /// </summary>
            public static string ObjectToJson(object obj)
            {
                return JsonConvert.SerializeObject(obj);
            }
            /// <summary>
            /// Builds an instance of the given runtime type from JSON; the caller has to cast the
            /// returned object to that type.
            /// </summary>
            public static object JsonToObject(string jsonString, Type type)
            {
                return JsonConvert.DeserializeObject(jsonString,type);
            }
        }

        /// <summary>
        /// Signature for handlers of OnBookClick; NotifeBookClick raises it with this window as the
        /// sender.
        /// </summary>
        public delegate void BookClickDelegate(object sender, BookClickEventArgs e);
        /// <summary>
        /// Instance of ResourceDic held by the window; the login in Notification goes through the
        /// separate static dic field instead.
        /// </summary>
        ResourceDic rd = new ResourceDic();

        /// <summary>
        /// Set to false after each message poll and back to true when either share-list completion
        /// handler finishes, whether it succeeded or failed.
        /// </summary>
        bool iscomplete = true;

        /// <summary>
        /// 当前主页对象
        /// </summary>
        public  static MainPage CurrentPage { get; set; }
        /// <summary>
        /// 当前点击位置
        /// </summary>
        public static Point  CurrentMouseClickPoint = new Point(0, 0);
        /// <summary>
        /// Backing delegate for the OnBookClick event; its add and remove accessors update it with
        /// a compare-and-swap loop.
        /// </summary>
        private BookClickDelegate bookClick;
        /// <summary>
        /// Static list shared by every user of MainPage; rd_GetShareCompleted appends each
        /// successful result to it and never clears it.
        /// </summary>
        public static List<string> videoList = new List<string>();
        public delegate void NextPrimeDelegate();

        /// <summary>
        /// The three storyboards below are shared by the shelf methods: ShowShelf, ShowCourceShelf
        /// or ShowFileManager create them, and the close handlers add reverse animations to the
        /// same instances.
        /// </summary>
        Storyboard storyboard;
        int tab = 1;

        /// <summary>
        /// Three "to,from" strings recorded when a shelf opens, one for the frame and one each for
        /// the upper and lower mask strip, so the close handlers can play each movement backwards.
        /// </summary>
        string[] postion = new string[3];
        Storyboard storyboard1;
        Storyboard storyboard2;
        /// <summary>
        /// Sets up the window: builds the XAML tree, publishes this instance as CurrentPage and
        /// wires the Loaded and SizeChanged handlers. Each step writes a timestamp to the log so
        /// slow start-up phases can be located.
        /// </summary>
        public MainPage()
        {
            DateTime time1 = DateTime.Now;
            CommonHelp.Log(time1.ToString("初始化界面开始：   yyyy-MM-dd hh:mm:ss ssss"));
            InitializeComponent();

            DateTime time2 = DateTime.Now;
            CommonHelp.Log(time2.ToString("主页对象绑定到静态变量：   yyyy-MM-dd hh:mm:ss ssss"));
            // CurrentPage must be assigned before any static method such as Notification or
            // OnCallBlackEvent runs, because those methods reach the window's controls only
            // through this property.
            CurrentPage = this;

            DateTime time3 = DateTime.Now;
            CommonHelp.Log(time3.ToString("事件Loaded 开始：   yyyy-MM-dd hh:mm:ss ssss"));
            this.Loaded += new System.Windows.RoutedEventHandler(MainPage_Loaded);

            DateTime time4 = DateTime.Now;
            CommonHelp.Log(time4.ToString("任务管理器开始：   yyyy-MM-dd hh:mm:ss ssss"));
            // The data context gets a ProEntity built around the page element, so XAML bindings on
            // the window resolve against that object.
            this.DataContext = new ProEntity(page);
            DateTime time5 = DateTime.Now;
            CommonHelp.Log(time5.ToString("最大化事件开始：   yyyy-MM-dd hh:mm:ss ssss"));
            this.SizeChanged += new System.Windows.SizeChangedEventHandler(MainPage_SizeChanged);
            CommonHelp.Log(DateTime.Now.ToString("最大化事件完成：   yyyy-MM-dd hh:mm:ss ssss"));
        }

        /// <summary>
        /// Runs on every resize so the student-number label is shown or hidden to match the new
        /// width.
        /// </summary>
        private void MainPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ReScreenSize();
        }

        /// <summary>
        /// Shows a modal confirmation box whose text joins the two strings with "==", for example
        /// "a==b". The call blocks until the user closes the box.
        /// </summary>
        public void msg(string s, string gg)
        {
            WinBox w = new WinBox(s + "==" + gg, "提示", 1, 1, "确 定", "取 消", 61, 61);
            w.ShowDialog();
        }

        /// <summary>
        /// 赋值给静态同学列表
        /// </summary>
        private void rd_GetStudentsByClsIDCompleted(object sender, GetStudentsByClsIDCompletedEventArgs e)
        {
            // A failed service call is dropped without logging, so App.ClsStus keeps whatever it
            // already held.
            if (e.Error != null)
            {
                return;
            }
            // Appends rather than replaces, so every successful completion adds its students to
            // the shared static list.
            App.ClsStus.AddRange(e.Result);
        }

        /// <summary>
        /// 赋值给静态教师班级列表
        /// </summary>
        private void service_GetTeacher_ClassCompleted(object sender, GetTeacher_ClassCompletedEventArgs e)
        {
            // Errors are ignored in the same way as for the student list, leaving App.ClsTea
            // unchanged.
            if (e.Error != null)
            {
                return;
            }
            // Appends the teacher-class results to the shared static list; earlier entries are
            // kept.
            App.ClsTea.AddRange(e.Result);
        }

        //窗口最小化半屏幕
        private void ReScreenSize()
        {
            // Hides the student-number label when the window is narrower than 1024 pixels, for
            // example 900 wide collapses it and 1280 wide shows it again.
            if (this.ActualWidth < 1024)
            {
                lbxjh.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                lbxjh.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Once the window is loaded it registers itself with DataCacheHelper, resets the message
        /// caption and starts the polling timer. Any exception here is swallowed, so the timer may
        /// silently fail to start.
        /// </summary>
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                DataCacheHelper.CurrentMainPage = CurrentPage;
                TextMsgBox.Text = "消息";
                // DispatcherTimer raises Tick on the UI thread, so the polling code can touch
                // controls directly without marshalling.
                DispatcherTimer tm = new DispatcherTimer();
                // Polls every three seconds for as long as the window exists; the timer is never
                // stopped.
                tm.Interval = new TimeSpan(0, 0, 3);
                tm.Tick += new EventHandler(tm_Tick);
                tm.Start();
                ReScreenSize();

            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Wraps each poll in a try/catch so that one failing tick is logged and does not break the
        /// next.
        /// </summary>
        private void tm_Tick(object sender, EventArgs e)
        {
            try
            {
                tt();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("消息tt", ex);
            }
        }

        private void tt()
        {
            // Serialises message polling on this window instance; because DispatcherTimer ticks
            // run on the UI thread, the lock mainly guards against calls from other threads.
            lock (this)
            {
                GetMessageCount();
            }
        }

        //循环 获取消息
        private void GetMessageCount()
        {
            try
            {
                // The blinking storyboard is looked up through DataCacheHelper.CurrentMainPage,
                // which MainPage_Loaded sets, so this method must not run before Loaded.
                Storyboard sendUnrenderSb = (Storyboard)DataCacheHelper.CurrentMainPage.Resources["ShowMsgColor"];
                MessageServiceBeta msgserver = new MessageServiceBeta();
                // While the message list is open (MessDetail sets IsGetMsg), each poll ticks the
                // list's IsUpdate checkbox so that the list refreshes itself.
                if (DataCacheHelper.IsGetMsg)
                {
                    DataCacheHelper.CurrentMainPage.Msl.IsUpdate.IsChecked = true;
                }
                // With zero unread messages the caption shows plain "消息" and the highlight
                // animation stops. Otherwise the count is appended and the animation runs, so
                // UnrendMess = 3 displays "消息(3)".
                if (DataCacheHelper.UnrendMess == 0)
                {
                    DataCacheHelper.UnrendMess = 0;
                    TextMsgBox.Text = "消息";
                    sendUnrenderSb.Stop();
                }
                else
                {
                    TextMsgBox.Text = "消息(" + DataCacheHelper.UnrendMess + ")";
                    sendUnrenderSb.Begin();
                }
                iscomplete = false;
            }
            catch (Exception)
            {
                CommonHelp.Log("获取消息条数");
            }
        }


        /// <summary>
        /// Calls ClearMessage on every installed function button in AppsContent.InstallFunctioned,
        /// clearing the message state of all of them at once.
        /// </summary>
        public static void SetFunctonMsg()
        {
            foreach (FunctionBtn fb in AppsContent.InstallFunctioned)
            {
                fb.ClearMessage();
            }

        }



        /// <summary>
        /// Completion handler for the share-list request: on success the results are appended to
        /// the static videoList, and iscomplete is set to true on both paths.
        /// </summary>
        private void rd_GetShareCompleted(object sender, GetShareCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                iscomplete = true;
                return;
            }
            videoList.AddRange(e.Result);
            iscomplete = true;
        }

        /// <summary>
        /// Stores the shared blackboard list on App, replacing any previous list. iscomplete is set
        /// to true even on error, and any exception during assignment is swallowed.
        /// </summary>
        private void rd_GetShareBlackboardCompleted(object sender, GetShareBlackboardCompletedEventArgs e)
        {
            try
            {

                if (e.Error != null)
                {
                    iscomplete = true;
                    return;
                }
                App.bblist = e.Result;
                iscomplete = true;
            }
            catch
            {

            }
        }


        #region 编辑顶部菜单栏事件

        /// <summary>
        /// 关闭系统
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Ends the whole WPF application, not just this window.
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Navigates to a new Book page through the navigation service that hosts this window.
        /// </summary>
        public void NavigationBook()
        {
            Book sb = new Book();
            System.Windows.Navigation.NavigationService.GetNavigationService(this).Navigate(sb);
        }
        #endregion

        /// <summary>
        /// 消息提示窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessDetail(object sender, MouseButtonEventArgs e)
        {
            // Setting IsGetMsg tells the next timer poll to flag the message list for updating;
            // Msl is then dropped into the centre of the window.
            DataCacheHelper.IsGetMsg = true;
            SetToCenter(Msl);
        }

        /// <summary>
        /// 居中显示窗口
        /// </summary>
        /// <param name="user"></param>
        public void SetToCenter(System.Windows.Controls.UserControl user)
        {
            // Uses a base duration of one second for the centring animation.
            SetToCenter(user, 1);
        }

        /// <summary>
        /// Centres a user control over the window and drops it in with an animation. It records the
        /// control as App.CurrentUserControl so that CommHide and Page_SizeChanged can find it
        /// later, and disables every other grid child so the control acts modally.
        /// </summary>
        public void SetToCenter(System.Windows.Controls.UserControl user, double time)
        {
            App.CurrentUserControl = user;
            //页面宽度
            if (user.ActualWidth > this.ActualWidth)
            {
                // A control wider than the window is pinned to the left edge instead of getting a
                // negative offset.
                Canvas.SetLeft(user, 0);
            }
            else
            {
                user.SetValue(Canvas.LeftProperty, (this.ActualWidth - user.ActualWidth) / 2);
            }
            //页面高度
            double stopValue = 0;
            // A control taller than the window keeps stopValue 0, so its top edge lines up with
            // the window's top edge.
            if (user.ActualHeight < this.ActualHeight)
            {
                stopValue = (this.ActualHeight - user.ActualHeight) / 2;
            }

            //动画
            DoubleAnimationUsingKeyFrames DA = new DoubleAnimationUsingKeyFrames();
            // Two keyframes give an overshoot: with time 1 and stopValue 200, Top reaches 240 at
            // 0.5 s and settles back to 200 at 0.8 s.
            EasingDoubleKeyFrame KF1 = new EasingDoubleKeyFrame(stopValue + 40, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time * 0.5)));
            EasingDoubleKeyFrame KF2 = new EasingDoubleKeyFrame(stopValue, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(time * 0.8)));

            DA.KeyFrames.Add(KF1);
            DA.KeyFrames.Add(KF2);
            Storyboard sb = new Storyboard();
            // Targeting by name means user.Name must be registered in this window's name scope,
            // because sb.Begin(this) resolves the name against the window.
            Storyboard.SetTargetName(DA, user.Name);
            Storyboard.SetTargetProperty(DA, new PropertyPath(Canvas.TopProperty));

            sb.Children.Add(DA);
            sb.Begin(this);
            //设置遮罩
            MouseWheel += new System.Windows.Input.MouseWheelEventHandler(MainGrid_MouseWheel1);
            // Disables every other child of MainGrid; CommHide enables all of them again.
            foreach (UIElement ui in MainGrid.Children)
            {
                if (ui != user)
                {
                    ui.IsEnabled = false;
                }
            }
        }

        //隐藏顶层居中显示窗口
        public void CommHide()
        {
            if (App.CurrentUserControl != null)
            {
                DoubleAnimationUsingKeyFrames DA = new DoubleAnimationUsingKeyFrames();
                // Animates Top to minus the control's height minus 300 over 0.8 s, so even a tall
                // control ends up fully above the visible area.
                EasingDoubleKeyFrame KF1 = new EasingDoubleKeyFrame(-App.CurrentUserControl.ActualHeight - 300, KeyTime.FromTimeSpan(TimeSpan.FromSeconds(0.8)));

                DA.KeyFrames.Add(KF1);
                Storyboard sb = new Storyboard();
                Storyboard.SetTargetName(DA, App.CurrentUserControl.Name);
                Storyboard.SetTargetProperty(DA, new PropertyPath(Canvas.TopProperty));
                sb.Children.Add(DA);
                sb.Begin(this);
                // The reference is cleared at once, without waiting for the animation, so a resize
                // in the meantime does not re-centre the control being hidden.
                App.CurrentUserControl = null;
            }
            //取消遮罩
            foreach (UIElement ui in MainGrid.Children)
            {
                ui.IsEnabled = true;
            }
            MouseWheel += new System.Windows.Input.MouseWheelEventHandler(MainGrid_MouseWheel);
        }

        /// <summary>
        /// 禁用遮罩层下滑动移动效果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainGrid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Leaves wheel events unhandled so that scrolling continues normally.
        /// </summary>
        private void MainGrid_MouseWheel1(object sender, MouseWheelEventArgs e)
        {
            e.Handled = false;
        }

        public void SetHomeworkList()
        {
        }

        #region page尺寸改变事件
        public void UpDownloadInit()
        {
        }


        /// <summary>
        /// Re-centres whatever control SetToCenter is currently showing, so a centred dialog
        /// follows a resized window.
        /// </summary>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (App.CurrentUserControl != null)
            {
                SetToCenter(App.CurrentUserControl);
            }
            UpDownloadInit();

        }

        #endregion

        #region 买啊
        /// <summary>
        /// 书
        /// </summary>
        public event BookClickDelegate OnBookClick
        {
            // Lock-free subscription: it reads the current delegate, builds the combined delegate
            // and swaps it in only if the field still holds the value that was read. If another
            // thread changed it in between, the loop retries with the newer value.
            add
            {
                BookClickDelegate OnBookClickTmp = bookClick;
                BookClickDelegate OnBookClickOld;
                do
                {
                    OnBookClickOld = OnBookClickTmp;
                    BookClickDelegate OnBookClickNew = (BookClickDelegate)Delegate.Combine(OnBookClickOld, value);
                    OnBookClickTmp = System.Threading.Interlocked.CompareExchange(ref bookClick, OnBookClickNew, OnBookClickOld);
                }
                while (OnBookClickTmp != OnBookClickOld);
            }
            // Same compare-and-swap loop as add, using Delegate.Remove; removing a handler that is
            // not subscribed leaves the delegate unchanged.
            remove
            {
                BookClickDelegate OnBookClickTmp = bookClick;
                BookClickDelegate OnBookClickOld;
                do
                {
                    OnBookClickOld = OnBookClickTmp;
                    BookClickDelegate OnBookClickNew = (BookClickDelegate)Delegate.Remove(OnBookClickOld, value);
                    OnBookClickTmp = System.Threading.Interlocked.CompareExchange(ref bookClick, OnBookClickNew, OnBookClickOld);
                }
                while (OnBookClickTmp != OnBookClickOld);
            }
        }

        /// <summary>
        /// Invokes the subscribers directly. At least one handler has to be attached, because with
        /// none bookClick is null and the call throws NullReferenceException.
        /// </summary>
        internal void NotifeBookClick(BookClickEventArgs e)
        {
            bookClick(this, e);
        }

        #endregion

        /// <summary>
        /// Saves the given ID as the login name on App.
        /// </summary>
        public void SetUserID(string UserID)
        {
            ResourceDic Rd = new ResourceDic();
            App.loginname = UserID;
        }

        public void DownLoadNotice(string bookID, decimal Percentage)
        {
        }

        /// <summary>
        /// 获取添加作业对话框的左边
        /// </summary>
        /// <returns></returns>
        internal double GetAppLerft()
        {
            return (this.ActualWidth - Aps.ActualWidth) / 2;
        }

        /// <summary>
        /// Left offset that centres AppD, using the same half-difference formula.
        /// </summary>
        internal double GetAppDLerft()
        {
            return (this.ActualWidth - AppD.ActualWidth) / 2;
        }

        /// <summary>
        /// Left offset that centres the message list Msl.
        /// </summary>
        internal double GetMslLeft()
        {
            return (this.ActualWidth - Msl.ActualWidth) / 2;
        }

        /// <summary>
        /// Left offset that centres Msd.
        /// </summary>
        internal double GetMsdLeft()
        {
            return (this.ActualWidth - Msd.ActualWidth) / 2;
        }


        /// <summary>
        /// Holds the URL between ShowWA and its storyboard's Completed handler. Because it is
        /// static, a second ShowWA call before the first animation finishes replaces the URL.
        /// </summary>
        static string s_currentWebUrl = string.Empty;
        /// <summary>
        /// 打开web应用
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="weburl"></param>
        public void ShowWA(double width,double height,string weburl)
        {
           
           
            WA.Width = width;
            WA.SetValue(Canvas.LeftProperty, (this.ActualWidth - width) / 2);

            // The resource storyboard is shared and changed in place: child 0's first keyframe
            // becomes the target height and child 1's becomes the vertical centre offset.
            Storyboard sb = (Storyboard)this.Resources["ShowWA"];
            ((DoubleAnimationUsingKeyFrames)sb.Children[0]).KeyFrames[0].Value = height;
            ((DoubleAnimationUsingKeyFrames)sb.Children[1]).KeyFrames[0].Value = (this.ActualHeight - height) / 2;
            // The handler detaches itself when it runs, so each ShowWA call performs exactly one
            // navigation.
            sb.Completed += ShowWAsb_Completed;
            s_currentWebUrl = weburl;
            sb.Begin();
        }

        void ShowWAsb_Completed(object sender, EventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["ShowWA"];
            sb.Completed -= ShowWAsb_Completed;
            // new Uri needs an absolute, well-formed URL; otherwise it throws UriFormatException
            // inside the Completed handler.
            WA.Wb.Source = new Uri(s_currentWebUrl);
        }
        /// <summary>
        /// Sets the hide animation's second target to half the window height, blanks the browser
        /// and removes the blur before the panel animates away.
        /// </summary>
        public void HideWA()
        {
            Storyboard sb = (Storyboard)this.Resources["HideWA"];
            ((DoubleAnimationUsingKeyFrames)sb.Children[1]).KeyFrames[0].Value = this.ActualHeight / 2;
            try
            {
                // Navigating to a single-space string clears the page that was loaded; any error
                // during this step is ignored.
                WA.Wb.NavigateToString(" ");
            }
            catch { }
            UnMask();
            sb.Begin();
        }

        /// <summary>
        /// Disables and blurs every MainGrid child except wfhost; UnMask reverses exactly this set.
        /// </summary>
        public void Mask()
        {
            foreach (UIElement ui in MainGrid.Children)
            {
                if (ui != wfhost)
                {
                    ui.IsEnabled = false;
                    ui.Effect = new BlurEffect();
                }
            }
        }

        /// <summary>
        /// Re-enables every MainGrid child except wfhost and removes its blur effect.
        /// </summary>
        public void UnMask()
        {
            foreach (UIElement ui in MainGrid.Children)
            {
                if (ui != wfhost)
                {
                    ui.IsEnabled = true;
                    ui.Effect = null;
                }
            }
        }
        #region 显示或隐藏课桌轨迹
        /// <summary>
        /// 隐藏图层
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaskBord_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.To = Convert.ToDouble(postion[0].Split(new char[] { ',' })[1]);
            doubleAnimation.From = Convert.ToDouble(postion[0].Split(new char[] { ',' })[0]);
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            Storyboard.SetTarget(doubleAnimation, ShelfFrame);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Canvas.Top)"));
            // A new Completed handler is attached on each close, and it hides both the blackboard
            // and file-manager shelves.
            storyboard.Completed += new EventHandler(storyboard_Completed);
            // The reverse animation is added to the storyboard created by the opening call, next
            // to the opening animation of the same property; Begin then restarts that storyboard.
            storyboard.Children.Add(doubleAnimation);
            storyboard.Begin();

            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.To = Convert.ToDouble(postion[1].Split(new char[] { ',' })[1]);
            doubleAnimation1.From = Convert.ToDouble(postion[1].Split(new char[] { ',' })[0]);
            doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            Storyboard.SetTarget(doubleAnimation1, MaskBord3);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(Canvas.Top)"));
            storyboard1.Children.Add(doubleAnimation1);
            storyboard1.Begin();



            DoubleAnimation doubleAnimation2 = new DoubleAnimation();
            doubleAnimation2.To = Convert.ToDouble(postion[2].Split(new char[] { ',' })[1]);
            doubleAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.2));
            Storyboard.SetTarget(doubleAnimation2, MaskBord4);
            doubleAnimation2.From = Convert.ToDouble(postion[2].Split(new char[] { ',' })[0]);
            Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath("(Canvas.Top)"));
            storyboard2.Children.Add(doubleAnimation2);
            storyboard2.Begin();
        }

        /// <summary>
        /// Hides both the blackboard and the file-manager shelves, whichever was open.
        /// </summary>
        private void storyboard_Completed(object sender, EventArgs e)
        {
            BlackboardShelf.Visibility = System.Windows.Visibility.Hidden;
            fileManageShelf.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 显示图层
        /// </summary>
        public void ShowShelf(double height)
        {
            double half = 0;
            // With a 200-pixel reference height, half becomes 200 - height when height is greater
            // than 200 and is negative, moving the upper strip and the frame up by that amount.
            // For example, height 500 gives half = -300 and the frame moves from 500 to 200.
            double shelfheight = 200;
            // bookmid decides where the lower strip starts: with height 150 and a 300-pixel frame
            // it is (150 + 300 - 200) / 2 = 125, which is not above 150, so the strip starts at
            // 150.
            double bookmid = (height + ShelfFrame.ActualHeight - shelfheight) / 2;
            if (height > shelfheight)
            {
                half = shelfheight - height;
            }
            // The two strip heights add up to the page height, so together they cover the screen
            // split at the given line.
            MaskBord3.Height = height;
            MaskBord4.Height = page.ActualHeight - height;

            // The snapshot is taken at 96 dpi with MainGrid's size in whole pixels. Both brushes
            // use the same image, unstretched, one aligned to the top and one to the bottom, so
            // each strip shows its own part of the screen.
            RenderTargetBitmap bmp = new RenderTargetBitmap((int)MainGrid.ActualWidth, (int)MainGrid.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(MainGrid);
            ImageBrush brush = new ImageBrush(bmp);
            brush.Stretch = Stretch.None;
            brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
            MaskBord3.Background = brush;

            ImageBrush brush1 = new ImageBrush(bmp);
            brush1.Stretch = Stretch.None;
            brush1.AlignmentY = System.Windows.Media.AlignmentY.Bottom;
            MaskBord4.Background = brush1;
            //蒙层
            BlackboardShelf.Visibility = System.Windows.Visibility.Visible;
            storyboard = new Storyboard();

            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.To = height + half;
            doubleAnimation.From = height;
            // Each movement is recorded as "to,from" so that the close handler can swap the two
            // values and play it backwards.
            postion[0] = (height + half) + "," + height;
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation, ShelfFrame);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Canvas.Top)"));

            storyboard.Children.Add(doubleAnimation);
            storyboard.Begin();

            storyboard1 = new Storyboard();

            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.To = half;
            doubleAnimation1.From = 0;
            postion[1] = half + "," + 0;
            doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation1, MaskBord3);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(Canvas.Top)"));
            storyboard1.Children.Add(doubleAnimation1);

            storyboard1.Begin();

            storyboard2 = new Storyboard();
            DoubleAnimation doubleAnimation2 = new DoubleAnimation();
            // The lower strip moves down by the frame height, adjusted by half: with height 150
            // and a 300-pixel frame it goes from 150 to 450, uncovering the shelf.
            doubleAnimation2.To = height + ShelfFrame.ActualHeight + half;
            doubleAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation2, MaskBord4);

            if (bookmid <= height)
            {
                doubleAnimation2.From = height;
                postion[2] = (height + ShelfFrame.ActualHeight + half) + "," + height;

            }
            else
            {
                doubleAnimation2.From = bookmid;
                postion[2] = (height + ShelfFrame.ActualHeight + half) + "," + bookmid;

            }
            Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath("(Canvas.Top)"));

            storyboard2.Children.Add(doubleAnimation2);
            storyboard2.Begin();
        }




        /// <summary>
        /// Same split-and-slide opening as ShowShelf, for the course shelf. It uses wfhost's set
        /// Height instead of an ActualHeight, and MaskBord1 and MaskBord2 as strips. It overwrites
        /// the shared postion entries and storyboards, so only the most recently opened shelf can
        /// be played backwards.
        /// </summary>
        public void ShowCourceShelf(double height)
        {

            double half = 0;
            double shelfheight = 200;
            double bookmid = (height + wfhost.Height - shelfheight) / 2;
            if (height > shelfheight)
            {
                half = shelfheight - height;
            }
            MaskBord1.Height = height;
            MaskBord2.Height = page.ActualHeight - height;

            RenderTargetBitmap bmp = new RenderTargetBitmap((int)MainGrid.ActualWidth, (int)MainGrid.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
            bmp.Render(MainGrid);
            ImageBrush brush = new ImageBrush(bmp);
            brush.Stretch = Stretch.None;
            brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
            MaskBord1.Background = brush;

            ImageBrush brush1 = new ImageBrush(bmp);
            brush1.Stretch = Stretch.None;
            brush1.AlignmentY = System.Windows.Media.AlignmentY.Bottom;
            MaskBord2.Background = brush1;
            //蒙层
            CourseShelf.Visibility = System.Windows.Visibility.Visible;
            storyboard = new Storyboard();
            DoubleAnimation doubleAnimation = new DoubleAnimation();
            doubleAnimation.To = height + half;
            doubleAnimation.From = height;
            postion[0] = (height + half) + "," + height;
            doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation, wfhost);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Canvas.Top)"));

            storyboard.Children.Add(doubleAnimation);
            storyboard.Begin();

            storyboard1 = new Storyboard();

            DoubleAnimation doubleAnimation1 = new DoubleAnimation();
            doubleAnimation1.To = half;
            doubleAnimation1.From = 0;
            postion[1] = half + "," + 0;
            doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation1, MaskBord1);
            Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(Canvas.Top)"));
            storyboard1.Children.Add(doubleAnimation1);
            storyboard1.Begin();

            storyboard2 = new Storyboard();
            DoubleAnimation doubleAnimation2 = new DoubleAnimation();
            doubleAnimation2.To = height + wfhost.Height + half;
            doubleAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            Storyboard.SetTarget(doubleAnimation2, MaskBord2);

            // The lower strip starts at height unless bookmid lies below it; for example, height
            // 100 and a 500-pixel host give bookmid 200, so the strip starts at 200.
            if (bookmid <= height)
            {
                doubleAnimation2.From = height;
                postion[2] = (height + wfhost.Height + half) + "," + height;
            }
            else
            {
                doubleAnimation2.From = bookmid;
                postion[2] = (height + wfhost.Height + half) + "," + bookmid;
            }
            Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath("(Canvas.Top)"));

            storyboard2.Children.Add(doubleAnimation2);
            storyboard2.Begin();
        }


        /// <summary>
        /// 显示文件管理书架
        /// </summary>
        /// <param name="height"></param>
        public void ShowFileManager(double height)
        {
            try
            {
                double half = 0;
                double shelfheight = 200;
                double bookmid = (height + FileShelf.ActualHeight - shelfheight) / 2;
                if (height > shelfheight)
                {
                    half = shelfheight - height;
                }
                MaskBord5.Height = height;
                MaskBord6.Height = page.ActualHeight - height;

                RenderTargetBitmap bmp = new RenderTargetBitmap((int)MainGrid.ActualWidth, (int)MainGrid.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                bmp.Render(MainGrid);
                ImageBrush brush = new ImageBrush(bmp);
                brush.Stretch = Stretch.None;
                brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
                MaskBord5.Background = brush;

                ImageBrush brush1 = new ImageBrush(bmp);
                brush1.Stretch = Stretch.None;
                brush1.AlignmentY = System.Windows.Media.AlignmentY.Bottom;
                MaskBord6.Background = brush1;
                //蒙层
                fileManageShelf.Visibility = System.Windows.Visibility.Visible;
                storyboard = new Storyboard();
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.To = height + half;
                doubleAnimation.From = height;
                postion[0] = (height + half) + "," + height;
                doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTarget(doubleAnimation, FileShelf);
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Canvas.Top)"));

                storyboard.Children.Add(doubleAnimation);
                storyboard.Begin();

                storyboard1 = new Storyboard();

                DoubleAnimation doubleAnimation1 = new DoubleAnimation();
                doubleAnimation1.To = half;
                doubleAnimation1.From = 0;
                postion[1] = half + "," + 0;
                doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTarget(doubleAnimation1, MaskBord5);
                Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(Canvas.Top)"));
                storyboard1.Children.Add(doubleAnimation1);
                storyboard1.Begin();

                storyboard2 = new Storyboard();
                DoubleAnimation doubleAnimation2 = new DoubleAnimation();
                doubleAnimation2.To = height + FileShelf.ActualHeight + half;
                doubleAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                Storyboard.SetTarget(doubleAnimation2, MaskBord6);

                if (bookmid <= height)
                {
                    doubleAnimation2.From = height;
                    postion[2] = (height + FileShelf.ActualHeight + half) + "," + height;
                }
                else
                {
                    doubleAnimation2.From = bookmid;
                    postion[2] = (height + FileShelf.ActualHeight + half) + "," + bookmid;
                }
                Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath("(Canvas.Top)"));

                storyboard2.Children.Add(doubleAnimation2);
                storyboard2.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("文件管理动画", ex);
            }
        }

        /// <summary>
        /// Closes the file-management shelf by playing back the "to,from" values recorded by
        /// ShowFileManager in 0.2 s. The shared Completed handler then hides the shelf, and errors
        /// such as a missing earlier opening are logged.
        /// </summary>
        private void MaskBord5_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DoubleAnimation doubleAnimation = new DoubleAnimation();
                doubleAnimation.To = Convert.ToDouble(postion[0].Split(new char[] { ',' })[1]);
                doubleAnimation.From = Convert.ToDouble(postion[0].Split(new char[] { ',' })[0]);
                doubleAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.2));
                Storyboard.SetTarget(doubleAnimation, FileShelf);
                Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("(Canvas.Top)"));
                storyboard.Completed += new EventHandler(storyboard_Completed);
                storyboard.Children.Add(doubleAnimation);
                storyboard.Begin();

                DoubleAnimation doubleAnimation1 = new DoubleAnimation();
                doubleAnimation1.To = Convert.ToDouble(postion[1].Split(new char[] { ',' })[1]);
                doubleAnimation1.From = Convert.ToDouble(postion[1].Split(new char[] { ',' })[0]);
                doubleAnimation1.Duration = new Duration(TimeSpan.FromSeconds(0.2));
                Storyboard.SetTarget(doubleAnimation1, MaskBord5);
                Storyboard.SetTargetProperty(doubleAnimation1, new PropertyPath("(Canvas.Top)"));
                storyboard1.Children.Add(doubleAnimation1);
                storyboard1.Begin();



                DoubleAnimation doubleAnimation2 = new DoubleAnimation();
                doubleAnimation2.To = Convert.ToDouble(postion[2].Split(new char[] { ',' })[1]);
                doubleAnimation2.Duration = new Duration(TimeSpan.FromSeconds(0.2));
                Storyboard.SetTarget(doubleAnimation2, MaskBord6);
                doubleAnimation2.From = Convert.ToDouble(postion[2].Split(new char[] { ',' })[0]);
                Storyboard.SetTargetProperty(doubleAnimation2, new PropertyPath("(Canvas.Top)"));
                storyboard2.Children.Add(doubleAnimation2);
                storyboard2.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("关闭书架动画", ex);
            }
        }
        #endregion

        #region 课内课外和个人课堂切换动画

        /// <summary>
        /// Door-style transition: a snapshot of MainGrid is split into left and right halves that
        /// slide apart over one second. For example, a 1200-wide page gives two 600-wide halves
        /// that move to X = -600 and X = +600.
        /// </summary>
        public void ShowBlackBorad()
        {
            UpDownloadInit();
            RenderTargetBitmap rtb =
 new RenderTargetBitmap((int)MainGrid.ActualWidth,
  (int)MainGrid.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(MainGrid);
            ImageBrush brush = new ImageBrush(rtb);
            brush.Stretch = Stretch.None;
            brush.AlignmentX = System.Windows.Media.AlignmentX.Left;
            MaskbdBord1.Background = brush;


            ImageBrush brush1 = new ImageBrush(rtb);
            brush1.Stretch = Stretch.None;
            brush1.AlignmentX = System.Windows.Media.AlignmentX.Right;
            MaskbdBord2.Background = brush1;



            MaskbdBord1.Width = page.ActualWidth / 2;
            MaskbdBord2.Width = page.ActualWidth / 2;
            // page.ActualWidth - page.ActualWidth is always 0, so the left half starts at the left
            // edge.
            MaskbdBord1.SetValue(Canvas.LeftProperty, page.ActualWidth - page.ActualWidth);
            MaskbdBord2.SetValue(Canvas.LeftProperty, page.ActualWidth / 2);
            MaskBlackboard.Visibility = Visibility.Visible;
            Storyboard sb = new Storyboard();
            // Fresh TranslateTransforms are set here; HideBlackBorad animates these same
            // transforms back to 0 and depends on this method having set them.
            MaskbdBord1.RenderTransform = new TranslateTransform();
            DoubleAnimation MaskbdBord1DA = new DoubleAnimation();
            MaskbdBord1DA.To = -(page.ActualWidth / 2);
            MaskbdBord1DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(MaskbdBord1DA, MaskbdBord1.Name);
            Storyboard.SetTargetProperty(MaskbdBord1DA, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sb.Children.Add(MaskbdBord1DA);

            MaskbdBord2.RenderTransform = new TranslateTransform();
            DoubleAnimation MaskbdBord2DA = new DoubleAnimation();
            MaskbdBord2DA.To = page.ActualWidth / 2;
            MaskbdBord2DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(MaskbdBord2DA, MaskbdBord2.Name);
            Storyboard.SetTargetProperty(MaskbdBord2DA, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            sb.Children.Add(MaskbdBord2DA);

            // Beginning the storyboard as controllable keeps the final positions after it ends, so
            // the halves stay off screen.
            sb.Begin(this, true);
        }


        /// <summary>
        /// 隐藏非黑板界面
        /// </summary>
        public void HideBlackBorad()
        {
            Storyboard sb = new Storyboard();
            DoubleAnimation MaskbdBord1DA = new DoubleAnimation();

            MaskbdBord1DA.To = 0;
            MaskbdBord1DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            sb.Children.Add(MaskbdBord1DA);

            DoubleAnimation MaskbdBord2DA = new DoubleAnimation();
            MaskbdBord2DA.To = 0;
            MaskbdBord2DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            sb.Children.Add(MaskbdBord2DA);

            Storyboard.SetTargetName(MaskbdBord1DA, MaskbdBord1.Name);
            Storyboard.SetTargetName(MaskbdBord2DA, MaskbdBord2.Name);
            Storyboard.SetTargetProperty(MaskbdBord1DA, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));
            Storyboard.SetTargetProperty(MaskbdBord2DA, new PropertyPath("(UIElement.RenderTransform).(TranslateTransform.X)"));

            sb.Completed += ShowBlackBoradStoryboard_Completed;
            sb.Begin(this, true);
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ShowBlackBoradStoryboard_Completed(object sender, EventArgs e)
        {
            MaskBlackboard.Visibility = Visibility.Hidden;
        }
        #endregion

        /// <summary>
        /// Zoom-out transition: it renders the whole window with the web panel's mark overlay
        /// shown, puts the image on MaskbdBordImg, hides the real panel and shrinks the image to
        /// 20% on both axes over one second. It then shows the separate web window.
        /// </summary>
        public void ShowBlackBorad1()
        {
            UpDownloadInit();
            RenderTargetBitmap rtb =
 new RenderTargetBitmap((int)MainGrid.ActualWidth,
  (int)MainGrid.ActualHeight, 96, 96, PixelFormats.Default);
            // The overlay is made visible before rendering so that it appears in the snapshot.
            WA.MarkBord.Visibility = Visibility.Visible;
            rtb.Render(this);
            ImageBrush brush = new ImageBrush(rtb);
            brush.Stretch = Stretch.Fill;
            MaskbdBordImg.Source = rtb;
            MaskBlackboard1.Visibility = Visibility.Visible;
            WA.Visibility = Visibility.Hidden;
            Storyboard sb = new Storyboard();
            MaskbdBordImg.RenderTransform = new ScaleTransform();
            DoubleAnimation MaskbdBord1DA = new DoubleAnimation();
            MaskbdBord1DA.To = 0.2;
            MaskbdBord1DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(MaskbdBord1DA, MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(MaskbdBord1DA, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            sb.Children.Add(MaskbdBord1DA);

            DoubleAnimation DA = new DoubleAnimation();
            DA.To = 0.2;
            DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(DA, MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(DA, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            sb.Children.Add(DA);
            sb.Begin(this);

            WinWebApp.currentWeb.Show();
        }
        /// <summary>
        /// Scales the snapshot back to full size over one second, then restores the web panel
        /// through the Completed handler. It animates the ScaleTransform that ShowBlackBorad1
        /// created and depends on it.
        /// </summary>
        public void HieBlackBorad1()
        {
            Storyboard sb = new Storyboard();

            DoubleAnimation MaskbdBord1DA = new DoubleAnimation();
            MaskbdBord1DA.To = 1;
            MaskbdBord1DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(MaskbdBord1DA, MaskbdBordImg.Name);

            Storyboard.SetTargetProperty(MaskbdBord1DA, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleX)"));
            sb.Children.Add(MaskbdBord1DA);

            DoubleAnimation DA = new DoubleAnimation();
            DA.To = 1;
            DA.Duration = new Duration(TimeSpan.FromSeconds(1));
            Storyboard.SetTargetName(DA, MaskbdBordImg.Name);
            Storyboard.SetTargetProperty(DA, new PropertyPath("(UIElement.RenderTransform).(ScaleTransform.ScaleY)"));
            sb.Children.Add(DA);

            sb.Completed += ShowBlackBoradStoryboard_Completed1;
            sb.Begin(this);
        }
        /// <summary>
        /// After the zoom back finishes it removes the snapshot overlay, hides the mark, shows and
        /// re-enables the real web panel and shows the web window again.
        /// </summary>
        void ShowBlackBoradStoryboard_Completed1(object sender, EventArgs e)
        {
            MaskBlackboard1.Visibility = Visibility.Hidden;
            WA.MarkBord.Visibility = Visibility.Collapsed;
            WA.Visibility = Visibility.Visible;
            WA.IsEnabled = true;

            WinWebApp.currentWeb.Show();
        }

        private void MainGrid_TouchUp(object sender, TouchEventArgs e)
        {
        }

        /// <summary>
        /// Clicking the shrunken snapshot starts the zoom back to full size.
        /// </summary>
        private void MaskbdBordImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            HieBlackBorad1();
        }

        /// <summary>
        /// 显示个人管理菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowProManage(object sender, MouseButtonEventArgs e)
        {   
            CurrentMouseClickPoint= Mouse.GetPosition(this);
            RenderTargetBitmap rtb =
   new RenderTargetBitmap((int)this.ActualWidth,
    (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(this);
            Canvas.SetTop(proManage, CurrentMouseClickPoint.Y+20);
            // Example: window 1280 wide, menu 300 wide, click at X 1100 gives 1400 > 1280, so the
            // left edge is set to 1280 - 300 - 20 = 960.
            if (CurrentMouseClickPoint.X + CurrentPage.proManage.Width > this.ActualWidth)
            {
                Canvas.SetLeft(proManage,this.ActualWidth- CurrentPage.proManage.Width-20);
            }
            else
            {
                Canvas.SetLeft(proManage, CurrentMouseClickPoint.X -10);
            }
            // Capping the menu's inner grid 100 pixels below the window height keeps a long menu
            // inside the window.
            proManage.gd.MaxHeight = this.ActualHeight-100;
            ImageBrush brush = new ImageBrush(rtb);
            brush.Stretch = Stretch.None;
            brush.AlignmentX = System.Windows.Media.AlignmentX.Left;
            brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
            proImg.Background = brush;
            proImg.Visibility = System.Windows.Visibility.Visible;
            proManage.Visibility = System.Windows.Visibility.Visible;
            Storyboard sb = (Storyboard)this.Resources["ShowProMangage"];
            sb.Begin();
            UpDownloadInit();
        }

        /// <summary>
        /// 隐藏个人管理菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HideProManage(object sender, MouseButtonEventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideProMangage"];
            sb.Completed += ShowProManage_Completed;
            sb.Begin();
            proImg.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 显示机构管理菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowOrganManage(object sender, MouseButtonEventArgs e)
        {
            CurrentMouseClickPoint = Mouse.GetPosition(this);
            RenderTargetBitmap rtb =
   new RenderTargetBitmap((int)this.ActualWidth,
    (int)this.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            rtb.Render(this);
            Canvas.SetTop(organManage, CurrentMouseClickPoint.Y + 20);
            if (CurrentMouseClickPoint.X + CurrentPage.organManage.Width > this.ActualWidth)
            {
                Canvas.SetLeft(organManage, this.ActualWidth - CurrentPage.organManage.Width - 20);
            }
            else
            {
                Canvas.SetLeft(organManage, CurrentMouseClickPoint.X - 10);
            }
            organManage.gd.MaxHeight = this.ActualHeight - 100;
            ImageBrush brush = new ImageBrush(rtb);
            brush.Stretch = Stretch.None;
            brush.AlignmentX = System.Windows.Media.AlignmentX.Left;
            brush.AlignmentY = System.Windows.Media.AlignmentY.Top;
            organImg.Background = brush;
            organImg.Visibility = System.Windows.Visibility.Visible;
            organManage.Visibility = System.Windows.Visibility.Visible;
            Storyboard sb = (Storyboard)this.Resources["ShowOrganMangage"];
            sb.Begin();
        }

        /// <summary>
        /// 隐藏机构管理菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HideOrganManage(object sender, MouseButtonEventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideOrganMangage"];
            sb.Completed += ShowOrganManage_Completed;
            sb.Begin();
            organImg.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Collapses the organisation menu and detaches itself, so the shared resource storyboard
        /// does not collect handlers.
        /// </summary>
        private void ShowOrganManage_Completed(object sender, EventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideOrganMangage"];
            sb.Completed -= ShowOrganManage_Completed;
            organManage.Visibility = System.Windows.Visibility.Collapsed;
        }

        public delegate void DesktopTouch(object sender, DesktopTouchEventArgs e);
        DesktopTouch dt;
        /// <summary>
        /// Custom accessors use the same lock-free compare-and-swap loop as OnBookClick on the dt
        /// backing field.
        /// </summary>
        public event DesktopTouch OnDesktopTouch
        {
            add
            {
                DesktopTouch DesktopTouchTmp = dt;
                DesktopTouch DesktopTouchOld;
                do
                {
                    DesktopTouchOld = DesktopTouchTmp;
                    DesktopTouch DesktopTouchNew = (DesktopTouch)Delegate.Combine(DesktopTouchOld, value);
                    DesktopTouchTmp = System.Threading.Interlocked.CompareExchange(ref dt, DesktopTouchNew, DesktopTouchOld);
                }
                while (DesktopTouchTmp != DesktopTouchOld);
            }
            remove
            {
                DesktopTouch DesktopTouchTmp = dt;
                DesktopTouch DesktopTouchOld;
                do
                {
                    DesktopTouchOld = DesktopTouchTmp;
                    DesktopTouch DesktopTouchNew = (DesktopTouch)Delegate.Remove(DesktopTouchOld, value);
                    DesktopTouchTmp = System.Threading.Interlocked.CompareExchange(ref dt, DesktopTouchNew, DesktopTouchOld);
                }
                while (DesktopTouchTmp != DesktopTouchOld);
            }
        }

        double inx;
        double iny;
        int intime;
        /// <summary>
        /// Records where and when a touch started so that TouchUp can detect a swipe.
        /// </summary>
        private void MainCanvas_TouchDown(object sender, TouchEventArgs e)
        {
            inx = e.GetTouchPoint(MainCanvas).Position.X;
            iny = e.GetTouchPoint(MainCanvas).Position.Y;
            // Environment.TickCount counts milliseconds, so comparing it with the value on release
            // gives the touch duration.
            intime = Environment.TickCount;
        }

        /// <summary>
        /// Reports a horizontal swipe to OnDesktopTouch: the touch must last at most 500 ms, be
        /// more than ten times as wide as tall and cover over 200 pixels. dx = 250 with dy = 20
        /// gives ratio 12.5 and type 1, while a leftward swipe gives type -1.
        /// </summary>
        private void MainCanvas_TouchUp(object sender, TouchEventArgs e)
        {
            System.Windows.Point Ts = e.GetTouchPoint(MainCanvas).Position;
            double endx = Ts.X;
            double endy = e.GetTouchPoint(MainCanvas).Position.Y;
            int time = Environment.TickCount;
            if (time - intime <= 500)
            {
                // A purely horizontal move gives a ratio of infinity, which passes the test; a
                // touch that does not move gives NaN, which fails it.
                if (Math.Abs(endx - inx) / Math.Abs(endy - iny) > 10)
                {

                    if (endx - inx > 200)
                    {
                        // Invokes dt directly, so a subscriber must be attached before a
                        // qualifying swipe occurs.
                        dt(this, new DesktopTouchEventArgs() { type = 1 });
                    }
                    if (endx - inx < -200)
                    {
                        dt(this, new DesktopTouchEventArgs() { type = -1 });
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the backdrop behind the organisation menu starts its hide animation and removes
        /// the backdrop at once.
        /// </summary>
        private void organImg_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideOrganMangage"];
            sb.Completed += ShowOrganMangage_Completed;
            sb.Begin();
            organImg.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void ShowOrganMangage_Completed(object sender, EventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideProMangage"];
            sb.Completed -= ShowOrganMangage_Completed;
            organManage.Visibility = System.Windows.Visibility.Collapsed;
        }



        /// <summary>
        /// Clicking the backdrop behind the personal menu closes it the same way HideProManage
        /// does.
        /// </summary>
        private void proImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideProMangage"];
            sb.Completed += ShowProManage_Completed;
            sb.Begin();
            proImg.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// 显示个人事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ShowProManage_Completed(object sender, EventArgs e)
        {
            Storyboard sb = (Storyboard)this.Resources["HideProMangage"];
            sb.Completed -= ShowProManage_Completed;
            proManage.Visibility = System.Windows.Visibility.Collapsed;
        }

        public static  event CallBlackEventHandler CallBlackEvent;

        /// <summary>
        /// Raises the static event with CurrentPage as the sender, and only if at least one handler
        /// is attached.
        /// </summary>
        public static void OnCallBlackEvent(CallBlackEventArgs e)
        {
            if (CallBlackEvent != null)
            {
                CallBlackEvent(CurrentPage, e);
            }
        }

        /// <summary>
        /// 消息通知请求
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="param"></param>
        public static object Notification(string tag, params object[] param)
        {
            object obj = null;
            try
            {
                if (tag == "showmsg")
                {
                    CurrentPage.msg(param[0].ToString(), param[1].ToString());
                }
                else if (tag == "OrgApps")
                {
                    // A wrong argument type makes the cast null, and the request is ignored
                    // without effect.
                    UserOrganizationscs userinfo = param[0] as UserOrganizationscs;
                    if (userinfo == null) return null;
                    //记录当前机构数据

                    DataCacheHelper.UserOrgan = userinfo;

                    CurrentPage.lbSchool.Text = "学校：" + userinfo.SchoolOrganization.Name;
                    // The current organisation ID is taken from the province organisation, and
                    // InitAppToMemory then searches userinfo.Organization for that ID.
                    App.currentOrganID = userinfo.ProvinceOrganization.ID;

                    InitAppToMemory(userinfo);
                   
                }
                else if (tag == "AddOrgApps")
                {
                    AppProduct appinfo = param[0] as AppProduct;
                    if (appinfo == null) return null;
                    AppsContent.AppContent.InstallApp(appinfo);
                }
                else if (tag == "UserInf")
                {
                    UserEntity userinfo = param[0] as UserEntity;
                    if (userinfo == null) return null;
                    // The teacher and student lists of each class are de-duplicated by their ID
                    // property, keeping the first occurrence of each ID.
                    if (userinfo.UserClasses != null && userinfo.UserClasses.Count > 0)
                    {
                        foreach (UserClasses c in userinfo.UserClasses)
                        {
                            if (c != null)
                            {
                                if (c.AllTeachers != null && c.AllTeachers.Count > 0)
                                {
                                    c.AllTeachers = c.AllTeachers.Distinct(new PropertyComparer<UserEntity>("ID")).ToList();
                                }
                                if (c.AllStudents != null && c.AllStudents.Count > 0)
                                {
                                    c.AllStudents = c.AllStudents.Distinct(new PropertyComparer<UserEntity>("ID")).ToList();
                                }
                            }
                        }
                    }
                    DataCacheHelper.UserInfo = userinfo;
                        CurrentPage.lbxjh.Text = "学籍号：" + userinfo.Account;
                        CurrentPage.lbname.Text = "姓名：" + userinfo.Name;
                        // The login request is sent only when the user carries a non-empty ticket;
                        // otherwise the user data is cached and shown without logging in.
                        if (!string.IsNullOrEmpty(userinfo.UserTicket))
                        {
                            CommonHelp.Log("登录中。。。");
                            dic.LoginAsync(userinfo.ID, userinfo.UserTicket, "123");
                        }
                }
                else if (tag == "GetUserStusAndTeas")
                {
                    DataCacheHelper.MyStusAndTeas = param[0] as List<UserEntity>;
                }
                else if (tag == "GetApp")
                {
                    DataCacheHelper.appProduct = param[0] as AppProduct;
                }
                else if (tag == "appDeleted")
                {
                    // Removes the app with this ID from both the recent-apps view and the
                    // installed-apps content.
                    string tempid = param[0] as string;
                    if (tempid != null)
                    {
                        Recapp.Recapps.UninstallUIApp(tempid);
                        AppsContent.AppContent.UninstallApp(tempid);
                    }
                }
                else if (tag == "appsearchshow")
                {
                    AppsearchEntity appsearch = param[0] as AppsearchEntity;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("通知", ex);
            }
            return obj;
        }
        /// <summary>
        /// Static service object used by Notification, which is static and has no instance fields
        /// to use, for the login call.
        /// </summary>
        static ResourceDic dic = new ResourceDic();
        /// <summary>
        /// 初始化app到内存
        /// </summary>
        /// <param name="userinfo"></param>
        public static void InitAppToMemory(UserOrganizationscs userinfo)
        {
            FunctionManager.AllSpaces.Clear();
            int type = 0;
            foreach (Organization org in userinfo.Organization)
            {
                if (org.ID == App.currentOrganID)
                {
                    foreach (Space s in org.Spaces)
                    {
                        // type counts the spaces seen so far, so only the first space, at type 0,
                        // sets the directory ID.
                        if (type == 0)
                        {
                            AppsContent.DirID = s.ID;
                        }
                        type++;
                        // Each space is stored as a new Space object copying Apps, ID, Name,
                        // FileName and SpaceType, keyed by its ID.
                        FunctionManager.AllSpaces.Add(s.ID, new Space() { Apps = s.Apps, ID = s.ID, Name = s.Name, FileName = s.FileName, SpaceType = s.SpaceType });
                    }
                    // Stops after the first matching organisation, so any later organisation with
                    // the same ID is ignored.
                    break;
                }
            }
        }

        /// <summary>
        /// Clicking the switch element opens the organisation menu at the click point.
        /// </summary>
        private void SwitchingMechanismMouse(object sender, MouseButtonEventArgs e)
        {
            ShowOrganManage(sender, e);
        }

        private void spUserInfo_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Asks the static event's subscribers to show the user information, using the tag
            // "showUserInf".
            OnCallBlackEvent(new CallBlackEventArgs() { Tag = "showUserInf" });
        }

        private void MaskBord1_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Closes the course shelf by hiding it at once, without the reverse slide the other
            // shelves use.
            CourseShelf.Visibility = System.Windows.Visibility.Hidden;
        }

        private void TextBlock_WinMint(object sender, MouseButtonEventArgs e)
        {
            // Sends a "windowsState" request with argument "min" to the static event's subscribers
            // rather than changing the window state here.
            OnCallBlackEvent(new CallBlackEventArgs() { Tag = "windowsState", param = new object[] { "min" } });
        }

        private void TextBlock_exit(object sender, MouseButtonEventArgs e)
        {
            // Sends an "exit" request through the static event; the close button in
            // TextBlock_MouseDown calls Shutdown directly instead.
            OnCallBlackEvent(new CallBlackEventArgs() { Tag = "exit" });
        }
    }
}
