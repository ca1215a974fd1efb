using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SchoolBag.Common;

namespace SchoolBag.Controls.MessageCenter
{
    /// <summary>
    /// 消息记录窗口：列出本地保存的一个会话的全部消息（GetLocalMsg 给出的 JSON 数组）
    /// </summary>
    public class MessagesHistory : Window
    {
        /// <summary>
        /// 窗口已关闭
        /// </summary>
        public bool HistoryClose = false;

        public MessagesHistory(string localMsgJson, Window owner)
        {
            Title = "消息记录";
            Width = 300;
            Height = 500;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;
            if (owner != null && owner.IsVisible) Owner = owner;
            Closed += delegate { HistoryClose = true; };

            StackPanel list = new StackPanel() { Margin = new Thickness(5) };
            if (string.IsNullOrEmpty(localMsgJson))
                list.Children.Add(new TextBlock() { Text = "暂无消息记录", HorizontalAlignment = HorizontalAlignment.Center, Foreground = Brushes.Gray });
            else
            {
                ArrayList array = (ArrayList)new Json(localMsgJson).GetValue("root");
                foreach (NameArray na in array)
                {
                    bool own = na["id"].ToString() == GlobalDataCache.UserID;
                    list.Children.Add(new TextBlock() { Text = na["name"] + " " + na["time"], FontSize = 12, Foreground = own ? Brushes.Green : Brushes.Blue, Margin = new Thickness(0, 8, 0, 2) });
                    string text;
                    switch (na["type"].ToString())
                    {
                        case "0": text = Tools.AESDecrypt(na["msg"].ToString(), "MsgKey"); break;
                        case "1": text = "[图片] " + Tools.AESDecrypt(na["msg"].ToString(), "MsgKey"); break;
                        case "2": text = "[语音] " + Tools.AESDecrypt(na["msg"].ToString(), "MsgKey"); break;
                        default: text = ""; break;
                    }
                    list.Children.Add(new TextBox() { Text = text, IsReadOnly = true, BorderThickness = new Thickness(0), Background = Brushes.Transparent, TextWrapping = TextWrapping.Wrap });
                }
            }
            ScrollViewer sv = new ScrollViewer() { Content = list, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            Content = sv;
            Loaded += delegate { sv.ScrollToEnd(); };
        }
    }
}
