using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Effects;
using SchoolbagControl;
using System.Windows.Media.Animation;
using System.Windows.Forms;
using System.Collections;

using SchoolbagControl.Common;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.SBService;
using SchoolbagControl.Control;
using SchoolbagControl.Model.MessageData;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 消息列表
    /// </summary>
    public partial class MessageListViewModel : NotificationObject
    {
        /// <summary>
        /// 当前界面
        /// </summary>
        static public System.Windows.Controls.UserControl _ThisWin = null;
        #region Message类
        /// <summary>
        /// 消息
        /// </summary>
        public class Message : NotificationObject
        {
            /// <summary>
            /// Mess must be assigned before Flag below, because the Flag setter writes through to
            /// Mess.Flag and would hit a null Mess otherwise.
            /// </summary>
            public Message(Msg_Message msg, bool ischeck,string flag)
            {
                this.Mess = msg;
                this.IsCheck = ischeck;
                this.Flag = flag;
            }

            /// <summary>
            /// 已读未读
            /// </summary>
            public string Flag
            {
                // The flag lives on the wrapped Msg_Message rather than in this object, so every
                // wrapper around the same instance sees the change. "1" marks unread and "2" read.
                get { return Mess.Flag; }
                set
                {
                    Mess.Flag = value;
                    this.RaisePropertyChanged("Flag");
                }
            }
            /// <summary>
            /// 消息
            /// </summary>
            private Msg_Message _Mess;               //消息
            public Msg_Message Mess
            {
                get { return this._Mess; }
                set
                {
                    this._Mess = value;
                    this.RaisePropertyChanged("Mess");
                }
            }

            /// <summary>
            /// 是否选中
            /// </summary>
            private bool _IsCheck;          //是否选中
            public bool IsCheck
            {
                get { return this._IsCheck; }
                set
                {
                    this._IsCheck = value;
                    this.RaisePropertyChanged("IsCheck");
                }
            }

            private string flagField;
        }
        #endregion

        #region 数据集合
        /// <summary>
        /// 消息集合 
        /// </summary>
        public ObservableCollection<Message> Mess { get; set; }
        /// <summary>
        /// 未读消息集合
        /// </summary>
        public ObservableCollection<Message> UnreadMess { get; set; }

        /// <summary>
        /// Points at either Mess or UnreadMess. Callers reassign it whenever the shown collection
        /// is replaced, since the view binds to this reference.
        /// </summary>
        private IEnumerable _ListItem;
        /// <summary>
        /// 读取集合
        /// </summary>
        public IEnumerable ListItem
        {
            get { return _ListItem; }
            set 
            {
                this._ListItem = value; RaisePropertyChanged("ListItem");
            }
        }
        
        private bool _IsAllSelect;
        /// <summary>
        /// 全选
        /// </summary>
        public bool IsAllSelect
        {
            get { return _IsAllSelect; }
            set { this._IsAllSelect = value; RaisePropertyChanged("IsAllSelect"); }
        }

        private Message _SelectItem;
        /// <summary>
        /// 选择的数据
        /// </summary>
        public Message SelectItem
        {
            get { return _SelectItem; }
            set { this._SelectItem = value; RaisePropertyChanged("SelectItem"); }
        }

        private bool _IsChecked;
        /// <summary>
        /// 切换未读消息标识
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            // Setting this clears msgID and starts a service request, even when the value does not
            // change.
            set 
            {
                this._IsChecked = value; RaisePropertyChanged("IsChecked");
                msgID = null;
                Refurbish();
            }
        }
        #endregion

        #region 显示内容
        private Visibility _BorderVisibility;
        /// <summary>
        /// 无信息提示集合
        /// </summary>
        public Visibility BorderVisibility
        {
            get { return _BorderVisibility; }
            set { this._BorderVisibility = value; RaisePropertyChanged("BorderVisibility"); }
        }

        private Visibility _ListVisibility;
        /// <summary>
        /// 集合展示
        /// </summary>
        public Visibility ListVisibility
        {
            get { return _ListVisibility; }
            set { this._ListVisibility = value; RaisePropertyChanged("ListVisibility"); }
        }

        private string _bottomText;
        public string BottomText
        {
            get { return _bottomText; }
            set { this._bottomText = value; RaisePropertyChanged("BottomText"); }
        }

        private Visibility _bottomVisibility;
        public Visibility BottomVisibility
        {
            get { return _bottomVisibility; }
            set { this._bottomVisibility = value; RaisePropertyChanged("BottomVisibility"); }
        }
        #endregion

        private void EventInit()
        {
            RefurbishCommand = RefurbishCommand ?? new RelayCommand(() => Refurbish());
            NextPageCommand = NextPageCommand ?? new RelayCommand(() => NextPage());
            LoadedCommand = LoadedCommand ?? new RelayCommand(obj => Loaded());
            HiddenCommand = HiddenCommand ?? new RelayCommand(() => Hidden());
            MsgDelCommand = MsgDelCommand ?? new RelayCommand(() => MsgDel());
            GetDetailCommand = GetDetailCommand ?? new RelayCommand(() => GetDetail());
            cbox_Click_1Command = cbox_Click_1Command ?? new RelayCommand(()=>cbox_Click_1());
            UnreadCommand = UnreadCommand ?? new RelayCommand(() => UnreadMsg());
            AllMsgCommand = AllMsgCommand ?? new RelayCommand(() => AllMsg());
        }

        /// <summary>
        /// 获取所有命令
        /// </summary>
        public  RelayCommand AllMsgCommand { get; set; }
        /// <summary>
        /// 获取未读命令
        /// </summary>
        public RelayCommand UnreadCommand { get; set; }
        /// <summary>
        /// 刷新
        /// </summary>
        public  RelayCommand RefurbishCommand { get; set; }
        /// <summary>
        /// 下一页
        /// </summary>
        public RelayCommand NextPageCommand { get; set; }
        /// <summary>
        /// 载入
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 隐藏
        /// </summary>
        public RelayCommand HiddenCommand { get; set; }
        /// <summary>
        /// 全选
        /// </summary>
        public RelayCommand cbox_Click_1Command { get; set; }
        /// <summary>
        /// 删除
        /// </summary>
        public RelayCommand MsgDelCommand { get; set; }
        /// <summary>
        /// 查看消息详细
        /// </summary>
        public RelayCommand GetDetailCommand { get; set; }

        Model.Interface.IMessage messInterface = new MessageServiceBeta();
        /// <summary>
        /// 待删除集合
        /// </summary>
        public List<Message> toBeDel = new List<Message>();
        /// <summary>
        /// These are static, so they are shared by every instance and outlive it. A null msgID
        /// means a first load that replaces the collection. A non-null msgID means the callback
        /// appends to the existing collection.
        /// </summary>
        static string msgID = null;
        static int UnreadMsgPage = 1;
        static int AllMsgPage = 1;
        /// <summary>
        /// Starts true, so the unread view is the default.
        /// </summary>
        static bool IsUnread = true;
        public MessageListViewModel(System.Windows.Controls.UserControl win)
        {
            // The window is stored in a static field, so the last instance constructed wins.
            _ThisWin = win;
            EventInit();
        }
        public MessageListViewModel()
        {
            EventInit();
        }
        #region 刷新
        /// <summary>
        /// 刷新
        /// </summary>
        private void Refurbish()
        {
            try
            {
                if (Mess == null)
                {
                    Mess = new ObservableCollection<Message>();
                }

                Msg_Message model = new Msg_Message();
                if (IsUnread)
                {
                    if (UnreadMess == null || UnreadMess.Count == 0)
                        model = new Msg_Message();
                    else
                        model = UnreadMess[0].Mess;
                }
                else
                {
                    if (Mess == null || Mess.Count == 0)
                        model = new Msg_Message();
                    else
                        model = Mess[0].Mess;
                }
                // The subscription comes before the call so the completion cannot arrive with no
                // handler attached.
                messInterface.GetNewMessagesCompletedEvent +=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetNewMessagesCompletedEvent);
                messInterface.GetNewMessages(true, model.MessageID, Mess.Count);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("刷新消息");
            }
        }

        /// <summary>
        /// 获取刷新消息回调
        /// </summary>
        void messInterface_GetNewMessagesCompletedEvent(object sender, System.EventArgs e)
        {
            messInterface.GetNewMessagesCompletedEvent -=
                 new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetNewMessagesCompletedEvent);
            CompleteEventArgs ex = e as CompleteEventArgs;
            if (ex.Error != null || ex.Result == null)
            {
                return;
            }
            Msg_ReusltUnReadMessage res = ex.Result as Msg_ReusltUnReadMessage;
            if (msgID != null)
            {
                if (res.Message.Length == 0 || res.Message == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "";
                    return;
                }
            }

            int newCount = 0;
            // Walks the page from last to first, inserting each at index 0, so the page keeps its
            // server order at the top. Example: for new A,B,C, inserting C, then B, then A leaves
            // A,B,C.
            for (int i = res.Message.Length - 1; i >= 0; i--)
            {
                try
                {
                    // SingleOrDefault throws if an ID appears twice. The empty catch skips that
                    // item and goes on.
                    Message mess = Mess.Where(m => m.Mess.MessageID == res.Message[i].MessageID).SingleOrDefault();
                    if (mess == null)
                    {
                        Mess.Insert(0, new Message(res.Message[i], false,res.Message[i].Flag));
                    }
                }
                catch
                { }
                if (IsUnread && res.Message[i].Flag == "1")                  //未读消息
                {
                    // Reads the flag from the copy held in Mess, not from the server copy. A
                    // message already marked read locally ("2") is therefore not put back into the
                    // unread list.
                    if (Mess.Where(m => m.Mess.MessageID == res.Message[i].MessageID).SingleOrDefault().Flag == "1")   //未读才添加
                    {
                        Message u_Mess = UnreadMess.Where(m => m.Mess.MessageID == res.Message[i].MessageID).SingleOrDefault();
                        if (u_Mess == null)
                        {
                            UnreadMess.Insert(0, new Message(res.Message[i], false, res.Message[i].Flag));
                            newCount++;
                        }
                    }
                }
            }
            //更新未读数量
            DataCacheHelper.UnrendMess = newCount + DataCacheHelper.UnrendMess;

            #region 处理是否显示提示信息
            if (IsUnread)                                                                      //未读消息
            {
                if (UnreadMess.Count == 0 || UnreadMess == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "没有更多未读";
                    BorderVisibility = Visibility.Visible;
                    ListVisibility = Visibility.Hidden;
                }
                else
                {
                    // Only shows "load more" while the end-of-list text is absent, so a refresh
                    // does not undo a reached end.
                    if (UnreadMess.Count >= (DataCacheHelper.Rows))
                    {
                        if (BottomText != "没有更多未读")
                        {
                            BottomVisibility = Visibility.Visible;
                            BottomText = "加载更多";
                        }
                    }
                    BorderVisibility = Visibility.Hidden;
                    ListVisibility = Visibility.Visible;
                }
            }
            else                                                                                //全部消息
            {

                if (Mess.Count == 0 || Mess == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "没有更多消息";
                    BorderVisibility = Visibility.Visible;
                    ListVisibility = Visibility.Hidden;
                }
                else
                {
                    if (Mess.Count >= (DataCacheHelper.Rows))
                    {
                        if (BottomText != "没有更多消息")
                        {
                            BottomVisibility = Visibility.Visible;
                            BottomText = "加载更多";
                        }
                    }
                    BorderVisibility = Visibility.Hidden;
                    ListVisibility = Visibility.Visible;
                }
            }
            #endregion
        }
        #endregion
        #region 消息各事件

        /// <summary>
        /// 隐藏消息
        /// </summary>
        private void Hidden()
        {
            try
            {
                // Clears the fetch flag before hiding the panel.
                DataCacheHelper.IsGetMsg = false;
                DataCacheHelper.CurrentMainPage2.CommHide();
            }
            catch (Exception e)
            {
                CommonHelp.Log("隐藏消息", e);
            }
        }

        /// <summary>
        /// 全选
        /// </summary>
        private void cbox_Click_1()
        {
            try
            {
                if (IsUnread)
                {
                    if (UnreadMess != null && UnreadMess.Count > 0)
                    {
                        // Applies to the collection currently shown only. Items in the other view
                        // keep their check state.
                        bool? b = IsAllSelect;
                        foreach (Message m in UnreadMess)
                        {
                            m.IsCheck = (bool)b;
                        }
                    }
                    
                }
                else
                {
                    if (Mess != null && Mess.Count > 0)
                    {
                        bool? b = IsAllSelect;
                        foreach (Message m in Mess)
                        {
                            m.IsCheck = (bool)b;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("全选消息", ex);
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void MsgDel()
        {
            try
            {
                if (IsUnread)
                {
                    if (UnreadMess == null || UnreadMess.Count == 0)
                    {
                        WinBox winbox = new WinBox("当前没有未读消息", "提示", 1, 1, "确 定", "取 消", 61, 61);
                        winbox.ShowDialog();
                        return;
                    }
                }
                if (!IsUnread)
                {
                    if (Mess == null || Mess.Count == 0)
                    {
                        WinBox winbox = new WinBox("当前没有消息", "提示", 1, 1, "确 定", "取 消", 61, 61);
                        winbox.ShowDialog();
                        return;
                    }
                }
                string ids = null;
                if (!IsUnread)
                {
                    foreach (Message m in Mess)
                    {
                        // toBeDel grows here before confirmation. It is reset on cancel and in the
                        // success callback.
                        if (m.IsCheck) { ids += string.Format("{0},", m.Mess.MessageID); toBeDel.Add(m); }
                    }
                }
                else
                {
                    foreach (Message m in UnreadMess)
                    {
                        if (m.IsCheck) { ids += string.Format("{0},", m.Mess.MessageID); toBeDel.Add(m); }
                    }
                }


                // Null here means no item was checked, because += on a null string only produces
                // text once an ID is appended.
                if (string.IsNullOrEmpty(ids))
                {
                    new WinBox("请选择要删除的数据", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                    return;
                }
                else
                {
                    WinBox winbox = new WinBox("确认删除这些数据？", "提示", 3, 1, "确 定", "取 消", 61, 61);
                    winbox.ShowDialog();
                    if (!winbox.IsYes) { toBeDel = new List<Message>(); return; }
                }
                ids = ids.Remove(ids.LastIndexOf(","), 1);
                MsgRequest_DelMessages mrbs = new MsgRequest_DelMessages();
                MsgRequestHeader head = new MsgRequestHeader();
                head.Token = DataCacheHelper.UserInfo.UserTicket;
                mrbs.Header = head;
                mrbs.IDs = ids.ToString();
                // The handler is added per request and removed in the callback, so each request
                // fires it once and handlers do not pile up.
                messInterface.DeleteMsgCompletedEvent +=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_DeleteMsgCompletedEvent);
                messInterface.DeleteMsg(mrbs);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除消息", ex);
            }
        }

        /// <summary>
        /// 删除消息回调
        /// </summary>
        void messInterface_DeleteMsgCompletedEvent(object sender, EventArgs e)
        {
            try
            {
                messInterface.DeleteMsgCompletedEvent -=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_DeleteMsgCompletedEvent);
                CompleteEventArgs ex = e as CompleteEventArgs;
                if (ex.Error != null || ex.Result == null)
                {
                    return;
                }
                Model.MessageData.Messages model = ex.Result as Model.MessageData.Messages;
                // The result text is compared case-insensitively.
                if (model.result.ToLower() == "success")
                {
                    // Removes by ID from both collections, so a message deleted in either view
                    // disappears from the other too. Remove of a null match returns false instead
                    // of throwing.
                    foreach (var me in toBeDel)
                    {
                        Mess.Remove(Mess.Where(m => m.Mess.MessageID == me.Mess.MessageID).SingleOrDefault());
                        UnreadMess.Remove(UnreadMess.Where(m => m.Mess.MessageID == me.Mess.MessageID).SingleOrDefault());
                    }
                    toBeDel = new List<Message>();
                    if (IsAllSelect)
                    {
                        IsAllSelect = false;
                    }
                }
                else
                {
                    WinBox winbox = new WinBox("删除失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                    // Show is non-modal, unlike the ShowDialog calls above, so the callback
                    // returns while the box is open.
                    winbox.Show();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除消息", ex);
            }
        }
        /// <summary>
        /// 查看消息详细
        /// </summary>
        private void GetDetail()
        {
            try
            {
                if (SelectItem == null || SelectItem.Mess == null)
                {
                    return;
                }
                Storyboard StoryHideMsl = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["HideMsl2"];
                Storyboard StoryShowMsd = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["ShowMsd"];
                var frame = (DoubleAnimationUsingKeyFrames)StoryShowMsd.Children[0];
                // Centres the detail panel horizontally. Example: a page 1200 wide and a panel 800
                // wide give a key-frame value of 200.
                frame.KeyFrames[0].Value =
                    (DataCacheHelper.CurrentMainPage2.ActualWidth -
                    DataCacheHelper.CurrentMainPage2.Msd.ActualWidth) * 0.5;

                StoryHideMsl.Begin();
                StoryShowMsd.Begin();
                MesssageDetailViewModel viewModel = new MesssageDetailViewModel(DataCacheHelper.CurrentMainPage2.Msd);
                DataCacheHelper.CurrentMainPage2.Msd.DataContext = viewModel;
                viewModel.MessDataBind(SelectItem.Mess);
                // The read request is sent only for unread messages. The local flag below is set
                // to read either way.
                if (SelectItem.Mess.Flag == "1")                  //若未读，则变为已读
                {
                    messInterface.ReadMessageCompletedEvent +=
                        new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_ReadMessageCompletedEvent);
                    messInterface.ReadMessage(SelectItem.Mess.MessageID, SelectItem.Mess.MsgType.Value);
                }
                // Unread and all lists can hold separate wrappers for one message, so each
                // matching wrapper is updated as well as SelectItem.
                SelectItem.Flag="2";
                Message unreadItem = UnreadMess.Where(m => m.Mess.MessageID == SelectItem.Mess.MessageID).SingleOrDefault();
                if (unreadItem != null)
                    unreadItem.Flag = "2";
                Message allItem = Mess.Where(m => m.Mess.MessageID == SelectItem.Mess.MessageID).SingleOrDefault();
                if (allItem != null)
                    allItem.Flag = "2";
                // Read items are first collected and then removed, because removing from an
                // ObservableCollection while enumerating it throws InvalidOperationException.
                List<Message> Flagi = new List<Message>();
                foreach (var m in UnreadMess)
                {
                    if (m.Flag == "2")
                    Flagi.Add(m);
                }
                foreach (var m in Flagi)
                {
                    UnreadMess.Remove(m); 
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("读取详细信息",ex);
            }
        }

        /// <summary>
        /// 未读变为已读回调
        /// </summary>
        void messInterface_ReadMessageCompletedEvent(object sender, EventArgs e)
        {
            messInterface.ReadMessageCompletedEvent -= new EventHandler<Model.Data.CompleteEventArgs>(messInterface_ReadMessageCompletedEvent);
        }
        #endregion

        #region 纯获取消息
        /// <summary>
        /// 载入
        /// </summary>
        private void Loaded()
        {
            try
            {
                // A null msgID makes both loaders create fresh collections before their requests
                // go out.
                msgID = null;
                UnreadMsgPage = 1;
                AllMsgPage = 1;
                InitMsg();
                GetUnreadMsg();
                // Valid only because GetUnreadMsg has already replaced UnreadMess synchronously,
                // so the binding gets the instance the callback fills.
                ListItem = UnreadMess;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取消息", ex);
            }
        }

        /// <summary>
        /// 加载全部消息
        /// </summary>
        private void InitMsg()
        {
            try
            {
                // With a non-null msgID the existing list is kept and the callback appends the
                // next page to it.
                if (msgID == null)
                {
                    Mess = new ObservableCollection<Message>();
                }
                messInterface.GetMessagesCompletedEvent +=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetMessagesCompletedEvent);
                messInterface.GetMessages(AllMsgPage);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载");
            }
        }

        /// <summary>
        /// 加载消息回调
        /// </summary>
        void messInterface_GetMessagesCompletedEvent(object sender, System.EventArgs e)
        {
            try
            {
                messInterface.GetMessagesCompletedEvent -=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetMessagesCompletedEvent);
                CompleteEventArgs ex = e as CompleteEventArgs;
                if (ex.Error != null || ex.Result == null)
                {
                    return;
                }
                Msg_ReusltMoreMessage res = ex.Result as Msg_ReusltMoreMessage;
                // A paging request that returns nothing only marks the end. The list and the
                // no-message border are left as they were.
                if (msgID != null)
                {
                    if (res.Message.Length == 0 || res.Message == null)
                    {
                        BottomVisibility = Visibility.Collapsed;
                        BottomText = "没有更多消息";
                        return;
                    }
                }

                foreach (Msg_Message m in res.Message)
                {
                    // Skips IDs already present, so overlapping pages do not add duplicates.
                    if (!IsContais(m))
                    {
                        Mess.Add(new Message(m, false, m.Flag));
                    }
                }
                if (Mess.Count == 0 || Mess == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "没有更多消息";
                    BorderVisibility = Visibility.Visible;
                    ListVisibility = Visibility.Hidden;
                }
                else
                {
                    // A full page suggests more may follow. Example: with Rows of 10, 10 items
                    // show "load more", while 7 show the end text.
                    if (Mess.Count >= (DataCacheHelper.Rows))
                    {
                        BottomVisibility = Visibility.Visible;
                        BottomText = "加载更多";
                    }
                    else
                    {
                        BottomVisibility = Visibility.Collapsed;
                        BottomText = "没有更多消息";
                    }
                    BorderVisibility = Visibility.Hidden;
                    ListVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载更多消息", ex);
            }
        }
        /// <summary>
        /// 下一页
        /// </summary>
        private void NextPage()
        {
            try
            {
                // Shown until the callback replaces it with "load more" or an end text.
                BottomText = "正在加载中...";
                if (IsUnread)
                {
                    // The page number is advanced before the request, so the request asks for the
                    // next page.
                    UnreadMsgPage++;
                    // An empty list has no last item to page from. Reload from scratch and rebind,
                    // because GetUnreadMsg replaces the collection.
                    if (UnreadMess == null || UnreadMess.Count == 0)
                    {
                        msgID = null;
                        GetUnreadMsg();
                        ListItem = UnreadMess;
                    }
                    else
                    {
                       Msg_Message m = UnreadMess[UnreadMess.Count - 1].Mess;
                        // Setting msgID to the last item's ID makes the callback append instead of
                        // replacing.
                        msgID = m.MessageID;
                        GetUnreadMsg();
                    }
                    
                }
                else
                {
                    AllMsgPage++;
                    if (Mess == null || Mess.Count == 0)
                    {
                        msgID = null;
                        InitMsg();
                        ListItem = Mess;
                    }
                    else
                    {
                        Msg_Message m = Mess[Mess.Count - 1].Mess;
                        msgID = m.MessageID;
                        InitMsg();
                    }
                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载更多消息");
            }
        }

        /// <summary>
        /// 获取未读消息
        /// </summary>
        private void GetUnreadMsg()
        {
            try
            {
                if (msgID == null)
                {
                    // A non-null msgID keeps the existing unread list so a new page is added to
                    // it.
                    UnreadMess = new ObservableCollection<Message>();
                }
                messInterface.GetOnlyUnreadMsgCompletedEvent +=
                    new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetOnlyUnreadMsgCompletedEvent);
                messInterface.GetOnlyUnreadMsg(UnreadMsgPage);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载未读消息", ex);
            }
        }

        /// <summary>
        /// 加载未读消息回调
        /// </summary>
        void messInterface_GetOnlyUnreadMsgCompletedEvent(object sender, System.EventArgs e)
        {
            try
            {
                messInterface.GetOnlyUnreadMsgCompletedEvent -=
                new EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs>(messInterface_GetOnlyUnreadMsgCompletedEvent);
                CompleteEventArgs ex = e as CompleteEventArgs;
                if (ex.Error != null || ex.Result == null)
                {
                    return;
                }
                Msg_ReusltUnReadMessage res = ex.Result as Msg_ReusltUnReadMessage;
                // Only a first load that comes back empty returns early. An empty later page falls
                // through and leaves the existing items.
                if (msgID == null)
                {
                    if (res.Message == null || res.Message.Length == 0)
                    {
                        BottomVisibility = Visibility.Collapsed;
                        BottomText = "没有更多未读";
                        return;
                    }
                }
              
                foreach (Msg_Message m in res.Message)
                {
                    UnreadMess.Add(new Message(m, false, m.Flag));
                }
                if (UnreadMess.Count == 0 || UnreadMess == null)
                {
                    BottomVisibility = Visibility.Collapsed;
                    BottomText = "没有更多未读";
                    BorderVisibility = Visibility.Visible;
                    ListVisibility = Visibility.Hidden;
                }
                else
                {
                    if (UnreadMess.Count >= (DataCacheHelper.Rows))
                    {
                        BottomVisibility = Visibility.Visible;
                        BottomText = "加载更多";
                    }
                    else
                    {
                        BottomVisibility = Visibility.Collapsed;
                        BottomText = "没有更多未读";
                    }
                    BorderVisibility = Visibility.Hidden;
                    ListVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载未读消息", ex);
            }
        }
        #endregion

        #region 未读、全部转化
        /// <summary>
        /// 获取消息
        /// </summary>
        private void UnreadMsg()
        {
            IsUnread = true;
            // Drops locally read items before rebinding, so the unread view never shows messages
            // opened in the all view.
            UpdateUnread();
            ListItem = UnreadMess;
            // Switching views clears select-all, so it never reflects the previous collection.
            if (IsAllSelect)
            {
                IsAllSelect = false;
            }
            // Ten items is the point where "load more" is offered on a view switch.
            if (UnreadMess.Count >= 10)                      //滚动条是否显示
            {
               
                        BottomText = "加载更多";
                        BottomVisibility = Visibility.Visible;
                        ListVisibility = Visibility.Visible;
                        BorderVisibility = Visibility.Hidden;
            }
            else
            {
                if (UnreadMess.Count > 0)
                {
                        ListVisibility = Visibility.Visible;
                        BorderVisibility = Visibility.Hidden;
                    
                }
                else
                {
                        if (UnreadMess.Count == 0)
                        {
                            BottomText = "没有更多未读";
                            BorderVisibility = Visibility.Visible;
                        }
                    
                }
            }
        }
        /// <summary>
        /// 集合赋值
        /// </summary>
        private void AllMsg()
        {
            IsUnread = false;
            ListItem = Mess;
            if (IsAllSelect)
            {
                IsAllSelect = false;
            }
            if (Mess.Count >= 10)                              //滚动条是否显示
            {
                
                        BottomText = "加载更多";
                        BottomVisibility = Visibility.Visible;
                        ListVisibility = Visibility.Visible;
                        BorderVisibility = Visibility.Hidden;
            }
            else
            {
                if (Mess.Count > 0)
                {
                
                        ListVisibility = Visibility.Visible;
                        BorderVisibility = Visibility.Hidden;
                    
                }
                else
                {
                     if (Mess.Count == 0)
                        {
                            BottomText = "没有更多消息";
                            BorderVisibility = Visibility.Visible;
                        }
                    
                }
            }
            // Runs after the switch too, so the unread list is pruned whichever view is shown.
            UpdateUnread();
        }
        #endregion
        /// <summary>
        /// 未读集合处理
        /// </summary>
        private void UpdateUnread()
        {
            // Read items are collected first and removed afterwards, because removing during the
            // foreach would throw.
            List<Message> Flagi = new List<Message>();
            foreach (var m in UnreadMess)
            {
                if (m.Flag == "2")
                    Flagi.Add(m);
            }
            foreach (var m in Flagi)
            {
                UnreadMess.Remove(m);
            }
        }
        /// <summary>
        /// 是否包含信息
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool IsContais(Msg_Message msg)
        {
            // A linear scan by MessageID. Each page therefore costs page size times list length
            // comparisons.
            foreach (Message m in Mess)
            {
                if (msg.MessageID == m.Mess.MessageID)
                    return true;
            }
            return false;
        }

    }
}
