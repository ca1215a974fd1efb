/*
 * Runs a two-stage sign-up page: an account form with a username, a password entered twice, a
 * phone number or email with a verification code and a terms box, then a real-name step that loads
 * school, year, class and subject choices and saves the chosen class (student) or class–subject
 * pairs (teacher). Every server call goes through GetResponse on a new Thread, and its results
 * reach the controls through Dispatcher.Invoke. Field status is shown by finding elements whose
 * names are built from a key (notNull_, img_, img_Error, tb_Error, sp_ plus the key), so the XAML
 * names must follow that pattern. Code, UserID, SchoolID, yearList, classList, subjectList and
 * ClassSubjectMaps carry data from one handler to the next, so the steps work only in the order
 * the page offers them.
 */
using SchoolBag.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolBag.Controls;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;

namespace SchoolbagControl
{
    public partial class RegisterPage : Page
    {
        //服务器地址
        private string RegURL = GlobalDataCache.UserService;

        /// <summary>
        /// Set by the constructors that take a window; the back, finish and direct-login handlers
        /// all return to the login page through it.
        /// </summary>
        private LoginAndRegister parent;
        /// <summary>
        /// Account ID sent by Save_MouseLeftButtonDown; filled either by a successful registerUser
        /// reply or by the constructor that resumes the real-name step for an existing user.
        /// </summary>
        private string UserID = "";
        /// <summary>
        /// True only when the last username edit passed every local rule; tb_UserName_LostFocus
        /// asks the server about the name only while this is set.
        /// </summary>
        private bool CheckUserName = false;
        /// <summary>
        /// Class ID mapped to an ArrayList of subject IDs picked by a teacher; a class whose list
        /// becomes empty is removed, so every entry holds at least one subject and Count is the
        /// number of classes with picks.
        /// </summary>
        private Hashtable ClassSubjectMaps = new Hashtable();
        /// <summary>
        /// Verification code returned by getCheckCode; empty until a request succeeds and cleared
        /// at the start of each new request, so a code from an earlier request stops matching.
        /// </summary>
        private string Code = "";
        /// <summary>
        /// School ID from a successful real-name check, sent back unchanged by
        /// Save_MouseLeftButtonDown.
        /// </summary>
        private string SchoolID = "";
        /// <summary>
        /// Tuition name plus year prefix mapped to a YearID of the form TuitionID-index; it is a
        /// field, so entries from an earlier check stay and are reused by later checks.
        /// </summary>
        private Hashtable yearList = new Hashtable();
        /// <summary>
        /// Every class from the real-name check, each tagged with its YearID; Year_SelectionChanged
        /// filters it for the class dropdowns.
        /// </summary>
        private List<ClassObj> classList = new List<ClassObj>();
        /// <summary>
        /// Subjects from the real-name check, filled only for teachers; Year_SelectionChanged
        /// filters it by tuition ID.
        /// </summary>
        private List<SubjectObj> subjectList = new List<SubjectObj>();
        /// <summary>
        /// Server failure messages mapped to the text shown in the real-name failure tip; messages
        /// not listed are shown as the server sent them.
        /// </summary>
        private Dictionary<string, string> errorList = new Dictionary<string, string>();
        public RegisterPage()
        {
            InitializeComponent();
            // Keys must equal the trimmed server message exactly because the lookup uses
            // ContainsKey; Dictionary.Add throws on a repeated key, so each message may appear
            // only once here.
            errorList.Add("实名信息已被激活", "实名信息已被占用");
            errorList.Add("实名信息正在被其他人使用", "其他人正使用此信息");
            errorList.Add("用户类型错误", "所选用户类型错误");
            errorList.Add("实名信息不存在", "实名信息不存在");
            errorList.Add("实名验证失败", "服务器繁忙，请稍后再试");
        }

        /// <summary>
        /// Used for a new registration; the page keeps whatever grid visibility the XAML gives it.
        /// </summary>
        public RegisterPage(LoginAndRegister win)
            : this()
        {
            parent = win;
        }

        /// <summary>
        /// Resumes at the real-name step for an account that already exists: the ID is kept for
        /// Save, and the login name and password are copied into the form so the finish and
        /// direct-login buttons can hand them to the login page.
        /// </summary>
        public RegisterPage(LoginAndRegister win, UserEntity user)
            : this()
        {
            // Any failure here, such as a null user, is logged and the page stays as the
            // parameterless constructor left it.
            try
            {
                parent = win;
                UserID = user.ID;
                tb_UserName.Text = user.LoginName;
                pb_Password.Password = user.Password;
                g_Register.Visibility = Visibility.Hidden;
                g_RealNameCheck.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("注册Page初始化", ex);
            }
        }

        /// <summary>
        /// Passing nulls returns to the login page without prefilled credentials.
        /// </summary>
        private void Back_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            parent.GotoLoginPage(null, null);
        }

