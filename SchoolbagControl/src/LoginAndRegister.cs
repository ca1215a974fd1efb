/*
 * Runs the screen-sized login window. Its frame switches between the login, registration,
 * password-recovery and username-recovery pages. Each Goto method builds a new page, passes this
 * window to the page's constructor and navigates the frame to it. On load, a background thread
 * sends the configured version to the update service and reads the XML reply. It then returns to
 * the UI thread to offer the updater, retry a failed check or shut down. When the "Service" app
 * setting is empty, a declined update or a failed check still lets login go ahead; otherwise those
 * paths end the application.
 */
namespace SchoolbagControl {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Xps.Serialization;
    using Model.Data;
    using System.Xml;
    using SchoolBag.Common;
    using System.Configuration;
    using System.Threading;
    using System.Windows.Threading;
    
    
    /// <summary>
    /// 登录注册窗体
    /// </summary>
    public partial class LoginAndRegister : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        /// <summary>
        /// Public so other code can reach the current login page; GotoLoginPage replaces it with a
        /// new instance on every call.
        /// </summary>
        public LoginPage lp;                       //登录页面
        private RegisterPage rp;                    //注册页面
        private FoundPWPage fpwp;                   //找回密码
        private FoundUserNamePage funp;             //找回用户名
        /// <summary>
        /// Pins the window to the top-left corner, sizes it to the work area (the screen minus the
        /// taskbar) and shows a blank login page before the title-bar images are wired.
        /// </summary>
        public LoginAndRegister() {
            this.InitializeComponent();
            this.Left = 0;
            this.Top = 0;
            Rect rect= SystemParameters.WorkArea;
            this.Width = rect.Width;
            this.Height = rect.Height;
            // Passing nulls leaves the username and password boxes at their defaults.
            this.GotoLoginPage((string)null, (string)null);

            img_Minimized.MouseLeftButtonDown += new MouseButtonEventHandler(Minimized);
            img_Close.MouseLeftButtonDown += new MouseButtonEventHandler(Close);

        }

