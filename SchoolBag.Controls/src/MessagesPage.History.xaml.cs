/*
 * Builds and drives the history side of the message page: it reads a saved list of conversation
 * ids and renders one clickable entry per id found in HistoryDic, with a preview and time of its
 * latest message. It also appends incoming text, image and voice messages to per-conversation log
 * files, reloads the last few messages of the current conversation into the chat panel, toggles
 * and positions a separate history window, and starts MCI voice recording. Each log record is a
 * comma-prefixed JSON object whose msg field goes through Tools.AESEncrypt. SaveMessage writes
 * that shape, and GetLocalMsg turns it into a JSON array that LocalLastMsg and loadLocalMsg parse.
 * IsInsideFolder gates the log paths built from ids, and recording state is shared through
 * isStartRecord, VoicePath, the timer and the stopwatch.
 */
namespace SchoolBag.Controls.MessageCenter
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using SchoolBag.Common;

    /// <summary>
    /// MessagesPage.xaml 的交互逻辑
    /// </summary>
    public partial class MessagesPage : Page
    {
        #region 初始化
        //初始化历史会话用户名
        private void InitHistoryList()
        {
            // Every control built here is added to SheachStackPanel only at the end of the try
            // block, so any exception leaves neither the header nor the list on screen and only
            // shows the error box.
            try
            {
                // The header row is an arrow image plus the orange "会话" label; clicking it toggles
                // the list panel below it.
                DockPanel historyDp = new DockPanel();
                Image historysImg = new Image() { Height = 10, Width = 10, Margin = new Thickness(10, 0, 10, 0), Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative)) };
                TextBlock tb = new TextBlock() { Text = "会话", Foreground = new SolidColorBrush(Colors.Orange) };
                historyDp.Children.Add(historysImg);
                historyDp.Children.Add(tb);
                StackPanel historysSp = new StackPanel();
                // Registering the panel by name lets other handlers find it through the panel's
                // name scope, and the name is also kept in RegisterNameList. Registering a name
                // that already exists in the scope throws, which ends up in the catch below.
                SheachStackPanel.RegisterName("historysSp", historysSp);
                RegisterNameList.Add("historysSp");
                historyDp.MouseLeftButtonDown += delegate { if (historysSp.Visibility == Visibility.Collapsed) historysSp.Visibility = Visibility.Visible; else historysSp.Visibility = Visibility.Collapsed; };
                // Both header and list start collapsed; only TypeVisibility "3" makes the list
                // visible, and the header itself stays collapsed here in every case.
                historyDp.Visibility = Visibility.Collapsed;
                historysSp.Visibility = Visibility.Collapsed;
                if (TypeVisibility == "3") 
                { 
                    historysSp.Visibility = Visibility.Visible; 
                }
                //取历史消息
                string list = "";
                List<string> historyIds = new List<string>();
                // Starts as "chat" but is reassigned for every id that is found in HistoryDic, so
                // no value carries over from one entry to the next.
                string type = "chat";
                string path = FilePath + "UserHistoryList.txt";
                if (File.Exists(path))
                {
                    using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                    {
                        // Trim removes surrounding whitespace so that the first character is the
                        // leading comma of the id list.
                        list = sr.ReadToEnd().Trim();
                    }
                    if (list != null && list.Length > 0)
                    {
                        // The file is a comma-prefixed id list, so dropping the first character
                        // and splitting on commas yields the ids; for example ",a,b,c" becomes [a,
                        // b, c].
                        historyIds = list.Substring(1, list.Length - 1).Split(',').ToList<string>();
                        // Walking backwards puts the last id written to the file at the top of the
                        // list; with [a, b, c], c is shown first.
                        for (int i = historyIds.Count - 1; i >= 0; i--)
                        {
                            // Ids without an entry in HistoryDic are skipped silently, so the list
                            // can contain fewer rows than the file has ids.
                            if (HistoryDic.Keys.Contains(historyIds[i]))
                            {
                                NameArray na = HistoryDic[historyIds[i]];
                                // An entry counts as a group when its key list holds "GroupName";
                                // that choice controls both the displayed name and which click
                                // handler is attached.
                                if (na.keyList.Contains("GroupName"))
                                    type = "groupchat";
                                else type = "chat";
                                StackPanel msgSp = new StackPanel();
                                // Hyphens in the id are replaced with underscores because the id
                                // becomes part of an element name; "a-b" registers as
                                // "HistoryUserSpIDa_b".
                                SheachStackPanel.RegisterName("HistoryUserSpID" + historyIds[i].Replace("-", "_"), msgSp);
                                RegisterNameList.Add("HistoryUserSpID" + historyIds[i].Replace("-", "_"));
                                msgSp.Orientation = Orientation.Vertical;
                                DockPanel Dp = new DockPanel();
                                Dp.Margin = new Thickness(2, 0, 2, 0);
                                Image handImg = new Image()
                                {
                                    Width = 30,
                                    Margin = new Thickness(10, 10, 0, 10),
                                    Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative))
                                };

                                StackPanel namePs = new StackPanel();
                                namePs.SetValue(DockPanel.DockProperty, Dock.Top);
                                namePs.Margin = new Thickness(5, 10, 0, 0);
                                namePs.Orientation = Orientation.Horizontal;
                                TextBlock nametb = new TextBlock();
                                if (type == "groupchat")
                                    nametb.Text = na["GroupName"].ToString();
                                else nametb.Text = GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(),na["UserName"].ToString(),true);
                                nametb.FontSize = 13;
                                nametb.Width = 100;
                                // LocalLastMsg returns an empty list when the conversation has no
                                // log; otherwise index 0 is the preview text and index 1 is the
                                // time string.
                                List<string> lastMsg = LocalLastMsg(historyIds[i]);
                                string timeTb = "";
                                if (lastMsg != null && lastMsg.Count > 0)
                                {
                                    // The stored time was written with DateTime.Now.ToString(), so
                                    // parsing it back depends on the same culture being active
                                    // when it is read.
                                    DateTime dt = DateTime.Parse(lastMsg[1]);
                                    // A message from today shows as hours and minutes: "HH:mm:ss"
                                    // is cut to its first five characters, so 14:05:33 becomes
                                    // 14:05.
                                    if (DateTime.Now.Date == dt.Date)
                                        timeTb = dt.ToString("HH:mm:ss").Substring(0, 5);
                                    else if (DateTime.Now.Date.AddDays(-1) > dt.Date && dt.Date > DateTime.Now.Date.AddDays(-DateTime.Now.DayOfYear + 1))
                                        timeTb = dt.Date.ToString("yyyy-MM-dd").Substring(5);
                                    else if (dt.Date == DateTime.Now.Date.AddDays(-1))
                                        timeTb = " 昨天";
                                    else
                                        timeTb = dt.Date.ToString("yyyy-MM-dd");
                                }
                                TextBlock timetb = new TextBlock();
                                timetb.Text = timeTb;
                                timetb.FontSize = 13;
                                timetb.Margin = new Thickness(2, 0, 0, 0);
                                timetb.Foreground = new SolidColorBrush(Colors.Gray);
                                namePs.Children.Add(nametb);
                                namePs.Children.Add(timetb);
                                // msgTb stays empty when there is no stored message, and its
                                // tooltip is set only when there is one.
                                TextBlock msgTb = new TextBlock();
                                TextBlock msgTip = new TextBlock();
                                if (lastMsg != null && lastMsg.Count > 0)
                                {
                                    string lastmsg = lastMsg[0];
                                    msgTb.Text = lastmsg;
                                    msgTip = new TextBlock();
                                    msgTip.Text = lastmsg;
                                    // Only texts longer than 20 characters get a fixed 200-wide
                                    // tooltip that wraps; shorter ones size the tooltip to their
                                    // content.
                                    if (lastmsg.Length > 20)
                                        msgTip.Width = 200;
                                    msgTip.TextWrapping = TextWrapping.Wrap;
                                    msgTb.ToolTip = msgTip;
                                }

                                msgTb.Margin = new Thickness(5, 0, 0, 0);
                                msgTb.FontSize = 13;
                                msgTb.Foreground = new SolidColorBrush(Colors.Gray);
                                // The preview TextBlock is registered under "HistoryUserID" plus
                                // the sanitised id so the preview can be looked up by name and
                                // updated.
                                SheachStackPanel.RegisterName("HistoryUserID" + historyIds[i].Replace("-", "_"), msgTb);
                                RegisterNameList.Add("HistoryUserID" + historyIds[i].Replace("-", "_"));
                                // The NameArray is the row's DataContext, which is where
                                // groupDp_Click and friendDp_Click can read which conversation was
                                // clicked.
                                Dp.DataContext = na;
                                Dp.Children.Add(handImg);
                                Dp.Children.Add(namePs);
                                Dp.Children.Add(msgTb);
                                if (type == "groupchat")
                                    Dp.MouseLeftButtonDown += groupDp_Click;
                                else
                                    Dp.MouseLeftButtonDown += friendDp_Click;
                                // A one-pixel top border indented by 10 acts as the separator line
                                // under each row.
                                Border line = new Border();
                                line.Margin = new Thickness(10, 0, 0, 0);
                                line.BorderThickness = new Thickness(0, 1, 0, 0);
                                line.BorderBrush = new SolidColorBrush(Colors.LightGray);

                                // Rows start with this grey background; the MouseEnter and
                                // MouseLeave handlers attached next handle hover styling.
                                Dp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                                Dp.MouseEnter += Dp_MouseEnter;
                                Dp.MouseLeave += Dp_MouseLeave;
                                msgSp.Children.Add(Dp);
                                msgSp.Children.Add(line);
                                historysSp.Children.Add(msgSp);
                            }
                        }
                    }
                }
                SheachStackPanel.Children.Add(historyDp);
                SheachStackPanel.Children.Add(historysSp);
            }
            catch (Exception ex) 
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("加载会话出错。", "提示");
            }
        }

        /// <summary>
        /// Appends one record for a received message to FilePath\LocalMsg\groupId\FileName. Type
        /// "0" stores the text, while types "1" and "2" download the URL in msg into img or voice
        /// subfolders and store the local path. Type "3" appends nothing. Records are
        /// comma-prefixed so GetLocalMsg can wrap the file into a JSON array.
        /// </summary>
        private void SaveMessage(string groupId,string fromId,string msg,string type,string fromName)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string savePath = FilePath + "LocalMsg\\" + groupId + "\\";
                // The folder is built from groupId, so a value such as "..\x" that would resolve
                // outside LocalMsg makes the method return without writing anything.
                if (!IsInsideFolder(FilePath + "LocalMsg\\", savePath))
                {
                    return;
                }
                string saveFile = savePath + FileName;
                string saveImgPath = savePath + "img\\";
                string saveVoicePath = savePath + "voice\\";
                switch (type)
                {
                    case "0":
                        // The braces are doubled because AppendFormat treats single braces as
                        // placeholders. The msg field is passed through Tools.AESEncrypt, and the
                        // name goes through Tools.EscapeJson so that quotes in it do not break the
                        // JSON.
                        sb.AppendFormat(",{{\"id\":\"{0}\",\"msg\":\"{1}\",\"type\":\"{2}\",\"time\":\"{3}\",\"name\":\"{4}\"}}", fromId, Tools.AESEncrypt(msg, "MsgKey"), type, DateTime.Now.ToString(), Tools.EscapeJson(fromName));
                        break;
                    case "1":
                        // The local file name is "img" plus a timestamp down to milliseconds,
                        // keeping the extension of the source URL; a URL ending in ".png" gives
                        // something like img<17 digits>.png.
                        string imgName = "img" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(msg);
                        if (!Directory.Exists(saveImgPath))
                        {
                            Directory.CreateDirectory(saveImgPath);
                        }
                        // An empty file is created first, so the File.Exists check below is true
                        // unless creation failed, and DownloadFile then overwrites it.
                        StreamWriter writer = File.CreateText(saveImgPath + imgName);
                        writer.Flush();
                        writer.Close();
                        WebClient wc = new WebClient();
                        if (File.Exists(saveImgPath + imgName))
                        {
                            wc.DownloadFile(msg, saveImgPath + imgName);
                            // The stored msg is the encrypted local file path rather than the URL,
                            // which is why the reader checks File.Exists on the decrypted value.
                            sb.AppendFormat(",{{\"id\":\"{0}\",\"msg\":\"{1}\",\"type\":\"{2}\",\"time\":\"{3}\",\"name\":\"{4}\"}}", fromId, Tools.AESEncrypt(saveImgPath + imgName, "MsgKey"), type, DateTime.Now.ToString(), Tools.EscapeJson(fromName));
                            
                        }
                        break;
                    case "2":
                        // Voice messages follow the same pattern as images, but use a "voice"
                        // prefix and the voice subfolder.
                        string voiceName = "voice" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Path.GetExtension(msg);
                        if (!Directory.Exists(saveVoicePath))
                        {
                            Directory.CreateDirectory(saveVoicePath);
                        }
                        StreamWriter voiceWr = File.CreateText(saveVoicePath + voiceName);
                        voiceWr.Flush();
                        voiceWr.Close();
                        WebClient wvc = new WebClient();
                        if (File.Exists(saveVoicePath + voiceName))
                        {
                            wvc.DownloadFile(msg, saveVoicePath + voiceName);
                            sb.AppendFormat(",{{\"id\":\"{0}\",\"msg\":\"{1}\",\"type\":\"{2}\",\"time\":\"{3}\",\"name\":\"{4}\"}}", fromId, Tools.AESEncrypt(saveVoicePath + voiceName, "MsgKey"), type, DateTime.Now.ToString(), Tools.EscapeJson(fromName));
                        }
                        break;
                    case "3":
                        break;
                }
                // Needed for text messages, which create no subfolder; for images and voice,
                // CreateDirectory on the subfolder has already created this parent.
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
                // The true argument opens the file for appending, so each call adds one
                // comma-prefixed record after the existing ones.
                using (StreamWriter streamWriter = new StreamWriter(saveFile, true))
                {
                    streamWriter.Write(sb);
                    streamWriter.Flush();
                    streamWriter.Close();
                }
            }
            catch  { new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("记录聊天信息出错。", "提示"); }
        }
        #endregion
        #region 点击
        /// <summary>
        /// Toggles the history window for the current conversation (_toUserId). On the first click
        /// it creates and shows the window. On the next click, if the window reports HistoryClose
        /// as false, it closes it and clears mh; if the window was already closed, a fresh one is
        /// built from the current log and shown.
        /// </summary>
        private void History_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (mh != null)
            {
                // isOpen is reset before the check, so whenever mh existed, the code below falls
                // into the branch that shows the new window.
                isOpen = false;
                if (!mh.HistoryClose)
                {
                    mh.Close();
                    mh = null;
                    return;
                }
            }
            // The window gets the JSON array text from GetLocalMsg; this is "" when there is no
            // log and null when reading failed.
            mh = new MessagesHistory(GetLocalMsg(_toUserId),INotifyProperty.Owner);
            // The new window opens 900 units to the right of the owner's left edge, level with its
            // top.
            mh.Left = INotifyProperty.Owner.Left + 900;
            mh.Top = INotifyProperty.Owner.Top;
            if (!isOpen)
            {
                isOpen = true;
                mh.Show();
            }
            else
            {
                isOpen = false;
                mh.Close();
            }
        }
        #endregion

        #region 随窗口移动
        /// <summary>
        /// Keeps the history window docked to the owner as it moves. When the space from the
        /// owner's left edge to the work-area edge, minus the page width and 70 more, is negative,
        /// the window goes on the left. For example, with width 1920, Left 1000 and ActualWidth
        /// 900: 1920-1000-900-70 = -50, so mh.Left becomes 700.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            if(mh!=null)
            {
                if (SystemParameters.WorkArea.Width - INotifyProperty.Owner.Left - this.ActualWidth - 70 < 0)
                {
                    mh.Left = INotifyProperty.Owner.Left - 300;
                    mh.Top = INotifyProperty.Owner.Top;
                }
                else
                {
                    mh.Left = INotifyProperty.Owner.Left + 900;
                    mh.Top = INotifyProperty.Owner.Top;
                }
            }

        }
        #endregion

        /// <summary>
        /// Reads the log for id and converts ",{…},{…}" into "[{…},{…}]" by dropping the leading
        /// comma and adding brackets. It returns "" when the path falls outside LocalMsg or the
        /// file is missing, and null, after showing an error box, when reading throws.
        /// </summary>
        private string GetLocalMsg(string id)
        {
            try
            {
                string file = FilePath + "LocalMsg/" + id + "/" + FileName;
                string list = "";
                if (IsInsideFolder(FilePath + "LocalMsg/", file) && File.Exists(file))
                {
                    using (StreamReader sr = new StreamReader(file))
                    {
                        list = sr.ReadToEnd().Trim();
                    }
                    if (list != null && list.Length > 0)
                    {
                        list = "[" + list.Substring(1, list.Length - 1) + "]";
                    }
                }
                return list;
            }
            catch { 
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("获取消息记录出错。", "提示");
                return null;
            }
            
        }

        /// <summary>
        /// Returns whether path resolves to a location under baseFolder. The base is normalised
        /// with exactly one trailing separator so that a sibling such as "LocalMsg2" does not match
        /// the prefix "LocalMsg". The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Renders the last five logged messages of _toUserId into onlineStackPanel. The background
        /// thread immediately hands all the work to the dispatcher with Invoke, so every control is
        /// created on the UI thread.
        /// </summary>
        private void loadLocalMsg()
        {
            Thread thread = new Thread(new ThreadStart(() =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    var list = GetLocalMsg(_toUserId);
                    if (!string.IsNullOrEmpty(list))
                    {
                        Json json = new Json(list);
                        ArrayList array = (ArrayList)json.GetValue("root");
                        // Only the newest five records are drawn; with 8 records, i runs from 3 to
                        // 7, and with 3 records it runs from 0 to 2.
                        for (int i = array.Count > 5 ? array.Count - 5 : 0; i < array.Count; i++)
                        {
                            NameArray na = (NameArray)array[i];

                            string key = "MsgKey";

                            // Messages whose id equals the logged-in user's id are drawn
                            // right-aligned with a green header holding the user name and time;
                            // all others are left-aligned with a blue header holding the stored
                            // sender name.
                            if (na["id"].ToString() == SchoolBag.Common.GlobalDataCache.UserID)
                            {
                                TextBlock timeTb = new TextBlock() { FontSize = 13, Foreground = Brushes.Green, Text = SchoolBag.Common.GlobalDataCache.UserName + " " + na["time"], Margin = new Thickness(0, 10, 5, 0), HorizontalAlignment = System.Windows.HorizontalAlignment.Right };
                                Border b = new Border();
                                StackPanel stackPanel = new StackPanel();
                                switch (na["type"].ToString())
                                {
                                    case "0":
                                        stackPanel.Orientation = Orientation.Vertical;
                                        stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                        // A read-only borderless TextBox is used instead of a
                                        // TextBlock, so the text can be selected and copied.
                                        TextBox contextTb = new TextBox();
                                        contextTb.IsReadOnly = true;
                                        contextTb.Background = Brushes.Transparent;
                                        contextTb.BorderThickness = new Thickness(0);
                                        contextTb.Margin = new Thickness(10, 3, 10, 3);
                                        contextTb.Text = Tools.AESDecrypt(na["msg"].ToString(), key);
                                        contextTb.TextAlignment = TextAlignment.Left;
                                        contextTb.TextWrapping = System.Windows.TextWrapping.Wrap;
                                        contextTb.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                        contextTb.MaxWidth = 400;
                                        contextTb.FontSize = 16;
                                        b.CornerRadius = new CornerRadius(10);
                                        b.Margin = new Thickness(20, 0, 20, 2);
                                        b.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                                        b.Child = contextTb;
                                        b.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                        stackPanel.Children.Add(timeTb);
                                        stackPanel.Children.Add(b);
                                        onlineStackPanel.Children.Add(stackPanel);
                                        break;
                                    case "1":
                                        b.CornerRadius = new CornerRadius(10);
                                        b.BorderThickness = new Thickness(20, 0, 20, 0);
                                        b.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                        b.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                                        stackPanel.Orientation = Orientation.Vertical;
                                        Image imgMsg = new Image();
                                        imgMsg.Margin = new Thickness(5, 3, 5, 3);
                                        // The decrypted local path is kept in DataContext so that
                                        // the click handler can open the file later.
                                        imgMsg.DataContext = Tools.AESDecrypt(na["msg"].ToString(), key);
                                        if (File.Exists(Tools.AESDecrypt(na["msg"].ToString(), key)))
                                        {
                                            BitmapImage bi = new BitmapImage();
                                            try
                                            {
                                                bi.BeginInit();
                                                bi.UriSource = new Uri(Tools.AESDecrypt(na["msg"].ToString(), key), UriKind.RelativeOrAbsolute);
                                                // OnLoad makes the bitmap decode the whole file at
                                                // EndInit, so Width below is known and a bad file
                                                // throws inside this try.
                                                bi.CacheOption = BitmapCacheOption.OnLoad;
                                                bi.EndInit();
                                            }
                                            catch (Exception)
                                            {
                                                imgMsg.Stretch = Stretch.None;
                                                // If decoding fails, the broken-image resource is
                                                // shown at its natural size instead.
                                                bi = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/IM/裂图.png", UriKind.Relative));
                                            }
                                            // Images wider than 250 are capped at 250; narrower
                                            // ones keep their own width.
                                            if (bi.Width > 250)
                                                imgMsg.Width = 250;
                                            else imgMsg.Width = bi.Width;
                                            imgMsg.Source = bi;
                                            imgMsg.MouseLeftButtonDown += new MouseButtonEventHandler((_sender, _e) =>
                                            {
                                                Image _img = _sender as Image;
                                                string _path = _img.DataContext.ToString();
                                                // Process.Start with a file path opens it in the
                                                // program that the shell associates with that file
                                                // type.
                                                Process.Start(_path);
                                            });
                                        }
                                        else
                                        {
                                            imgMsg.Stretch = Stretch.None;
                                            imgMsg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/IM/裂图.png", UriKind.Relative));
                                        }
                                        StackPanel imgStp = new StackPanel();
                                        imgStp.Children.Add(imgMsg);
                                        b.Child = imgStp;
                                        stackPanel.Children.Add(timeTb);
                                        stackPanel.Children.Add(b);
                                        stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                        onlineStackPanel.Children.Add(stackPanel);
                                        break;
                                    case "2":
                                        // Voice records whose file no longer exists are skipped
                                        // entirely; nothing is added for them.
                                        if (File.Exists(Tools.AESDecrypt(na["msg"].ToString(), key)))
                                        {
                                            b.CornerRadius = new CornerRadius(10);
                                            b.BorderThickness = new Thickness(20, 5, 20, 0);
                                            b.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                            stackPanel.Orientation = Orientation.Vertical;
                                            // NewVoiceBorder builds the playable element from the
                                            // decrypted local audio path.
                                            b.Child = NewVoiceBorder(Tools.AESDecrypt(na["msg"].ToString(), key));
                                            stackPanel.Children.Add(timeTb);
                                            stackPanel.Children.Add(b);
                                            stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                                            onlineStackPanel.Children.Add(stackPanel);
                                            break;
                                        }
                                        break;

                                }
                            }
                            else
                            {
                                StackPanel stackPanel = new StackPanel();
                                stackPanel.Orientation = Orientation.Vertical;
                                stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                Border b = new Border();
                                b.CornerRadius = new CornerRadius(10);
                                b.Margin = new Thickness(20, 5, 20, 2);
                                b.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                // Other senders' headers use the name stored in the record at save
                                // time rather than a current lookup.
                                TextBlock timeTb = new TextBlock() { FontSize = 13, Foreground = Brushes.Blue, Text = na["name"] + " " + na["time"], Margin = new Thickness(5, 10, 0, 0) };
                                stackPanel.Children.Add(timeTb);
                                // Other senders' messages are handled by type the same way as the
                                // user's own, but left-aligned; the header is added before the
                                // switch, so a panel is built even when a voice file is missing,
                                // though only added to the chat when the file exists.
                                switch (na["type"].ToString())
                                {
                                    case "0":
                                        TextBox contextTb = new TextBox();
                                        contextTb.IsReadOnly = true;
                                        contextTb.Background = Brushes.Transparent;
                                        contextTb.BorderThickness = new Thickness(0);
                                        contextTb.Margin = new Thickness(10, 3, 10, 3);
                                        contextTb.Text = Tools.AESDecrypt(na["msg"].ToString(), key);
                                        contextTb.TextAlignment = TextAlignment.Left;
                                        contextTb.TextWrapping = System.Windows.TextWrapping.Wrap;
                                        contextTb.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        contextTb.MaxWidth = 400;
                                        b.Child = contextTb;
                                        b.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                                        stackPanel.Children.Add(b);
                                        stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        onlineStackPanel.Children.Add(stackPanel);
                                        break;
                                    case "1":
                                        Image imgMsg = new Image();
                                        imgMsg.Margin = new Thickness(5, 3, 5, 3);
                                        imgMsg.DataContext = Tools.AESDecrypt(na["msg"].ToString(), key);
                                        if (File.Exists(Tools.AESDecrypt(na["msg"].ToString(), key)))
                                        {
                                            BitmapImage bi = new BitmapImage();
                                            try
                                            {
                                                bi.BeginInit();
                                                bi.UriSource = new Uri(Tools.AESDecrypt(na["msg"].ToString(), key), UriKind.RelativeOrAbsolute);
                                                bi.CacheOption = BitmapCacheOption.OnLoad;
                                                bi.EndInit();
                                            }
                                            catch (Exception)
                                            {
                                                imgMsg.Stretch = Stretch.None;
                                                bi = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/IM/裂图.png", UriKind.Relative));
                                            }
                                            if (bi.Width > 250)
                                                imgMsg.Width = 250;
                                            else imgMsg.Width = bi.Width;
                                            imgMsg.Source = bi;
                                            imgMsg.MouseLeftButtonDown += new MouseButtonEventHandler((_sender, _e) =>
                                            {
                                                Image _img = _sender as Image;
                                                string _path = _img.DataContext.ToString();
                                                Process.Start(_path);
                                            });
                                        }
                                        else
                                        {
                                            imgMsg.Stretch = Stretch.None;
                                            imgMsg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/IM/裂图.png", UriKind.Relative));
                                        }
                                        StackPanel imgStp = new StackPanel();
                                        imgStp.Children.Add(imgMsg);
                                        b.Child = imgStp;
                                        b.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                                        stackPanel.Children.Add(b);
                                        stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        onlineStackPanel.Children.Add(stackPanel);
                                        break;
                                    case "2":
                                        if (File.Exists(Tools.AESDecrypt(na["msg"].ToString(), key)))
                                        {
                                            b.Child = NewVoiceBorder(Tools.AESDecrypt(na["msg"].ToString(), key));
                                            stackPanel.Children.Add(b);
                                            stackPanel.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                            onlineStackPanel.Children.Add(stackPanel);
                                        }
                                        break;
                                }
                            }
                        }
                        // Scrolls to the bottom so that the newest of the loaded messages is
                        // visible.
                        sv.ScrollToEnd();
                    }
                }));
            }));
            // As a background thread it does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// 加载最近一条消息
        /// </summary>
        private List<string> LocalLastMsg(string id)
        {
            // Returns an empty list when there is no log. Otherwise it returns the decrypted text,
            // or "[图片]" or "[语音]" for image and voice records, followed by the record's time. For
            // any other type only the time is added.
            List<string> msgs = new List<string>();
            var list = GetLocalMsg(id);
            if (!string.IsNullOrEmpty(list))
            {
                Json json = new Json(list);
                ArrayList array = (ArrayList)json.GetValue("root");
                // Only the last record in the file is read, since records are appended in the
                // order they were saved.
                NameArray lastMsg = (NameArray)array[array.Count - 1];
                switch (lastMsg["type"].ToString())
                {
                    case "0":
                        msgs.Add(Tools.AESDecrypt(lastMsg["msg"].ToString(), "MsgKey"));
                        break;
                    case "1":
                        msgs.Add("[图片]");
                        break;
                    case "2":
                        msgs.Add("[语音]");
                        break;
                }
                msgs.Add(lastMsg["time"].ToString());
            }
            return msgs;
        }
        /// <summary>
        /// Translates an MCI error code into text; the buffer holds at most 100 characters, so
        /// longer messages are cut to fit.
        /// </summary>
        private string GetErrorMsg(int errorCode)
        {
            StringBuilder sb = new StringBuilder(100);
            mciGetErrorString(errorCode, sb, 100);
            return sb.ToString();
        }
        /// <summary>
        /// Runs lame.exe with the -V2 variable-bitrate setting to turn VoicePath+fileName.wav into
        /// an .mp3 next to it. It blocks until the encoder exits, then records the MP3 path in
        /// _voiceUrl and deletes the WAV.
        /// </summary>
        private void WavToMp3(string fileName)
        {
            ProcessStartInfo Info = new ProcessStartInfo();
            Info.FileName = "lame.exe";
            Info.Arguments = "-V2 \"" + VoicePath + fileName + ".wav\" \"" + VoicePath + fileName + ".mp3\"";
            Info.WindowStyle = ProcessWindowStyle.Hidden;
            Process Proc;
            Proc = Process.Start(Info);
            Proc.WaitForExit();
            _voiceUrl = VoicePath + fileName + ".mp3";
            File.Delete(VoicePath + fileName + ".wav");
        }
        private void StartRecord_Click(object sender, RoutedEventArgs e)
        {
            // isStartRecord stops a second recording from starting while one is running.
            if (isStartRecord)
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Info).Show("正在录音", "提示");
            else
            {
                isStartRecord = true;
                int Result = 0;
                try
                {
                    VoicePath = FilePath + "Voice/";
                    if (!Directory.Exists(VoicePath))
                    {
                        Directory.CreateDirectory(VoicePath);
                    }
                    // Opens a new waveaudio device under the alias "voice" and starts capturing;
                    // mciSendString returns 0 on success, and any other code is turned into an
                    // exception with the MCI error text.
                    Result = mciSendString("open new type WAVEAudio alias voice", "", 0, 0);
                    if (Result != 0) throw new Exception(GetErrorMsg(Result));
                    Result = mciSendString("record voice", "", 0, 0);
                    if (Result != 0) throw new Exception(GetErrorMsg(Result));

                }
                catch (Exception ex)
                {
                    // On failure the alias is closed and the flag reset, so the next click can try
                    // again from a clean state.
                    mciSendString("close voice", "", 0, 0);
                    isStartRecord = false;
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show(ex.Message, "提示");
                    return;
                }
                // The recording UI appears only after MCI has started: the scroll area is resized,
                // the voice bar is shown and the progress value is reset to 0.
                sv.Height = 350;
                VoiceDp.Visibility = Visibility.Visible;
                timepb.Value = 0;
                // System.Timers.Timer raises Elapsed every 1000 ms on a thread-pool thread, not on
                // the UI thread, while the stopwatch measures the actual recording length.
                _timer = new System.Timers.Timer(1000);
                _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
                _timer.Start();
                _stopWath = new Stopwatch();
                _stopWath.Start();
            }

        }
    }
}
