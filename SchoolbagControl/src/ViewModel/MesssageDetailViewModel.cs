/*
 * View model for a message detail panel. MessDataBind copies a message into bindable properties
 * and splits its '~'-separated Param into a function id, a link and a type. These decide whether
 * the action button shows and what it says, and then the panel's show storyboard starts on the
 * main page. button1_Click acts on the last bound message, kept in the static Mess, by MsgType: it
 * opens a web app built from Param, shows the bookshelf, or centres the update panel. Close and
 * HideMsd_Completed position and start main-page storyboards, so MessDataBind must run before the
 * button is used.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.SBService;
using SchoolbagControl.View;
using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.ViewModel
{
    public class MesssageDetailViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so it is shared by every instance. MessDataBind sets it and button1_Click reads
        /// it; clicking before any bind throws inside the click handler, where the exception is
        /// caught and logged.
        /// </summary>
        public static Msg_Message Mess { get; set; }

        private string _SendObj;
        public string SendObj
        {
            get { return _SendObj; }
            set
            {
                _SendObj = value;
                this.RaisePropertyChanged("SendObj");
            }
        }

        private MesssageDetailView _ThisWin;

        private string _MTitle;
        public string MTitle
        {
            get { return _MTitle; }
            set
            {
                _MTitle = value;
                this.RaisePropertyChanged("MTitle");
            }
        }
        private string _STime;
        public string STime
        {
            get { return _STime; }
            set
            {
                _STime = value;
                this.RaisePropertyChanged("STime");
            }
        }
        private string _MContent;
        public string MContent
        {
            get { return _MContent; }
            set
            {
                _MContent = value;
                this.RaisePropertyChanged("MContent");
            }
        }
        private string _BtnLable;
        public string BtnLable
        {
            get { return _BtnLable; }
            set
            {
                _BtnLable = value;
                this.RaisePropertyChanged("BtnLable");
            }
        }
        private Visibility _Button1Visibility;
        public Visibility Button1Visibility
        {
            get { return _Button1Visibility; }
            set
            {
                _Button1Visibility = value;
                this.RaisePropertyChanged("Button1Visibility");
                // Changing the button's visibility also sets Label4Visibility to the same value,
                // so the label and the button always show or hide together when set through this
                // property.
                this.Label4Visibility = value;
            }
        }
        private Visibility _Label4Visibility;
        public Visibility Label4Visibility
        {
            get { return _Label4Visibility; }
            set
            {
                _Label4Visibility = value;
                this.RaisePropertyChanged("Label4Visibility");

            }
        }
        private string _AppType;
        public string AppType
        {
            get { return _AppType; }
            set
            {
                _AppType = value;
                this.RaisePropertyChanged("AppType");
            }
        }

        private void EventInit()
        {
            // The ?? keeps any command already assigned, so running EventInit again does not
            // replace the instances the view is bound to.
            button1_ClickCommand = button1_ClickCommand ?? new RelayCommand(obj =>
            {
                button1_Click();
            });
             CloseCommand = CloseCommand ?? new RelayCommand(obj =>
            {
                Close();
            });
        }
        public RelayCommand button1_ClickCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// Filled by MessDataBind from the message's Param string. type and functionid are reset on
        /// every bind, but url is not.
        /// </summary>
        string functionid = string.Empty;
        string url = string.Empty;
        string type = string.Empty;
        double height = 400;
        double width = 600;
        public MesssageDetailViewModel(MesssageDetailView msg)
        {
            _ThisWin = msg;
            // Commands are created before Init runs, and Init hides the action button until a
            // message with a function id is bound.
            EventInit();
            Init();
        }
        
        private void Init()
        {
            Button1Visibility = Visibility.Collapsed;
            
        }

        /// <summary>
        /// Sets all display properties from msg, then chooses the button state and label. Any
        /// exception, including a missing storyboard resource, is swallowed, and properties set
        /// before the failure keep their new values.
        /// </summary>
        public void MessDataBind(Msg_Message msg)
        {
            try
            {
                Mess = msg;
                type = string.Empty;
                functionid = string.Empty;
                string[] paramValue;
                //6~url
                if (!string.IsNullOrEmpty(msg.Param))
                {
                    // Param is split on '~'. For example, "6~page~1" gives functionid "6" and type
                    // "1", while "6~page" gives type "0". A null or empty Param leaves functionid
                    // empty, so the button stays hidden.
                    paramValue = msg.Param.Split('~');
                    functionid = paramValue[0];
                    if (paramValue.Length > 2)
                    {
                        type = paramValue[2];
                    }
                    else
                    {
                        type = "0";
                    }
                }
                SendObj = msg.SendObj;
                MTitle = msg.Title;
                STime = msg.SendTime.ToString();
                MContent = msg.SendContent;


                string appType = null;
                // Uses the display name whose key equals MsgType and wraps it in brackets, e.g.
                // "[name]". If no key matches, AppType becomes null.
                foreach (var item in Common.CommEnum.EnumMessage)
                {
                    if (msg.MsgType == item.Key)
                    {
                        appType = string.Format("[{0}]", item.Value);
                        break;
                    }
                }
                AppType = appType;

                if (!string.IsNullOrEmpty(functionid))
                {
                    Button1Visibility = Visibility.Visible;
                    // Only types "1" and "2" set a label. Any other type, including the default
                    // "0", leaves BtnLable at whatever the previous message set.
                    if (type == "1")
                    {
                        BtnLable = "查看应用";
                    }
                    else if (type == "2")
                    {
                        BtnLable = "打开分享";
                    }

                    // url is the second '~' part, or null when Param has fewer than two parts. It
                    // is only refreshed when a function id exists, so otherwise the previous
                    // message's url remains.
                    url = string.IsNullOrEmpty(msg.Param) || msg.Param.Split('~').Length < 2 ? null : msg.Param.Split('~')[1];
                }
                else
                {
                    Button1Visibility = Visibility.Collapsed;
                }
                // Starts the main page's ShowMContent storyboard to reveal the panel. If the
                // resource is absent, the null storyboard throws and the catch below absorbs it.
                Storyboard hidemsd = DataCacheHelper.CurrentMainPage2.Resources["ShowMContent"] as Storyboard;
                hidemsd.Begin(); 
            }
            catch
            { }
        }

        private void Close()
        {
            try
            {
                // The first key frame of ShowMsl2's first animation is set to the left offset that
                // centres Msl horizontally, e.g. page width 1000 and Msl width 400 give 300. Both
                // storyboards then start together.
                Storyboard hidemsd = DataCacheHelper.CurrentMainPage2.Resources["HideMsd"] as Storyboard;
                Storyboard showmsl2 = DataCacheHelper.CurrentMainPage2.Resources["ShowMsl2"] as Storyboard;
                DoubleAnimationUsingKeyFrames yx4 = (DoubleAnimationUsingKeyFrames)showmsl2.Children[0];
                yx4.KeyFrames[0].Value = (DataCacheHelper.CurrentMainPage2.ActualWidth - DataCacheHelper.CurrentMainPage2.Msl.ActualWidth) / 2;
                hidemsd.Begin();
                showmsl2.Begin();
            }
            catch
            { }
        }
        /// <summary>
        /// Before ShowAppD starts, its first key frame is moved to AppD's current left position,
        /// taken from GetUserControlLeft.
        /// </summary>
        void HideMsd_Completed(object sender, EventArgs e)
        {
            Storyboard ShowAppD2 = DataCacheHelper.CurrentMainPage2.Resources["ShowAppD"] as Storyboard;
            DoubleAnimationUsingKeyFrames yx = (DoubleAnimationUsingKeyFrames)ShowAppD2.Children[0];
            yx.KeyFrames[0].Value = DataCacheHelper.CurrentMainPage2.GetUserControlLeft(DataCacheHelper.CurrentMainPage2.AppD);
            ShowAppD2.Begin();
        }

        private void button1_Click()
        {
            try
            {
                if (Mess.MsgType == 7)
                {
                    AppProduct product = new AppProduct();
                    var temp = Mess.Param.Split('~');
                    //wh~weburl~应用名称~iocsH~iocsW~iocsURI~AppType~appPraseCount~appLikeCount

                    product.Width = Convert.ToDouble(temp[4]);
                    product.Height = Convert.ToDouble(temp[3]);
                    product.ImgURI = Convert.ToString(temp[5]);
                    product.WebURL = temp[1]; ;
                    // The fixed ID is also stored in DataCacheHelper.AppID before
                    // FunctionBtn.OpenWebApp receives the product.
                    product.ID = "-11111";
                    DataCacheHelper.AppID = product.ID;
                    FunctionBtn.OpenWebApp(product);
                }
                else
                    if (Mess.MsgType == 6)
                    {
                        // MsgType 6 acts only for students and teachers. The shelf is offset by
                        // half the spare height, e.g. page 800 and shelf 600 give 100, and
                        // BookShelfViewModel.Loaded is queued on the shelf frame's dispatcher
                        // rather than called directly.
                        if (DataCacheHelper.UserInfo.UserType == UserType.Student || DataCacheHelper.UserInfo.UserType == UserType.Teacher)
                        {
                            double height = (DataCacheHelper.CurrentMainPage2.ActualHeight - DataCacheHelper.CurrentMainPage2.ShelfFrame.ActualHeight) / 2;
                            DataCacheHelper.CurrentMainPage2.ShowShelf(height);
                            DataCacheHelper.CurrentMainPage2.ShelfFrame.Dispatcher.BeginInvoke(new Action(BookShelfViewModel.Loaded), null);
                        }
                    }
                    else
                        if (Mess.MsgType == 5)
                        {
                            // MsgType 5 checks IsUpdate on the Hwl panel and then centres it. Any
                            // other MsgType does nothing.
                            DataCacheHelper.CurrentMainPage2.Hwl.IsUpdate.IsChecked = true;
                            DataCacheHelper.CurrentMainPage2.SetToCenter(DataCacheHelper.CurrentMainPage2.Hwl);
                        }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("打开应用", ex);
            }
        }
    }

}
