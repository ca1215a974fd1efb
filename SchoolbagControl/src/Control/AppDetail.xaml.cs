/*
 * User control that shows one app's details (name, rating, author text, size, description and
 * cover image) and a download button. SetApp fills the fields from a search item. The download
 * button and SetFunctionID do no work themselves; each raises MainPage.OnCallBlackEvent with a tag
 * and a parameter for another handler. Clicking the image plays MainPage storyboards that hide
 * this panel and bring the app list back. FunctionID is shared state: SetAppDetail writes it, and
 * the unzip handler reads it to build folder paths.
 */
using DorlaTo.ImpEntity;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using System.Net;
using System.ComponentModel;
using SchoolbagControl.SBService;

namespace SchoolbagControl.Control
{
    public partial class AppDetail : UserControl
    {
        public AppsearchItemEntity appEntity { get; set; }
        public AppDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This default ID is used in the appfile paths until SetAppDetail replaces it with the
        /// app's id.
        /// </summary>
        public string FunctionID = "1005";
        System.Windows.Threading.DispatcherTimer tm = new System.Windows.Threading.DispatcherTimer();

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            MainPage mainpages = MainPage.CurrentPage;
            ResourceDic resou = new SBService.ResourceDic();
            // Sends the app's PlatformId under the tag appDownload. SetApp must have set appEntity
            // before this runs.
            MainPage.OnCallBlackEvent(new CallBlackEventArgs
            {
                Tag = "appDownload",
                param = new object[] { appEntity.PlatformId}
            });
            // Disabled right away so a second click cannot raise another request. Only SetApp or
            // SetAppDetail enable the button again.
            btnDownload.IsEnabled = false;
            btnDownload.Content = "下载中...";
        }

        void dc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {

        }

        void dc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Unpacks appfile\<FunctionID>\file.zip under the app base directory into the same
            // folder; for example, appfile\1005\file.zip goes into appfile\1005.
            CommonHelp.UnZipFile(AppDomain.CurrentDomain.BaseDirectory + "\\appfile\\" + FunctionID + "\\file.zip", AppDomain.CurrentDomain.BaseDirectory + "\\appfile\\" + FunctionID);
        }

        void tm_Tick(object sender, EventArgs e)
        {

        }

        public void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainPage mainpages = MainPage.CurrentPage;
            Storyboard appOut = (Storyboard)mainpages.Resources["HideAppD"];
            appOut.Begin();
            Storyboard appIn = (Storyboard)mainpages.Resources["BackAps"];
            ((DoubleAnimationUsingKeyFrames)appIn.Children[0]).KeyFrames[0].Value = mainpages.GetAppLerft();
            appIn.Begin();
            mainpages.UnMask();
        }
        public void SetAppDetail(AppProduct app)
        {
            FunctionID = app.id;
            // The cover URI comes from CommonHelp.GetAppImageAddr, built from the app's cover file
            // name.
            BordBursh.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(CommonHelp.GetAppImageAddr(app.coverFileName)));
            fname.Content = app.name;
            btnDownload.IsEnabled = true;
        }
        public void SetFunctionID(string functionID)
        {
            ResourceDic resou = new SBService.ResourceDic();
            // Only raises a GetApp request that carries the ID. Any result arrives through
            // whatever handles that event, not through this method.
            MainPage.OnCallBlackEvent(new CallBlackEventArgs
            {
                Tag = "GetApp",
                param = new object[] { functionID }
            });
        }

        public void SetApp(AppsearchItemEntity Appinfo)
        {
            // A failure, such as a malformed cover URL, is logged. Fields set before the failure
            // keep their new values, and later ones keep their old values.
            try
            {
                appEntity = Appinfo;
                fname.Content = Appinfo.name;
                btnDownload.IsEnabled = true;
                level.Content = Appinfo.assess;
                author.Content = "作者：" + Appinfo.version;

                AppSize.Content = "大小：" + CommonHelp.ByteConversionGBMBKB(Appinfo.size);
                descs.Text = Appinfo.memo;

                // An app that is already downloaded gets a disabled button labelled as installed.
                // Otherwise the label is reset, so a reused control does not keep an earlier
                // state.
                if (Appinfo.hasdownload)
                {
                    btnDownload.IsEnabled = false;
                    btnDownload.Content = "已安装";
                }
                else
                    btnDownload.Content = "下载";

                BordBursh.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(Appinfo.coverFileNameUrl));
            }
            catch (Exception ex)
            {
                CommonHelp.Log("商城下载应用", ex);
            }
        }



        /// <summary>
        /// 提建议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click(object sender, RoutedEventArgs e)
        {
            // Only shows a confirmation box; nothing is sent from this handler.
            WinBox box = new WinBox("提交成功，请等待审核！", "提示", (int)WinBoxIcon.Info, (int)WinBoxButton.OK, "确 定", "取 消", 61, 61);
            box.Show();
        }
    }
}
