/*
 * Code-behind for a list that shows App.message newest first, lets the user tick and delete
 * messages, and opens one on touch or double-click. MessDataBind posts InitMsg to the main page
 * dispatcher, which wraps each message in a checkable Message item and binds the collection.
 * Deleting sends the ticked IDs through rd, and a successful reply makes UpUI rebuild the list
 * without them and write the rest back to App.message. Opening stores the ID in App.msid and plays
 * two storyboards from the main page's resources.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Linq;
using SchoolbagControl.Common;
using SchoolbagControl.SBService;
namespace SchoolbagControl.Control
{
    public partial class MessageList : UserControl
    {
        #region  class
        /// <summary>
        /// A bindable wrapper around one Msg_Message that adds a tick state and a Flag, and each
        /// setter raises a change notification so bound elements refresh.
        /// </summary>
        public class Message: NotificationObject
        {
            private Msg_Message _Mess;
            private string flagField;

            private bool _IsCheck;
            public Message(Msg_Message msg,bool ischeck,string flag)
            {
                this.Mess = msg;
                this.IsCheck = ischeck;
                this.Flag = flag;
            }

            public string Flag
            {
                get
                {
                    return this.flagField;
                }
                set
                {
                    this.flagField = value;
                    this.RaisePropertyChanged("Flag");
                }
            }

            public Msg_Message Mess
            {
                get { return _Mess; }
                set
                {
                    _Mess = value;
                    this.RaisePropertyChanged("Mess");
                }
            }

            public bool IsCheck
            {
                get { return _IsCheck; }
                set
                {
                    _IsCheck = value;
                    this.RaisePropertyChanged("IsCheck");
                }
            }
        }
        #endregion
        /// <summary>
        /// Service client shared by every delete request from this control; its DelMessageCompleted
        /// event delivers the results.
        /// </summary>
        private ResourceDic rd = new ResourceDic();
        public MessageList()
        {
            InitializeComponent();
           
        }
        #region Methods
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region property
        /// <summary>
        /// The collection is replaced, not cleared, on every rebuild and then reassigned as
        /// ItemsSource, and it stays null until InitMsg first runs.
        /// </summary>
        public ObservableCollection<Message> Mess { get; set; } 
        #endregion
        #region Methods
        public void MessDataBind()
        {
            
            try
            {
                if (App.message != null)
                {
                    // InitMsg runs later on the main page's dispatcher, so this try block catches
                    // only scheduling errors, not errors inside InitMsg.
                    MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(this.InitMsg));
                }
             
            }
            catch(Exception ex)
            {
                CommonHelp.Log("初始化消息",ex);
            }
         
        }
        private void InitMsg()
        {
            // Newest first by SendTime; every item starts unticked and keeps the Flag its message
            // already had.
            var message = App.message.Message.OrderByDescending(f=>f.SendTime).ToList();
            Mess = new ObservableCollection<Message>();
            foreach (var msg in message)
            {
                Mess.Add(new Message(msg, false, msg.Flag));
            }

            MessageList1.ItemsSource = Mess;
        }

        

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
           
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            App.IsNotify = false;
            MainPage.CurrentPage.CommHide();
        }
        #region private method
        /// <summary>
        /// Plays HideMsl and re-enables every MainGrid child except wfhost, clearing its Effect.
        /// </summary>
        private void CloseStory()
        {
            MainPage p = MainPage.CurrentPage;
            Storyboard storyboard2 = (Storyboard)p.Resources["HideMsl"];
            storyboard2.Begin();
            foreach (UIElement item in p.MainGrid.Children)
            {
                if (item != p.wfhost)
                {
                    item.IsEnabled = true;
                    item.Effect = null;
                }
            }
        } 
        #endregion

        private void MessageList1_PreviewTouchDown_1(object sender, TouchEventArgs e)
        {
            try
            {
                MainPage p = MainPage.CurrentPage;
                // When the touched element's DataContext is not a Message, m is null and the
                // resulting exception ends the handler silently in the empty catch.
                MessageList.Message m = (e.OriginalSource as FrameworkElement).DataContext as MessageList.Message;
                App.msid = m.Mess.MessageID;

                Storyboard storyboard = (Storyboard)p.Resources["HideMsl2"];
                // The first key frame of ShowMsd's first animation is set from GetMsdLeft before
                // it starts, so the value is taken fresh on each open.
                Storyboard storyboard3 = (Storyboard)p.Resources["ShowMsd"];
                ((DoubleAnimationUsingKeyFrames)storyboard3.Children[0]).KeyFrames[0].Value = MainPage.CurrentPage.GetMsdLeft();
                storyboard.Begin();
                storyboard3.Begin();
                // Marks the opened message with Flag "1"; if two items share the ID,
                // SingleOrDefault throws and the Flag stays unchanged.
                MessageList.Message f = Mess.SingleOrDefault(msg=>msg.Mess.MessageID == App.msid);
                if (f != null)
                {
                    f.Flag = "1";
                }
            }
            catch
            {
            }
        }

       

        private void Image_TouchDown_1(object sender, TouchEventArgs e)
        {
            MainPage.CurrentPage.CommHide();
        }

        private void MessageList1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MainPage p = MainPage.CurrentPage;
                // Uses the selected item instead of the touched element, and unlike the touch path
                // it leaves Flag untouched.
                MessageList.Message m = this.MessageList1.SelectedItem as Message;
                App.msid = m.Mess.MessageID;

                Storyboard storyboard = (Storyboard)p.Resources["HideMsl2"];
                Storyboard storyboard3 = (Storyboard)p.Resources["ShowMsd"];
                ((DoubleAnimationUsingKeyFrames)storyboard3.Children[0]).KeyFrames[0].Value = MainPage.CurrentPage.GetMsdLeft();
                storyboard.Begin();
                storyboard3.Begin();

            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds one ID string from the ticked items: ticked IDs a and b give "a;b;", and the
        /// trailing semicolon is then stripped to "a;b".
        /// </summary>
        private void MsgDel(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string id = null;
                var list = this.MessageList1.Items;
                foreach (var item in list)
                {
                    var mess = item as Message;
                    if (mess.IsCheck)
                    {
                        id += string.Format("{0};",mess.Mess.MessageID);
                    }
                }
                if (string.IsNullOrEmpty(id))
                {
                    WinBox win = new WinBox("请选择要删除的数据", "提示", 1, 1, "确 定", "取 消", 61, 61);
                    win.ShowDialog();
                }
                else
                {
                    id = id.Remove(id.LastIndexOf(";"), 1);
                    MsgRequest_DelMessages req = new MsgRequest_DelMessages();
                    MsgRequestHeader header = new MsgRequestHeader();
                    header.Token = App.userInfo.UserTicket;
                    req.Header = header;
                    req.IDs =id.ToString();
                    // The handler is subscribed before DelMessageAsync starts, and the request
                    // carries the user's ticket as its token.
                    rd.DelMessageCompleted += new DelMessageCompletedEventHandler(rd_DelMessageCompleted);
                    rd.DelMessageAsync(req);
                }
            
            }
            catch(Exception exp)
            {
                CommonHelp.Log("删除消息",exp);
            }
        }

        /// <summary>
        /// Treats obj as the semicolon-separated IDs of the deleted messages and rebuilds the list
        /// from the remaining ones in SendTime order; a null or empty obj changes nothing.
        /// </summary>
        private void UpUI(string obj)
        {
            try
            {
                if (string.IsNullOrEmpty(obj))
                    return;
                var ids = obj.Split(';');
                var message = App.message.Message.OrderByDescending(f=>f.SendTime).Where(s=>!ids.Contains(s.MessageID));
                if (message == null)
                {
                    return;
                }
                Mess =  new ObservableCollection<Message>();

                foreach (var item in message)
                {
                    Mess.Add(new Message(item, false, item.Flag));
                }

                MessageList1.ItemsSource = Mess;
                // Writing the filtered messages back keeps App.message in step, so a later InitMsg
                // does not show deleted messages again.
                App.message.Message = message.ToArray();
            }
            catch(Exception ex)
            {
                CommonHelp.Log("更新Ui",ex);
            }
        }
        void rd_DelMessageCompleted(object sender, DelMessageCompletedEventArgs e)
        {
            try
            {
                // A failed call is ignored without logging; the list changes only when the reply
                // header's State is "1", and its Message text goes to UpUI as the deleted IDs.
                if (e.Error != null)
                    return;

                if (e.Result.Header.State == "1")
                    MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action<string>(this.UpUI), e.Result.Header.Message);
            }
            catch(Exception ex)
            {
                CommonHelp.Log("删除消息",ex);
            }
        }

        private void cbox_Click_1(object sender, RoutedEventArgs e)
        {
            // Copies cbox's state to every item, and the IsCheck notifications update each row.
            if (Mess != null && Mess.Count > 0)
            {
                bool? b = this.cbox.IsChecked;
                foreach (var item in Mess)
                {
                    item.IsCheck = b.Value;
                }
            }
        } 
        #endregion

    }

}
