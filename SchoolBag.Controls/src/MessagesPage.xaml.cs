/*
 * Builds and drives the contact side of a messaging page: a group roster with a context menu for
 * each member, and a collapsible friend tree sorted into friend groups. Opening a group or a
 * friend follows one shared sequence. The other panels are hidden, voice clips tracked in htb are
 * stopped and dropped, and an open history window is closed. The clicked row is then highlighted,
 * and the chat is reloaded only when its target differs from _toUserId. Both open handlers read
 * their target from the clicked row's DataContext NameArray, set _toUserId, _toUserType and
 * sendMyMsg.DataContext, and finish with loadLocalMsg. InitFriendsList registers named elements on
 * SheachStackPanel and records them in RegisterNameList, and GetUserName supplies the display
 * names.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SchoolBag.Common;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Media.Effects;
using Microsoft.VisualBasic;

#endregion

namespace SchoolBag.Controls.MessageCenter
{
    public partial class MessagesPage : Page
    {
        #region 群组

        /// <summary>
        /// 群，打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void groupDp_Click(object sender, RoutedEventArgs e)
        {
            // Switches the right-hand area to the message view by hiding the update, search,
            // new-team, add-user and invite panels and the search scroller, before any group data
            // is read.
            UpdateTeamMsg.Visibility = Visibility.Hidden;
            StartRecord.Visibility = Visibility.Hidden;
            SearchVisibility.Visibility = Visibility.Hidden;
            MsgAreaVisibility.Visibility = Visibility.Visible;
            NewTeamVisibility.Visibility = Visibility.Hidden;
            AddUserVisibility.Visibility = Visibility.Hidden;
            SheachScroll.Visibility = Visibility.Hidden;
            InviteJoinTeam.Visibility = Visibility.Hidden;
            // The sender must be a DockPanel whose DataContext is a NameArray carrying GroupID,
            // GroupName, Person and Type; the body reads all four keys without null checks.
            DockPanel dp = sender as DockPanel;
            // Runs before the clicked row is given its white background further down, so that
            // background is set after whatever this call changes.
            ChangeSpBackground();
            // Stops every voice clip still playing from the previous chat before the view
            // switches; each htb entry holds an image, a progress bar and a MediaPlayer in that
            // order.
            if (htb.Count > 0)
            {
                foreach (var item in htb.Keys)
                {
                    List<Object> l = (List<Object>)htb[item];
                    Image img = (Image)l[0];
                    ProgressBar pb = (ProgressBar)l[1];
                    System.Windows.Media.MediaPlayer _mPlayer = (System.Windows.Media.MediaPlayer)l[2];
                    _mPlayer.Stop();
                    // timer is a single shared field rather than one per clip, so it is stopped
                    // inside the loop on every entry.
                    timer.Stop();
                }
                // Keys are copied into a separate list first, because removing entries while
                // enumerating htb.Keys would throw.
                ArrayList tempDeleteArrlist = new ArrayList(htb.Keys);
                for (int q = 0; q < tempDeleteArrlist.Count; q++)
                {
                    htb.Remove(tempDeleteArrlist[q]);
                }
            }
            if (mh != null)
            {
                // The history window is closed only while it is still open; isOpen is cleared
                // either way so the next history request opens a fresh one.
                if (!mh.HistoryClose)
                {
                    mh.Close();
                    mh = null;
                }
                isOpen = false;
            }
            // Paints the opened row white; rows built in InitFriendsList start at #E7E7E7, so
            // white marks the current chat.
            dp.Background = new SolidColorBrush(Colors.White);
            NameArray na00 = dp.DataContext as NameArray;
            // Runs on every click, including a repeat click on the group that is already open,
            // because it comes before the reload check below.
            ChangeMsgTb(na00["GroupID"].ToString(), "");
            // The roster is rebuilt only when a different group is opened or isReload is "1";
            // clicking the already open group keeps its member panel and history as they are.
            if (_toUserId != (dp.DataContext as NameArray)["GroupID"].ToString() || isReload == "1")
            {
                _toUserId = (dp.DataContext as NameArray)["GroupID"].ToString();
                _toUserType = "group";
                // The title icon's DataContext becomes the plain GroupID string rather than the
                // NameArray.
                titleGroupImg.DataContext = (dp.DataContext as NameArray)["GroupID"].ToString();
                titleGroupImg.Visibility = Visibility.Visible;
                // Both member panels are emptied before the new roster is added, so the WrapPanel
                // built below is the only child of groupUsersStackPanel.
                groupUsersStackPanel.Children.Clear();
                onlineStackPanel.Children.Clear();
                newMsg.Text = "";
                // Here the send target is the GroupID string; clicking a member replaces it with
                // that member's NameArray, so whatever reads sendMyMsg.DataContext meets both
                // kinds of value.
                sendMyMsg.DataContext = (dp.DataContext as NameArray)["GroupID"].ToString();
                // Person must be an ArrayList of NameArray entries; each entry needs RemarkName,
                // NickName, UserName, TeamType and UserID.
                ArrayList alPerson = (ArrayList)na00["Person"];
                // The title shows the member count taken from the Person list, for example a group
                // "Math" with 32 entries reads "Math(32人)".
                GroupName.Text = na00["GroupName"].ToString() + "(" + alPerson.Count.ToString() + "人)";
                // Each member occupies a fixed 55 by 70 cell, so names longer than the cell width
                // are cut off rather than widening the grid.
                WrapPanel wp = new WrapPanel();
                wp.ItemHeight = 70;
                wp.ItemWidth = 55;
                wp.HorizontalAlignment = HorizontalAlignment.Center;
                for (int i = 0; i < alPerson.Count; i++)
                {
                    StackPanel sp = new StackPanel();
                    sp.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.Margin = new Thickness(5, 5, 5, 5);
                    Image img = new Image();
                    img.Width = 40;
                    img.Margin = new Thickness(0, 0, 0, 2);
                    // Every member gets the same default avatar; no per-user picture is loaded
                    // here.
                    img.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));
                    TextBlock tb = new TextBlock();

                    NameArray na = (alPerson[i] as NameArray);
                    // Display name falls back from remark to nickname to user name; blank or
                    // whitespace-only values count as missing.
                    if (!string.IsNullOrEmpty(na["RemarkName"].ToString().Trim()))
                        tb.Text = na["RemarkName"].ToString();
                    else if (!string.IsNullOrEmpty(na["NickName"].ToString().Trim()) && string.IsNullOrEmpty(na["RemarkName"].ToString().Trim()))
                        tb.Text = na["NickName"].ToString();
                    else
                        tb.Text = na["UserName"].ToString();
                    tb.FontSize = 11;
                    sp.Children.Add(img);
                    sp.Children.Add(tb);
                    // The member's NameArray is kept on the cell so the click handler and the menu
                    // item handlers can identify which member was chosen.
                    sp.DataContext = alPerson[i] as NameArray;
                    sp.Cursor = Cursors.Hand;
                    sp.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e1)
                    {
                        // Reads the member from the clicked panel rather than the captured loop
                        // variable, so each cell opens its own member.
                        NameArray GroupUsersNa = (sender1 as StackPanel).DataContext as NameArray;
                        sendMyMsg.DataContext = GroupUsersNa;
                        MsgAreaVisibility.Visibility = Visibility.Visible;
                        // Marks the next group open as a reload, so returning to this group
                        // rebuilds its member list even though _toUserId would otherwise still
                        // match.
                        isReload = "1";
                        // The member cell's own sender and event args are passed on to ChatWindow.
                        ChatWindow(sender1, e1);
                    });
                    // na1 is the same NameArray as na, read back from the cell's DataContext.
                    NameArray na1 = sp.DataContext as NameArray;
                    // Type is the current user's standing in this group: "1" gets no member menu
                    // at all, "2" may grant and revoke admin and remove anyone, and "3" may only
                    // remove members whose TeamType is "4".
                    if (na00["Type"].ToString() != "1")//如果是1，什么菜单也没有
                    {
                        ContextMenu cm1 = new ContextMenu();
                        cm1.Background = Brushes.White;
                        // With viewer Type "2", a member whose TeamType is "4" gets the set-admin
                        // item and a member with TeamType "3" gets the cancel-admin item; these
                        // two checks exclude each other.
                        if (na00["Type"].ToString() == "2")
                        {
                            if (na1["TeamType"].ToString() == "4")
                            {
                                MenuItem mi = new MenuItem();
                                mi.Header = "设置为管理员";
                                mi.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                mi.Click += new RoutedEventHandler(setTeamAdminMenuItem_Click);
                                cm1.Items.Add(mi);
                            }
                            if (na1["TeamType"].ToString() == "3")
                            {
                                MenuItem mi = new MenuItem();
                                mi.Header = "取消管理员资格";
                                mi.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                mi.Click += new RoutedEventHandler(cancelTeamAdminMenuItem_Click);
                                cm1.Items.Add(mi);
                            }
                        }
                        // For example, a Type "2" viewer looking at a TeamType "4" member sees
                        // set-admin plus remove, while a Type "3" viewer looking at a TeamType "3"
                        // member gets no remove item.
                        if (na00["Type"].ToString() == "2" || (na00["Type"].ToString() == "3" && na1["TeamType"].ToString() == "4"))
                        {
                            // A member whose TeamType is "2" never gets a remove item, whatever
                            // the viewer's standing.
                            if (na1["TeamType"].ToString() != "2")
                            {
                                MenuItem mi = new MenuItem();
                                mi.Header = "从本群中删除";
                                mi.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                mi.Click += new RoutedEventHandler(kickOutTeamMenuItem_Click);
                                cm1.Items.Add(mi);
                            }
                        }
                        //群成员名片修改备注
                        if (na1["UserID"].ToString() == GlobalDataCache.UserID)
                        {
                            // The remark item appears only on the viewer's own cell, matched by
                            // UserID against GlobalDataCache.UserID.
                            MenuItem mi = new MenuItem();
                            mi.Header = "修改备注信息";
                            mi.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                            mi.Click += new RoutedEventHandler(changeGroupRemarkMenuItem_Click);
                            cm1.Items.Add(mi);
                        }
                        // The menu is attached even when no item was added, such as a Type "3"
                        // viewer on another TeamType "3" member.
                        sp.ContextMenu = cm1;
                    }
                    wp.Children.Add(sp);
                }
                groupUsersStackPanel.Children.Add(wp);
                // Runs after _toUserId and _toUserType have been switched, so it loads the history
                // for the newly opened group.
                loadLocalMsg();
            }
            newMsg.Focus();
            // Clears the reload flag after every open, so a forced rebuild applies to one click
            // only.
            isReload = "0";
        }

        #region "创建新组"
        /// <summary>
        /// Shows the new-team panel in place of the message area and clears the name box;
        /// StartRecord and SheachScroll keep whatever state they already had.
        /// </summary>
        private void newTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            UpdateTeamMsg.Visibility = Visibility.Hidden;
            SearchVisibility.Visibility = Visibility.Hidden;
            MsgAreaVisibility.Visibility = Visibility.Hidden;
            AddUserVisibility.Visibility = Visibility.Hidden;
            NewTeamVisibility.Visibility = Visibility.Visible;
            InviteJoinTeam.Visibility = Visibility.Hidden;
            newTeamNameTb.Text = "";
        }
        #endregion
        #endregion

        #region "好友"
        /// <summary>
        /// 加载好友列表
        /// </summary>
        /// <param name="friendsJson"></param>
        private void InitFriendsList(Json friendsJson)
        {
            // Holds the label names registered during this call only; the check for duplicates is
            // scoped to one build of the tree.
            List<string> tempRegName = new List<string>();
            // Header row for the whole friend section: an arrow image followed by an orange
            // caption.
            DockPanel dp1 = new DockPanel();
            Image friendsImg = new Image();
            friendsImg.Height = 10;
            friendsImg.Width = 10;
            friendsImg.Margin = new Thickness(10, 0, 10, 0);
            friendsImg.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
            TextBlock tb1 = new TextBlock();
            tb1.Text = "好友";
            tb1.Foreground = new SolidColorBrush(Colors.Orange);
            dp1.Children.Add(friendsImg);
            dp1.Children.Add(tb1);
            // The add-group menu is attached to friendVisibility, not to the header row, so it
            // stays reachable while the header is hidden.
            ContextMenu cmm = new ContextMenu();
            cmm.Background = Brushes.White;
            MenuItem addMenuItem = new MenuItem();
            addMenuItem.Header = "添加分组";
            addMenuItem.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
            addMenuItem.Click += new RoutedEventHandler(addMenuItem_Click);
            cmm.Items.Add(addMenuItem);
            friendVisibility.ContextMenu = cmm;
            StackPanel friendsSp = new StackPanel();
            // This toggle uses Hidden, which keeps the space, whereas the per-group lists below
            // toggle with Collapsed.
            dp1.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e)
            {
                if (friendsSp.Visibility == Visibility.Hidden)
                {
                    friendsSp.Visibility = Visibility.Visible;
                    friendsImg.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/down.png", UriKind.Relative));
                }
                else
                {
                    friendsSp.Visibility = Visibility.Hidden;
                    friendsImg.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
                }
            });
            // A Hidden element takes no mouse input, so the header's toggle cannot be triggered
            // while dp1 stays hidden.
            dp1.Visibility = Visibility.Hidden;
            friendsSp.Visibility = Visibility.Hidden;
            // Only user type "2" sees the friend groups expanded at start; the header row itself
            // stays hidden.
            if (TypeVisibility == "2")//判断用户类型
            {
                friendsSp.Visibility = Visibility.Visible;
            }
            // Names registered here are also kept in RegisterNameList; registering the same name
            // twice in one scope throws, so the list presumably lets the names be unregistered
            // before the tree is rebuilt.
            SheachStackPanel.RegisterName("friendsSp", friendsSp);
            RegisterNameList.Add("friendsSp");
            // Flag "0" means the friend data is present; any other value leaves the friend section
            // with no groups.
            if (friendsJson.GetValue("Flag").ToString() == "0")
            {
                // data must be an ArrayList of group NameArrays, each with Type, GroupName,
                // GroupID and Friends.
                ArrayList alMyFriends = (ArrayList)friendsJson.GetValue("data");

                for (int i = 0; i < alMyFriends.Count; i++)
                {
                    DockPanel dpGroups = new DockPanel();
                    NameArray groupsArray = (alMyFriends[i] as NameArray);
                    // Groups with Type "0" get no group menu and their friends get no menu, so the
                    // default group cannot be renamed, deleted or have friends moved out.
                    if (groupsArray["Type"].ToString() != "0")
                    {
                        // The group menu offers rename and delete, wired to
                        // renameGroupMenuItem_Click and delGroupMenuItem_Click.
                        ContextMenu cm = new ContextMenu();
                        cm.Background = Brushes.White;
                        MenuItem menuItemRename = new MenuItem();
                        menuItemRename.Header = "修改组名称";
                        menuItemRename.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/IM/修改名称.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                        menuItemRename.Click += new RoutedEventHandler(renameGroupMenuItem_Click);
                        cm.Items.Add(menuItemRename);

                        MenuItem menuItem = new MenuItem();
                        menuItem.Header = "删除该组";
                        menuItem.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                        menuItem.Click += new RoutedEventHandler(delGroupMenuItem_Click);
                        cm.Items.Add(menuItem);

                        dpGroups.ContextMenu = cm;
                    }
                    // Group header layout: a 10 by 10 arrow image at index 0 and the group name
                    // TextBlock at index 1; the move submenu reads the name from index 1.
                    Image imgGroups = new Image();
                    imgGroups.Height = 10;
                    imgGroups.Width = 10;
                    imgGroups.Margin = new Thickness(10, 0, 10, 0);
                    imgGroups.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
                    TextBlock tbGroups = new TextBlock();
                    tbGroups.Text = groupsArray["GroupName"].ToString();
                    dpGroups.Children.Add(imgGroups);
                    dpGroups.Children.Add(tbGroups);
                    // The group header's DataContext is the GroupID string; the move submenu
                    // compares against it to leave out the friend's current group.
                    dpGroups.DataContext = groupsArray["GroupID"].ToString();
                    // Rows start grey (#E7E7E7), with hover handled by Dp_MouseEnter and
                    // Dp_MouseLeave.
                    dpGroups.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                    dpGroups.MouseEnter += new MouseEventHandler(Dp_MouseEnter);
                    dpGroups.MouseLeave += new MouseEventHandler(Dp_MouseLeave);
                    StackPanel groupsSp = new StackPanel();
                    // Clicking the header expands or collapses only this group's list and swaps
                    // its arrow between right and down.
                    dpGroups.MouseLeftButtonDown += new MouseButtonEventHandler(delegate(object sender1, MouseButtonEventArgs e)
                    {
                        if (groupsSp.Visibility == Visibility.Collapsed)
                        {
                            groupsSp.Visibility = Visibility.Visible;
                            imgGroups.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/down.png", UriKind.Relative));
                        }
                        else
                        {
                            groupsSp.Visibility = Visibility.Collapsed;
                            imgGroups.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
                        }
                    });
                    // Every group starts collapsed, whatever the user type.
                    groupsSp.Visibility = Visibility.Collapsed;
                    // Friends must be an ArrayList of friend NameArrays with RemarkName, NickName,
                    // UserName and UserID.
                    ArrayList alFriends = (ArrayList)groupsArray["Friends"];

                    for (int j = 0; j < alFriends.Count; j++)
                    {
                        DockPanel dpUser = new DockPanel();
                        dpUser.Margin = new Thickness(2, 0, 2, 0);
                        NameArray na = (alFriends[j] as NameArray);
                        {
                            Image img = new Image();
                            img.Width = 30;
                            img.Margin = new Thickness(10, 10, 0, 10);

                            img.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));

                            TextBlock tb = new TextBlock();
                            // Trimmed remark and nickname are passed with type true, so a friend
                            // with remark "Mom" and nickname "Lily" shows as "Mom(Lily)".
                            tb.Text = GetUserName(na["RemarkName"].ToString().Trim(), na["NickName"].ToString().Trim(), na["UserName"].ToString(), true);
                            tb.SetValue(DockPanel.DockProperty, Dock.Top);
                            tb.Margin = new Thickness(5, 10, 0, 0);
                            tb.FontSize = 13;
                            // Starts as an empty grey line under the name, and is the element
                            // registered by name below.
                            TextBlock tb2 = new TextBlock();
                            tb2.Text = "";
                            tb2.Margin = new Thickness(5, 0, 0, 0);
                            tb2.FontSize = 13;
                            tb2.Foreground = new SolidColorBrush(Colors.Gray);
                            // One friend can sit in several groups, so each UserID label is
                            // registered only once; a second RegisterName with the same name would
                            // throw. Dashes are replaced because a registered name may not contain
                            // them.
                            if (!tempRegName.Contains("UserID" + na["UserID"].ToString().Replace("-", "_")))
                            {
                                SheachStackPanel.RegisterName("UserID" + na["UserID"].ToString().Replace("-", "_"), tb2);
                                // For a friend listed in two groups, only the label in the first
                                // group is registered, for example "UserIDa_b" for UserID "a-b";
                                // the second label has no name.
                                RegisterNameList.Add("UserID" + na["UserID"].ToString().Replace("-", "_"));
                                tempRegName.Add("UserID" + na["UserID"].ToString().Replace("-", "_"));
                            }
                            dpUser.Children.Add(img);
                            dpUser.Children.Add(tb);
                            dpUser.Children.Add(tb2);
                            // The divider is created for every friend, including those in the
                            // default group, and added after the row.
                            Border divider = new Border();
                            divider.Margin = new Thickness(10, 0, 0, 0);
                            divider.BorderThickness = new Thickness(0, 1, 0, 0);
                            divider.BorderBrush = new SolidColorBrush(Colors.LightGray);
                            // The friend's NameArray sits on the row for friendDp_Click and for
                            // the remark, move and delete handlers.
                            dpUser.DataContext = na;

                            if (groupsArray["Type"].ToString() != "0")
                            {
                                ContextMenu cm1 = new ContextMenu();
                                cm1.Background = Brushes.White;
                                MenuItem remarkName = new MenuItem();
                                remarkName.Header = "修改备注";
                                remarkName.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/IM/修改名称.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                remarkName.Click += new RoutedEventHandler(renameMenuItem_Click);
                                cm1.Items.Add(remarkName);

                                if (groupsArray["Type"].ToString() != "0")//暂不允许移动默认好友
                                {
                                    MenuItem move = new MenuItem();
                                    move.Header = "移动好友至";
                                    move.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/IM/移动联系人.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                    // The friend's NameArray is stored on the move item so the
                                    // MouseEnter handler can read it back from its sender.
                                    move.DataContext = na;
                                    // The submenu is filled on every MouseEnter without clearing
                                    // earlier items.
                                    move.MouseEnter += new MouseEventHandler(delegate(object sender2, MouseEventArgs e)
                                    {
                                        MenuItem ctm = sender2 as MenuItem;
                                        NameArray ne = ctm.DataContext as NameArray;
                                        if (ne != null)
                                        {
                                            // friendsSp alternates header DockPanel and friend
                                            // StackPanel, so the group at index k has its friends
                                            // at index k + 1.
                                            for (int k = 0; k < friendsSp.Children.Count; k += 2)
                                            {
                                                // Leaves out the friend's own group: for a friend in
                                                // group "g2" under headers "g1", "g2" and "g3", the
                                                // submenu lists "g1" and "g3".
                                                if ((groupsArray["GroupID"].ToString() != (friendsSp.Children[k] as DockPanel).DataContext.ToString()))
                                                {
                                                    MenuItem temp = new MenuItem();
                                                    // The name and id come from the group's header row, which an empty group has too.
                                                    temp.Header = ((friendsSp.Children[k] as DockPanel).Children[1] as TextBlock).Text;
                                                    // The target GroupID string goes into DataContext
                                                    // and the friend's NameArray into Tag; these are
                                                    // what moveMenuItemSub_Click has available.
                                                    temp.DataContext = (friendsSp.Children[k] as DockPanel).DataContext;
                                                    temp.Click += new RoutedEventHandler(moveMenuItemSub_Click);
                                                    temp.Background = Brushes.White;
                                                    temp.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/shifang.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                                    temp.Tag = na;
                                                    ctm.Items.Add(temp);
                                                }
                                            }
                                            // Written for groups held as StackPanels; here friendsSp starts with a header
                                            // DockPanel, so the loop does not run.
                                            for (int k = 0; friendsSp.Children[k] is StackPanel && k < (friendsSp.Children[k] as StackPanel).Children.Count; k += 2)
                                            {
                                                if (((((friendsSp.Children[k] as StackPanel).Children[0] as DockPanel).DataContext as NameArray)["GroupID"].ToString() != (ne)["GroupID"].ToString()) && ((friendsSp.Children[k] as StackPanel).Children[k + 1] as DockPanel).Background == Brushes.White && ((friendsSp.Children[k] as StackPanel).Children[k + 1] as DockPanel).Visibility == Visibility.Visible)
                                                {
                                                    MenuItem temp = new MenuItem();
                                                    temp.Header = (((friendsSp.Children[k] as StackPanel).Children[0] as DockPanel).DataContext as NameArray)["GroupName"] + "";
                                                    temp.DataContext = ((friendsSp.Children[k] as StackPanel).DataContext as NameArray)["GroupID"];
                                                    temp.Click += new RoutedEventHandler(moveMenuItemSub_Click);
                                                    temp.Background = Brushes.White;
                                                    temp.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/MessageCenter/shifang.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                                    temp.Tag = na;
                                                    ctm.Items.Add(temp);
                                                }
                                            }
                                        }
                                    });
                                    cm1.Items.Add(move);
                                }

                                // Delete is offered only outside the default group, like the other
                                // friend items.
                                MenuItem delMenuItem = new MenuItem();
                                delMenuItem.Header = "删除好友";
                                delMenuItem.Icon = new Image() { Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/IM/删除好友.png", UriKind.RelativeOrAbsolute)), Width = 12, Height = 12 };
                                delMenuItem.Click += new RoutedEventHandler(delMenuItem_Click);
                                cm1.Items.Add(delMenuItem);
                                dpUser.ContextMenu = cm1;
                            }
                            // A left click anywhere on the row opens the private chat with that
                            // friend.
                            dpUser.MouseLeftButtonDown += new MouseButtonEventHandler(friendDp_Click);
                            dpUser.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                            dpUser.MouseEnter += new MouseEventHandler(Dp_MouseEnter);
                            dpUser.MouseLeave += new MouseEventHandler(Dp_MouseLeave);

                            // Friend rows and dividers go into this group's own list, not into
                            // friendsSp.
                            groupsSp.Children.Add(dpUser);
                            // Each friend row is followed by a divider Border, so groupsSp also
                            // alternates row and divider.
                            groupsSp.Children.Add(divider);
                        }
                    }
                    // The header is added before its list, which keeps the header-then-list
                    // pairing that the move submenu walks in steps of two.
                    friendsSp.Children.Add(dpGroups);
                    friendsSp.Children.Add(groupsSp);
                }
            }

            // The friend section is appended after whatever SheachStackPanel already holds.
            SheachStackPanel.Children.Add(dp1);
            SheachStackPanel.Children.Add(friendsSp);

        }
        /// <summary>
        /// 好友--打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void friendDp_Click(object sender, RoutedEventArgs e)
        {
            // Follows the same switch sequence as groupDp_Click; the sender must be a friend row
            // whose DataContext is a NameArray with UserID, RemarkName, NickName and UserName.
            DockPanel dp = sender as DockPanel;
            UpdateTeamMsg.Visibility = Visibility.Hidden;
            SearchVisibility.Visibility = Visibility.Hidden;
            MsgAreaVisibility.Visibility = Visibility.Visible;
            NewTeamVisibility.Visibility = Visibility.Hidden;
            AddUserVisibility.Visibility = Visibility.Hidden;
            SheachScroll.Visibility = Visibility.Hidden;
            InviteJoinTeam.Visibility = Visibility.Hidden;

            ChangeSpBackground();
            // Stops and discards every tracked voice clip, as the group handler does, before a
            // different chat is shown.
            if (htb.Count > 0)
            {
                foreach (var item in htb.Keys)
                {
                    List<Object> l = (List<Object>)htb[item];
                    Image img = (Image)l[0];
                    ProgressBar pb = (ProgressBar)l[1];
                    System.Windows.Media.MediaPlayer _mPlayer = (System.Windows.Media.MediaPlayer)l[2];
                    _mPlayer.Stop();
                    timer.Stop();
                }
                ArrayList tempDeleteArrlist = new ArrayList(htb.Keys);
                for (int q = 0; q < tempDeleteArrlist.Count; q++)
                {
                    htb.Remove(tempDeleteArrlist[q]);
                }
            }
            if (mh != null)
            {
                if (!mh.HistoryClose)
                {
                    // isOpen is cleared on both paths, so a history window that has already closed
                    // still allows a new one to open.
                    isOpen = false;
                    mh.Close();
                    mh = null;
                }
                isOpen = false;
            }
            dp.Background = new SolidColorBrush(Colors.White);
            NameArray na00 = dp.DataContext as NameArray;
            // Private chats allow voice recording, while a group chat hides this control.
            StartRecord.Visibility = Visibility.Visible;
            // Like the group handler, this runs on every click, before the reload check.
            ChangeMsgTb(na00["UserID"].ToString(), "");
            titleGroupImg.Visibility = Visibility.Hidden;
            // Shows the one-to-one chat area and hides the group member panel that the group view
            // uses.
            chatSp.Visibility = Visibility.Visible;
            groupUsersSp.Visibility = Visibility.Hidden;
            titleGroupImg.Source = new BitmapImage(new Uri(@"/SchoolBag.Resource;component/Img/UserListBox/left.png", UriKind.Relative));
            // Reloads the private chat only when a different user is chosen; clicking the open
            // chat keeps its history and typed text.
            if (_toUserId != (dp.DataContext as NameArray)["UserID"].ToString())
            {
                _toUserId = (dp.DataContext as NameArray)["UserID"].ToString();
                _toUserType = "user";
                // The title uses the same remark(nickname) form as the friend list row.
                GroupName.Text = GetUserName(na00["RemarkName"].ToString().Trim(), na00["NickName"].ToString().Trim(), na00["UserName"].ToString(), true);
                groupUsersStackPanel.Children.Clear();
                onlineStackPanel.Children.Clear();
                newMsg.Text = "";
                // For a private chat, the send target is the friend's UserID string.
                sendMyMsg.DataContext = (dp.DataContext as NameArray)["UserID"].ToString();
                // Called after the target fields are switched, so the history loaded is for the
                // newly opened friend.
                loadLocalMsg();
            }
            newMsg.Focus();
        }
        /// <summary>
        /// Builds the shown friend name: remark first, with the nickname in brackets when type is
        /// true, for example remark "Mom" and nickname "Lily" give "Mom(Lily)"; without a remark
        /// the nickname, then the user name.
        /// </summary>
        private string GetUserName(string RemarkName, string NickName, string UserName, bool type)
        {
            // IsNullOrEmpty does not treat whitespace as empty, so callers trim remark and
            // nickname before passing them in.
            string str = "";
            if (!string.IsNullOrEmpty(RemarkName))
            {
                // With type false only the remark is returned, so "Mom" and "Lily" give "Mom".
                if (!string.IsNullOrEmpty(NickName) && type)
                    str = RemarkName + "(" + NickName + ")";
                else
                    str = RemarkName;
            }
            else
            {
                // With no remark and no nickname the user name is returned as given, even if it is
                // empty.
                if (!string.IsNullOrEmpty(NickName))
                    str = NickName;
                else
                    str = UserName;
            }
            return str;
        }
        #endregion
    }
}
