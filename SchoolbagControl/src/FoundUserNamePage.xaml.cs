/*
 * Lets a user recover a forgotten user name by phone number. The page draws a captcha image,
 * checks the typed code and phone number as they are typed, and checks both again on submit before
 * calling the user service on a background thread. Controls follow a shared naming pattern: tb_X
 * is the input, img_X the OK mark, and img_ErrorX and tb_ErrorX the error mark and error text.
 * Because of this, one handler serves every field by stripping the prefix from the sender's name.
 * CheckCode holds the expected captcha text and is replaced whenever the image is refreshed. After
 * each request attempt, the submit image is swapped for a 15-second countdown button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolBag.Common;
using SchoolBag.Controls;

namespace SchoolbagControl
{
    /// <summary>
    /// FoundUserNamePage.xaml 的交互逻辑
    /// </summary>
    public partial class FoundUserNamePage : Page
    {
        /// <summary>
        /// Owning login window, used to return to the login page and as the owner of message boxes.
        /// </summary>
        LoginAndRegister parent;
        public FoundUserNamePage()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes to img_ValidCode. It must also set
            // CheckCode before any input is checked.
            ReFlashValidCode();
        }
        /// <summary>
        /// Chains to the parameterless constructor, so the captcha already exists when parent is
        /// set.
        /// </summary>
        public FoundUserNamePage(LoginAndRegister win)
            : this()
        {
            this.parent = win;
        }
        private void Back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            parent.GotoLoginPage(null, null);
        }
        /// <summary>
        /// 内容输入框输入时
        /// </summary>
        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb is null) return;
            // Stripping the prefix gives the field key, e.g. tb_Phone becomes Phone. That key
            // selects both the rule below and the status elements to update.
            string inputName = tb.Name.Replace("tb_", "");
            try
            {
                switch (inputName)
                {
                    case "Code":
                        string code = tb.Text.Trim();
                        // Writing the trimmed text back raises TextChanged again only if trimming
                        // changed it, and the second pass has nothing left to trim.
                        tb.Text = code;
                        if (code.Length < 1) throw new Exception("验证码不能为空");
                        // Compares the typed code with the code in the current captcha image,
                        // ignoring case.
                        if (code.ToUpper() != CheckCode.ToUpper()) throw new Exception("验证码错误");
                        break;
                    case "Phone":
                        string phone = tb.Text.Trim();
                        tb.Text = phone;
                        if (phone.Length < 1) throw new Exception("手机号码不能为空");
                        // Accepts exactly 11 digits starting with 1. Letters, inner spaces, or 10
                        // or 12 digits all fail.
                        if (!System.Text.RegularExpressions.Regex.IsMatch(phone, @"^1[0-9]{10}$")) throw new Exception("手机号码格式错误");
                        break;
                }
                (this.FindName("img_" + inputName) as Image).Visibility = Visibility.Visible;
                (this.FindName("img_Error" + inputName) as Image).Visibility = Visibility.Hidden;
                (this.FindName("tb_Error" + inputName) as TextBlock).Text = "";
            }
            catch (Exception ex)
            {
                (this.FindName("img_" + inputName) as Image).Visibility = Visibility.Hidden;
                (this.FindName("img_Error" + inputName) as Image).Visibility = Visibility.Visible;
                (this.FindName("tb_Error" + inputName) as TextBlock).Text = ex.Message;
            }
        }
        /// <summary>
        /// 清空输入框内容
        /// </summary>
        private void img_Clear_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img is null) return;
            if (string.IsNullOrEmpty(img.Name)) return;
            // E.g. img_ClearPhone yields Phone and empties tb_Phone. That triggers
            // Input_TextChanged, which then shows the empty-field error.
            string inputName = img.Name.Replace("img_Clear", "");
            switch (inputName)
            {
                // An image named exactly img_Clear has no target field, so nothing is cleared.
                case "":
                    break;
                default:
                    TextBox tb = this.FindName("tb_" + inputName) as TextBox;
                    tb.Text = "";
                    break;
            }
        }
        /// <summary>
        /// 找回用户名
        /// </summary>
        private void GetUserNames_Click(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img is null) return;
            // Updated before each check, so the catch below marks the field whose rule failed.
            string inputName = "";
            try
            {
                inputName = "Code";
                // Repeats the per-field checks because the user may submit without ever editing a
                // field.
                string code = tb_Code.Text.Trim();
                if (code.Length < 1) throw new Exception("验证码不能为空");
                if (code.ToUpper() != CheckCode.ToUpper()) throw new Exception("验证码错误");

                inputName = "Phone";
                string Phone = tb_Phone.Text.Trim();
                if (Phone.Length < 1) throw new Exception("手机号码不能为空");
                if (!System.Text.RegularExpressions.Regex.IsMatch(Phone, @"^1[0-9]{10}$")) throw new Exception("手机号码格式错误");

                // Shown here on the UI thread. Both the success and failure paths of the worker
                // hide it again through the dispatcher.
                Loading.Show();
                ////执行找回用户名
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        string url = RegURL + "foundpw/getUserNames";
                        // Builds the JSON body by hand, e.g. {"Phone":"<11 digits>"}. The regex
                        // above has already limited Phone to digits.
                        string body = string.Format("{{\"Phone\":\"{0}\"}}", Phone);
                        string result = Net.GetResponseEncryption(url, body, 10);
                        SchoolBag.Common.Json json = new SchoolBag.Common.Json(result);
                        string flag = json.GetValue("root/Flag").ToString().Trim();
                        // A Flag of 1 marks a server-side failure. Its Message is thrown so the
                        // catch shows it like any other error.
                        if (flag == "1") throw new Exception(json.GetValue("root/Message").ToString().Trim());

                        Dispatcher.Invoke(new Action(() =>
                        {
                            Loading.Hide();
                            MsgBox msg = new MsgBox(this.parent, MsgBoxType.SucceedWithoutIcon);
                            msg.Show("系统已将用户名发送到您的手机，请使用用户名登录。", "提示");
                            // Returns to the login page. The finally block still runs its
                            // countdown on this page afterwards.
                            parent.GotoLoginPage(null, null);
                        }), null);
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            // Two connection-failure message texts are replaced by a generic
                            // network message. Any other error text is shown as is.
                            if (ex.Message.Trim().IndexOf("无法连接到远程服务器") > -1 || ex.Message.Trim().IndexOf("基础连接已经关闭") > -1)
                            {
                                MsgBox msg = new MsgBox(this.parent, MsgBoxType.Error);
                                msg.Show("网络错误，请重新获取用户名", "获取用户名失败");
                            }
                            else
                            {
                                MsgBox msg = new MsgBox(this.parent, MsgBoxType.Error);
                                msg.Show(ex.Message, "获取用户名失败");
                            }
                            // A failed attempt discards the captcha, so the user must read and
                            // type a new code before retrying.
                            ReFlashValidCode();
                            tb_Code.Text = "";
                            Loading.Hide();
                        }), null);
                    }
                    finally
                    {
                        // Caches one delegate for the loop. It reads the single shared loop
                        // variable index, and Invoke runs it synchronously, so each call shows the
                        // current second.
                        Action action = null;
                        Dispatcher.Invoke(new Action(() =>
                        {
                            b_GetUserNames.Visibility = Visibility.Visible;
                            img.Visibility = Visibility.Hidden;
                        }), null);
                        // Counts from 15 down to 1, one second apart, while the submit image is
                        // hidden. This blocks another request for about 15 seconds.
                        for (int index = 15; index >= 1; index--)
                        {
                            Dispatcher.Invoke(action ?? (action = (() =>
                            {
                                b_GetUserNames.Content = "（" + index + "秒）";
                            })), null);
                            System.Threading.Thread.Sleep(1000);
                        }
                        // Restores the submit image once the countdown ends.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            b_GetUserNames.Visibility = Visibility.Hidden;
                            img.Visibility = Visibility.Visible;
                        }), null);
                    }
                }));
                t.Start();
            }
            catch (Exception ex)
            {
                (this.FindName("img_" + inputName) as Image).Visibility = Visibility.Hidden;
                (this.FindName("img_Error" + inputName) as Image).Visibility = Visibility.Visible;
                (this.FindName("tb_Error" + inputName) as TextBlock).Text = ex.Message;
            }
        }
        #region 验证码

        /// <summary>
        /// Read once when the page is constructed, so a later change to GlobalDataCache.UserService
        /// does not reach this page.
        /// </summary>
        string RegURL = GlobalDataCache.UserService;
        string Phone = "";
        /// <summary>
        /// Expected captcha text, compared without case by both validation paths.
        /// </summary>
        string CheckCode = "";
        /// <summary>
        /// 刷新验证码图片
        /// </summary>
        private void ReFlashValidCode()
        {
            ValidCode vc = new ValidCode(4);
            // The image and CheckCode come from the same ValidCode instance, so the picture and
            // the expected text match.
            this.img_ValidCode.Source = System.Windows.Media.Imaging.BitmapFrame.Create(vc.CreateCheckCodeImage());
            CheckCode = vc.CheckCode;
        }
        /// <summary>
        /// 刷新验证码点击时
        /// </summary>
        private void img_ValidCode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ReFlashValidCode();
            // Clearing the field also re-runs Input_TextChanged, which shows the empty-code error.
            tb_Code.Text = "";
        }

        #endregion
    }
}