        /// <summary>
        /// Checks with the server whether the username is free; the status text is set first, then
        /// the request runs on a worker thread so the UI stays responsive.
        /// </summary>
        private void tb_UserName_LostFocus(object sender, RoutedEventArgs e)
        {
            // Skips the server call unless Input_TextChanged has just accepted the name under the
            // local rules.
            if (!CheckUserName) return;
            string key = "UserName";
            string UserName = tb_UserName.Text.Trim();

            ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
            ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
            ((TextBlock)FindName("tb_Error" + key)).Text = "用户名检测中";

            // UserName is captured at the moment focus is lost, so the reply can later be compared
            // with the current text.
            Thread t = new Thread(delegate()
            {
                try
                {
                    string url = RegURL + "register/checkUserName";//服务器地址
                    // The value goes into the JSON without escaping; the local rules that set
                    // CheckUserName limit it to letters and digits.
                    string jsonStr = string.Format("{{\"UserName\":\"{0}\"}}", UserName);
                    string reString = GetResponse(url, jsonStr);
                    // Each null in the reply text becomes an empty string, so
                    // GetValue(...).ToString() on a field the server left null reads as empty.
                    Json json = new Json(reString.Replace("null", "\"\""));
                    string Flag = json.GetValue("root/Flag").ToString().Trim();
                    // Only Flag "1" is treated as a rejection whose message is shown; any other
                    // flag counts as the name being free.
                    if (Flag == "1")
                    {
                        throw new Exception(json.GetValue("root/Message").ToString().Trim());
                    }
                    else
                    {
                        // Control updates must run on the UI thread, hence the marshal through
                        // Dispatcher.Invoke.
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            ((Image)FindName("img_" + key)).Visibility = Visibility.Visible;
                            ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
                            ((TextBlock)FindName("tb_Error" + key)).Text = "";
                        }));
                    }
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(new Action(delegate()
                    {
                        // A reply is applied only if the box still holds the name that was
                        // checked, so a slow answer for an older name cannot overwrite the status
                        // of a newer one.
                        if (UserName == tb_UserName.Text.Trim())
                        {
                            // When the message text shows the server could not be reached, the
                            // field is marked as valid rather than in error; registerUser still
                            // rejects a taken name later in Register_Click.
                            if (ex.Message.Trim().IndexOf("无法连接到远程服务器") > -1 || ex.Message.Trim().IndexOf("基础连接已经关闭") > -1)
                            {
                                ((Image)FindName("img_" + key)).Visibility = Visibility.Visible;
                                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
                                ((TextBlock)FindName("tb_Error" + key)).Text = "";
                            }
                            else
                            {
                                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                            }
                        }
                    }));
                }
            });
            t.Start();
        }

        /// <summary>
        /// Shared by pb_Password and pb_PwCheck; the key taken from the box name selects the rule
        /// set and the status elements.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            #region 小于16位有效字符且只能是字母和数字；两次输入的密码需一致
            PasswordBox pb = sender as PasswordBox;
            if (pb == null) return;
            string Pw = pb.Password;
            // Removing spaces by assigning Password raises this event again with the cleaned
            // value, so this pass stops and the next pass validates.
            if (Pw.IndexOf(" ") > -1)
            {
                pb.Password = Pw.Replace(" ", "");
                return;
            }
            // For example pb_PwCheck gives the key PwCheck, which then names notNull_PwCheck,
            // img_PwCheck, img_ErrorPwCheck and tb_ErrorPwCheck.
            string key = pb.Name.Replace("pb_", "");

            try
            {
                switch (key)
                {
                    case "Password":
                        // The confirmation box is trimmed here, but it is not compared again; that
                        // comparison happens when the confirmation changes or in Register_Click.
                        pb_PwCheck.Password = pb_PwCheck.Password.Trim();
                        string Password = pb_Password.Password.Trim();
                        // Rules apply in order: empty shows the required tip; anything but ASCII
                        // letters and digits fails; then the length must be 6 to 16, so abc12
                        // fails for length and abc123 passes.
                        if (Password.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        else if (!Regex.IsMatch(Password, @"^[a-zA-Z0-9]*$"))
                        {
                            throw new Exception("请使用字母或数字");
                        }
                        else if (Password.Length < 6)
                        {
                            throw new Exception("登录密码不能小于6位");
                        }
                        else if (Password.Length > 16)
                        {
                            throw new Exception("登录密码不能大于16位");
                        }
                        break;
                    case "PwCheck":
                        // The confirmation is compared with the trimmed main password; for example
                        // abc123 against abc124 shows the mismatch error.
                        string PwCheck = pb_PwCheck.Password.Trim();
                        if (PwCheck.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        else
                        {
                            string Password1 = pb_Password.Password.Trim();
                            if (Password1 != PwCheck)
                            {
                                throw new Exception("两次输入的密码不一致");
                            }
                        }
                        break;
                    default: break;
                }

                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_" + key)).Visibility = Visibility.Visible;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
                ((TextBlock)FindName("tb_Error" + key)).Text = "";
            }
            catch (Exception ex)
            {
                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
            }
            #endregion
        }

        /// <summary>
        /// Re-runs the phone/email validation as if its text had changed, so switching between
        /// phone and email applies the matching format rule and re-enables or disables b_Code; the
        /// null event args are never read.
        /// </summary>
        private void rb_CheckedChange(object sender, RoutedEventArgs e)
        {
            Input_TextChanged(tb_PhoneEmail, null);
        }

        /// <summary>
        /// 用户协议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowUserProtocol_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Opens the protocol address through the shell, normally in the default browser.
            System.Diagnostics.Process.Start(GlobalDataCache.UserProtocolUrl);
        }
        private void cb_UserTerms_CheckedChange(object sender, RoutedEventArgs e)
        {
            // Returns while the page is still being built, when the named status elements looked
            // up below may not be reachable yet.
            if (!IsInitialized) return;
            CheckBox cb = sender as CheckBox;

            if (cb == null) return;
            string key = "UserTerms";
            // Checked shows the tick and clears the error; unchecked shows the required-terms
            // error; the sp_ panel is shown in both cases.
            if (cb.IsChecked == true)
            {
                ((Image)FindName("img_" + key)).Visibility = Visibility.Visible;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
                ((TextBlock)FindName("tb_Error" + key)).Text = "";
            }
            else
            {
                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                ((TextBlock)FindName("tb_Error" + key)).Text = "请勾选同意用户协议";
            }
            ((StackPanel)FindName("sp_" + key)).Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Requests a verification code for the current phone number or email and, on success,
        /// locks the address and the button for a countdown.
        /// </summary>
        private void Code_Click(object sender, RoutedEventArgs e)
        {
            string key = "PhoneEmail";
            string PhoneEmail = tb_PhoneEmail.Text.Trim();
            // Type 0 means phone and 1 means email; Register_Click and Input_TextChanged use the
            // same encoding.
            string Type = rb_Phone.IsChecked == true ? "0" : "1";
            // Cleared before the request so a typed code cannot match an earlier code while this
            // request is pending or after it fails.
            Code = "";

            // The loading indicator stays up until the worker's finally block hides it, whether
            // the request succeeds or fails.
            Loading.Show();
            Thread t = new Thread(delegate()
            {
                try
                {
                    string url = RegURL + "getCheckCode";//服务器地址
                    string jsonStr = string.Format("{{\"PhoneEmail\":\"{0}\",\"Type\":\"{1}\"}}", PhoneEmail, Type);
                    string reString = GetResponse(url, jsonStr);
                    Json json = new Json(reString.Replace("null", "\"\""));
                    string Flag = json.GetValue("root/Flag").ToString().Trim();
                    // Flag "0" is success and the reply's Code is stored for comparison with the
                    // typed code; any other flag throws the server's message.
                    if (Flag == "0")
                    {
                        Code = json.GetValue("root/Code").ToString().Trim();
                    }
                    else
                    {
                        throw new Exception(json.GetValue("root/Message").ToString().Trim());
                    }
                    // On success the address box and the button are disabled until the countdown
                    // ends, so the address cannot be edited while the code for it is outstanding.
                    Dispatcher.Invoke(new Action(delegate()
                    {
                        new MsgBox(parent, MsgBoxType.Normal).Show("验证码已发送，请注意查收。");
                        tb_PhoneEmail.IsEnabled = false;
                        // The sender of the outer click handler is captured here; the countdown
                        // assumes it is the code button.
                        Button b = sender as Button;
                        b.IsEnabled = false;
                        Thread t1 = new Thread(delegate()
                        {
                            // Counts 120 down to 1 with one-second sleeps, about two minutes in
                            // all; each Invoke runs synchronously, so the shared loop variable
                            // still holds the current count when the label reads it.
                            for (int index = 120; index > 0; index--)
                            {
                                Dispatcher.Invoke(new Action(delegate()
                                {
                                    b.Content = index + "秒";
                                }));
                                Thread.Sleep(1000);
                            }
                            Dispatcher.Invoke(new Action(delegate()
                            {
                                tb_PhoneEmail.IsEnabled = true;
                                b.Content = "获取验证码";
                                b.IsEnabled = true;
                            }));
                        });
                        t1.Start();
                    }));
                }
                catch (Exception ex)
                {
                    Dispatcher.Invoke(new Action(delegate()
                    {
                        // An error is shown only if neither the address nor the phone/email choice
                        // changed while the request ran, so a stale failure does not mark newer
                        // input.
                        if (PhoneEmail == tb_PhoneEmail.Text.Trim())
                        {
                            if (Type == (rb_Phone.IsChecked == true ? "0" : "1"))
                            {
                                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                                ((StackPanel)FindName("sp_" + key)).Visibility = Visibility.Visible;
                            }
                        }
                    }));
                }
                finally
                {
                    // Runs for both outcomes, so the indicator never stays up after a reply or an
                    // exception.
                    Loading.Hide();
                }
            });
            t.Start();
        }

        /// <summary>
        /// Validates fields top to bottom and sends registerUser only when all pass; key names the
        /// field being checked, so the catch at the end marks the field that failed.
        /// </summary>
        private void Register_Click(object sender, MouseButtonEventArgs e)
        {
            string key = "";
            // The first failing field either shows the required tip and returns, or throws a
            // message that the catch below puts next to that field.
            try
            {
                key = "UserName";
                string UserName = tb_UserName.Text.Trim();
                tb_UserName.Text = UserName;
                // The username must be 6 to 20 ASCII letters or digits; for example user01 passes
                // and user! fails on the character rule.
                if (UserName.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }
                else if (!Regex.IsMatch(UserName, @"^[a-zA-Z0-9]*$"))
                {
                    throw new Exception("请使用字母或数字");
                }
                else if (UserName.Length < 6)
                {
                    throw new Exception("用户名不能小于6位");
                }
                else if (UserName.Length > 20)
                {
                    throw new Exception("用户名不能大于20位");
                }

                // This step accepts passwords of 6 to 20 letters or digits, while
                // Password_PasswordChanged reports passwords above 16.
                key = "Password";
                string PassWord = pb_Password.Password.Trim();
                if (PassWord.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }
                else if (!Regex.IsMatch(PassWord, @"^[a-zA-Z0-9]*$"))
                {
                    throw new Exception("请使用字母或数字");
                }
                else if (PassWord.Length < 6)
                {
                    throw new Exception("登录密码不能小于6位");
                }
                else if (PassWord.Length > 20)
                {
                    throw new Exception("登录密码不能大于20位");
                }

                // The confirmation must equal the trimmed password exactly.
                key = "PwCheck";
                string PwCheck = pb_PwCheck.Password.Trim();
                if (PwCheck.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }
                else if (PassWord != PwCheck)
                {
                    throw new Exception("两次输入的密码不一致");
                }

                key = "PhoneEmail";
                string PhoneEmail = tb_PhoneEmail.Text.Trim();
                tb_PhoneEmail.Text = PhoneEmail;
                // The same 0 or 1 encoding as Code_Click, read again here from the radio button.
                string Type = rb_Phone.IsChecked == true ? "0" : "1";
                if (PhoneEmail.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }
                else if (Type == "0")
                {
                    // A phone number must be 1 followed by exactly ten digits, eleven digits in
                    // all.
                    if (!Regex.IsMatch(PhoneEmail, @"^1[0-9]{10}$"))
                    {
                        throw new Exception("手机号码格式错误");
                    }
                }
                else if (!Regex.IsMatch(PhoneEmail, @"^[a-z0-9]+([._\\-]*[a-z0-9])*@([a-z0-9]+[-a-z0-9]*[a-z0-9]+.){1,63}[a-z0-9]+$"))
                {
                    throw new Exception("电子邮箱格式错误");
                }

                // The local Code shadows the field; this.Code is the code from getCheckCode, so if
                // no request succeeded the field is empty and no typed code matches.
                key = "Code";
                string Code = tb_Code.Text.Trim();
                tb_Code.Text = Code;
                if (Code.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }
                else if (this.Code != Code)//当验证码不相等时
                {
                    throw new Exception("验证码错误");
                }

                // The terms box is checked last, after every text field passes.
                key = "UserTerms";
                if (cb_UserTerms.IsChecked != true)
                {
                    throw new Exception("请勾选同意用户协议");
                }

                // Hidden in the worker's finally block once the request ends.
                Loading.Show();
                Thread t = new Thread(delegate()
                {
                    try
                    {
                        string url = RegURL + "register/registerUser";//服务器地址
                        // Values are inserted without escaping; each has passed the format rules
                        // above.
                        string jsonStr = string.Format("{{\"PhoneEmail\":\"{0}\",\"Type\":\"{1}\",\"UserName\":\"{2}\",\"PassWord\":\"{3}\",\"Code\":\"{4}\"}}", PhoneEmail, Type, UserName, PassWord, Code);
                        string reString = GetResponse(url, jsonStr);
                        Json json = new Json(reString.Replace("null", "\"\""));
                        string Flag = json.GetValue("root/Flag").ToString().Trim();
                        // Flag "0" stores the new account ID for the real-name step and opens the
                        // tip offering that step or a direct login.
                        if (Flag == "0")
                        {
                            UserID = json.GetValue("root/UserID").ToString().Trim();
                            Dispatcher.Invoke(new Action(delegate()
                            {
                                g_Tip.Visibility = Visibility.Visible;
                                tb_Tip.Text = "账户已注册成功，是否继续进行实名认证?";
                                b_Tip_RealNameCheck.Visibility = Visibility.Visible;
                                b_Tip_NoRealNameCheck.Visibility = Visibility.Visible;
                                b_Tip_Close.Visibility = Visibility.Hidden;
                            }));
                        }
                        else
                        {
                            throw new Exception(json.GetValue("root/Message").ToString().Trim());
                        }
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            // The server's exact text for a taken username is shown on the
                            // username field; any other failure opens the general tip with only
                            // the close button.
                            if (ex.Message == "该用户名已被占用")
                            {
                                // This assigns the captured variable; the outer handler has
                                // already returned by then, so only this block reads it.
                                key = "UserName";
                                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                            }
                            else
                            {
                                g_Tip.Visibility = Visibility.Visible;
                                tb_Tip.Text = "抱歉，账户注册失败，请稍后进行注册！";
                                b_Tip_RealNameCheck.Visibility = Visibility.Hidden;
                                b_Tip_NoRealNameCheck.Visibility = Visibility.Hidden;
                                b_Tip_Close.Visibility = Visibility.Visible;
                            }
                        }));
                    }
                    finally
                    {
                        Loading.Hide();
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                // The phone/email field has a second required-tip element that must be hidden as
                // well.
                if ("PhoneEmail" == key)
                {
                    ((TextBlock)FindName("notNull_PhoneEmail1")).Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Sends the number, ID and name for a real-name check, then builds the year, class and
        /// subject choices from the reply.
        /// </summary>
        private void RealNameCheck_Click(object sender, RoutedEventArgs e)
        {
            string key = "";

            try
            {
                key = "No";
                string No = tb_No.Text.Trim();
                tb_No.Text = No;
                // The three identity fields are only checked for being present; their format is
                // left to the server.
                if (No.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }

                key = "ID";
                string ID = tb_ID.Text.Trim();
                tb_ID.Text = ID;
                if (ID.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }

                key = "Name";
                string Name = tb_Name.Text.Trim();
                tb_Name.Text = Name;
                if (Name.Length < 1)
                {
                    ShowNotNullTip(key);
                    return;
                }

                // Type 0 means student and 1 means teacher; Year_SelectionChanged and Save read
                // the same radio button again.
                string Type = rb_Student.IsChecked == true ? "0" : "1";

                // Inputs stay locked while the request runs; the success path leaves them locked
                // because the next panel replaces this form, and the failure path unlocks them.
                rb_Student.IsEnabled = false;
                rb_Teacher.IsEnabled = false;
                tb_No.IsEnabled = false;
                tb_ID.IsEnabled = false;
                tb_Name.IsEnabled = false;
                img_ClearNo.IsEnabled = false;
                img_ClearID.IsEnabled = false;
                img_ClearName.IsEnabled = false;

                // The sender is assumed to be the check button; it is disabled during the request
                // and reused for the cooldown.
                Button b = sender as Button;
                b.IsEnabled = false;

                Loading.Show();
                Thread t = new Thread(delegate()
                {
                    try
                    {
                        string url = RegURL + "register/realnameCheck";//服务器地址
                        // The ID is sent in upper case.
                        string jsonStr = string.Format("{{\"NO\":\"{0}\",\"ID\":\"{1}\",\"Name\":\"{2}\",\"Type\":\"{3}\"}}", No, ID.ToUpper(), Name, Type);
                        string reString = GetResponse(url, jsonStr);
                        Json json = new Json(reString.Replace("null", "\"\""));
                        string Flag = json.GetValue("root/Flag").ToString().Trim();
                        if (Flag == "0")
                        {
                            // SchoolID is kept for Save_MouseLeftButtonDown.
                            SchoolID = json.GetValue("root/SchoolID").ToString().Trim();
                            ArrayList TuitionList = (ArrayList)json.GetValue("root/TuitionList");
                            ArrayList ClassList = (ArrayList)json.GetValue("root/ClassList");
                            // Each class belongs to the tuition with the same TuitionID; classes
                            // are grouped into year entries per tuition as they are found in the
                            // list.
                            foreach (NameArray tuition in TuitionList)
                            {
                                string TuitionID = tuition["TuitionID"].ToString().Trim();
                                string yearTmp = TuitionID + "-";
                                string TuitionName = tuition["TuitionName"].ToString().Trim();
                                // Counts new year groups within this tuition only; it restarts at
                                // 0 for each tuition and does not advance when a group is already
                                // in yearList.
                                int index = 0;
                                foreach (NameArray cls in ClassList)
                                {
                                    if (cls["TuitionID"].ToString().Trim() == TuitionID)
                                    {
                                        string ClassName = cls["ClassName"].ToString().Trim();
                                        // The year part is the class name up to and including the
                                        // marker character, so for a name shaped X级Y the year is
                                        // X级 and the class keeps Y.
                                        string year = ClassName.Substring(0, ClassName.IndexOf("级") + 1);
                                        string TuitionClassTmp = TuitionName + year;
                                        string YearID = "";
                                        if (yearList.ContainsKey(TuitionClassTmp))
                                        {
                                            YearID = yearList[TuitionClassTmp].ToString().Trim();
                                        }
                                        else
                                        {
                                            // For tuition ID T1, the first new year group becomes
                                            // T1-0 and the next becomes T1-1; the tuition name
                                            // plus the year is the key, and it is also the text
                                            // shown in the year dropdown.
                                            YearID = yearTmp + index;
                                            index++;
                                            yearList.Add(TuitionClassTmp, YearID);
                                        }

                                        ClassObj obj = new ClassObj();
                                        obj.ClassID = cls["ClassID"].ToString().Trim();
                                        // Replace removes every occurrence of the year text,
                                        // leaving the short class name shown in the class
                                        // dropdown.
                                        obj.ClassName = ClassName.Replace(year, "");
                                        obj.YearID = YearID;
                                        classList.Add(obj);
                                    }
                                }
                            }

                            // Subjects are read only for teachers; students never see a subject
                            // dropdown.
                            if (Type == "1")
                            {
                                ArrayList subjectlist = (ArrayList)json.GetValue("root/SubjectList");
                                foreach (NameArray names in subjectlist)
                                {
                                    SubjectObj obj = new SubjectObj();
                                    obj.SubjectID = names["SubjectID"].ToString().Trim();
                                    obj.SubjectName = names["SubjectName"].ToString().Trim();
                                    obj.TuitionID = names["TuitionID"].ToString().Trim();
                                    subjectList.Add(obj);
                                }
                            }
                        }
                        else
                        {
                            // Any flag other than "0" throws the server's message into the failure
                            // path below.
                            throw new Exception(json.GetValue("root/Message").ToString().Trim());
                        }

                        Dispatcher.Invoke(new Action(delegate()
                        {
                            g_RealNameCheckFail.Visibility = Visibility.Hidden;
                            g_RealNameCheckTip.Visibility = Visibility.Hidden;
                            // yearList is inverted so the dropdown's Key is the YearID used for
                            // filtering and its Value is the label shown.
                            Dictionary<string, string> list = new Dictionary<string, string>();
                            foreach (DictionaryEntry item in yearList)
                            {
                                list.Add(item.Value.ToString(), item.Key.ToString());
                            }

                            // Students and teachers have separate panels, each with its own school
                            // name and year dropdown.
                            if (Type == "0")
                            {
                                g_RealNameCheckStudent.Visibility = Visibility.Visible;
                                tb_SchoolNameStudent.Text = json.GetValue("root/SchoolName").ToString().Trim();
                                cb_StudentYear.ItemsSource = list;
                                cb_StudentYear.SelectedValuePath = "Key";
                                cb_StudentYear.DisplayMemberPath = "Value";
                            }
                            else
                            {
                                g_RealNameCheckTeacher.Visibility = Visibility.Visible;
                                tb_SchoolNameTeacher.Text = json.GetValue("root/SchoolName").ToString().Trim();
                                cb_TeacherYear.ItemsSource = list;
                                cb_TeacherYear.SelectedValuePath = "Key";
                                cb_TeacherYear.DisplayMemberPath = "Value";
                            }
                        }));
                    }
                    catch (Exception ex)
                    {
                        // On failure the inputs are unlocked and the message is translated through
                        // errorList when it is listed there.
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            rb_Student.IsEnabled = true;
                            rb_Teacher.IsEnabled = true;
                            tb_No.IsEnabled = true;
                            tb_ID.IsEnabled = true;
                            tb_Name.IsEnabled = true;
                            img_ClearNo.IsEnabled = true;
                            img_ClearID.IsEnabled = true;
                            img_ClearName.IsEnabled = true;
                            g_RealNameCheckTip.Visibility = Visibility.Hidden;
                            g_RealNameCheckFail.Visibility = Visibility.Visible;
                            string exMsg = ex.Message.Trim();
                            if (errorList.ContainsKey(exMsg))
                            {
                                tb_RealNameCheckFailTip.Text = errorList[exMsg];
                            }
                            else
                            {
                                tb_RealNameCheckFailTip.Text = exMsg;
                            }
                            // The check button stays disabled for a 30-second countdown, using the
                            // same synchronous-Invoke pattern as the code button.
                            Thread t1 = new Thread(delegate()
                            {
                                for (int index = 30; index > 0; index--)
                                {
                                    Dispatcher.Invoke(new Action(delegate()
                                    {
                                        b.Content = "（" + index + "秒）";
                                    }));
                                    Thread.Sleep(1000);
                                }
                                Dispatcher.Invoke(new Action(delegate()
                                {
                                    b.Content = "认 证";
                                    b.IsEnabled = true;
                                }));
                            });
                            t1.Start();
                        }));
                    }
                    finally
                    {
                        Loading.Hide();
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                ((StackPanel)FindName("sp_" + key)).Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared by both year dropdowns: shows the classes of the selected YearID sorted by name,
        /// and for teachers also the subjects of that year's tuition.
        /// </summary>
        private void Year_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            string YearID = cb.SelectedValue.ToString();
            List<ClassObj> cLsits = classList.Where(co => co.YearID == YearID).OrderBy(co => co.ClassName).ToList();
            string Type = rb_Student.IsChecked == true ? "0" : "1";
            if (Type == "0")
            {
                cb_StudentClass.ItemsSource = cLsits;
                cb_StudentClass.SelectedValuePath = "ClassID";
                cb_StudentClass.DisplayMemberPath = "ClassName";
            }
            else
            {
                cb_TeacherClass.ItemsSource = cLsits;
                cb_TeacherClass.SelectedValuePath = "ClassID";
                cb_TeacherClass.DisplayMemberPath = "ClassName";

                // The tuition ID is the text before the first hyphen, so T1-0 gives T1; this holds
                // only when tuition IDs contain no hyphen.
                string TuitionID = YearID.Split('-')[0];
                // Subjects are ordered by SubjectID as text, so 10 sorts before 2.
                List<SubjectObj> sLsits = subjectList.Where(so => so.TuitionID == TuitionID).OrderBy(so => so.SubjectID).ToList();
                cb_TeacherSubject.ItemsSource = sLsits;
                cb_TeacherSubject.SelectedValuePath = "SubjectID";
                cb_TeacherSubject.DisplayMemberPath = "SubjectName";
            }
        }

        /// <summary>
        /// Adds the selected class–subject pair to ClassSubjectMaps and to the visible list, each
        /// pair shown as its own row with a remove image.
        /// </summary>
        private void AddSubject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Nothing is added until both a class and a subject are chosen.
            if (cb_TeacherSubject.SelectedValue == null || cb_TeacherClass.SelectedValue == null)
            {
                return;
            }

            string ClassID = cb_TeacherClass.SelectedValue.ToString();
            ArrayList SubjectIDs = new ArrayList();
            // The ArrayList already stored for the class is reused, so adding to it updates the
            // map entry directly.
            if (ClassSubjectMaps.ContainsKey(ClassID))
            {
                SubjectIDs = (ArrayList)ClassSubjectMaps[ClassID];
            }
            string SubjectID = cb_TeacherSubject.SelectedValue.ToString();
            // A pair already picked is ignored, so the map never holds duplicates.
            if (!SubjectIDs.Contains(SubjectID))
            {
                SubjectIDs.Add(SubjectID);
                ClassSubjectMaps[ClassID] = SubjectIDs;
                // Row names encode the pair as dp__ClassID__SubjectID; they are registered in
                // sp_TeacherSelected's name scope so FindName here and in
                // ClearSubjects_MouseLeftButtonDown can locate them.
                DockPanel dp = sp_TeacherSelected.FindName("dp__" + ClassID + "__" + SubjectID) as DockPanel;
                if (dp == null)
                {
                    dp = new DockPanel();
                    dp.LastChildFill = false;
                    dp.Name = "dp__" + ClassID + "__" + SubjectID;

                    TextBlock tb = new TextBlock();
                    // Row text is the year label, the short class name, a comma and the subject
                    // name.
                    tb.Text = ((KeyValuePair<string, string>)cb_TeacherYear.SelectedItem).Value.ToString() + ((ClassObj)cb_TeacherClass.SelectedItem).ClassName.ToString() + "," + ((SubjectObj)cb_TeacherSubject.SelectedItem).SubjectName.ToString();
                    dp.Children.Add(tb);

                    Image img = new Image();
                    img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/SchoolbagControl;component/Img/LoginAndRegister/清除选择.png", UriKind.RelativeOrAbsolute));
                    img.Name = "i__" + ClassID + "__" + SubjectID;
                    // The image name i__ClassID__SubjectID lets ClearSubjects_MouseLeftButtonDown
                    // recover which pair to remove.
                    img.MouseLeftButtonDown += new MouseButtonEventHandler(ClearSubjects_MouseLeftButtonDown);
                    img.SetValue(DockPanel.DockProperty, Dock.Right);
                    dp.Children.Add(img);

                    sp_TeacherSelected.Children.Add(dp);
                    // Registration is needed because a Name set in code is not reachable through
                    // FindName until it is registered.
                    sp_TeacherSelected.RegisterName(dp.Name, dp);
                }
                else
                {
                    // The row's first child is the text block created above, and the subject name
                    // is appended to it.
                    TextBlock tb = dp.Children[0] as TextBlock;
                    tb.Text = tb.Text + "," + ((SubjectObj)cb_TeacherSubject.SelectedItem).SubjectName.ToString();
                }
            }
        }

        /// <summary>
        /// Removes one class–subject row and its entry in ClassSubjectMaps, using the IDs encoded
        /// in the clicked image's name.
        /// </summary>
        private void ClearSubjects_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null) return;
            // For i__C1__S2 this yields C1 and S2; a name that splits into any other number of
            // parts is ignored.
            string[] names = img.Name.Replace("i__", "").Split(new string[] { "__" }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length != 2) return;
            string ClassID = names[0];
            string SubjectID = names[1];
            DockPanel dp = sp_TeacherSelected.FindName("dp__" + ClassID + "__" + SubjectID) as DockPanel;
            if (dp != null)
            {
                // Only the clicked subject is removed; the class entry goes too once its list is
                // empty, keeping Save's count of classes accurate.
                if (ClassSubjectMaps.ContainsKey(ClassID))
                {
                    ArrayList SubjectIDs = (ArrayList)ClassSubjectMaps[ClassID];
                    if (SubjectIDs.Contains(SubjectID))
                    {
                        SubjectIDs.Remove(SubjectID);
                    }
                    if (SubjectIDs.Count == 0)
                    {
                        ClassSubjectMaps.Remove(ClassID);
                    }
                }
                // The row is removed and its name unregistered, so the same pair can be added
                // again later.
                sp_TeacherSelected.Children.Remove(dp);
                sp_TeacherSelected.UnregisterName("dp__" + ClassID + "__" + SubjectID);
            }
        }

        /// <summary>
        /// Checks the choices, builds the eduInfoImperfect request from the real-name fields and
        /// the picks, and sends it on a worker thread.
        /// </summary>
        private void Save_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A student must pick one class; a teacher must have at least one class–subject
                // pair.
                string Type = rb_Student.IsChecked == true ? "0" : "1";
                string ClassID = "";
                if (Type == "0")
                {
                    if (cb_StudentClass.SelectedValue == null)
                    {
                        throw new Exception("请选择您所在班级信息");
                    }
                    ClassID = cb_StudentClass.SelectedValue.ToString().Trim();
                }
                else
                {
                    if (ClassSubjectMaps.Count < 1)
                    {
                        throw new Exception("请添加您所在的全部班级信息");
                    }
                }

                #region
                string url = RegURL + "register/eduInfoImperfect";//服务器地址
                string jsonStr = "";

                if (Type == "0")
                {
                    // The student request carries one ClassID plus the identity fields as they
                    // stand in the now-disabled boxes.
                    jsonStr = string.Format("{{\"UserID\":\"{0}\",\"Type\":\"{1}\",\"SchoolID\":\"{2}\",\"ClassID\":\"{3}\",\"NO\":\"{4}\",\"ID\":\"{5}\",\"Name\":\"{6}\"}}", UserID, Type, SchoolID, ClassID, tb_No.Text, tb_ID.Text, tb_Name.Text);
                }
                else
                {
                    // Each pair becomes one JSON object led by a comma, for example C1 with
                    // subjects S1 and S2 gives ,{C1,S1},{C1,S2}; Hashtable gives no fixed order.
                    StringBuilder sb = new StringBuilder();
                    foreach (DictionaryEntry item in ClassSubjectMaps)
                    {
                        string SubjectClassMapID = item.Key.ToString();
                        ArrayList SubjectIDs = (ArrayList)item.Value;
                        foreach (string SubjectID in SubjectIDs)
                        {
                            // Each letter A in a stored subject ID is sent as a hyphen.
                            sb.AppendFormat(",{{\"ClassID\":\"{0}\",\"SubjectID\":\"{1}\"}}", SubjectClassMapID, SubjectID.Replace("A", "-"));
                        }
                    }

                    // Substring(1) drops the leading comma; the Count check above and the removal
                    // of empty lists ensure at least one pair was written.
                    jsonStr = string.Format("{{\"UserID\":\"{0}\",\"Type\":\"{1}\",\"SchoolID\":\"{2}\",\"ClassSubjectMapList\":[{3}],\"NO\":\"{4}\",\"ID\":\"{5}\",\"Name\":\"{6}\"}}", UserID, Type, SchoolID, sb.ToString().Substring(1), tb_No.Text, tb_ID.Text, tb_Name.Text);
                }
                #endregion

                // Hidden in the worker's finally block once the request ends.
                Loading.Show();
                Thread t = new Thread(delegate()
                {
                    try
                    {
                        string reString = GetResponse(url, jsonStr);
                        Json json = new Json(reString.Replace("null", "\"\""));
                        string Flag = json.GetValue("root/Flag").ToString().Trim();
                        // Only Flag "1" counts as failure here, as in the username check.
                        if (Flag == "1")
                        {
                            throw new Exception(json.GetValue("root/Message").ToString().Trim());
                        }
                        // Success shows only the finish button, which returns to the login page
                        // with the credentials.
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            g_Tip.Visibility = Visibility.Visible;
                            tb_Tip.Text = "实名认证成功。";
                            b_Tip_RealNameCheck.Visibility = Visibility.Hidden;
                            b_Tip_NoRealNameCheck.Visibility = Visibility.Hidden;
                            b_Tip_Close.Visibility = Visibility.Hidden;
                            b_Tip_Finish.Visibility = Visibility.Visible;
                        }));
                    }
                    catch (Exception ex)
                    {
                        Dispatcher.Invoke(new Action(delegate()
                        {
                            g_Tip.Visibility = Visibility.Visible;
                            tb_Tip.Text = ex.Message.Trim();
                            b_Tip_RealNameCheck.Visibility = Visibility.Hidden;
                            b_Tip_NoRealNameCheck.Visibility = Visibility.Hidden;
                            b_Tip_Close.Visibility = Visibility.Visible;
                        }));
                    }
                    finally
                    {
                        Loading.Hide();
                    }
                });
                t.Start();
            }
            catch (Exception ex)
            {
                // Local errors such as a missing class use the same tip as server errors, with the
                // close button.
                g_Tip.Visibility = Visibility.Visible;
                tb_Tip.Text = ex.Message.Trim();
                b_Tip_RealNameCheck.Visibility = Visibility.Hidden;
                b_Tip_NoRealNameCheck.Visibility = Visibility.Hidden;
                b_Tip_Close.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shared by every text box; the key from the box name selects the rule set and the status
        /// elements, as in Password_PasswordChanged.
        /// </summary>
        private void Input_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = sender as TextBox;

            if (tb == null) return;
            string key = tb.Name.Replace("tb_", "");
            try
            {
                switch (key)
                {
                    case "UserName":
                        // Cleared first and set again only after every rule passes, so a failing
                        // edit also stops the server check on focus loss.
                        CheckUserName = false;
                        string UserName = tb_UserName.Text.Trim();
                        tb_UserName.Text = UserName;
                        if (UserName.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        else if (!Regex.IsMatch(UserName, @"^[a-zA-Z0-9]*$"))
                        {
                            throw new Exception("请使用字母或数字");
                        }
                        else if (UserName.Length < 6)
                        {
                            throw new Exception("用户名不能小于6位");
                        }
                        else if (UserName.Length > 20)
                        {
                            throw new Exception("用户名不能大于20位");
                        }
                        CheckUserName = true;
                        break;
                    case "PhoneEmail":
                        // The code button is disabled first and re-enabled only when the address
                        // passes its format rule.
                        b_Code.IsEnabled = false;
                        string PhoneEmail = tb_PhoneEmail.Text.Trim();
                        tb_PhoneEmail.Text = PhoneEmail;
                        string Type = rb_Phone.IsChecked == true ? "0" : "1";
                        if (PhoneEmail.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        else if (Type == "0")
                        {
                            // Same phone and email rules as Register_Click, so a value accepted
                            // here passes there too.
                            if (!Regex.IsMatch(PhoneEmail, @"^1[0-9]{10}$"))
                            {
                                throw new Exception("手机号码格式错误");
                            }
                        }
                        else if (!Regex.IsMatch(PhoneEmail, @"^[a-z0-9]+([._\\-]*[a-z0-9])*@([a-z0-9]+[-a-z0-9]*[a-z0-9]+.){1,63}[a-z0-9]+$"))
                        {
                            throw new Exception("电子邮箱格式错误");
                        }
                        b_Code.IsEnabled = true;
                        break;
                    // The typed code is compared live with the stored code, so the tick appears
                    // only when it matches.
                    case "Code":
                        string Code = tb_Code.Text.Trim();
                        tb_Code.Text = Code;
                        if (Code.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        else if (this.Code != Code)//当验证码不相等时
                        {
                            throw new Exception("验证码错误");
                        }
                        break;
                    // Identity fields only need to be non-empty.
                    case "No":
                        string No = tb_No.Text.Trim();
                        tb_No.Text = No;
                        if (No.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        break;
                    case "ID":
                        string ID = tb_ID.Text.Trim();
                        tb_ID.Text = ID;
                        if (ID.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        break;
                    case "Name":
                        string Name = tb_Name.Text.Trim();
                        tb_Name.Text = Name;
                        if (Name.Length < 1)
                        {
                            ShowNotNullTip(key);
                            return;
                        }
                        break;
                    default: break;
                }

                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_" + key)).Visibility = Visibility.Visible;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
                ((TextBlock)FindName("tb_Error" + key)).Text = "";
                // The phone/email field's second required tip is hidden on success as well.
                if ("PhoneEmail" == key)
                {
                    ((TextBlock)FindName("notNull_PhoneEmail1")).Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
                ((Image)FindName("img_Error" + key)).Visibility = Visibility.Visible;
                ((TextBlock)FindName("tb_Error" + key)).Text = ex.Message;
                // The second required tip is hidden on error too, matching Register_Click's
                // handling of this field.
                if ("PhoneEmail" == key)
                {
                    ((TextBlock)FindName("notNull_PhoneEmail1")).Visibility = Visibility.Hidden;
                }
                return;
            }
        }

        /// <summary>
        /// Shows the required tip for a field and hides both status images and the error text;
        /// every caller returns right after, so nothing else overwrites this state.
        /// </summary>
        private void ShowNotNullTip(string key)
        {
            ((TextBlock)FindName("notNull_" + key)).Visibility = Visibility.Visible;
            ((Image)FindName("img_" + key)).Visibility = Visibility.Hidden;
            ((Image)FindName("img_Error" + key)).Visibility = Visibility.Hidden;
            ((TextBlock)FindName("tb_Error" + key)).Text = "";
            // The phone/email field is the only one with a second required-tip element.
            if ("PhoneEmail" == key)
            {
                ((TextBlock)FindName("notNull_PhoneEmail1")).Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Clears the box paired with the clicked clear image; the key comes from the image name,
        /// such as img_ClearCode giving Code.
        /// </summary>
        private void img_Clear_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            if (img == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(img.Name))
            {
                return;
            }

            string key = img.Name.Replace("img_Clear", "");
            // Names outside these cases are ignored; emptying a box that held text raises its
            // change event, which then shows that field's required tip.
            switch (key)
            {
                case "UserName":
                case "PhoneEmail":
                case "Code":
                case "No":
                case "ID":
                case "Name":
                    // The as-cast yields null when no element of that name exists.
                    TextBox tb = FindName("tb_" + key) as TextBox;
                    tb.Text = "";
                    break;
                case "Password":
                case "PwCheck":
                    PasswordBox pb = FindName("pb_" + key) as PasswordBox;
                    pb.Password = "";
                    break;
            }
        }

        /// <summary>
        /// 注册提示——实名认证
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_Tip_RealNameCheck_Click(object sender, RoutedEventArgs e)
        {
            // Leaves the tip and moves from the registration grid to the real-name grid; UserID
            // from the registration is kept for Save.
            g_Tip.Visibility = Visibility.Hidden;
            g_Register.Visibility = Visibility.Hidden;
            g_RealNameCheck.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 直接登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_Tip_NoRealNameCheck_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Returns to the login page with the trimmed username and password so they can be
            // filled in there.
            parent.GotoLoginPage(tb_UserName.Text.Trim(), pb_Password.Password.Trim());
        }
        /// <summary>
        /// 直接登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_Tip_NoRealNameCheck_Click(object sender, RoutedEventArgs e)
        {
            // Same hand-off as the mouse-down handler, for the button's click event.
            parent.GotoLoginPage(tb_UserName.Text.Trim(), pb_Password.Password.Trim());
        }
        private void b_Tip_Close_Click(object sender, RoutedEventArgs e)
        {
            // Only hides the tip; the form keeps its state so the user can retry.
            g_Tip.Visibility = Visibility.Hidden;
        }
        private void b_Tip_Finish_Click(object sender, RoutedEventArgs e)
        {
            // After a successful save, returns to the login page with the trimmed credentials.
            parent.GotoLoginPage(tb_UserName.Text.Trim(), pb_Password.Password.Trim());
        }

        /// <summary>
        /// Every server call in the page goes through here; the fixed argument 10 is passed to
        /// Net.GetResponseEncryption as it stands.
        /// </summary>
        private string GetResponse(string url, string json)
        {
            string reString = Net.GetResponseEncryption(url, json, 10);
            return reString;
        }

        /// <summary>
        /// One class dropdown row: ClassID is the selected value, ClassName the shown text with the
        /// year removed, and YearID links it to the year dropdown's key.
        /// </summary>
        private class ClassObj
        {
            public string ClassID { get; set; }
            public string ClassName { get; set; }
            public string YearID { get; set; }
        }

        /// <summary>
        /// One subject dropdown row; TuitionID matches the part of a YearID before the hyphen,
        /// which is how Year_SelectionChanged filters subjects.
        /// </summary>
        private class SubjectObj
        {
            public string SubjectID { get; set; }
            public string SubjectName { get; set; }
            public string TuitionID { get; set; }
        }
    }
}
