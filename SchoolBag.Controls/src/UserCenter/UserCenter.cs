using System.Windows;
using System.Windows.Controls;
using SchoolBag.Common;

namespace SchoolBag.Controls.UserCenter
{
    /// <summary>
    /// 用户中心窗口：显示当前登录用户的资料（GlobalDataCache）。
    /// GotoUpdateRNC 为 true 时打开后直接切到“实名认证”页。
    /// </summary>
    public class UserCenter : Window
    {
        /// <summary>
        /// 窗口已关闭，需重新创建
        /// </summary>
        public bool IsDisposed = false;

        private TabControl tabs = new TabControl();
        private TabItem rncTab;

        public UserCenter(Window owner)
        {
            Title = "用户中心";
            Width = 420;
            Height = 320;
            ResizeMode = ResizeMode.NoResize;
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
                WindowStartupLocation = WindowStartupLocation.CenterScreen;

            StackPanel info = new StackPanel() { Margin = new Thickness(15) };
            AddLine(info, "用户名：", GlobalDataCache.UserLoginName);
            AddLine(info, "姓名：", GlobalDataCache.UserName);
            // U=用户中心用户;T=教师;S=学生（GlobalDataCache.UserType）
            AddLine(info, "用户类型：", GlobalDataCache.UserType == "T" ? "教师"
                : GlobalDataCache.UserType == "S" ? "学生"
                : GlobalDataCache.UserType == "U" ? "用户中心用户" : "");
            tabs.Items.Add(new TabItem() { Header = "个人资料", Content = info });

            StackPanel rnc = new StackPanel() { Margin = new Thickness(15) };
            AddLine(rnc, "真实姓名：", GlobalDataCache.UserName);
            rncTab = new TabItem() { Header = "实名认证", Content = rnc };
            tabs.Items.Add(rncTab);
            Content = tabs;
            Closed += delegate { IsDisposed = true; };
        }

        /// <summary>
        /// 打开后转到实名认证页
        /// </summary>
        public bool GotoUpdateRNC
        {
            get { return tabs.SelectedItem == rncTab; }
            set { tabs.SelectedIndex = value ? 1 : 0; }
        }

        private static void AddLine(StackPanel sp, string label, string value)
        {
            StackPanel line = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 4) };
            line.Children.Add(new TextBlock() { Text = label, Width = 80 });
            line.Children.Add(new TextBlock() { Text = value ?? "" });
            sp.Children.Add(line);
        }
    }
}
