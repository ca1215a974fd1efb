/*
 * Handles the message page's context-menu actions on teams, friend groups and friends, the local
 * search panel, and sending text or pictures. Most menu handlers find the right-clicked element
 * through the ContextMenu's PlacementTarget, read its DataContext, and call an IMNotices method.
 * They treat a returned Flag of "0" as success, show a MsgBox, and usually call ReLoad to rebuild
 * the lists. Search builds result rows from the values of HistoryDic, filtered by searchkey.
 * Sending passes the text or a loaded image to addOwnMsg, then scrolls to the end and refocuses
 * the input box.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using System.Data;
using SchoolBag.Common;

namespace SchoolBag.Controls.MessageCenter
{
    public partial class MessagesPage : Page
    {
        /// <summary>
        /// 群操作、设置管理员
        /// </summary>
        private void setTeamAdminMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's parent is the ContextMenu, and its PlacementTarget is the member row
            // that was right-clicked. That row's DataContext holds the member's NameArray.
            StackPanel sp = (StackPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            NameArray na = (NameArray)sp.DataContext;
            // Builds the display name from the remark name, nickname and user name, so the
            // confirmation shows the same label as the list.
            string UserName = GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(), na["UserName"].ToString(), false);
            MsgBox mb = new MsgBox(INotifyProperty.Owner, MsgBoxType.Info);
            if (mb.ShowDialog(string.Format("确定要设置【{0}】为管理员吗?", UserName), "提示") == true)
            {
                // The last argument "0" is the only difference from the cancel-admin call, which
                // passes "1". Everything else sent is identical.
                Json ret = IMNotices.UpdateTeamAdmin(_toUserId, na["UserID"].ToString(), na["UserName"].ToString(), na["NickName"].ToString(), na["RemarkName"].ToString(), "0");
                if (ret.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("设置成功。", "提示");
                    ReLoad();
                    // Order matters here: ReLoad rebuilds the lists first, and only then is the
                    // current team's panel looked up, so the lookup finds the freshly built
                    // element.
                    isReload = "1";
                    // Element names cannot contain hyphens, so hyphens in the team id are replaced
                    // with underscores. For example, id "a-b" gives the name "groupDp_a_b".
                    DockPanel group = SheachStackPanel.FindName("groupDp" + _toUserId.Replace("-", "_")) as DockPanel;
                    // Raises a synthetic left-button-down event on the team row, so its click
                    // handler runs as if the user had clicked it and reopens the team view with
                    // the updated admin list.
                    MouseButtonEventArgs mouseEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                    mouseEvent.RoutedEvent = MouseLeftButtonDownEvent;
                    group.RaiseEvent(mouseEvent);

                }
                else
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("设置失败。" + ret.GetValue("Message").ToString(), "提示");
                }
            }
        }

        /// <summary>
        /// 群操作、取消管理员
        /// </summary>
        private void cancelTeamAdminMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same lookup as the set-admin handler: the clicked member row's DataContext supplies
            // the NameArray.
            StackPanel sp = (StackPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            NameArray na = (NameArray)sp.DataContext;
            string UserName = GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(), na["UserName"].ToString(), false);
            MsgBox mb = new MsgBox(INotifyProperty.Owner, MsgBoxType.Info);
            if (mb.ShowDialog(string.Format("确定要取消【{0}】的管理员资格吗?", UserName), "提示") == true)
            {
                // Passes "1" as the final argument where setting an admin passes "0". The success
                // path below then refreshes the same way.
                Json ret = IMNotices.UpdateTeamAdmin(_toUserId, na["UserID"].ToString(), na["UserName"].ToString(), na["NickName"].ToString(), na["RemarkName"].ToString(), "1");
                if (ret.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("设置成功。", "提示");
                    ReLoad();
                    isReload = "1";
                    DockPanel group = SheachStackPanel.FindName("groupDp" + _toUserId.Replace("-", "_")) as DockPanel;
                    MouseButtonEventArgs mouseEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                    mouseEvent.RoutedEvent = MouseLeftButtonDownEvent;
                    group.RaiseEvent(mouseEvent);
                }
                else
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("设置失败。" + ret.GetValue("Message").ToString(), "提示");
                }
            }
        }

        /// <summary>
        /// 群修改
        /// </summary>
        private void updateTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The PlacementTarget is the team title row, whose DataContext is the team's
            // NameArray.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            NameArray na = (NameArray)titleDp.DataContext;
            // Shows the edit-team panel and collapses the five other panels that share the same
            // area, so only one is visible at a time.
            UpdateTeamMsg.Visibility = Visibility.Visible;
            SearchVisibility.Visibility = Visibility.Collapsed;
            MsgAreaVisibility.Visibility = Visibility.Collapsed;
            AddUserVisibility.Visibility = Visibility.Collapsed;
            NewTeamVisibility.Visibility = Visibility.Collapsed;
            InviteJoinTeam.Visibility = Visibility.Collapsed;
            // Stores the team data on the finish button. UpdateTeamFinish_Click reads it back from
            // there, so this handler must run before that one.
            UpdateTeamFinish.DataContext = na;
            UpdateTeamNameTb.Text = na["GroupName"].ToString().Trim();
            UpdateTeamCountCb.Text = na["Number"].ToString().Trim();
        }

        private void UpdateTeamClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the edit panel and clears the stored team data and both inputs, so a later
            // edit does not start from stale values.
            UpdateTeamMsg.Visibility = Visibility.Collapsed;
            UpdateTeamFinish.DataContext = null;
            UpdateTeamNameTb.Text = "";
            UpdateTeamCountCb.Text = "";
        }

        /// <summary>
        /// 修改群信息
        /// </summary>
        private void UpdateTeamFinish_Click(object sender, RoutedEventArgs e)
        {
            // Checks the name first and the size second, and stops at the first empty one. A name
            // of only spaces counts as empty after Trim.
            string teamName = UpdateTeamNameTb.Text.Trim();
            if (String.IsNullOrEmpty(teamName))
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("请填写群名称。", "提示");
                return;
            }
            if (String.IsNullOrEmpty(UpdateTeamCountCb.Text.Trim()))
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("请选择群大小。", "提示");
                return;
            }
            // Reads back the NameArray that updateTeamMenuItem_Click placed in the button's
            // DataContext. The GroupID in it identifies the team to change.
            NameArray na = (NameArray)UpdateTeamFinish.DataContext;
            Json jReturn = IMNotices.UpdateTeam(na["GroupID"].ToString(), teamName, UpdateTeamCountCb.Text.Trim(), "1");
            if (jReturn.GetValue("Flag").ToString() == "0")
            {
                // The success text quotes the name held in the stored data, which is the name the
                // team had when editing began.
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show(string.Format("修改群{0}({1})成功。", na["GroupName"].ToString(), na["GroupID"].ToString()), "提示");
                // Only on success is the panel hidden and the stored data cleared. On failure the
                // panel stays open, so the user can retry.
                UpdateTeamMsg.Visibility = Visibility.Collapsed;
                UpdateTeamFinish.DataContext = null;
                ReLoad();
            }
            else
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("修改群失败。" + jReturn.GetValue("Message").ToString(), "提示");
            }
        }

        /// <summary>
        /// 群操作、删除群
        /// </summary>
        private void delGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Here the PlacementTarget is a friend-group title row. Its DataContext is converted
            // to a string and used as the group identifier.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            string groupName = "";
            // Walks the title row's children and keeps the text of the last TextBlock found as the
            // group name. If there is none, the name stays "".
            foreach (object uiControl in titleDp.Children)
            {
                if (uiControl is TextBlock)
                {
                    TextBlock tb = (TextBlock)uiControl;
                    groupName = tb.Text;
                }
            }
            // Sends the delete immediately. The only dialog shown is the result message
            // afterwards.
            Json jReturn = IMNotices.DeleteGroup(groupName, titleDp.DataContext.ToString());
            if (jReturn.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("删除分组成功。", "提示");
                ReLoad();
            }
            else
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show(jReturn.GetValue("Message").ToString(), "提示");
        }

        /// <summary>
        /// 好友操作、删除好友
        /// </summary>
        private void delMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked friend row's DataContext is the friend's NameArray. Its UserID, UserName
            // and NickName identify the friend to remove.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            NameArray na =(NameArray) titleDp.DataContext;
            Json jReturn = IMNotices.RemoveAddFriend(na["UserID"].ToString(), na["UserName"].ToString(), na["NickName"].ToString());
            if (jReturn.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("删除好友成功。", "提示");
                ReLoad();
            }
            else
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("删除好友失败：" + jReturn.GetValue("Message").ToString(), "提示");
        }

        /// <summary>
        /// 分组操作、新增分组
        /// </summary>
        private void addMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Delegates to NewGroup, which takes no input from the clicked element.
            NewGroup();
        }

        /// <summary>
        /// 分组操作、重命名分组
        /// </summary>
        private void renameGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The title row's DataContext string identifies the friend group being renamed, as in
            // the delete handler.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            InputMsgButton im = new InputMsgButton(INotifyProperty.Owner, "修改分组名称", "分组名称：", "1");
            if (im.ShowDialog() == true)
            {
                string groupName = im.NameText;
                // Nothing is sent unless the dialog returns true. Closing or cancelling it leaves
                // the group unchanged.
                Json jReturn = IMNotices.UpdateGroup(groupName, titleDp.DataContext.ToString());
                if (jReturn.GetValue("Flag").ToString() == "0")
                {
                    // On success, every TextBlock in the title row gets the new name directly,
                    // instead of calling ReLoad. This updates only this row in place.
                    foreach (object uiControl in titleDp.Children)
                    {
                        if (uiControl is TextBlock)
                        {
                            TextBlock tb = (TextBlock)uiControl;
                            tb.Text = groupName;
                        }
                    }
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("修改成功。", "提示");
                }
                else
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("修改失败。", "提示");
            }
        }

        /// <summary>
        /// 好友操作、移动到分组
        /// </summary>
        private void changeGroupMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other handlers, the data comes from the menu item's own DataContext. It
            // is a three-element list: target group id, target group name, and the friend's
            // NameArray.
            MenuItem mi = sender as MenuItem;
            List<object> lo = (List<object>)mi.DataContext;
            string groupid = lo[0].ToString();
            string groupName = lo[1].ToString();
            NameArray na = (NameArray)lo[2];
            // The friend's current group comes from na["GroupID"], and the target group from the
            // list items. The first argument is a fixed "222".
            Json jReturn = IMNotices.ChangePersonGroup("222", na["GroupID"].ToString(),na["UserID"].ToString(),na["UserName"].ToString(), na["NickName"].ToString(), groupName, groupid);
            if (jReturn.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("移动成功。", "提示");
                ReLoad();
            }
            else
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("移动失败。", "提示");
            
        }

        /// <summary>
        /// 好友操作、修改备注姓名
        /// </summary>
        private void renameMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked friend row's DataContext is the friend's NameArray.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            NameArray na = (NameArray)titleDp.DataContext;

            InputMsgButton im = new InputMsgButton(INotifyProperty.Owner, "修改备注姓名", "备注姓名：", "1");
            if (im.ShowDialog() == true)
            {
                // Despite its name, groupName holds the remark name typed into the dialog. It is
                // sent as the last argument of ChangeFriendGroup.
                string groupName = im.NameText;
                Json jReturn = IMNotices.ChangeFriendGroup(na["UserID"].ToString(),na["UserName"].ToString(),na["NickName"].ToString(), groupName);
                if (jReturn.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("修改成功。", "提示");
                    ReLoad();                      
                }
                else
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("修改失败。", "提示");
            }
        }

        /// <summary>
        /// 开放接口
        /// </summary>
        private void searchMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Only shows a plain message box. The clicked row is looked up but not used further.
            DockPanel titleDp = (DockPanel)(((MenuItem)sender).Parent as ContextMenu).PlacementTarget;
            MessageBox.Show("search");
        }

        private void SearchOpen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stores the trimmed text as the shared search key that SearchLoad filters by. Writing
            // it back removes the leading and trailing spaces from the box too.
            searchkey = tb_select.Text.Trim();
            tb_select.Text = searchkey;
            // These visibility changes come after the text assignment, so they apply after any
            // text-changed handling. The close icon and the result panel are shown.
            SearchOpen.Visibility = Visibility.Collapsed;
            SearchClose.Visibility = Visibility.Visible;
            SheachScroll.Visibility = Visibility.Visible;
            SearchLoad();
        }

        private void SearchClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clears the box and hides the results. searchkey and the built rows are left as they
            // are until the next search.
            tb_select.Text = "";
            SearchOpen.Visibility = Visibility.Visible;
            SearchClose.Visibility = Visibility.Collapsed;
            SheachScroll.Visibility = Visibility.Collapsed;
        }

        private void Search_KeyUp(object sender, KeyEventArgs e)
        {
            // Reacts only to Backspace when the box is already empty.
            if (e.Key.ToString() == "Back" && tb_select.Text == "")
            {
                // Runs the open handler with null arguments, which rebuilds results for an empty
                // key, then restores the closed layout. With key "", Contains matches every name,
                // so every entry is listed without highlighting.
                SearchOpen_MouseLeftButtonDown(null, null);
                SearchOpen.Visibility = Visibility.Visible;
                SearchClose.Visibility = Visibility.Collapsed;
                SheachScroll.Visibility = Visibility.Collapsed;
            }
        }

        private void SearchTextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit switches the button back to the search icon, so a changed query must be
            // submitted again.
            SearchOpen.Visibility = Visibility.Visible;
            SearchClose.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 模糊搜索
        /// </summary>
        private void SearchLoad()
        {
            // Clears the panel first, so repeated searches replace earlier results instead of
            // adding to them.
            SheachPanel.Children.Clear();
            StackPanel title1 = new StackPanel();
            title1.Height = 30;
            title1.Margin = new Thickness(10, 0, 5, 0);
            title1.Orientation = Orientation.Horizontal;
            TextBlock tb1 = new TextBlock();
            tb1.Text = "好友、群好友";
            tb1.VerticalAlignment = VerticalAlignment.Center;
            title1.Children.Add(tb1);
            SheachPanel.Children.Add(title1);

            // Counts the friend matches only to decide whether to show the no-result placeholder
            // below.
            int id = 0;
            foreach (NameArray item in HistoryDic.Values)
            {
                NameArray na = item;
                // An entry counts as a friend when its keyList has "UserID". An entry that also
                // has "GroupID" can appear in both sections.
                if (na.keyList.Contains("UserID"))
                {
                    // Contains is an ordinal, case-sensitive match on the user name.
                    if (na["UserName"].ToString().Contains(searchkey))
                    {
                        id++;
                        DockPanel sDp = new DockPanel();
                        sDp.Height = 30;
                        sDp.Cursor = Cursors.Hand;
                        sDp.MouseEnter += new MouseEventHandler(SDp_MouseEnter);
                        sDp.MouseLeave += new MouseEventHandler(SDp_MouseLeave);

                        Image img = new Image();
                        img.Height = 30;
                        img.Margin = new Thickness(10, 0, 5, 0);
                        img.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));

                        TextBlock tb = new TextBlock();
                        tb.Text = na["UserName"].ToString();
                        string source = tb.Text;
                        string key = searchkey;
                        // Splits the name into runs with every occurrence of the key shown in red.
                        // For example, name "张小张" with key "张" gives "", red "张", "小", red "张",
                        // then "".
                        if (!string.IsNullOrEmpty(key))
                        {
                            tb.Text = string.Empty;
                            // Each pass consumes text up to and including one match, so source
                            // shrinks and the loop ends. The last Run adds whatever follows the
                            // final match.
                            while (source.IndexOf(key) >= 0)
                            {
                                tb.Inlines.Add(new Run(source.Substring(0, source.IndexOf(key))));
                                tb.Inlines.Add(new Run(key) { Foreground = Brushes.Red });
                                source = source.Substring(source.IndexOf(key) + key.Length);
                            }
                            tb.Inlines.Add(new Run(source));
                        }
                        tb.VerticalAlignment = VerticalAlignment.Center;
                        sDp.Children.Add(img);
                        sDp.Children.Add(tb);
                        // The row keeps the entry's NameArray, so friendDp_Click can tell which
                        // friend was chosen.
                        sDp.DataContext = na;
                        sDp.MouseLeftButtonDown += new MouseButtonEventHandler(friendDp_Click);                        
                        SheachPanel.Children.Add(sDp);
                    }
                }
            }
            // If nothing matched, shows a small centred placeholder, so the section is never left
            // empty under its title.
            if (id == 0)
            {                 
                StackPanel nos = new StackPanel();
                nos.Height = 20;
                TextBlock nosd = new TextBlock();
                nosd.Text = "无本地搜索结果";
                nosd.FontSize = 12;
                nosd.HorizontalAlignment = HorizontalAlignment.Center ;
                nos.Children.Add(nosd);
                SheachPanel.Children.Add(nos);
            }

            StackPanel title2 = new StackPanel();
            title2.Height = 30;
            title2.Margin = new Thickness(10, 0, 5, 0);
            title2.Orientation = Orientation.Horizontal;
            TextBlock tb2 = new TextBlock();
            tb2.Text = "群组";
            tb2.VerticalAlignment = VerticalAlignment.Center;
            title2.Children.Add(tb2);
            SheachPanel.Children.Add(title2);

            int id1 = 0;
            foreach (NameArray item in HistoryDic.Values)
            {
                NameArray na = item;
                // The group section repeats the friend logic, but selects entries with "GroupID"
                // and matches on GroupName.
                if (na.keyList.Contains("GroupID"))
                {
                    if (na["GroupName"].ToString().Contains(searchkey))
                    {
                        id1++;
                        DockPanel sDp = new DockPanel();
                        sDp.Height = 30;
                        sDp.Cursor = Cursors.Hand;
                        sDp.MouseEnter += new MouseEventHandler(SDp_MouseEnter);
                        sDp.MouseLeave += new MouseEventHandler(SDp_MouseLeave);

                        Image img = new Image();
                        img.Height = 30;
                        img.Margin = new Thickness(10, 0, 5, 0);
                        img.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));

                        TextBlock tb = new TextBlock();
                        tb.Text = na["GroupName"].ToString();
                        string source = tb.Text;
                        string key = searchkey;
                        // Same red highlighting as the friend rows, applied to the group name.
                        if (!string.IsNullOrEmpty(key))
                        {
                            tb.Text = string.Empty;
                            while (source.IndexOf(key) >= 0)
                            {
                                tb.Inlines.Add(new Run(source.Substring(0, source.IndexOf(key))));
                                tb.Inlines.Add(new Run(key) { Foreground = Brushes.Red });
                                source = source.Substring(source.IndexOf(key) + key.Length);
                            }
                            tb.Inlines.Add(new Run(source));
                        }
                        tb.VerticalAlignment = VerticalAlignment.Center;
                        sDp.Children.Add(img);
                        sDp.Children.Add(tb);
                        sDp.DataContext = na;
                        // Clicking a group result runs the same handler used by the team rows in
                        // the main list.
                        sDp.MouseLeftButtonDown += new MouseButtonEventHandler(groupDp_Click);
                        SheachPanel.Children.Add(sDp);
                    }
                }
            }
            // A separate counter, so each section decides on its own placeholder.
            if (id1 == 0)
            {
                StackPanel nos = new StackPanel();
                nos.Height = 20;
                TextBlock nosd = new TextBlock();
                nosd.Text = "无本地搜索结果";
                nosd.FontSize = 12;
                nosd.HorizontalAlignment = HorizontalAlignment.Center;
                nos.Children.Add(nosd);
                SheachPanel.Children.Add(nos);
            }
        }

        /// <summary>
        /// 发送图片
        /// </summary>
        private void FindPic_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
            // Limits the dialog to jpg, png and bmp files.
            ofd.Filter = "All Image Files|*.jpg;*.png;*.bmp";
            if (ofd.ShowDialog() == true)
            {
                FileStream fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                // Reads the whole file into _imageBinary and records its path. addOwnMsg is called
                // afterwards, so the picture data is set before the message is added.
                _imageBinary = br.ReadBytes((int)fs.Length);
                _imgLocalPath = ofd.FileName;
                br.Close();
                fs.Close();

                // Passes empty text with the kind "picture". The image itself comes from the
                // fields set just above.
                addOwnMsg("", "picture");
                sv.ScrollToEnd();
                newMsg.Focus();
            }
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        private void sendMyMsg_Click(object sender, RoutedEventArgs e)
        {
            // Ignores input that is empty or only whitespace, but sends the untrimmed text
            // otherwise.
            if (string.IsNullOrEmpty(newMsg.Text.Trim())) return;
            addOwnMsg(newMsg.Text, "text");
            // Scrolls to the new message, then clears and refocuses the box for the next one.
            sv.ScrollToEnd();
            newMsg.Text = "";
            newMsg.Focus();
        }

        /// <summary>
        /// 快捷键发送消息 CTRL+Enter
        /// </summary>
        private void sendMyMsg_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter sends the message. Enter alone inserts a line break instead.
            if (e.Key == Key.Return && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                sendMyMsg_Click(sender, e);
            }
            else if(e.Key==Key.Return)
            {
                // Replaces the current selection with a newline, then puts the caret just after
                // it. On Windows NewLine has length 2, so a caret at 5 moves to 7.
                newMsg.SelectedText = Environment.NewLine;
                newMsg.Select(newMsg.SelectionStart + Environment.NewLine.Length, 0);
                // Marks the key as handled so the box does not also process Enter itself.
                e.Handled = true;
            }
        }
    }
}
