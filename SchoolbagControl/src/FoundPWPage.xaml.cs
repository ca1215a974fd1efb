/*
 * Password-recovery page hosted in the login window; its view model is given that window, and the
 * back link returns to the login page.
 */
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl
{
    /// <summary>
    /// 找回密码：GetBackPwdViewModel 的视图（向密保邮箱发送验证码，校验验证码，再打开 ResetPwdView 设置新密码）
    /// </summary>
    public partial class FoundPWPage : Page
    {
        private LoginAndRegister parent;

        public FoundPWPage(LoginAndRegister win)
        {
            InitializeComponent();
            parent = win;
            this.DataContext = new GetBackPwdViewModel(win);
        }

        private void Back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Called directly, so the sender and event arguments are null.
            parent.GotoLoginPage(null, null);
        }
    }
}
