/*
 * Code-behind for a panel that shows one message's sender, title, time and content, and for some
 * messages a button that opens a linked app or web page. readMessage fills the panel from a given
 * message. MessDataBind instead looks up the message in App.message whose ID matches App.msid.
 * Both methods store link data parsed from the message's '~'-separated Param in fields that
 * button1_Click reads later, and then play the ShowMContent storyboard. The close handler runs
 * storyboards on MainPage.CurrentPage and re-enables the main grid's other elements, and
 * exceptions in these handlers are caught and dropped without any feedback.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.Model.Data;
using SchoolbagControl.SBService;
using SchoolbagControl.Common;
using SchoolbagControl.Model;


namespace SchoolbagControl.Control
{
    public partial class MesssageDetail : UserControl
    {
        private ResourceDic	rd = new ResourceDic();

        /// <summary>
        /// These fields are shared by the two bind methods and button1_Click, so each click uses
        /// whatever the most recent bind left in them. Height and width stay at 400 and 600 when no
        /// Param supplies sizes.
        /// </summary>
        string functionid =  string.Empty;
        string url = string.Empty;
        string type = string.Empty;
        double height =  400;
        double width = 600;
        public MesssageDetail()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        public void readMessage(Msg_Message msg, string token)
        {
            try
            {
                this.SendObj.Text = msg.SendObj;
                this.MTitle.Text = msg.Title;
                this.STime.Text = msg.SendTime.ToString();
                this.MContent.Text = msg.SendContent;
                string mType = null;

                // A linear search of the message-type table: the first key equal to MsgType gives
                // a bracketed label, and if nothing matches, appType content is null.
                foreach (var item in SchoolbagControl.Model.Data.CommEnum.EnumMessage)
                {
                    if (msg.MsgType == item.Key)
                    {
                        mType = string.Format("[{0}]", item.Value);
                        break;
                    }
                }
                this.appType.Content = mType;
                switch (msg.MsgType)
                {
                    // For type 7, Param parts 1, 3 and 4 are read as url, height and width. For
                    // example, a~u~b~300~500 gives url u, height 300 and width 500. A Param with
                    // fewer parts throws, the catch ends the method, and the storyboard does not
                    // play. This method never sets functionid.
                    case 7:
                        btnLable.Content = "打开分享";
                        url = string.IsNullOrEmpty(msg.Param) ? null : msg.Param.Split('~')[1];
                        height = string.IsNullOrEmpty(msg.Param) ? height : Convert.ToDouble(msg.Param.Split('~')[3]);
                        width = string.IsNullOrEmpty(msg.Param) ? width : Convert.ToDouble(msg.Param.Split('~')[4]);
                        button1.Visibility = System.Windows.Visibility.Visible;
                        label4.Visibility = System.Windows.Visibility.Visible;
                        break;
                    default:
                        button1.Visibility = System.Windows.Visibility.Collapsed;
                        label4.Visibility = System.Windows.Visibility.Collapsed;
                        break;
                }
                // The storyboard must be declared in this control's resources, because the cast
                // throws if it is missing and the catch absorbs the exception.
                Storyboard sb = (Storyboard)this.Resources["ShowMContent"];
                sb.Begin();
            }
            catch (Exception)
            {
            }
        }
        public void MessDataBind()
        {
            try
            {
                // Every message is scanned with no break, so if several IDs match App.msid, the
                // fields of the last match are the ones that remain.
                foreach (var item in App.message.Message)
                {
                    if (item.MessageID.ToString().Equals(App.msid))
                    {
                        type = string.Empty;
                        functionid = string.Empty;
                        if (!string.IsNullOrEmpty(item.Param))
                        {
                            // Part 0 is the app ID and part 2 is the kind. With fewer than three
                            // parts the kind defaults to "0", which matches neither label branch
                            // below.
                            string[] array = item.Param.Split('~');
                            functionid = array[0];
                            if (array.Length > 2)
                            {
                                type = array[2];
                            }
                            else
                            {
                                type = "0";
                            }
                        }

                        this.SendObj.Text = item.SendObj;
                        this.MTitle.Text = item.Title;
                        this.STime.Text = item.SendTime.ToString();
                        this.MContent.Text = item.SendContent;
                        if (!string.IsNullOrEmpty(functionid))
                        {
                            button1.Visibility = System.Windows.Visibility.Visible;
                            // Any kind other than 1 or 2 leaves the button label as an earlier
                            // bind or the XAML set it.
                            if (type == "1")
                            {
                                btnLable.Content = "查看应用";
                            }
                            else if (type == "2")
                            {
                                btnLable.Content = "打开分享";
                            }
                            // A Param with no '~' gives no url.
                            url = string.IsNullOrEmpty(item.Param) || item.Param.Split('~').Length < 2 ? null : item.Param.Split('~')[1];
                        }
                        else
                        {
                            // Without an app ID the button is hidden, and url keeps its previous
                            // value.
                            button1.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
                Storyboard sb = (Storyboard)this.Resources["ShowMContent"];
                sb.Begin();

            }
            catch { }

        }

        private void Image_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                MainPage mp = MainPage.CurrentPage;
                Storyboard closes = (Storyboard)mp.Resources["HideMsd"];
                // ShowMsl2's first key frame is moved to the value from GetMslLeft, and then
                // HideMsd and ShowMsl2 start together.
                Storyboard sb2 = (Storyboard)mp.Resources["ShowMsl2"];
                ((DoubleAnimationUsingKeyFrames)sb2.Children[0]).KeyFrames[0].Value = MainPage.CurrentPage.GetMslLeft();
                closes.Begin();
                sb2.Begin();
                // Every MainGrid child except wfhost is re-enabled and has its effect cleared, and
                // wfhost is left as it is.
                foreach (UIElement item in mp.MainGrid.Children)
                {
                    if (item != mp.wfhost)
                    {
                        item.IsEnabled = true;
                        item.Effect = null;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ShowAppD's first child must be a DoubleAnimationUsingKeyFrames, or the cast throws, and
        /// nothing in this handler catches the exception.
        /// </summary>
        private void HideMsd_Completed(object sender, EventArgs e)
        {
            Storyboard storyboard1 = (Storyboard)MainPage.CurrentPage.Resources["ShowAppD"];
            ((DoubleAnimationUsingKeyFrames)storyboard1.Children[0]).KeyFrames[0].Value = MainPage.CurrentPage.GetAppDLerft();
            storyboard1.Begin();
        }
        private void button1_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AppProduct appInfo = null;

                // The first space that holds an app whose ID equals functionid wins.
                // SingleOrDefault throws if one space holds two such apps, and the catch then
                // drops the click.
                foreach (Space sp in DataCacheHelper.AllSpaces.Values)
                {
                    appInfo = sp.Apps.SingleOrDefault((AppProduct appid) => { return appid.ID == functionid; });
                    if (appInfo != null)
                        break;
                }

                if (appInfo != null)
                {
                    // A new FunctionBtn is created only to run its mouse-down handler for this app
                    // ID, and null arguments are passed because there is no real mouse event.
                    FunctionBtn fb = new FunctionBtn();
                    fb.FunctionID = appInfo.ID;
                    fb.border_MouseDown(null, null);
                    DataCacheHelper.AppID = appInfo.ID;
                }
                else
                {
                    // With no matching app, the link opens as a web page using url, width and
                    // height from the last bind, under a fixed ID that is also stored as
                    // DataCacheHelper.AppID.
                    WebPageAppInfo webApp = new WebPageAppInfo();
                    webApp.Width = width;
                    webApp.Height = height;
                    webApp.Url = url;
                    webApp.ID = "-11111";
                    DataCacheHelper.AppID = webApp.ID;
                    FunctionBtn.OpenWebApp(webApp);
                }
            }
            catch
            {
            }
        }
    }
}
