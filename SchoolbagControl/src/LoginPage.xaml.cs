/*
 * Runs the login page of the login and register window: it fills the account list from the local
 * store, checks the typed name and password, and logs in on a worker thread. The worker tries an
 * online login first and falls back to an offline login, then returns to the UI thread through the
 * Dispatcher to ask about activation, save the account locally, fill DataCacheHelper and open the
 * main window. A notice fetched from the notice service can set IsOKLogin and LocalEndTime. While
 * that notice is still running, login, register and the recovery links stay blocked. The password
 * box and the plain text box mirror each other, and Login always reads the password box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Net;
using System.Windows;
using System.Diagnostics;
using System.Windows.Input;
using SchoolbagControl.Model.LocalDBData;
using SchoolbagControl.Model.Impl;
using System.Configuration;
using System.Threading;
using SchoolbagControl.Model;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Text.RegularExpressions;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;using System.Windows.Threading;using SchoolbagControl.View;
using SchoolBag.Common;
using SchoolBag.Controls;
namespace SchoolbagControl
{
    public partial class LoginPage : Page
    {
        /// <summary>
        /// Host window; navigation to register and recovery pages goes through it, and it is closed
        /// once the main window opens.
        /// </summary>
        private LoginAndRegister parent;

        /// <summary>
        /// Set from the notice's "nouse" field in GetNotice; false means actions stay blocked until
        /// LocalEndTime passes.
        /// </summary>
        private bool IsOKLogin = true;

        /// <summary>
        /// End of the current notice in local clock terms; left at the default DateTime when no
        /// timed notice is active.
        /// </summary>
        private DateTime LocalEndTime;

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public LoginPage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 自定义构造函数
        /// </summary>
        public LoginPage(LoginAndRegister win): this()
        {
            // parent must be set before Init, because later handlers such as GotoRegister and the
            // main-window switch use it.
            parent = win;
            Init();
            // Page-level KeyUp bubbles up from child controls; pw_PassWord_KeyUp and
            // tb_UserName_KeyUp set Handled on Return, so this handler does not fire a second time
            // for them.
            KeyUp += delegate(object sender, KeyEventArgs e)
            {
                if (e.Key.ToString() == "Return")
                {
                    Login(sender, null);
                }
            };
            // 自动登录：最近的账号设了自动登录时，页面显示后即登录
            Loaded += delegate(object sender, RoutedEventArgs e)
            {
                // The password is only filled when Init's selection of the newest account raises
                // SelectionChanged for an auto-login account, so both conditions hold only in that
                // case.
                if (cb_AutoLogin.IsChecked == true && pw_PassWord.Password.Length > 0)
                {
                    Login(sender, null);
                }
            };
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        private void Init()
        {

            // Throws if the "Version" app setting is missing; the constructor has no catch around
            // Init.
            tb_Version.Text = ConfigurationManager.AppSettings["Version"].ToString().Trim();
            // LoginDate is stored as "yyyyMMddHHmmss" text, so descending text order is
            // newest-first, e.g. "20240102090000" sorts before "20231231235959".
            List<UserInfoLocal> userInfoList = LocalDB.Select<UserInfoLocal>()
                                                      .OrderByDescending(l => l.LoginDate).ToList();
            // With no saved accounts, the name, list and auto-login box keep their current values.
            if (userInfoList.Count > 0)
            {
                tb_UserName.Text = userInfoList[0].UserName;
                cb_UserName.ItemsSource = userInfoList;
                // Setting SelectedItem raises cb_UserName_SelectionChanged, which may also fill
                // the saved password.
                cb_UserName.SelectedItem = userInfoList[0];
                if (userInfoList[0].IsAutomaticLogin == 1)
                {
                    cb_AutoLogin.IsChecked = true;
                }
                else
                {
                    cb_AutoLogin.IsChecked = false;
                }
            }

            // Runs on every Init, including after an account is deleted, so the notice is fetched
            // again each time.
            GetNotice();
        }

        /// <summary>
        /// 清空登录账号输入内容
        /// </summary>
        private void img_Clear_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            tb_UserName.Text = "";
        }

        private void pw_PassWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Copies each keystroke into the visible text box so that showing the password
            // displays the current value.
            tb_PassWord.Text = pw_PassWord.Password;
            if (e.Key.ToString() == "Return")
            {
                Login(sender, null);
                // Marks the key as handled so the page-level KeyUp does not start a second login.
                e.Handled = true;
            }
        }

        private void tb_PassWord_KeyUp(object sender, KeyEventArgs e)
        {
            // Login reads only pw_PassWord, so text typed while the password is shown must be
            // copied back here.
            pw_PassWord.Password = tb_PassWord.Text;
        }

        /// <summary>
        /// 显示密码
        /// </summary>
        private void img_ShowPW_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Toggles between the masked and plain boxes; the two are kept in sync by the KeyUp
            // handlers, so no value is copied here.
            if(tb_PassWord.Visibility == Visibility.Collapsed)
            {
                pw_PassWord.Visibility = Visibility.Collapsed;
                tb_PassWord.Visibility = Visibility.Visible;
               
            }
            else
            {
                pw_PassWord.Visibility = Visibility.Visible;
                tb_PassWord.Visibility = Visibility.Collapsed;
                
            }
        }

        private void img_Del_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            // The delete image's Tag holds the UserID of the saved account shown in that row.
            string id = img.Tag.ToString();
            LocalDB.Delete<UserInfoLocal>(new LocalDB.Params { Field = "UserID", Value = id });
            // Reloads the list and the newest account from the store after the row is removed.
            Init();
        }

        private void cb_UserName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UserInfoLocal userInfo = cb_UserName.SelectedItem as UserInfoLocal;
            // SelectedItem is null while the list is cleared or replaced; the fields are left as
            // they are.
            if (userInfo == null)
            {
                return;
            }
            else
            {
                tb_UserName.Text = userInfo.UserName;
            }
            
            if (userInfo.IsAutomaticLogin == 1)
            {
                cb_AutoLogin.IsChecked = true;
                // 自动登录的账号：填入保存的密码（SaveState 以 "KEY_HERE" 加密保存）
                pw_PassWord.Password = CommonHelp.Decrypt(userInfo.Password, "KEY_HERE");
                tb_PassWord.Text = pw_PassWord.Password;
            }
            else
            {
                // Non-auto-login accounts leave whatever password is already in the boxes.
                cb_AutoLogin.IsChecked = false;
            }
            tb_UserName.Focus();

        }

        private void tb_UserName_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            cb_UserName.IsDropDownOpen = true;
        }

        private void cb_UserName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void Login(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // IsShowNotice returns false while a blocking notice is active and shows it
                // instead of logging in.
                if (!IsShowNotice(IsOKLogin))
                {
                    return;
                }

                #region 校验
                // The trimmed name is written back so the box shows exactly what is validated and
                // sent.
                string userName = tb_UserName.Text.Trim();
                tb_UserName.Text = userName;
                if (userName.Length < 1)
                {
                    throw new Exception("用户名不能为空");
                }
                // The pattern allows an empty string, but that case was already rejected above.
                if (!Regex.IsMatch(userName, "^[a-zA-Z0-9]*$"))
                {
                    throw new Exception("用户名错误，请使用字母或数字");
                }
                if (userName.Length < 6)
                {
                    throw new Exception("用户名不能小于6位");
                }
                if (userName.Length > 20)
                {
                    throw new Exception("用户名不能大于20位");
                }
                // The trimmed password is validated and sent, while SaveState later stores
                // pw_PassWord.Password as typed.
                string passWord = pw_PassWord.Password.Trim();
                if (passWord.Length < 1)
                {
                    throw new Exception("登录密码不能为空");
                }
                if (!Regex.IsMatch(passWord, "^[a-zA-Z0-9]*$"))
                {
                    throw new Exception("登录密码错误，请使用字母或数字");
                }
                if (passWord.Length < 6)
                {
                    throw new Exception("登录密码不能小于6位");
                }
                if (passWord.Length > 16)
                {
                    throw new Exception("登录密码不能大于16位");
                }
                #endregion

                // The overlay stays up while the worker runs; the worker's error path or the
                // window switch ends it.
                Loading.Show();

                // Thread binds to the Login(object) overload as a ParameterizedThreadStart, taking
                // the name and password as a two-element array.
                Thread thread = new Thread(Login);
                thread.Start(new string[] { userName, passWord });

            }
            catch (Exception ex)
            {
                // Validation failures arrive here as exceptions, so their messages become the tip
                // text and are also logged.
                ShowTip(ex.Message);
                CommonHelp.Log("登录", ex);
            }
        }

        private void Login(object obj)
        {
            try
            {
                string[] loginInfo = obj as string[];
                string userName = loginInfo[0];
                string password = loginInfo[1];

                // 将缓存重置为在网状态
                DataCacheHelper.IsOnNet = true;

                //请求登录
                IUser iuser = new UserService();
                UsersInfo userdata = iuser.Login(userName, password);

                // 如果userdata为空，认为是离线登录
                if (userdata == null)
                {
                    // Marks the session as offline before the local login so later code skips the
                    // activation check.
                    DataCacheHelper.IsOnNet = false;

                    userdata = iuser.NoNetLogin(userName, password);
                }

                //如果登录成功
                if (userdata.ResHerder.State == 0)
                {
                    userdata.UserInfo.LoginName = userName;
                    userdata.UserInfo.Password = password;

                    // 如果是在线登录状态，则进行后续操作
                    if (DataCacheHelper.IsOnNet)
                    {
                        if (userdata.UserInfo.IsActivaed == 0)
                        {
                            // The dialog must run on the UI thread; this worker thread blocks on
                            // Wait until the user answers.
                            var op = this.Dispatcher.BeginInvoke(new Func<UsersInfo, bool>(GotoRegister), userdata);
                            op.Wait();

                            // 认为用户继续认证
                            if ((bool)op.Result)
                            {
                                // The user went to the register page, so nothing is saved and the
                                // main window is not opened.
                                return;
                            }
                        }
                    }
                    else
                    {
                        this.Dispatcher.Invoke((Action)delegate()
                        {
                            new Control.WinBox("进入离线模式！", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                        });
                    }

                    // SaveState reads the auto-login box and password box, so it has to run on the
                    // UI thread; Invoke waits until it finishes.
                    this.Dispatcher.Invoke((Action<UsersInfo>)SaveState, userdata);

                    DataCacheHelper.UserInfo = userdata.UserInfo;
                    DataCacheHelper.UserOrganService = userdata.OrganInfo.Organization;
                    // Runs after UserInfo and UserOrganService are set in the cache.
                    DataCacheHelper.SetRegularApps();

                    //跳转
                    this.Dispatcher.Invoke((Action)delegate()
                    {
                        try
                        {
                            ViewMainPage viewMainPage = new ViewMainPage();
                            viewMainPage.Show();
                            viewMainPage.ShowInTaskbar = true; //在任务栏显示
                            // Closing the host window also ends this page; the main window is
                            // opened first.
                            parent.Close();
                        }
                        catch (Exception ex1)
                        {
                            CommonHelp.Log("LoginAndRegister.OpenMainWindow()", ex1);
                        }
                    });
                }
                else
                {
                    throw new Exception(userdata.ResHerder.Message);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("登录", ex);

                // Shows the error tip, then removes the overlay left by the login or by ShowTip.
                this.Dispatcher.Invoke((Action)delegate()
                {
                    ShowTip(ex.Message);
                    Loading.Hide();
                });
            }
        }


        /// <summary>
        /// 认为用户未认证 跳转注册
        /// </summary>
        /// <param name="userData">用户返回值</param>
        private bool GotoRegister(UsersInfo userData)
        {
            // Returns true only when the user confirms. In that case the host switches to its
            // register page with the returned user info.
            bool? res = new MsgBox(parent, MsgBoxType.OK_Cancle).ShowDialog("您还未认证,现在是否认证？", "提示");
            if(res != null && res == true)
            {
                parent.GotoRegister(userData.UserInfo);
                return true;
            }
            return false;
        }

        /// <summary>
        /// 保存登录状态
        /// </summary>
        /// <param name="userData">用户数据</param>
        private void SaveState(UsersInfo userData)
        {
            
            try
            {
                // 1 when the auto-login box is checked, otherwise 0; the same flag is read back by
                // Init and SelectionChanged.
                int isauto = 1;
                if(cb_AutoLogin.IsChecked != true)
                {
                    isauto = 0;
                }
                string pw = pw_PassWord.Password;

                List<UserInfoLocal> userInfoList = LocalDB.Select<UserInfoLocal>(new LocalDB.Params
                {
                    Field = "UserID",
                    Value = userData.UserInfo.ID
                });
                // An unknown UserID gets a new local row; a known one only has its auto-login
                // flag, password and login time updated.
                if (userInfoList.Count == 0)
                {
                    UserInfoLocal userInfo = new UserInfoLocal();
                    userInfo.IsAutomaticLogin = isauto;
                    // Takes the first address returned for this host name as the recorded IP.
                    userInfo.IP = Dns.GetHostAddresses(Dns.GetHostName())[0].ToString();
                    userInfo.Account = userData.UserInfo.Account;
                    userInfo.Name = userData.UserInfo.Name;
                    // The password is stored encrypted with the same key that SelectionChanged
                    // decrypts with.
                    userInfo.Password = pw == null ? null : CommonHelp.Encrypt(pw, "KEY_HERE");
                    // Same text form that Init sorts on to pick the most recent account.
                    userInfo.LoginDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                    userInfo.SchoolName = userData.UserInfo.School;
                    userInfo.UserID = userData.UserInfo.ID;
                    userInfo.UserName = userData.UserInfo.LoginName;
                    userInfo.UserType = userData.UserInfo.UserType.ToString();
                    userInfo.IsNotifyLogout = 1;
                    // Only a first-time account sets UserConfig here; the update branch leaves it
                    // unchanged.
                    DataCacheHelper.UserConfig = userInfo;

                    LocalDB.Insert<UserInfoLocal>(userInfo);
                }
                else
                {
                    userInfoList[0].IsAutomaticLogin = isauto;
                    userInfoList[0].Password = pw == null ? null : CommonHelp.Encrypt(pw, "KEY_HERE");
                    userInfoList[0].LoginDate = DateTime.Now.ToString("yyyyMMddHHmmss");
                    LocalDB.Update<UserInfoLocal>
                    (
                        userInfoList[0],
                        new LocalDB.Params
                        {
                            Field = "UserID",
                            Value = userData.UserInfo.ID
                        }
                    );
                }
            }
            catch (Exception ex)
            {
                // Save failures are only logged, so login still goes on to the main window.
                CommonHelp.Log("保存登录信息", ex);
            }
        }

        /// <summary>
        /// 输入框获取焦点后设置阴影效果
        /// </summary>
        private void tb_UserName_Focus(object sender, RoutedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box == null)
            {
                return;
            }
            // Reads IsFocused rather than the event type, so the same handler can add the shadow
            // on focus and remove it on blur.
            if (box.IsFocused)
            {
                DropShadowEffect de = new DropShadowEffect();
                de.Color = (Color)ColorConverter.ConvertFromString("#b9b9b9");  //阴影颜色
                de.BlurRadius = 10;  //模糊效果程度
                de.ShadowDepth = 0;  //阴影出现效果
                b_UserName.Effect = de;
            }
            else
            {
                b_UserName.Effect = null;
            }
        }
        private void pw_PassWord_Focus(object sender, RoutedEventArgs e)
        {
            PasswordBox box = sender as PasswordBox;
            if (box == null)
            {
                return;
            }
            // Same focus shadow as the user name box, applied to the password border.
            if (box.IsFocused)
            {
                DropShadowEffect de = new DropShadowEffect();
                de.Color = (Color)ColorConverter.ConvertFromString("#b9b9b9");  //阴影颜色
                de.BlurRadius = 10;  //模糊效果程度
                de.ShadowDepth = 0;  //阴影出现效果
                b_Password.Effect = de;
            }
            else
            {
                b_Password.Effect = null;
            }
        }

        private void tb_UserName_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key.ToString() == "Return")
            {
                pw_PassWord.Focus();
                // Return in the name box only moves focus; Handled stops the page-level KeyUp from
                // logging in.
                e.Handled = true;
            }
        }
        private void GotoRegister(object sender, MouseButtonEventArgs e)
        {
            // Register and both recovery links share the same notice gate as login.
            if (!IsShowNotice(IsOKLogin))
            {
                return;
            }
            parent.GotoRegister(sender, e);
        }
        private void GotoFoundUserNames(object sender, MouseButtonEventArgs e)
        {
            if (!IsShowNotice(IsOKLogin))
            {
                return;
            }
            parent.GotoFoundUserNames(sender, e);
        }
        private void GotoFoundPW(object sender, MouseButtonEventArgs e)
        {
            if (!IsShowNotice(IsOKLogin))
            {
                return;
            }
            parent.GotoFoundPW(sender, e);
        }

        /// <summary>
        /// 弹出提示
        /// </summary>
        /// <param name="content">提示内容</param>
        private void ShowTip(string content)
        {
            // The overlay sits under the tip; HideTip removes both together.
            Loading.Show();
            TipContent.Text = content;
            Tip.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// 隐藏提示
        /// </summary>
        private void HideTip(object sender, RoutedEventArgs e)
        {
            Loading.Hide();
            Tip.Visibility = Visibility.Collapsed;
        }

        private void GetNotice()
        {
            try
            {
                // Clears the block and end time first, so a failed request or an empty reply
                // leaves actions allowed.
                IsOKLogin = true;
                LocalEndTime = new DateTime();
                DateTime LocalTime = new DateTime();
                DateTime ServerTime = new DateTime();
                DateTime ServerEndTime = new DateTime();

                NoticeButton.ToolTip = "暂无公告";
                string address = GlobalDataCache.NoticeService + "notice/show";
                string strJson = "";
                // "{}" is read as "no notice"; any other reply is parsed.
                string response = Net.GetResponse(address, strJson, 10);

                if (response != "{}")
                {
                    NoticeButton.ToolTip = "有新公告";
                    // Every "null" in the text becomes an empty string literal before parsing.
                    Json json = new Json(response.Replace("null", "\"\""));
                    if (json.GetValue("result").ToString().ToLower() == "true")
                    {
                        LocalTime = DateTime.Now;
                        ServerTime = Convert.ToDateTime(json.GetValue("nowtime").ToString());
                        ServerEndTime = Convert.ToDateTime(json.GetValue("endtime").ToString());
                        // The notice length is taken from server times and added to the local
                        // clock, e.g. server now 10:00, end 12:00, local 09:55 gives LocalEndTime
                        // 11:55.
                        TimeSpan ts = ServerEndTime - ServerTime;   
                        LocalEndTime = LocalTime + ts;
                        // Any "nouse" value other than "0" blocks login, register and recovery
                        // until LocalEndTime.
                        IsOKLogin = (json.GetValue("nouse").ToString() == "0" ? true : false);
                        ShowNotice(json.GetValue("title").ToString(), json.GetValue("content").ToString(), json.GetValue("sender").ToString());
                    }
                    else
                    {
                        // Without a true result no end time is set, so the notice is shown but
                        // nothing is blocked.
                        ShowNotice("公告", json.GetValue("content").ToString(), json.GetValue("sender").ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取公告出错", ex);
            }                   
           
        }

        private void ShowNotice(string title,string content,string sender)
        {
            Loading.Show();
            titleText.Text = title;
            contentText.Text = content;
            senderText.Text = sender;
            // Widths grow with content length: 101–399 characters give 600, 400–799 give 750, 800
            // or more give 850, e.g. 450 characters sets the grid to 750; 100 or fewer keep the
            // XAML width.
            if (content.Length > 100 && content.Length < 400)
            {
                NoticeGrid.Width = 600;
                contentText.Width = 540;
                NoticeBorder.Width = 560;
            }
            if (content.Length >= 400 && content.Length < 800)
            {
                NoticeGrid.Width = 750;
                contentText.Width = 690;
                NoticeBorder.Width = 710;
            }
            if (content.Length >= 800)
            {
                NoticeGrid.Width = 850;
                contentText.Width = 790;
                NoticeBorder.Width = 810;
            }
            Notice.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 公告隐藏
        /// </summary>
        private void HideNotice(object sender, RoutedEventArgs e)
        {
            Loading.Hide();
            Notice.Visibility = Visibility.Collapsed;
        }

        private bool IsShowNotice(bool type)
        {
            // LocalEndTime is treated as unset when its text matches this form of the default
            // DateTime; type is the IsOKLogin value at call time.
            if (LocalEndTime.ToString() != "0001/1/1 0:00:00" && !type)
            {
                // An expired notice is fetched again. If the reply has no new notice, GetNotice
                // resets LocalEndTime and the check below lets the action through.
                if (LocalEndTime <= DateTime.Now)
                {
                    GetNotice();
                }
                // Still inside the notice period, e.g. LocalEndTime 11:55 at 11:00, so the notice
                // is shown and the action is refused.
                if (LocalEndTime > DateTime.Now)
                {
                    Loading.Show();
                    Notice.Visibility = Visibility.Visible;
                    return false;
                }
            }
            return true;
        }

        private void NoticeButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (LocalEndTime.ToString() != "0001/1/1 0:00:00")
            {
                // When the notice has expired, a refetch shows any new notice through ShowNotice,
                // so this handler returns without showing the old one.
                if (LocalEndTime <= DateTime.Now)
                {
                    GetNotice();
                    return;
                }
                Loading.Show();
                Notice.Visibility = Visibility.Visible;
            }
        }

        private void More_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Process.Start with a URL opens it in the system's default handler.
            Process.Start(GlobalDataCache.MoreUrl);
        }

        private void UserFeedback_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Process.Start(GlobalDataCache.UserFeedbackUrl);
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TextBlock block = sender as TextBlock;
            if (block == null)
            {
                return;
            }
            // The clicked TextBlock's own text decides which panel shows; any other text does
            // nothing.
            switch (block.Text)
            {
                case "联系客服":
                    sp_Tip.Visibility = Visibility.Collapsed;
                    sp_Link.Visibility = Visibility.Visible;
                    break;
                case "返回":
                    sp_Tip.Visibility = Visibility.Visible;
                    sp_Link.Visibility = Visibility.Collapsed;
                    break;
            }
        }
}
}
