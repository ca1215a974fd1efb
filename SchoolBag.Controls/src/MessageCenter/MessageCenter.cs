using System.Windows;
using System.Windows.Controls;

namespace SchoolBag.Controls.MessageCenter
{
    /// <summary>
    /// 消息中心窗口：承载 MessagesPage，并作为消息中心各提示框的父窗口（INotifyProperty.Owner）
    /// </summary>
    public class MessageCenter : Window
    {
        /// <summary>
        /// 窗口已关闭，需重新创建
        /// </summary>
        public bool IsDisposed = false;

        public MessageCenter(Window owner)
        {
            Title = "消息中心";
            Width = 900;
            Height = 620;
            ResizeMode = ResizeMode.CanMinimize;
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            INotifyProperty.Owner = this;
            Frame frame = new Frame() { NavigationUIVisibility = System.Windows.Navigation.NavigationUIVisibility.Hidden };
            frame.Navigate(new MessagesPage());
            Content = frame;
            Closed += delegate { IsDisposed = true; };
        }
    }
}
