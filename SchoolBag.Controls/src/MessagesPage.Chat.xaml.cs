namespace SchoolBag.Controls.MessageCenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using SchoolBag.Common;
    using BrimeNo;
    using agsXMPP.protocol.client;

    /// <summary>
    /// 消息中心页：构造、字段，以及其它三个部分共用的列表、聊天和录音方法
    /// </summary>
    public partial class MessagesPage : Page
    {
        #region 字段
        [DllImport("winmm.dll", EntryPoint = "mciSendString", CharSet = CharSet.Auto)]
        private static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
        [DllImport("winmm.dll", EntryPoint = "mciGetErrorString", CharSet = CharSet.Auto)]
        private static extern int mciGetErrorString(int errorCode, StringBuilder errorText, int errorTextSize);

        /// <summary>当前会话对象：好友的 UserID 或群的 GroupID</summary>
        private string _toUserId = "";
        /// <summary>"user" 或 "group"</summary>
        private string _toUserType = "";
        /// <summary>"1"：下次打开群时重建成员列表</summary>
        private string isReload = "0";
        private string searchkey = "";
        /// <summary>左侧显示哪个列表："1" 群组，"2" 好友，"3" 会话</summary>
        private string TypeVisibility = "3";
        /// <summary>本地消息目录（以 \ 结尾）</summary>
        private string FilePath = "";
        /// <summary>每个会话目录下的消息文件名</summary>
        private string FileName = "msg.txt";
        private string VoicePath = "";
        private string _voiceUrl = "";
        private string _imgLocalPath = "";
        private byte[] _imageBinary;
        private bool isOpen = false;
        private bool isStartRecord = false;
        /// <summary>ID → 好友或群的记录（会话列表和本地搜索用）</summary>
        private Dictionary<string, NameArray> HistoryDic = new Dictionary<string, NameArray>();
        /// <summary>在 SheachStackPanel 上注册过的名称，重建列表前逐个注销</summary>
        private List<string> RegisterNameList = new List<string>();
        private List<string> OldGroupList = new List<string>();
        private List<string> NewSelectList = new List<string>();
        /// <summary>正在播放的语音：路径 → {Image, ProgressBar, MediaPlayer}</summary>
        private Hashtable htb = new Hashtable();
        /// <summary>语音播放进度</summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>录音计时</summary>
        private System.Timers.Timer _timer;
        private Stopwatch _stopWath;
        private MessagesHistory mh;
        private string _voiceName = "";
        /// <summary>即时通讯（008 BrimeNo）：XMPP 收消息，经平台发消息</summary>
        private BrimeNoModel brimeNo = new BrimeNoModel();
        #endregion

        public MessagesPage()
        {
            InitializeComponent();
            FilePath = GlobalDataCache.MyResousePath + "\\IM\\";
            timer.Interval = TimeSpan.FromMilliseconds(200);
            timer.Tick += timer_Tick;
            if (INotifyProperty.Owner != null)
                INotifyProperty.Owner.LocationChanged += Window_LocationChanged;
            ReLoad();
            LoginIM();
        }

        #region 列表
        /// <summary>
        /// 重新取好友和群列表（IMCache 向服务器比对时间戳），重建会话、好友、群组三个列表
        /// </summary>
        private void ReLoad()
        {
            foreach (string name in RegisterNameList)
            {
                if (SheachStackPanel.FindName(name) != null)
                    SheachStackPanel.UnregisterName(name);
            }
            RegisterNameList.Clear();
            SheachStackPanel.Children.Clear();
            HistoryDic.Clear();

            IMCache._UserFriendsData = null;
            IMCache._UserGroupsData = null;
            Json friendsJson = IMCache.UserFriendsDataJson;
            Json teamsJson = IMCache.UserGroupsDataJson;
            if (friendsJson != null && friendsJson.GetValue("Flag").ToString() == "0")
            {
                foreach (NameArray group in (ArrayList)friendsJson.GetValue("data"))
                    foreach (NameArray friend in (ArrayList)group["Friends"])
                        if (!HistoryDic.ContainsKey(friend["UserID"].ToString()))
                            HistoryDic.Add(friend["UserID"].ToString(), friend);
            }
            if (teamsJson != null && teamsJson.GetValue("Flag").ToString() == "0")
            {
                foreach (NameArray team in (ArrayList)teamsJson.GetValue("data"))
                    if (!HistoryDic.ContainsKey(team["GroupID"].ToString()))
                        HistoryDic.Add(team["GroupID"].ToString(), team);
            }

            InitHistoryList();
            if (friendsJson != null)
                InitFriendsList(friendsJson);
            InitTeamList(teamsJson);
            ShowTypeList();
        }

        /// <summary>
        /// 加载群列表，注册 groupsSp；每个群一行（groupDp + ID），后跟一条分隔线
        /// </summary>
        private void InitTeamList(Json teamsJson)
        {
            DockPanel teamsDp = new DockPanel();
            teamsDp.Children.Add(new TextBlock() { Text = "群组", Foreground = new SolidColorBrush(Colors.Orange) });
            teamsDp.Visibility = Visibility.Collapsed;
            StackPanel groupsSp = new StackPanel();
            SheachStackPanel.RegisterName("groupsSp", groupsSp);
            RegisterNameList.Add("groupsSp");
            if (teamsJson != null && teamsJson.GetValue("Flag").ToString() == "0")
            {
                foreach (NameArray team in (ArrayList)teamsJson.GetValue("data"))
                {
                    string id = team["GroupID"].ToString().Replace("-", "_");
                    DockPanel dp = new DockPanel();
                    dp.Margin = new Thickness(2, 0, 2, 0);
                    Image img = new Image() { Width = 30, Margin = new Thickness(10, 10, 0, 10), Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative)) };
                    TextBlock nameTb = new TextBlock() { Text = team["GroupName"].ToString(), Margin = new Thickness(5, 10, 0, 0), FontSize = 13 };
                    nameTb.SetValue(DockPanel.DockProperty, Dock.Top);
                    TextBlock msgTb = new TextBlock() { Text = "", Margin = new Thickness(5, 0, 0, 0), FontSize = 13, Foreground = new SolidColorBrush(Colors.Gray) };
                    SheachStackPanel.RegisterName("UserID" + id, msgTb);
                    RegisterNameList.Add("UserID" + id);
                    dp.Children.Add(img);
                    dp.Children.Add(nameTb);
                    dp.Children.Add(msgTb);
                    dp.DataContext = team;
                    SheachStackPanel.RegisterName("groupDp" + id, dp);
                    RegisterNameList.Add("groupDp" + id);

                    // 菜单同新建群：都可邀请；非群主、非"1"可退出；群主可解散、修改
                    ContextMenu contextMenu = new ContextMenu();
                    contextMenu.Background = Brushes.White;
                    contextMenu.Items.Add(NewMenuItem("邀请好友加群", inviteJoinTeamMenuItem_Click));
                    if (team["Type"].ToString() != "1" && team["Type"].ToString() != "2")
                        contextMenu.Items.Add(NewMenuItem("退出", outOfTeamMenuItem_Click));
                    if (team["Type"].ToString() == "2")
                    {
                        contextMenu.Items.Add(NewMenuItem("解散群", dismissTeamMenuItem_Click));
                        contextMenu.Items.Add(NewMenuItem("修改群信息", updateTeamMenuItem_Click));
                    }
                    dp.ContextMenu = contextMenu;
                    dp.MouseLeftButtonDown += new MouseButtonEventHandler(groupDp_Click);
                    dp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                    dp.MouseEnter += new MouseEventHandler(Dp_MouseEnter);
                    dp.MouseLeave += new MouseEventHandler(Dp_MouseLeave);
                    Border line = new Border() { Margin = new Thickness(10, 0, 0, 0), BorderThickness = new Thickness(0, 1, 0, 0), BorderBrush = new SolidColorBrush(Colors.LightGray) };
                    groupsSp.Children.Add(dp);
                    groupsSp.Children.Add(line);
                }
            }
            SheachStackPanel.Children.Add(teamsDp);
            SheachStackPanel.Children.Add(groupsSp);
        }

        private MenuItem NewMenuItem(string header, RoutedEventHandler click)
        {
            MenuItem mi = new MenuItem();
            mi.Header = header;
            mi.Icon = new Image() { Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
            mi.Click += click;
            return mi;
        }

        /// <summary>
        /// 只显示 TypeVisibility 选中的列表
        /// </summary>
        private void ShowTypeList()
        {
            string[] names = { "groupsSp", "friendsSp", "historysSp" };
            for (int i = 0; i < names.Length; i++)
            {
                UIElement sp = SheachStackPanel.FindName(names[i]) as UIElement;
                if (sp != null)
                    sp.Visibility = TypeVisibility == (i + 1).ToString() ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void Type_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TypeVisibility = (sender as FrameworkElement).Tag.ToString();
            ShowTypeList();
        }

        /// <summary>
        /// 新增好友分组：UpdateGroup 不带分组 ID 即为新建
        /// </summary>
        private void NewGroup()
        {
            InputMsgButton im = new InputMsgButton(INotifyProperty.Owner, "添加分组", "分组名称：", "1");
            if (im.ShowDialog() == true)
            {
                Json jReturn = IMNotices.UpdateGroup(im.NameText, "");
                if (jReturn.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("添加分组成功。", "提示");
                    ReLoad();
                }
                else
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("添加分组失败。" + jReturn.GetValue("Message").ToString(), "提示");
            }
        }

        /// <summary>
        /// 好友操作、移动到分组（子菜单项：DataContext 为目标分组 ID，Tag 为好友记录）
        /// </summary>
        private void moveMenuItemSub_Click(object sender, RoutedEventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            NameArray na = (NameArray)mi.Tag;
            Json jReturn = IMNotices.ChangePersonGroup("222", na["GroupID"].ToString(), na["UserID"].ToString(), na["UserName"].ToString(), na["NickName"].ToString(), mi.Header.ToString(), mi.DataContext.ToString());
            if (jReturn.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("移动成功。", "提示");
                ReLoad();
            }
            else
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("移动失败。", "提示");
        }

        /// <summary>
        /// 列表行的新消息提示（注册名 "UserID" + ID）
        /// </summary>
        private void ChangeMsgTb(string id, string text)
        {
            TextBlock tb = SheachStackPanel.FindName("UserID" + id.Replace("-", "_")) as TextBlock;
            if (tb != null)
                tb.Text = text;
        }

        /// <summary>
        /// 取消左侧所有行的选中底色（选中行为白色）
        /// </summary>
        private void ChangeSpBackground()
        {
            ChangeSpBackground(SheachStackPanel);
        }

        private void ChangeSpBackground(Panel panel)
        {
            foreach (UIElement child in panel.Children)
            {
                if (child is DockPanel && IsSelected((DockPanel)child))
                    ((DockPanel)child).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                if (child is Panel)
                    ChangeSpBackground((Panel)child);
            }
        }

        private static bool IsSelected(Panel p)
        {
            SolidColorBrush b = p.Background as SolidColorBrush;
            return b != null && b.Color == Colors.White;
        }

        private void Dp_MouseEnter(object sender, MouseEventArgs e)
        {
            DockPanel dp = sender as DockPanel;
            if (!IsSelected(dp))
                dp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D6E4F0"));
        }

        private void Dp_MouseLeave(object sender, MouseEventArgs e)
        {
            DockPanel dp = sender as DockPanel;
            if (!IsSelected(dp))
                dp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
        }

        private void SDp_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as DockPanel).Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#D6E4F0"));
        }

        private void SDp_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as DockPanel).Background = Brushes.Transparent;
        }
        #endregion

        #region 聊天
        /// <summary>
        /// 在群成员中点击一人：与他单独聊天
        /// </summary>
        private void ChatWindow(object sender, MouseButtonEventArgs e)
        {
            NameArray na = (sender as StackPanel).DataContext as NameArray;
            StartRecord.Visibility = Visibility.Visible;
            titleGroupImg.Visibility = Visibility.Hidden;
            chatSp.Visibility = Visibility.Visible;
            groupUsersSp.Visibility = Visibility.Hidden;
            if (_toUserId != na["UserID"].ToString())
            {
                _toUserId = na["UserID"].ToString();
                _toUserType = "user";
                if (!HistoryDic.ContainsKey(_toUserId))
                    HistoryDic.Add(_toUserId, na);
                GroupName.Text = GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(), na["UserName"].ToString(), true);
                onlineStackPanel.Children.Clear();
                newMsg.Text = "";
                loadLocalMsg();
            }
            newMsg.Focus();
        }

        /// <summary>
        /// 群聊标题上的图标：在聊天和群成员之间切换
        /// </summary>
        private void titleGroupImg_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            bool showUsers = groupUsersSp.Visibility != Visibility.Visible;
            groupUsersSp.Visibility = showUsers ? Visibility.Visible : Visibility.Hidden;
            chatSp.Visibility = showUsers ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// 自己发出的消息：显示在聊天区，记入本地消息（SaveMessage）和会话列表（UserHistoryList.txt）
        /// </summary>
        /// <param name="type">"text" 或 "picture"（_imgLocalPath、_imageBinary 为所选图片）</param>
        private void addOwnMsg(string text, string type)
        {
            StackPanel stackPanel = new StackPanel() { Orientation = Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Right };
            stackPanel.Children.Add(new TextBlock() { FontSize = 13, Foreground = Brushes.Green, Text = GlobalDataCache.UserName + " " + DateTime.Now.ToString(), Margin = new Thickness(0, 10, 5, 0), HorizontalAlignment = HorizontalAlignment.Right });
            Border b = new Border() { CornerRadius = new CornerRadius(10), Margin = new Thickness(20, 0, 20, 2), HorizontalAlignment = HorizontalAlignment.Right, Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee")) };
            string lastMsg;
            if (type == "picture")
            {
                BitmapImage bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = new MemoryStream(_imageBinary);
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                b.Child = new Image() { Source = bi, Width = bi.Width > 250 ? 250 : bi.Width, Margin = new Thickness(5, 3, 5, 3) };
                SaveMessage(_toUserId, GlobalDataCache.UserID, _imgLocalPath, "1", GlobalDataCache.UserName);
                SendIM(_imgLocalPath, "1");
                lastMsg = "[图片]";
            }
            else
            {
                b.Child = new TextBox() { IsReadOnly = true, Background = Brushes.Transparent, BorderThickness = new Thickness(0), Margin = new Thickness(10, 3, 10, 3), Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 400, FontSize = 16 };
                SaveMessage(_toUserId, GlobalDataCache.UserID, text, "0", GlobalDataCache.UserName);
                SendIM(text, "0");
                lastMsg = text;
            }
            stackPanel.Children.Add(b);
            onlineStackPanel.Children.Add(stackPanel);
            AddHistoryId(_toUserId, lastMsg);
        }

        /// <summary>
        /// 把会话对象记到 UserHistoryList.txt 末尾（",id" 逐个相连，最近的在最后）
        /// </summary>
        private void AddHistoryId(string id, string lastMsg)
        {
            string path = FilePath + "UserHistoryList.txt";
            List<string> ids = new List<string>();
            if (File.Exists(path))
            {
                string list = File.ReadAllText(path, Encoding.UTF8).Trim();
                if (list.Length > 0)
                    ids = list.Substring(1).Split(',').ToList();
            }
            bool known = ids.Remove(id);
            ids.Add(id);
            Directory.CreateDirectory(FilePath);
            File.WriteAllText(path, "," + string.Join(",", ids), Encoding.UTF8);
            TextBlock tb = SheachStackPanel.FindName("HistoryUserID" + id.Replace("-", "_")) as TextBlock;
            if (tb != null)
                tb.Text = lastMsg;
            else if (!known && HistoryDic.ContainsKey(id))
                ReLoad();
        }

        /// <summary>
        /// 语音条：点击播放，进度条随播放前进；播放中的语音记在 htb
        /// </summary>
        private UIElement NewVoiceBorder(string path)
        {
            StackPanel sp = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(10, 5, 10, 5), Cursor = Cursors.Hand };
            Image img = new Image() { Width = 12, Height = 12, Margin = new Thickness(0, 0, 5, 0), Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative)) };
            ProgressBar pb = new ProgressBar() { Width = 120, Height = 8, Minimum = 0, Maximum = 1, VerticalAlignment = VerticalAlignment.Center };
            sp.Children.Add(img);
            sp.Children.Add(pb);
            sp.MouseLeftButtonDown += delegate
            {
                foreach (List<object> l in htb.Values)
                {
                    ((MediaPlayer)l[2]).Stop();
                    ((ProgressBar)l[1]).Value = 0;
                }
                htb.Clear();
                timer.Stop();
                MediaPlayer player = new MediaPlayer();
                player.Open(new Uri(path, UriKind.RelativeOrAbsolute));
                player.MediaEnded += delegate
                {
                    player.Stop();
                    pb.Value = 0;
                    htb.Remove(path);
                    if (htb.Count == 0) timer.Stop();
                };
                htb[path] = new List<object>() { img, pb, player };
                player.Play();
                timer.Start();
            };
            return sp;
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            foreach (List<object> l in htb.Values)
            {
                MediaPlayer player = (MediaPlayer)l[2];
                if (player.NaturalDuration.HasTimeSpan && player.NaturalDuration.TimeSpan.TotalSeconds > 0)
                    ((ProgressBar)l[1]).Value = player.Position.TotalSeconds / player.NaturalDuration.TimeSpan.TotalSeconds;
            }
        }
        #endregion

        #region 即时通讯
        /// <summary>
        /// 登录 IM：用户为 UserID，密码为登录密码；XMPP 服务器为 appSettings 的 xmppHost、xmppPort，消息经平台（UserService）发送
        /// </summary>
        private void LoginIM()
        {
            brimeNo.OnMessage += (s, m) => ReceiveMsg(m, "0");
            brimeNo.OnImagesMessage += (s, m) => ReceiveMsg(m, "1");
            brimeNo.OnVoiceMessage += (s, m) => ReceiveMsg(m, "2");
            brimeNo.setLogitiscServer(GlobalDataCache.UserService);
            brimeNo.loginXmpp(ConfigurationManager.AppSettings["xmppHost"], int.Parse(ConfigurationManager.AppSettings["xmppPort"]), "pc", GlobalDataCache.UserID, GlobalDataCache.UserPasswod);
        }

        /// <summary>
        /// 发给当前会话（好友或群）；图片、语音先用 S3Uploader 上传，发送其地址。发送失败时提示原因
        /// </summary>
        /// <param name="type">"0" 文本，"1" 图片，"2" 语音（msg 为本地文件）</param>
        private void SendIM(string msg, string type)
        {
            string error = "";
            bool group = _toUserType == "group", ok = false;
            try
            {
                if (type != "0")
                {
                    Dictionary<string, object> put = new S3Uploader().PutObject("IM/" + GlobalDataCache.UserID + "/" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(msg), msg);
                    msg = put["Message"].ToString();
                    if (!(bool)put["Success"]) throw new Exception(msg);
                }
                string id = GlobalDataCache.UserID, name = GlobalDataCache.UserName, voiceTime = type == "2" ? ((int)_stopWath.Elapsed.TotalSeconds).ToString() : "";
                if (type == "0")
                    ok = group ? brimeNo.SendGroupMessage(id, name, "", _toUserId, GroupName.Text, "", ref error, msg) : brimeNo.SendMessage(id, name, "", _toUserId, GroupName.Text, "", ref error, msg);
                else if (type == "1")
                    ok = group ? brimeNo.SendGroupImage(name, id, "", _toUserId, GroupName.Text, "", ref error, msg) : brimeNo.SendImage(name, id, "", _toUserId, GroupName.Text, "", ref error, msg);
                else
                    ok = group ? brimeNo.SendGroupVoice(name, id, "", _toUserId, GroupName.Text, "", ref error, msg, voiceTime) : brimeNo.SendVoice(name, id, "", _toUserId, GroupName.Text, "", ref error, msg, voiceTime);
            }
            catch (Exception ex) { error = ex.Message; }
            if (!ok)
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("发送失败。" + error, "提示");
        }

        /// <summary>
        /// 收到消息（BrimeNo 的线程，转到页面的 Dispatcher）：记入本地消息（群消息记在群下，其余记在发送者下）
        /// 和会话列表；正在与之聊天时重新显示本地消息，否则在列表行上提示
        /// </summary>
        /// <param name="type">"0" 文本，"1" 图片，"2" 语音（Body 为地址）</param>
        private void ReceiveMsg(Message m, string type)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                string fromId = m.From.User;
                string groupId = m.Type == MessageType.groupchat ? m.To.ToString() : fromId;
                string lastMsg = type == "0" ? m.Body : type == "1" ? "[图片]" : "[语音]";
                NameArray na = HistoryDic.ContainsKey(fromId) ? HistoryDic[fromId] : null;
                SaveMessage(groupId, fromId, m.Body, type, na != null ? GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(), na["UserName"].ToString(), true) : fromId);
                AddHistoryId(groupId, lastMsg);
                if (_toUserId == groupId)
                {
                    onlineStackPanel.Children.Clear();
                    loadLocalMsg();
                }
                else
                    ChangeMsgTb(groupId, lastMsg);
            }));
        }
        #endregion

        #region 录音
        /// <summary>
        /// 录音计时：每秒推进进度条，满 timepb.Maximum 秒自动停止并发送
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (!isStartRecord) return;
                timepb.Value = _stopWath.Elapsed.TotalSeconds;
                if (timepb.Value >= timepb.Maximum)
                    StopRecord();
            }));
        }

        private void StopRecord_Click(object sender, RoutedEventArgs e)
        {
            if (isStartRecord)
                StopRecord();
        }

        /// <summary>
        /// 停止录音，存成 wav 再转 mp3（WavToMp3），记入本地消息并显示
        /// </summary>
        private void StopRecord()
        {
            isStartRecord = false;
            _timer.Stop();
            _stopWath.Stop();
            VoiceDp.Visibility = Visibility.Collapsed;
            sv.Height = 400;
            try
            {
                _voiceName = DateTime.Now.ToString("yyyyMMddHHmmss");
                int Result = mciSendString("save voice \"" + VoicePath + _voiceName + ".wav\"", "", 0, 0);
                if (Result != 0) throw new Exception(GetErrorMsg(Result));
                mciSendString("close voice", "", 0, 0);
                WavToMp3(_voiceName);
            }
            catch (Exception ex)
            {
                mciSendString("close voice", "", 0, 0);
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("录音失败。" + ex.Message, "提示");
                return;
            }
            SaveMessage(_toUserId, GlobalDataCache.UserID, _voiceUrl, "2", GlobalDataCache.UserName);
            SendIM(_voiceUrl, "2");
            StackPanel stackPanel = new StackPanel() { Orientation = Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Right };
            stackPanel.Children.Add(new TextBlock() { FontSize = 13, Foreground = Brushes.Green, Text = GlobalDataCache.UserName + " " + DateTime.Now.ToString(), Margin = new Thickness(0, 10, 5, 0), HorizontalAlignment = HorizontalAlignment.Right });
            stackPanel.Children.Add(new Border() { CornerRadius = new CornerRadius(10), Margin = new Thickness(20, 0, 20, 2), HorizontalAlignment = HorizontalAlignment.Right, Child = NewVoiceBorder(_voiceUrl) });
            onlineStackPanel.Children.Add(stackPanel);
            sv.ScrollToEnd();
            AddHistoryId(_toUserId, "[语音]");
        }
        #endregion
    }
}
