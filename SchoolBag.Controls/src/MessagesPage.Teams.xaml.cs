/*
 * Handles the team (group) side of the messages page: creating a team and adding its row to the
 * groups list, inviting friends, leaving, kicking a member, changing a member's remark name and
 * dismissing a team. Each server reply here is judged by its Flag value, with "0" meaning success.
 * On success the page either edits its visual tree directly or calls ReLoad. Team rows are
 * DockPanels whose DataContext is a NameArray for the group, and context-menu handlers find that
 * row again through the menu's placement target. Names registered on SheachStackPanel are also
 * recorded in RegisterNameList so RemoveTeam can unregister the same names, while the invite
 * handlers share OldGroupList, NewSelectList and the finish button's DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Collections;
using SchoolBag.Common;
using System.Collections.Generic;
using System.Linq;

namespace SchoolBag.Controls.MessageCenter
{
    /// <summary>
    /// 消息类
    /// </summary>
    public partial class MessagesPage
    {
        #region 新建群

        /// <summary>
        /// 创建新群
        /// </summary>
        private void NewTeamButton_Click(object sender, RoutedEventArgs e)
        {
            // Trimming before the check rejects a name made only of spaces, and the same trimmed
            // text is what gets sent to the server and shown in the new row.
            if (string.IsNullOrEmpty(newTeamNameTb.Text.Trim()))
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("请填写群名称。", "提示");
                return;
            }
            //向服务器请求“创建新群"
            Json json = IMNotices.AddTeam(newTeamNameTb.Text.Trim(), "", newTeamPersonCountCb.Text.Trim());
            // On "0" the reply must also carry the new GroupID, which every name and the row data
            // below are built from.
            if (json.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("创建群成功。", "提示");

                // 关闭新建群窗口
                this.NewTeamVisibility.Visibility = Visibility.Hidden;

                //添加列表项
                DockPanel dp = new DockPanel();
                // Builds the row in three parts: an avatar image, the group name docked to the
                // top, and a gray status line beneath it.
                dp.Margin = new Thickness(2, 0, 2, 0);
                Image newTeamTopic = new Image();
                newTeamTopic.Width = 30;
                newTeamTopic.Margin = new Thickness(10, 10, 0, 10);
                // The team is created with an empty logo, so the row uses the default avatar
                // image.
                newTeamTopic.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));
                TextBlock txtNewTeamName = new TextBlock();
                txtNewTeamName.Text = newTeamNameTb.Text.Trim();
                txtNewTeamName.SetValue(DockPanel.DockProperty, Dock.Top);
                txtNewTeamName.Margin = new Thickness(5, 10, 0, 0);
                txtNewTeamName.FontSize = 13;

                TextBlock txtType = new TextBlock();
                txtType.Text = "";
                txtType.Margin = new Thickness(5, 0, 0, 0);
                txtType.FontSize = 13;
                txtType.Foreground = new SolidColorBrush(Colors.Gray);

                // WPF names may not contain '-', so the group ID's hyphens become underscores; for
                // example group "a-b" registers its status line as "UserIDa_b".
                this.SheachStackPanel.RegisterName("UserID" + json.GetValue("GroupID").ToString().Replace("-", "_"), txtType);
                // The name is recorded so RemoveTeam can later unregister it and drop it from this
                // list.
                RegisterNameList.Add("UserID" + json.GetValue("GroupID").ToString().Replace("-", "_"));

                dp.Children.Add(newTeamTopic);
                dp.Children.Add(txtNewTeamName);
                dp.Children.Add(txtType);

                Border border = new Border();

                // The border is only a thin top line, added after the row as a separator.
                border.Margin = new Thickness(10, 0, 0, 0);
                border.BorderThickness = new Thickness(0, 1, 0, 0);
                border.BorderBrush = new SolidColorBrush(Colors.LightGray);


                // Builds a one-member list holding the current user, in the key layout the member
                // code reads, so the new team starts with its creator as its only member.
                ArrayList arrRU1 = new ArrayList();
                // 群主为好友，所以类别为 “2”
                arrRU1.Add("UserType");
                arrRU1.Add("Logo");
                arrRU1.Add("NickName");
                arrRU1.Add("UserID");
                arrRU1.Add("UserName");
                arrRU1.Add("RemarkName");
                arrRU1.Add("TeamType");

                ArrayList arrDR1 = new ArrayList();
                arrDR1.Add("2");
                arrDR1.Add("");
                arrDR1.Add("");
                arrDR1.Add(GlobalDataCache.UserID);
                arrDR1.Add(GlobalDataCache.UserLoginName);
                arrDR1.Add("");
                arrDR1.Add("2");
                // The key list and value list are built in matching order, key i with value i, so
                // adding a field means adding to both lists at the same position.
                NameArray narrRU1 = new NameArray(arrRU1, arrDR1);

                ArrayList arrRU = new ArrayList();
                arrRU.Add(narrRU1);

                ArrayList arrR = new ArrayList();
                arrR.Add("GroupName");
                arrR.Add("Logo");
                arrR.Add("Type");
                arrR.Add("GroupID");
                arrR.Add("Person");

                // Person holds the member list built above; inviteJoinTeamMenuItem_Click reads it
                // back to fill OldGroupList.
                ArrayList arrD = new ArrayList();
                arrD.Add(newTeamNameTb.Text.Trim());
                arrD.Add("");
                arrD.Add("2");
                arrD.Add(json.GetValue("GroupID").ToString());
                arrD.Add(arrRU); // teamMemberLists
                NameArray narrR = new NameArray(arrR, arrD);
                // Context-menu handlers read the group back from this DataContext, so it must be
                // set before the menu is attached.
                dp.DataContext = narrR;
                // The kick and remark handlers look the row up by this "groupDp" name to reopen
                // the group, so the name format has to match theirs.
                this.SheachStackPanel.RegisterName("groupDp" + narrR["GroupID"].ToString().Replace("-", "_"), dp);
                RegisterNameList.Add("groupDp" + narrR["GroupID"].ToString().Replace("-", "_"));
                //添加右键菜单
                ContextMenu contextMenu = new ContextMenu();
                // Every team row gets the invite item; the items added after it depend on the Type
                // value.
                contextMenu.Background = Brushes.White;
                MenuItem mnu001 = new MenuItem();
                mnu001.Header = "邀请好友加群";
                mnu001.Icon = new Image()
                {
                    Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)),
                    Width = 12,
                    Height = 12
                };
                mnu001.Click += new RoutedEventHandler(inviteJoinTeamMenuItem_Click);
                contextMenu.Items.Add(mnu001);

                // Type was set to "2" above, so for a newly created team this branch is skipped
                // and no quit item is added.
                if (narrR["Type"].ToString() != "1" && narrR["Type"].ToString() != "2")
                {
                    //非创建人
                    MenuItem mnu002 = new MenuItem();
                    mnu002.Header = "退出";
                    mnu002.Icon = new Image()
                    {
                        Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)),
                        Width = 12,
                        Height = 12
                    };
                    mnu002.Click += new RoutedEventHandler(this.outOfTeamMenuItem_Click);
                    contextMenu.Items.Add(mnu002);
                }

                // With Type "2" the row gets both the dismiss and the edit items.
                if (narrR["Type"].ToString() == "2")
                {
                    MenuItem mnu003 = new MenuItem();
                    mnu003.Header = "解散群";
                    mnu003.Icon = new Image()
                    {
                        Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)),
                        Width = 12,
                        Height = 12
                    };
                    mnu003.Click += new RoutedEventHandler(dismissTeamMenuItem_Click);
                    contextMenu.Items.Add(mnu003);

                    MenuItem mnu005 = new MenuItem();
                    mnu005.Header = "修改群信息";
                    mnu005.Icon = new Image()
                    {
                        Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/UserCenter/add.png", UriKind.RelativeOrAbsolute)),
                        Width = 12,
                        Height = 12
                    };
                    mnu005.Click += new RoutedEventHandler(updateTeamMenuItem_Click);
                    contextMenu.Items.Add(mnu005);
                }
                dp.ContextMenu = contextMenu;

                // HistoryDic is keyed by group ID; an existing entry for the same ID is kept, not
                // replaced.
                if (!HistoryDic.Keys.Contains(narrR["GroupID"].ToString()))
                    HistoryDic.Add(narrR["GroupID"].ToString(), narrR);
                // A left click opens the team through groupDp_Click, and the hover handlers change
                // the base #E7E7E7 background.
                dp.MouseLeftButtonDown += new MouseButtonEventHandler(groupDp_Click);
                dp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E7E7"));
                dp.MouseEnter += new MouseEventHandler(Dp_MouseEnter);
                dp.MouseLeave += new MouseEventHandler(Dp_MouseLeave);
                // The row and then its separator are appended at the end of groupsSp, found by
                // name in SheachStackPanel's name scope.
                StackPanel groupsSp = this.SheachStackPanel.FindName("groupsSp") as StackPanel;
                groupsSp.Children.Add(dp);
                groupsSp.Children.Add(border);

            }
            else
            {
                // On failure nothing is added and the new-team panel stays open.
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show( "创建群失败。", "提示");
            }
        }

        /// <summary>
        /// 关闭新建群反馈界面
        /// </summary>
        private void CloseNewTeamResult_Click(object sender, RoutedEventArgs e)
        {
            //关闭错误提示
            this.NewTeamVisibility.Visibility = Visibility.Hidden;
        }

        #endregion

        #region 邀请好友加群

        /// <summary>
        /// 邀请好友加入群
        /// </summary>
        private void inviteJoinTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Hides every other overlay so only the invite panel shows, then clears anything left
            // from an earlier invite session.
            UpdateTeamMsg.Visibility = Visibility.Hidden;
            SearchVisibility.Visibility = Visibility.Hidden;
            MsgAreaVisibility.Visibility = Visibility.Hidden;
            AddUserVisibility.Visibility = Visibility.Hidden;
            this.NewTeamVisibility.Visibility = Visibility.Hidden;
            InviteJoinTeam.Visibility = Visibility.Visible;
            UserList.Children.Clear();
            SelecteList.Children.Clear();
            OldGroupList.Clear();
            NewSelectList.Clear();

            // The clicked MenuItem's logical parent is the ContextMenu, and the menu's placement
            // target is the row it was opened on.
            DockPanel dp = (System.Windows.Controls.DockPanel)System.Windows.Controls.ContextMenuService.GetPlacementTarget(System.Windows.LogicalTreeHelper.GetParent((MenuItem)(sender as MenuItem)));
            NameArray currentGroup = (NameArray)dp.DataContext;

            // The group ID is kept on the finish button's DataContext, and
            // InviteJoinTeamFinish_Click reads it back as a string.
            InviteJoinTeamFinish.DataContext = (currentGroup["GroupID"]).ToString();
            ArrayList personArr = (ArrayList)currentGroup["Person"];
            // Existing member IDs go into OldGroupList so those members cannot be selected again.
            for (int i = 0; i < personArr.Count; i++)
            {
                NameArray na = (NameArray)personArr[i];
                OldGroupList.Add(na["UserID"].ToString());
            }

            // 好友列表
            Json uFriendsJson = IMCache.UserFriendsDataJson;
            // Friends come from the cached reply, not a new request; if its Flag is not "0" the
            // friend list stays empty.
            if (uFriendsJson.GetValue("Flag").ToString() == "0")
            {
                ArrayList uFriendsData = (ArrayList)uFriendsJson.GetValue("data");
                for (int i = 0; i < uFriendsData.Count; i++)
                {
                    NameArray uFriend = (NameArray)uFriendsData[i];

                    //创建组
                    DockPanel groupDp = new DockPanel();
                    // Each friend group gets a header row, and the groupsSp panel created below
                    // holds that group's friends.
                    groupDp.Height = 30;
                    //创建组详情列表
                    Image groupsImg = new Image();
                    groupsImg.Height = 10;
                    groupsImg.Width = 10;
                    groupsImg.Margin = new Thickness(5, 0, 5, 0);
                    groupsImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
                    TextBlock tbGroup = new TextBlock();
                    tbGroup.Text = uFriend["GroupName"].ToString();
                    tbGroup.VerticalAlignment = VerticalAlignment.Center;
                    groupDp.Children.Add(groupsImg);
                    groupDp.Children.Add(tbGroup);
                    // The header's DataContext is the friend group's ID string.
                    groupDp.DataContext = uFriend["GroupID"].ToString();
                    groupDp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                    groupDp.MouseEnter += new MouseEventHandler(Dp_MouseEnter);
                    groupDp.MouseLeave += new MouseEventHandler(Dp_MouseLeave);
                    StackPanel groupsSp = new StackPanel();

                    groupDp.MouseLeftButtonDown += new MouseButtonEventHandler((sendera, ea) =>
                        {
                            // The arrow image's source stands for the open state: a source ending
                            // in right.png means collapsed, so a click switches to bottom.png and
                            // shows the friends, and the next click reverses it.
                            if (groupsImg.Source.ToString().EndsWith("right.png"))
                            {
                                groupsImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/MessageCenter/bottom.png", UriKind.Relative));
                                groupsSp.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                groupsImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/MessageCenter/right.png", UriKind.Relative));
                                groupsSp.Visibility = Visibility.Collapsed;
                            }
                        });
                    // Friend panels start collapsed, which matches the right.png arrow they start
                    // with.
                    groupsSp.Visibility = Visibility.Collapsed;
                    ArrayList friends = (ArrayList)uFriend["Friends"];
                    for (int j = 0; j < friends.Count; j++)
                    {
                        NameArray narrC = (NameArray)friends[j];
                        // The shown name comes from GetUserName with the trimmed remark and
                        // nickname, plus the user name; the selected list uses the same call.
                        string userName = GetUserName(narrC["RemarkName"].ToString().Trim(), narrC["NickName"].ToString().Trim(), narrC["UserName"].ToString(), true);
                        //创建要显示的记录
                        StackPanel userSp = new StackPanel();
                        userSp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                        userSp.Orientation = Orientation.Horizontal;

                        Image userImg = new Image();
                        userImg.Margin = new Thickness(10, 0, 5, 0);
                        userImg.Height = 25;
                        userImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));

                        userSp.Children.Add(userImg);

                        TextBlock userTb = new TextBlock();
                        userTb.Text = userName;
                        userTb.Width = 150;
                        // The friend's NameArray is kept on the row so
                        // InviteStackPanelAdd_MouseLeftButtonDown can read its UserID and names.
                        userSp.DataContext = narrC;
                        userSp.Children.Add(userTb);
                        userSp.ToolTip = userName;
                        userSp.MouseEnter += new MouseEventHandler(StackPanel_MouseEnter);
                        userSp.MouseLeave += new MouseEventHandler(StackPanel_MouseLeave);

                        //为每条记录添加鼠标左击事件委托，实现单击添加到邀请列表
                        userSp.MouseLeftButtonDown += new MouseButtonEventHandler(InviteStackPanelAdd_MouseLeftButtonDown);
                        groupsSp.Children.Add(userSp);
                    }
                    // Each header is added right before its own panel, so the toggle opens the
                    // panel just below it.
                    UserList.Children.Add(groupDp);
                    UserList.Children.Add(groupsSp);
                }
            }

        }

        /// <summary>
        /// Hover highlight shared by friend rows and selected rows.
        /// </summary>
        void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            sp.Background = Brushes.LightBlue;
        }

        void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            // Restores #f4f3ee, the base color both kinds of rows are created with.
            sp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
        }

        /// <summary>
        /// 左键单击添加成员
        /// </summary>
        void InviteStackPanelAdd_MouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            StackPanel sp = sender as StackPanel;
            NameArray userOrTeamMsg = (NameArray)sp.DataContext;
            string UserID = userOrTeamMsg["UserID"].ToString();
            // Skips users already chosen or already in the team; clicking the same friend twice
            // adds them only once.
            if (!NewSelectList.Contains(UserID) && !OldGroupList.Contains(UserID))
            {
                NewSelectList.Add(UserID);
                StackPanel userSp = new StackPanel();
                userSp.Margin = new Thickness(0.2);
                // The selected row keeps the plain UserID string, which the remove handler uses to
                // take it out of NewSelectList.
                userSp.DataContext = UserID;
                userSp.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#f4f3ee"));
                userSp.Orientation = Orientation.Horizontal;

                Image userImg = new Image();
                userImg.Margin = new Thickness(0, 0, 5, 0);
                userImg.Height = 25;
                userImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/defaultHandImg.png", UriKind.Relative));

                userSp.Children.Add(userImg);

                TextBlock userTb = new TextBlock();
                userTb.Text = GetUserName(userOrTeamMsg["RemarkName"].ToString().Trim(), userOrTeamMsg["NickName"].ToString().Trim(), userOrTeamMsg["UserName"].ToString(), true);
                userTb.Width = 150;
                userTb.VerticalAlignment = VerticalAlignment.Center;
                userSp.Children.Add(userTb);
                // The variable is reused for a second image, the close icon; its DataContext
                // points at the row it removes.
                userImg = new Image();
                userImg.Margin = new Thickness(0, 0, 5, 0);
                userImg.Height = 25;
                userImg.Cursor = Cursors.Hand;
                userImg.ToolTip = "移除";
                userImg.DataContext = userSp;
                userImg.Source = new BitmapImage(new Uri("/SchoolBag.Resource;component/Img/Controls/_close.png", UriKind.Relative));
                userImg.MouseLeftButtonDown += new MouseButtonEventHandler(InviteStackPanelRemove_MouseLeftButtonDown);
                userSp.Children.Add(userImg);

                userSp.MouseEnter += new MouseEventHandler(StackPanel_MouseEnter);
                userSp.MouseLeave += new MouseEventHandler(StackPanel_MouseLeave);

                SelecteList.Children.Add(userSp);
            }

        }

        void InviteStackPanelRemove_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            StackPanel sp = (StackPanel)img.DataContext;
            // The ID and the row are removed together so NewSelectList matches what the panel
            // shows.
            NewSelectList.Remove(sp.DataContext.ToString());
            SelecteList.Children.Remove(sp);
        }

        void InviteStackPanelClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the selection; the friend list and OldGroupList stay for further
            // picking.
            SelecteList.Children.Clear();
            NewSelectList.Clear();
        }

        void InviteJoinTeamClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing resets the friend list, the selection and both ID lists so the next open
            // starts empty.
            InviteJoinTeam.Visibility = Visibility.Hidden;
            UserList.Children.Clear();
            SelecteList.Children.Clear();
            OldGroupList.Clear();
            NewSelectList.Clear();
        }

        void InviteJoinTeamFinish_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected an error is shown and no request is made.
            if (NewSelectList.Count > 0)
            {
                string TeamID = (string)InviteJoinTeamFinish.DataContext;
                // All selected IDs go to the server in one batch call for the group stored on the
                // finish button.
                Json r = IMNotices.batchInviteJoinTeam(NewSelectList, TeamID);
                if (r.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("邀请加入群成功。", "提示");
                    InviteJoinTeam.Visibility = Visibility.Hidden;
                    UserList.Children.Clear();
                    SelecteList.Children.Clear();
                    OldGroupList.Clear();
                    NewSelectList.Clear();
                    // After success the page calls ReLoad; on failure the panel stays open with
                    // the selection kept, and the server's Message is appended to the error.
                    ReLoad();
                }
                else
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("邀请加入群失败:" + r.GetValue("Message").ToString(), "提示");
            }
            else
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("请选择邀请人", "提示");

        }

        #endregion

        #region 退出群

        /// <summary>
        ///退出群
        /// </summary>
        private void outOfTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Same placement-target lookup as the invite handler, here to get the group being
            // left.
            DockPanel dp = (System.Windows.Controls.DockPanel)System.Windows.Controls.ContextMenuService.GetPlacementTarget(System.Windows.LogicalTreeHelper.GetParent((MenuItem)(sender as MenuItem)));
            NameArray currentGroup = (NameArray)dp.DataContext;
            // Sends the group's ID and name, three empty strings, the current user's ID and mode
            // "2"; the kick handler calls the same method with mode "1".
            Json json = IMNotices.OutOfTeam(currentGroup["GroupID"].ToString(), currentGroup["GroupName"].ToString(), "", "", "", SchoolBag.Common.GlobalDataCache.UserID, (2).ToString());
            if (json.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show(string.Format("退出群{0}({1})成功。", currentGroup["GroupName"].ToString(), currentGroup["GroupID"].ToString()), "提示");
                // The row and its registered names are removed only after the server confirms.
                RemoveTeam(dp);
            }
            else
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("退出群失败。" + json.GetValue("Message").ToString(), "提示");
            }
        }

        #endregion

        #region 踢出群

        /// <summary>
        /// 踢人
        /// </summary>
        private void kickOutTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Here the placement target is a member's StackPanel, whose DataContext is that
            // member's NameArray; the group is taken from _toUserId.
            StackPanel sp = (System.Windows.Controls.StackPanel)System.Windows.Controls.ContextMenuService.GetPlacementTarget(System.Windows.LogicalTreeHelper.GetParent((MenuItem)(sender as MenuItem)));
            NameArray userMsg = (NameArray)sp.DataContext;
            // Passes _toUserId as the group, an empty name, the current user's login name, name
            // and ID, the member's trimmed UserID and mode "1".
            Json json = IMNotices.OutOfTeam(_toUserId, "", SchoolBag.Common.GlobalDataCache.UserLoginName, SchoolBag.Common.GlobalDataCache.UserName, SchoolBag.Common.GlobalDataCache.UserID, userMsg["UserID"].ToString().Trim(), (1).ToString());
            if (json.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("踢出成功。", "提示");
                ReLoad();
                // After ReLoad, isReload is set to "1" and the group row is found by the same
                // underscore name used when rows are registered.
                isReload = "1";
                DockPanel dp = SheachStackPanel.FindName("groupDp" + _toUserId.Replace("-", "_")) as System.Windows.Controls.DockPanel;
                // A synthetic left-button press is raised on that row so its click handler runs as
                // if the user clicked it; RaiseEvent needs RoutedEvent set first.
                MouseButtonEventArgs argMouseDown1 = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                argMouseDown1.RoutedEvent = UIElement.MouseLeftButtonDownEvent;
                dp.RaiseEvent(argMouseDown1);
            }
            else
            {
                // On failure the member list is left as it was and the server's Message is shown.
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("踢出失败:" + json.GetValue("Message").ToString(), "提示");
            }
        }

        #endregion

        #region 修改群成员备注名称

        /// <summary>
        /// 修改群成员备注名称
        /// </summary>
        private void changeGroupRemarkMenuItem_Click(object sender, RoutedEventArgs e)
        {
            StackPanel sp = (StackPanel)System.Windows.Controls.ContextMenuService.GetPlacementTarget(System.Windows.LogicalTreeHelper.GetParent((MenuItem)(sender as MenuItem)));
            NameArray userMsg = (NameArray)sp.DataContext;
            // Only a confirmed dialog (ShowDialog returning true) goes on; cancelling does
            // nothing.
            InputMsgButton inputMsgButton = new InputMsgButton(INotifyProperty.Owner, "修改群成员备注名称", "备注名称：","1");
            if (inputMsgButton.ShowDialog() == true)
            {
                string newRemarkName = inputMsgButton.NameText;
                // The new remark applies to the selected member of the group in _toUserId, with
                // mode "1".
                Json json = IMNotices.ChangeGroupRemark(_toUserId, userMsg["UserID"].ToString().Trim(), "1", newRemarkName);
                if (json.GetValue("Flag").ToString() == "0")
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show("修改成功。", "提示");
                    // Uses the same refresh-and-reopen steps as the kick handler so the new remark
                    // shows in the reopened group.
                    ReLoad();
                    isReload = "1";
                    DockPanel dp = SheachStackPanel.FindName("groupDp" + _toUserId.Replace("-", "_")) as System.Windows.Controls.DockPanel;
                    MouseButtonEventArgs argMouseDown1 = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left);
                    argMouseDown1.RoutedEvent = UIElement.MouseLeftButtonDownEvent;
                    dp.RaiseEvent(argMouseDown1);
                }
                else
                {
                    new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("修改失败:" + json.GetValue("Message").ToString(), "提示");
                }
            }
        }
        
        #endregion

        #region 解散群

        /// <summary>
        /// Removes a team row and what is registered for it, with each name built from the group ID
        /// with '-' turned into '_'. Both the leave and dismiss handlers call it after the server
        /// confirms.
        /// </summary>
        private void RemoveTeam(DockPanel dp)
        {
            // groupsSp and historysSp are looked up by name in SheachStackPanel's name scope.
            StackPanel groupsSp = this.SheachStackPanel.FindName("groupsSp") as StackPanel;
            NameArray teamMsg = (NameArray)dp.DataContext;
            // This lookup can return null when the group has no history panel, and the history
            // names are unregistered only when it is found.
            StackPanel historyUsersStackPanel = this.SheachStackPanel.FindName("HistoryUserSpID" + teamMsg["GroupID"].ToString().Replace("-", "_")) as StackPanel;

            StackPanel historysSp = this.SheachStackPanel.FindName("historysSp") as StackPanel;
            historysSp.Children.Remove(historyUsersStackPanel);

            groupsSp.Children.Remove(dp);
            // Each name is unregistered from the name scope and also dropped from
            // RegisterNameList, keeping the two in step.
            this.SheachStackPanel.UnregisterName("UserID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
            RegisterNameList.Remove("UserID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
            this.SheachStackPanel.UnregisterName("groupDp" + teamMsg["GroupID"].ToString().Replace("-", "_"));
            RegisterNameList.Remove("groupDp" + teamMsg["GroupID"].ToString().Replace("-", "_"));

            //如果一个群没有人过 ，删除离线时的数据
            if (historyUsersStackPanel != null)
            {
                this.SheachStackPanel.UnregisterName("HistoryUserID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
                this.SheachStackPanel.UnregisterName("HistoryUserSpID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
                RegisterNameList.Remove("HistoryUserID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
                RegisterNameList.Remove("HistoryUserSpID" + teamMsg["GroupID"].ToString().Replace("-", "_"));
            }
            // The message area is hidden once the team is removed.
            MsgAreaVisibility.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 解散群
        /// </summary>
        private void dismissTeamMenuItem_Click(object sender, RoutedEventArgs e)
        {
            DockPanel dp = (System.Windows.Controls.DockPanel)System.Windows.Controls.ContextMenuService.GetPlacementTarget(System.Windows.LogicalTreeHelper.GetParent((MenuItem)(sender as MenuItem)));
            NameArray currentGroup = (NameArray)dp.DataContext;

            // Dismissing needs only the group ID; the name is used just in the success message.
            Json json = IMNotices.DismissTeam(currentGroup["GroupID"].ToString());
            if (json.GetValue("Flag").ToString() == "0")
            {
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Success).Show(string.Format("解散群{0}({1})成功。", currentGroup["GroupName"].ToString(), currentGroup["GroupID"].ToString()), "提示");
                // Uses the same cleanup as leaving a team.
                RemoveTeam(dp);
            }
            else
            {
                // On failure the row stays and the server's Message is appended to the error.
                new MsgBox(INotifyProperty.Owner, MsgBoxType.Error).Show("解散群失败。" + json.GetValue("Message").ToString(), "提示");
            }
        }

        #endregion
    }
}
