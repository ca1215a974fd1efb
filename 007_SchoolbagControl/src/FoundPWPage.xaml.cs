using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolBag.Controls;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl
{
    /// <summary>
    /// 找回密码：向密保邮箱发送验证码，校验验证码，然后设置新密码（RegisterAndActivationService 的找回密码接口）
    /// </summary>
    public partial class FoundPWPage : Page
    {
        private LoginAndRegister parent;

        private RegisterAndActivationService activa = new RegisterAndActivationService();

        /// <summary>
        /// 发送验证码或校验验证码后服务返回的用户与随机码，下一步要带回
        /// </summary>
        private string userId;
        private string randomId;

        /// <summary>
        /// 0 发送验证码，1 校验验证码，2 重置密码
        /// </summary>
        private int step = 0;

        public FoundPWPage(LoginAndRegister win)
        {
            InitializeComponent();
            parent = win;
        }

        private void Back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            parent.GotoLoginPage(null, null);
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                switch (step)
                {
                    case 0:
                        if (string.IsNullOrEmpty(tb_Email.Text.Trim()))
                        {
                            Show(MsgBoxType.Error, "请输入密保邮箱");
                            return;
                        }
                        ResponseGetPwdGetCheckValidate.GetCheckValidate res = activa.GetValidateAction(new ActivationInfo() { Email = tb_Email.Text.Trim() });
                        if (res == null || !res.success)
                        {
                            Show(MsgBoxType.Error, "获取验证码失败");
                            return;
                        }
                        userId = res.userId;
                        randomId = res.randomId;
                        tb_Email.IsEnabled = false;
                        sp_Code.Visibility = Visibility.Visible;
                        b_Submit.Content = "提      交";
                        step = 1;
                        break;
                    case 1:
                        ResponseGetPwdValidateClient.ValidateClient re = activa.ValidateClientAction(userId, tb_Code.Text.Trim(), randomId);
                        if (re == null || !re.success)
                        {
                            Show(MsgBoxType.Error, "验证码错误");
                            return;
                        }
                        userId = re.userId;
                        randomId = re.randomId;
                        sp_Email.Visibility = Visibility.Collapsed;
                        sp_Code.Visibility = Visibility.Collapsed;
                        sp_Password.Visibility = Visibility.Visible;
                        b_Submit.Content = "修改密码";
                        step = 2;
                        break;
                    default:
                        if (string.IsNullOrEmpty(pw_Password.Password) || pw_Password.Password != pw_Password2.Password)
                        {
                            Show(MsgBoxType.Error, "两次输入的密码不一致");
                            return;
                        }
                        ResponseGetPwdUpdate.PwdUpdate pw = activa.ResetPwdAction(userId, pw_Password.Password.Trim(), randomId);
                        if (pw == null || !pw.success)
                        {
                            Show(MsgBoxType.Error, "修改失败");
                            return;
                        }
                        Show(MsgBoxType.SucceedWithoutIcon, "修改成功，请使用新密码登录。");
                        parent.GotoLoginPage(null, null);
                        break;
                }
            }
            catch (Exception ex)
            {
                Common.CommonHelp.Log("找回密码", ex);
                Show(MsgBoxType.Error, "网络错误，请稍后重试");
            }
        }

        private void Show(MsgBoxType type, string text)
        {
            new MsgBox(this.parent, type).Show(text, "找回密码");
        }
    }
}
