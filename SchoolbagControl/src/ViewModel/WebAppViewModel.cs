/*
 * Shows web pages in a WPF view as a strip of tabs, each tab pairing a header DockPanel with a
 * WindowsFormsHost that wraps an ExtendedWebBrowser, and opens pop-ups as new tabs instead of
 * separate windows. Two parallel lists and the running counter EWBIndex build the registered names
 * dp_EWB_n, tb_EWB_n and wfh_WEB_n, which later clicks, closes and title updates look up with
 * FindName. CurEWBIndex and _Web.CurEWB track the visible tab, and the back, forward and
 * new-window actions work on that browser. Loaded must run after the view-taking constructor and
 * after web is set, because it reads web.WebURL and the view's named parts. The class also has
 * helpers that test a URL over HTTP and, once DNS resolves, add a matching line to the system
 * hosts file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using SchoolbagControl.Common;
using SchoolbagControl.Common.webbrowser;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using System.Web;

namespace SchoolbagControl.ViewModel
{
    public class WebAppViewModel : NotificationObject
    {
        #region 属性 
        /// <summary>
        /// 应用信息
        /// </summary>
        public AppProduct web { get; set; }
        /// <summary>
        /// Static, so every instance shares one view, and each view-taking constructor replaces it
        /// for all of them.
        /// </summary>
        public static WebAppView _Web;
        private delegate void CheckHandler(string str);
        private CheckHandler CheckUrl;
        public bool ShowScrollBar ;
        #endregion
        #region 网页窗口
        /// <summary>
        /// Header panels and browser hosts are added together, one pair per tab, and removed
        /// together when a tab closes.
        /// </summary>
        public List<DockPanel> EWBTabs = new List<DockPanel>();
        public List<WindowsFormsHost> EWBList = new List<WindowsFormsHost>();
        /// <summary>
        /// Next tab number; it only grows, so the names built from it stay unique after earlier
        /// tabs are closed.
        /// </summary>
        private int EWBIndex;
        /// <summary>
        /// Number of the visible tab; DocumentCompleted uses it to pick the header that gets the
        /// page title.
        /// </summary>
        private int CurEWBIndex;

        #endregion

        #region 初始化

        /// <summary>
        /// Creates the commands and keeps the close, share and navigation buttons placed against
        /// the view's width; the parameterless constructor below does neither.
        /// </summary>
        public WebAppViewModel(WebAppView webview)
        {
            EventInit();
            _Web = webview;

            _Web.SizeChanged += SizeChanged;
        }

        public WebAppViewModel()
        {
        }

        /// <summary>
        /// 加载网页后
        /// </summary>
        public void Loaded()
        {
            // Any exception, such as a null web or a malformed WebURL, is swallowed without
            // logging and leaves the tab empty.
            try
            {
                CreateExtendedWebBrowser();
                // Height is reduced only when the canvas is taller than 30, so the browser never
                // gets a zero or negative height; a 600-high canvas gives 570.
                if (_Web.OuterCanvas.ActualHeight > 30)
                {
                    _Web.CurEWB.Height = (int) (_Web.OuterCanvas.ActualHeight - 30);
                }
                // The handlers are attached before Url is assigned, so they are already in place
                // for the first load.
                _Web.CurEWB.ObjectForScripting = new JsFromServer();
                _Web.CurEWB.ScriptErrorsSuppressed = true;
                _Web.CurEWB.DocumentCompleted += Wb_DocumentCompleted;
                _Web.CurEWB.BeforeNewWindow += Wb_BeforeNewWindow;
                _Web.CurEWB.BeforeNavigate += Wb_BeforeNavigate;
                _Web.CurEWB.IsWebBrowserContextMenuEnabled = false;
                _Web.CurEWB.FileDownload += Wb_FileDownload;
                _Web.CurEWB.Url=new Uri(web.WebURL);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 动态创建网页
        /// </summary>
        private void CreateExtendedWebBrowser()
        {
            #region 网页标签头样式

            // Clears the highlight of every existing tab and hides every host, so the tab built
            // below is the only one shown.
            foreach (var dockPanel in EWBTabs)
            {
                dockPanel.Background = Brushes.Transparent;
            }
            foreach (var windForm in EWBList)
            {
                windForm.Visibility=Visibility.Hidden;
            }

            var dp = new DockPanel();
            // The number in the name links this header to its text block and to the host with the
            // same number.
            dp.Name = "dp_EWB_" + EWBIndex;
            dp.Width = 200;
            dp.Cursor = System.Windows.Input.Cursors.Hand;
            dp.Background = Brushes.Orange;
            // DataContext carries the tab number that the click and close handlers read back.
            dp.DataContext = EWBIndex;
            // Selecting a tab repeats the clear-and-hide step, then shows the host with the same
            // number and points _Web.CurEWB at its browser, so back and forward act on the tab now
            // visible.
            dp.MouseLeftButtonDown += (_sender, _e) =>
            {
                var curDock = _sender as DockPanel;
                if (curDock == null)
                {
                    return;
                }
                //初始化网页
                foreach (var dockPanel in EWBTabs)
                {
                    dockPanel.Background = Brushes.Transparent;
                }
                foreach (var windForm in EWBList)
                {
                    windForm.Visibility = Visibility.Hidden;
                }
                //设置网页        
                CurEWBIndex = (int)curDock.DataContext;
                curDock.Background = Brushes.Orange;
                // Names are registered on g_EWB_List, so the lookup goes through that element's
                // name scope.
                var curForm = _Web.g_EWB_List.FindName("wfh_WEB_" + CurEWBIndex) as WindowsFormsHost;
                if (curForm != null)
                {
                    _Web.CurEWB = curForm.Child as ExtendedWebBrowser;
                    curForm.Visibility = Visibility.Visible;
                }

            };
            var close = new Image();
            close.Height = 30;
            close.Source = new BitmapImage(new Uri("../Img/Login/close.png", UriKind.RelativeOrAbsolute));
            close.SetValue(DockPanel.DockProperty, Dock.Right);
            close.DataContext = EWBIndex;
            // Closing a tab removes its header and its host, unregisters all three of its names
            // and, if it was the visible tab, moves to a neighbour.
            close.MouseLeftButtonDown += (_sender, _e) =>
            {
                var curClose = _sender as Image;
                if (curClose == null)
                {
                    return;
                }
                int index = (int) curClose.DataContext;
                //关闭网页和修改索引
                var rmWFH = _Web.sp_EWB_Tabs.FindName("dp_EWB_" + index) as DockPanel;
                if (rmWFH != null)
                {
                    EWBTabs.Remove(rmWFH);
                    _Web.sp_EWB_Tabs.Children.Remove(rmWFH);
                    _Web.sp_EWB_Tabs.UnregisterName("dp_EWB_" + index);
                    _Web.sp_EWB_Tabs.UnregisterName("tb_EWB_" + index);
                }
                var rmDock = _Web.g_EWB_List.FindName("wfh_WEB_" + index) as WindowsFormsHost;
                if (rmDock != null)
                {
                    // The browser is disposed before its host is removed from the grid.
                    rmDock.Child.Dispose();
                    EWBList.Remove(rmDock);
                    _Web.g_EWB_List.Children.Remove(rmDock);
                    _Web.g_EWB_List.UnregisterName("wfh_WEB_" + index);
                }
                //清除窗口
                if (index == CurEWBIndex)
                {
                    // Searches higher numbers first, then lower ones, and raises a left MouseDown
                    // on the first header found so that its own click handler selects it. With
                    // tabs 0, 2 and 3 open, closing 2 selects 3, and then closing 3 selects 0.
                    bool isExit = false;
                    //关闭当前打开窗口
                    for (int i = index+1; i < EWBIndex; i++)
                    {
                        var curWFH = _Web.sp_EWB_Tabs.FindName("dp_EWB_" + i) as DockPanel;
                        if (curWFH != null)
                        {
                            isExit = true;
                            curWFH.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left) 
                            { RoutedEvent = Mouse.MouseDownEvent });
                            break;
                        }
                    }
                    if (!isExit)
                    {
                        for (int i = index-1; i >-1; i--)
                        {
                            var curWFH = _Web.sp_EWB_Tabs.FindName("dp_EWB_" + i) as DockPanel;
                            if (curWFH != null)
                            {
                                isExit = true;
                                curWFH.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                                { RoutedEvent = Mouse.MouseDownEvent });
                                break;
                            }
                        }
                    }
                    // When no other tab is left, the whole web window is closed.
                    if (!isExit)
                    {
                        Colse();
                    }
                }
                // The close image sits inside the header, so without this the click would also
                // reach the header's handler for the tab just removed.
                _e.Handled = true;//防止出现两个窗口
            };
            dp.Children.Add(close);

            var text = new TextBlock();
            text.Name = "tb_EWB_" + EWBIndex;
            text.Margin = new Thickness(5, 0, 5, 0);
            text.VerticalAlignment = VerticalAlignment.Center;
            text.Foreground = Brushes.White;
            dp.Children.Add(text);


            // Both names are registered on sp_EWB_Tabs so the close handler and DocumentCompleted
            // can find them with FindName.
            _Web.sp_EWB_Tabs.Children.Add(dp);

            _Web.sp_EWB_Tabs.RegisterName(dp.Name, dp);

            _Web.sp_EWB_Tabs.RegisterName(text.Name, text);

            EWBTabs.Add(dp);
            #endregion
            #region 创建网页
            var wf = new WindowsFormsHost();
            wf.Name = "wfh_WEB_" + EWBIndex;

            var wb = new ExtendedWebBrowser();
            wf.Child = wb;
            // Loaded and Wb_BeforeNewWindow configure _Web.CurEWB right after this call, so they
            // depend on this assignment.
            _Web.CurEWB = wb;//把控件传上来
            _Web.g_EWB_List.Children.Add(wf);
            _Web.g_EWB_List.RegisterName(wf.Name, wf);
            EWBList.Add(wf);
            // The new tab becomes current, and then the counter moves on: the first tab is 0 and
            // the second is 1.
            CurEWBIndex = EWBIndex;
            EWBIndex++;
            #endregion
        }


        void Wb_FileDownload(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// 界面加载完后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Wb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                // BeforeNavigate is removed before it is added so the handler is attached once;
                // this restores the handler that Wb_BeforeNavigate detaches before it navigates.
                var exWeb = (ExtendedWebBrowser)sender;
                exWeb.BeforeNavigate -= Wb_BeforeNavigate;
                exWeb.BeforeNavigate += Wb_BeforeNavigate;
                exWeb.Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);

                // The title goes to the header of the tab that is current when the load finishes,
                // found through CurEWBIndex rather than through the sender.
                var tb = _Web.sp_EWB_Tabs.FindName("tb_EWB_" + CurEWBIndex) as TextBlock;
                if (tb != null)
                {
                    tb.Text = exWeb.Document.Title;
                }
                exWeb.ScrollBarsEnabled = true;

                // Hides MarkBord and shows grid once a page has finished loading.
                _Web.MarkBord.Visibility = Visibility.Hidden;
                _Web.grid.Visibility = Visibility.Visible;
            }
            catch 
            {
            }
            
        }

        /// <summary>
        /// 域名解析
        /// </summary>
        /// <param name="str"></param>
        public void domain2ip(string str)
        {
            try
            {
                bool isContains = CheckUrlVisit(str);
                if (isContains)
                {
                    return;
                }
                if (str.Contains("http://"))
                {
                    str = GetUrlDomainName(str);
                }
                else
                {
                    int index = str.IndexOf('/');
                    str = str.Substring(0, index);
                }
                if (String.IsNullOrEmpty(str)) return;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("域名解析", ex);
            }
        }

        public bool CheckUrlVisit(string url)
        {
            try
            {
                // 解析URL地址，并开启异步获取DNS
                var uri = new Uri(url);
                // DNS resolution runs asynchronously, and CheckResult runs when it finishes,
                // whatever the HTTP check below returns.
                Dns.BeginResolve(uri.Host, CheckResult, null);

                // 检测URL是否可以访问成功
                var request = (HttpWebRequest)WebRequest.Create(url);

                // Synchronous GET request; only status 200 gives true. Error statuses and failures
                // surface as WebException and give false, while other exceptions, such as a bad
                // URI, go to the caller.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                }
            }
            catch (WebException)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// 异步处理完成方法
        /// </summary>
        /// <param name="async"></param>
        private void CheckResult(IAsyncResult async)
        {
            try
            {
                // Only the first resolved address is passed on to WriteHosts.
                if (async.IsCompleted)
                {
                    var p = Dns.EndResolve(async);

                    if (p.AddressList.Count() > 0)
                        WriteHosts(p.AddressList[0].ToString(), p.HostName);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("域名解析", ex);
            }
        }

        /// <summary>
        /// 写入系统hosts文件
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="hostName"></param>
        private void WriteHosts(string ip, string hostName)
        {
            try
            {
                // Path of the system hosts file under the Windows system directory.
                var path = Environment.SystemDirectory + @"\drivers\etc\hosts";
                // If the file is missing, it is created with the entry. The read below then finds
                // that entry, so nothing is appended twice.
                if (!File.Exists(path))
                {
                    var sw = new StreamWriter(path, false, Encoding.UTF8);
                    sw.WriteLine();
                    sw.WriteLine(ip + @"     " + hostName);
                    sw.Close();
                    sw.Dispose();
                }

                var sr = new StreamReader(path);

                var isExit = false;

                var isError = false;

                var hostCollection = new List<string>();
                // Comment lines are kept as they are. Any other line containing hostName as a
                // substring sets isExit, and if it differs from the exact "ip, five spaces, host"
                // form it is dropped and isError is set. All other lines are kept.
                while (!sr.EndOfStream)
                {
                    var curline = sr.ReadLine();
                    if (curline.IndexOf('#') >= 0)
                    {
                        hostCollection.Add(curline);
                        continue;
                    }
                    if (curline.IndexOf(hostName) >= 0)
                    {
                        isExit = true;
                        if (curline != (ip + @"     " + hostName))
                        {
                            isError = true;
                            continue;
                        }
                    }
                    hostCollection.Add(curline);
                }
                sr.Close();
                sr.Dispose();


                // With no line for the host, the pair is appended. With only mismatched lines, the
                // file is rewritten without them, and the new pair is not added in that call.
                if (!isExit)
                {
                    //不存在ip，写入
                    var sw = new StreamWriter(path, true);
                    sw.WriteLine();
                    sw.WriteLine(ip + @"     " + hostName);
                    sw.Close();
                    sw.Dispose();
                }
                else if (isError)
                {
                    //存在ip，但解析错误，修改host
                    File.WriteAllLines(path, hostCollection);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("写入Hosts", ex);
            }
        }

        /// <summary>
        /// 正则5表达式获取URL域名
        /// </summary>
        /// <param name="strHtmlPagePath"></param>
        /// <returns></returns>
        public string GetUrlDomainName(string strHtmlPagePath)
        {
            try
            {
                string pattern = @"http://[^\.]*\.(?<domain>[^/]*)";
                Regex theReg = new Regex(pattern, RegexOptions.IgnoreCase);
                Match theMatch = theReg.Match(strHtmlPagePath);
                return theMatch.Groups[@"domain"].Value;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("跳转窗口获取域名", ex);
                return null;
            }
        }
        /// <summary>
        /// Marking page script errors as handled keeps the control from reporting them.
        /// </summary>
        private void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            e.Handled = true;
        }

        #endregion
        #region 事件

        /// <summary>
        /// 打开新窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Wb_BeforeNewWindow(object sender, WebBrowserExtendedNavigatingEventArgs e)
        {
            try
            {
                // The pop-up is always cancelled; unless the target is about:blank or contains
                // '#', it is opened as a new tab set up the same way as in Loaded.
                e.Cancel = true;
                if (e.Url == "about:blank") return;
                if (e.Url.IndexOf("#") > -1) return;
                CreateExtendedWebBrowser();
                if (_Web.OuterCanvas.ActualHeight > 30)
                {
                    _Web.CurEWB.Height = (int)(_Web.OuterCanvas.ActualHeight-30);
                }
                _Web.CurEWB.ObjectForScripting = new JsFromServer();
                _Web.CurEWB.ScriptErrorsSuppressed = true;
                _Web.CurEWB.DocumentCompleted += Wb_DocumentCompleted;
                _Web.CurEWB.BeforeNewWindow += Wb_BeforeNewWindow;
                _Web.CurEWB.BeforeNavigate += Wb_BeforeNavigate;
                _Web.CurEWB.IsWebBrowserContextMenuEnabled = false;
                _Web.CurEWB.FileDownload += Wb_FileDownload;
                 _Web.CurEWB.Url = new Uri(e.Url);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("跳转窗口：", ex);
            }

        }
        /// <summary>
        /// 在当前窗口打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Wb_BeforeNavigate(object sender, WebBrowserExtendedNavigatingEventArgs e)
        {
            // Navigation is always cancelled. For a real URL the same browser then navigates
            // itself after detaching this handler, so that call is not caught again, and
            // DocumentCompleted attaches the handler again. about:blank and '#' targets are simply
            // dropped.
            try
            {
                e.Cancel = true;
                if (e.Url == "about:blank") return;
                if (e.Url.IndexOf("#") > -1) return;    
                
                e.Cancel = true;
                var exWeb = (ExtendedWebBrowser)sender;
                exWeb.BeforeNavigate -= Wb_BeforeNavigate;
                exWeb.Navigate(e.Url);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("跳转窗口：", ex);
            }
        }
        private void EventInit()
        {
            // Existing commands are kept; only null ones are created.
            ColseCommand = ColseCommand ?? (new RelayCommand(() => Colse()));
            WindDragCommand = WindDragCommand ?? (new RelayCommand(() => WindDragMove()));
            MyBoradCommand = MyBoradCommand ?? (new RelayCommand(() => MyBorad()));
            SharDownCommand = SharDownCommand ?? (new RelayCommand(() => SharDown()));
            GoBackToCommand = GoBackToCommand ?? (new RelayCommand(()=>GoBackTo()));
            GoForwardCommand = GoForwardCommand ?? (new RelayCommand(()=>GoForwardTo()));
        }
        /// <summary>
        /// 加载事件
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand ColseCommand { get; set; }
        public RelayCommand WindDragCommand { get; set; }
        public RelayCommand MyBoradCommand { get; set; }
        public RelayCommand SharDownCommand { get; set; }
        public RelayCommand GoBackToCommand { get; set; }
        public RelayCommand GoForwardCommand { get; set; }

        private void WindDragMove()
        {
            // From the first time this command runs, a left-button press on the view drags the
            // window; each run adds another subscription.
            _Web.MouseLeftButtonDown += Window_DragMove;
        }

        private void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                _Web.DragMove();
            }
        }
        /// <summary>
        /// 我的黑板
        /// </summary>
        private void MyBorad()
        {
            // Common users get a yes/no prompt, and answering yes opens activation with the cached
            // account details. Either way, the blackboard is not opened.
            if (DataCacheHelper.UserInfo.UserType == UserType.Common)
            {
                var win = new WinBox("抱歉，您的账户身份是“公众用户”，暂时只能使用空间中的市场化资源，激活成为“实名制师生用户”后方可允许使用公益资源。是否要激活成为“实名制师生用户”？", "提示", WinBox.btnStyleEnum.YESNO, 1, "确 定", "取 消");
                win.Width = 400;
                win.ShowDialog();
                if (win.IsYes)
                {
                    var info = new ActivationInfo();
                    info.UserName = DataCacheHelper.UserInfo.LoginName;
                    info.Password = DataCacheHelper.UserInfo.Password;
                    info.userId_P = DataCacheHelper.UserInfo.ID;
                    info.Email = DataCacheHelper.UserInfo.Email;
                    var activation = new ActivationView(info);
                    activation.Show();
                }
                return;
            }
            // Sets the blackboard's OpenWay to 2 before showing it, then hides this view without
            // closing it.
            BlackboardViewModel.OpenWay = 2;
            ViewMainPage.ShowBlackBorad1();
            _Web.Hide();
        }
        /// <summary>
        /// 分享下载
        /// </summary>
        private void SharDown()
        {
            // Same account check and activation prompt as MyBorad before sharing is allowed.
            if (DataCacheHelper.UserInfo.UserType == UserType.Common)
            {
                var win = new WinBox("抱歉，您的账户身份是“公众用户”，暂时只能使用空间中的市场化资源，激活成为“实名制师生用户”后方可允许使用公益资源。是否要激活成为“实名制师生用户”？", "提示", WinBox.btnStyleEnum.YESNO, 1, "确 定", "取 消");
                win.Width = 400;
                win.ShowDialog();
                if (win.IsYes)
                {
                    var info = new ActivationInfo();
                    info.UserName = DataCacheHelper.UserInfo.LoginName;
                    info.Password = DataCacheHelper.UserInfo.Password;
                    info.userId_P = DataCacheHelper.UserInfo.ID;
                    info.Email = DataCacheHelper.UserInfo.Email;
                    var activation = new ActivationView(info);
                    activation.Show();
                }
                return;
            }
            // Opens the share dialog modally for the current web app, with isOnlySelectPerson set
            // to false.
            var winshar = new SharPageView();
            var shar = new SharPageViewModel(winshar);
            winshar.DataContext = shar;
            shar.web = web;
            shar.isOnlySelectPerson = false;
            winshar.ShowDialog();
        }

        /// <summary>
        /// 向后退回
        /// </summary>
        private void GoBackTo()
        {
            // Acts on _Web.CurEWB, the browser of the visible tab.
            if (_Web.CurEWB.CanGoBack)
            {
                _Web.CurEWB.GoBack();
            }
        }

        private void GoForwardTo()
        {
            if (_Web.CurEWB.CanGoForward)
            {
                _Web.CurEWB.GoForward();
            }
        }
        private void SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Buttons are positioned from the right edge: at width 1000 with a CloseBtn 30 wide,
            // its left edge is 960. lbhb is offset using lbShare's width.
            _Web.CloseBtn.SetValue(Canvas.LeftProperty, (_Web.ActualWidth - _Web.CloseBtn.Width) - 10);
            _Web.lbShare.SetValue(Canvas.LeftProperty, (_Web.ActualWidth - _Web.lbShare.Width) - 40);
            _Web.lbhb.SetValue(Canvas.LeftProperty, (_Web.ActualWidth - _Web.lbShare.Width) - 110);

            // black is centred with a 10 offset, and GoForward is placed to its right using
            // black's width.
            _Web.black.SetValue(Canvas.LeftProperty, (_Web.ActualWidth - _Web.black.Width)/2-10);
            _Web.GoForward.SetValue(Canvas.LeftProperty, (_Web.ActualWidth - _Web.GoForward.Width) / 2 + _Web.black.Width + 10);
        }
        #endregion

        #region 关闭
        /// <summary>
        /// 关闭
        /// </summary>
        private void Colse()
        {
            try
            {
                // Disposes every tab's browser, then closes each progress entry whose App.ID
                // matches this app, disposes its browser and removes it.
                foreach (var item in EWBList)
                {
                    item.Child.Dispose();
                }
                var proModel = new ProManageViewModel();
                for (int i = 0; i < ProManageViewModel.progresss.Count; i++)
                {
                    if (proModel.Progresss[i].App.ID == web.ID)
                    {
                        proModel.Progresss[i].WebApp.Close();
                        proModel.Progresss[i].WebApp.CurEWB.Dispose();
                        proModel.Progresss.Remove(proModel.Progresss[i]);
                    }
                }
                //如果进度条为空自动隐藏
                if (proModel.Progresss.Count == 0)
                {
                    // When no progress entries remain, the HideProMangage storyboard plays with
                    // ShowProManage_Completed detached first, and the progress image and panel are
                    // hidden.
                    var sb = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["HideProMangage"];
                    //开始动画
                    sb.Completed -= DataCacheHelper.CurrentMainPage2.ShowProManage_Completed;
                    sb.Begin();
                    DataCacheHelper.CurrentMainPage2.proImg.Visibility = Visibility.Hidden;
                    DataCacheHelper.CurrentMainPage2.proManage.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("关闭网页窗口", ex);
            }
        }
        #endregion
    }
}
