using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SchoolBag.Controls
{
    /// <summary>
    /// 加载遮罩：半透明底色上显示一行提示文字，Show 显示，Hide 隐藏
    /// </summary>
    public class Loading : UserControl
    {
        private TextBlock textTb = new TextBlock() { Text = "加载中...", FontSize = 16, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        public Loading()
        {
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
            Foreground = Brushes.White;
            Content = textTb;
            // 默认不显示，需要时 Show
            Visibility = Visibility.Collapsed;
            // Panel.ZIndex 置顶，遮住同一容器里的其它内容
            Panel.SetZIndex(this, 1000);
        }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string Text
        {
            get { return textTb.Text; }
            set { textTb.Text = value; }
        }

        /// <summary>
        /// Show/Hide may be called from worker threads (login, register, update check): they run
        /// on the control's own thread.
        /// </summary>
        public void Show()
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(Show); return; }
            Visibility = Visibility.Visible;
        }

        public void Hide()
        {
            if (!Dispatcher.CheckAccess()) { Dispatcher.Invoke(Hide); return; }
            Visibility = Visibility.Collapsed;
        }
    }
}