        /// <summary>
        /// 最小化
        /// </summary>
        private void Minimized(object sender, MouseButtonEventArgs e)
        {
            // Only minimizes the window; the login state and the update-check thread carry on.
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Close(object sender, MouseButtonEventArgs e)
        {
            // The parameterless call resolves to Window.Close, not to this two-argument handler,
            // so it does not recurse.
            this.Close();
        }
        
        /// <summary>
        /// 窗口加载是调用
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The loading overlay stays up until the update check settles on one of its outcomes.
            this.Loading.Text = "检测更新中";
            this.Loading.Show();

            //检查更新
            new Thread(() =>
            {
                try
                {
                    //接口地址
                    String url = ConfigurationManager.AppSettings["AppCenterService"] + "lbox/update";

                    //参数
                    String paramsStr = String.Format("{{\"version\":\"{0}\",\"client\":\"\"}}", ConfigurationManager.AppSettings["Version"]);

                    //请求Service
                    String result = Net.GetResponse(url, paramsStr, 10);

                    //转换成XmlDocument
                    XmlDocument doc = new XmlDocument();
                    // A reply that is not XML, or one without box/result, throws here or on the
                    // next access and lands in the catch below.
                    doc.LoadXml(result);

                    //判断返回类型
                    XmlNode resultNode = doc.SelectSingleNode("box/result");
                    // A "success" result means an update is available. Any other result turns the
                    // box/messages text into an exception, so the catch can inspect its message.
                    if (resultNode.InnerText.Trim() == "success")
                    {
                        // MsgBox, process start and Shutdown run through the dispatcher, because
                        // this code is still on the background thread.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            bool? yes = (new SchoolBag.Controls.MsgBox(this, SchoolBag.Controls.MsgBoxType.YesNo)).ShowDialog("LBOX当前存在更新，是否马上进行更新？", "提示");
                            if (yes == true)
                            {
                                // Disposing the Process object frees only the handle; the started
                                // updater keeps running after this application shuts down.
                                using (System.Diagnostics.Process p = new System.Diagnostics.Process())
                                {
                                    p.StartInfo.FileName = "UpdateTool.exe";
                                    p.Start();
                                }
                                App.Current.Shutdown();
                            }
                            else
                            {
                                // On a declined update, an empty "Service" setting lets login
                                // continue; any other value closes the application.
                                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["Service"]))
                                {
                                    this.Loading.Hide();
                                }
                                else
                                {
                                    App.Current.Shutdown();
                                }
                            }

                            

                           
                        }));
                    }
                    else
                    {
                        //获取error
                        resultNode = doc.SelectSingleNode("box/messages");
                        throw new Exception(resultNode.InnerText.Trim());
                    }
                }
                catch (Exception ex)
                {
                    //快照
                    String errMsg = ex.Message;

                    // A message containing "无需更新" (no update needed) or "404" counts as nothing to
                    // install, so the overlay is simply hidden.
                    if (errMsg.IndexOf("无需更新") > -1 || errMsg.IndexOf("404") > -1)
                    {
                        this.Loading.Hide();

                    }
                    else if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["Service"]))
                    {
                        this.Loading.Hide();
                    }
                    else
                    {
                        // For any other failure, answering yes calls Window_Loaded again, which
                        // starts a fresh thread and check; any other answer shuts down.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            bool? yes = (new SchoolBag.Controls.MsgBox(this, SchoolBag.Controls.MsgBoxType.Yes)).ShowDialog("检测更新失败，" + errMsg + "，是否重新检测？", "提示");
                            if (yes == true)
                            {
                                Window_Loaded(sender, e);
                            }
                            else
                            {
                                App.Current.Shutdown();
                            }
                        }));
                    }
                }

            
            }) { IsBackground = true }.Start();
        }


        /// <summary>
        /// Mouse-event overload for links that return to the login page with empty fields.
        /// </summary>
        private void GotoLoginPage(object sender, MouseButtonEventArgs e)
        {
            GotoLoginPage((string)null, (string)null);
        }
        /// <summary>
        /// 进入登录页面
        /// </summary>
        public void GotoLoginPage(string name,string password) 
        {
            // Each visit builds a new page, so anything typed on an earlier login page is not
            // kept.
            if (lp != null)
                lp = null;
            lp = new LoginPage(this);
            lp.cb_UserName.SelectedIndex = -1;//清除下拉列表的选中项
            if (!string.IsNullOrEmpty(name))
            {
                lp.tb_UserName.Text = name;
            }
            // The same password goes into both the text box and the password box, so the two
            // controls start in step.
            if (!string.IsNullOrEmpty(password))
            {
                lp.tb_PassWord.Text = password;
                lp.pw_PassWord.Password = password;
            }
            frame.Navigate((Page)lp);


        }
        /// <summary>
        /// 跳转进入注册页面
        /// </summary>
        public void GotoRegister(object sender, MouseButtonEventArgs e)
        {
            if (rp != null)
                rp = null;
            rp = new RegisterPage(this);
            frame.Navigate( rp);
        }

        /// <summary>
        /// 跳转进入注册页面
        /// </summary>
        public void GotoRegister(UserEntity user)
        {
            if (rp != null)
                rp = null;
            rp = new RegisterPage(this,user);
            frame.Navigate(rp);
        }
        /// <summary>
        /// 进入找回密码页面
        /// </summary>
        public void GotoFoundPW(object sender, MouseButtonEventArgs e)
        {
            // Like the other Goto methods, this always creates a new page instead of reusing an
            // earlier one.
            if (fpwp != null)
                fpwp = null;
            fpwp = new FoundPWPage(this);
            frame.Navigate(fpwp);
        }
        /// <summary>
        /// 进入找回用户名页面
        /// </summary>
        public void GotoFoundUserNames(object sender, MouseButtonEventArgs e)
        {
            if (funp != null)
                funp = null;
            funp = new FoundUserNamePage(this);
            frame.Navigate(funp);
        }
    }
}
