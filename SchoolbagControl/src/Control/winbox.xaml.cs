/*
 * Shows a message window in one of two modes chosen by location. Mode 1 centres it in the work
 * area with buttons. Mode 2 puts it in the bottom-right corner with OK hidden and a 2-second timer
 * that fades it out. The constructor sets the icon, texts and buttons, and WinBox_Loaded places
 * the window once its size is known and starts the timer in corner mode. Mouse enter and leave
 * pause and restart the fade, and CloseWin with HideWinBox_Completed closes the window after the
 * fade unless IsEnableClose was cleared meanwhile.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// WinBox.xaml 的交互逻辑
    /// </summary>
    public partial class WinBox : Window
    {
        private int _ImgType;
        private DispatcherTimer timer;
        /// <summary>
        /// Set true by OK or Enter and false by cancel. It keeps its default false when the timer
        /// closes the window.
        /// </summary>
        public bool IsYes { get; set; }
        public int ImgType 
        {
            get { return _ImgType; }
            set
            { 
                // Values above 3 fall back to 1. Zero and negatives are kept, match no branch in
                // the constructor, and get no icon.
                if (value > 3)
                {
                    _ImgType = 1;
                }
                else
                {
                    _ImgType = value;
                }
            }
        }
        public int WinLocation { get; set; }
        /// <summary>
        /// 对话框显示提示框
        /// </summary>
        /// <param name="title">提示名称默认 提示</param>
        /// <param name="imgType">图片样式默认带感叹号1/2带叉号 /3带批准号</param>
        /// <param name="location">显示位置 1/中间 2/右下角 </param>
        /// <param name="OkContent">确定按钮上的文字</param>
        /// <param name="CanclContent">取消按钮上的文字</param>
        /// <param name="OkWidth">确定按钮的宽度</param>
        /// <param name="CanclWidth">取消按钮的宽度</param>
        public WinBox(string content = null, string title = "提示", int imgType = 1, int location = 1, string OkContent = "确 定", string CanclContent = "取 消", int OkWidth = 61, int CanclWidth = 61)
        {
            this.InitializeComponent();
            this.ShowInTaskbar = false;
            this.Loaded += new RoutedEventHandler(WinBox_Loaded);
            this.MouseEnter += new MouseEventHandler(WinBox_MouseEnter);
            this.MouseLeave += new MouseEventHandler(WinBox_MouseLeave);
            this.WinLocation = location;
            this.ImgType = imgType;
            this.Ok.Content =  OkContent;
            this.Ok.Width = OkWidth;
            this.cancle.Content = CanclContent;
            this.cancle.Width = CanclWidth;
            // Types 1 and 2 differ only in icon and move OK to the centre with a 55-unit left
            // margin. Only type 3 makes the cancel button visible.
            if (ImgType == 1)
            {
                this.Ok.HorizontalAlignment = HorizontalAlignment.Center;
                this.Ok.Margin = new Thickness(55, 0, 0, 0);
                icon.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/msg/3.png", UriKind.RelativeOrAbsolute));
            }
            else if (ImgType == 2)
            {
                this.Ok.HorizontalAlignment = HorizontalAlignment.Center;
                this.Ok.Margin = new Thickness(55, 0, 0, 0);
                icon.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/msg/2.png", UriKind.RelativeOrAbsolute));
            }
            else if (ImgType == 3)
            {
                this.cancle.Visibility = Visibility.Visible;
                icon.Source = new BitmapImage(new Uri("/SchoolbagControl;component/Img/msg/1.png", UriKind.RelativeOrAbsolute));
            }
            this.msg.Text = content;
            this.msgtitle.Text = title;
            // Corner mode fades in through the ShowWinBox storyboard; centred mode is made fully
            // opaque at once.
            if (WinLocation == 2)
            {
                Storyboard Story = (Storyboard)this.Resources["ShowWinBox"];
                Story.Begin();
            }
            else
            {
                this.Opacity = 1;
            }



        }
        /// <summary>
        /// Cleared while the pointer is over the window, so a fade that finishes then does not
        /// close it. Every explicit choice sets it back to true.
        /// </summary>
        public bool IsEnableClose = true;
        private void WinBox_MouseLeave(object sender, MouseEventArgs e)
        {
            IsEnableClose = true;
            if (timer != null)
            {
                timer.Start();
            }
        }

        private void WinBox_MouseEnter(object sender, MouseEventArgs e)
        {
            IsEnableClose = false;
            if (timer != null)
            {
                // While the pointer is over the popup it is faded back in, and the timer is
                // stopped until the pointer leaves, so the popup fades out once more later.
                timer.Stop();
            }
            if (WinLocation == 2)
            {
                Storyboard Story = (Storyboard)this.Resources["ShowWinBox"];
                Story.Begin();
            }
        }
        /// <summary>
        /// 窗口加载完成后重新设置位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WinBox_Loaded(object sender, RoutedEventArgs e)
        {
            double WinTop;
            double WinLeft;
            Rect rect = SystemParameters.WorkArea;//获取工作区大小
            // ActualHeight and ActualWidth are known only after layout, which is why placement
            // waits for Loaded. With a 1920x1040 work area and a 300x160 window, WinTop is 880 and
            // WinLeft is 1620; centred mode halves these to 440 and 810.
            WinTop = rect.Height - this.ActualHeight;
            WinLeft = SystemParameters.WorkArea.Width - this.ActualWidth;


            if (this.WinLocation == 1)
            {
                this.Top = WinTop / 2;
                this.Left = WinLeft / 2;
            }
            else
            {
                this.Top = WinTop;
                this.Left = WinLeft;
                // Hidden rather than Collapsed, so the button still takes its space in the layout.
                this.Ok.Visibility = System.Windows.Visibility.Hidden;  //设置确定按钮隐藏

                //设置时间器
                timer = new DispatcherTimer(DispatcherPriority.Background);
                timer.Interval = new TimeSpan(0, 0, 2);
                timer.Tick += new EventHandler(timer_Tick);

                timer.Start();
            }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            //停止timer 
            if (timer != null)
            {
                // Stopped first so each start gives one tick; MouseLeave starts it again.
                timer.Stop();
                CloseWin();
            }
        }
        /// <summary>
        /// 点击OK按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mouse_Ok(object sender, MouseButtonEventArgs e)
        {
            IsYes = true;
            // The click happens with the pointer over the window, where MouseEnter cleared the
            // flag. Without this line the fade would end without closing.
            IsEnableClose = true;
            if (this.WinLocation == 2)
            {
                CloseWin();
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// 点击取消按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Mouse_Cancle(object sender, MouseButtonEventArgs e)
        {
            IsYes = false;
            IsEnableClose = true;
            if (this.WinLocation == 2)
            {
                CloseWin();
            }
            else
            {
                this.Close();
            }
        }
        /// <summary>
        /// 添加右下角动画    
        /// </summary>
        private void CloseWin()
        {
            // The window is closed only when the fade ends, and only if IsEnableClose is set
            // at that moment.
            Storyboard HideStory = (Storyboard)this.Resources["HideWinBox"];
            // The storyboard is a shared window resource, so each call adds another Completed
            // handler to the same object.
            HideStory.Completed += new EventHandler(HideWinBox_Completed);
            HideStory.Begin();
        }
        private void HideWinBox_Completed(object sender, EventArgs e)
        {
            if (IsEnableClose)
            {
                this.Close();
            }
        }
        /// <summary>
        /// 窗体移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown_Move(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws when the left button is not down, hence the check.
            if (e.ButtonState == MouseButtonState.Pressed)
                //窗体移动
                this.DragMove();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // 窗体回车
            if (e.Key == Key.Return)
            {
                // Enter acts like OK, even in corner mode where the OK button is hidden.
                IsYes = true;
                IsEnableClose = true;
                if (this.WinLocation == 2)
                {
                    CloseWin();
                }
                else
                {
                    this.Close();
                }
            }
        }
    }
}
