/*
 * A list row for either an app search result or a function. SetApp fills the icon, name, version,
 * size and installed state from an AppsearchItemEntity and keeps the entity. Assigning FunctionID
 * fills the icon and name from FunctionManager. Clicking label3 opens the main page's AppD detail
 * panel for the stored entity by running its show and hide storyboards.
 */
using Newtonsoft.Json;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Control
{
    public partial class SearchListItem : UserControl
    {
        private string m_FunctionID;

        /// <summary>
        /// 功能ID
        /// </summary>
        public string FunctionID
        {
            get
            {
                return m_FunctionID;
            }
            set
            {
                // SetFunction runs before the backing field is stored, so if it throws, FunctionID
                // keeps its previous value.
                SetFunction(value);
                m_FunctionID = value;
            }
        }

        private void SetFunction(string functionid)
        {
            try
            {
                // A bad image path is swallowed, leaving the previous icon, and the name is still
                // set afterwards.
                string foot = CommonHelp.GetAppImageAddr(functionid);
                this.icoBrush.ImageSource = new BitmapImage(new Uri(foot)); ;
            }
            catch
            {

            }
            this.lbName.Content = FunctionManager.AllFunction[functionid].Name;
        }

        private DorlaTo.ImpEntity.AppsearchItemEntity m_AppInfo;

        public SearchListItem()
        {
            InitializeComponent();
        }

        public void SetApp(DorlaTo.ImpEntity.AppsearchItemEntity Appinfo)
        {
            m_AppInfo = Appinfo;
            try
            {
                // An invalid cover URL leaves the icon unchanged while the rest of the row is
                // still filled.
                this.icoBrush.ImageSource = new BitmapImage(new Uri(Appinfo.coverFileNameUrl));
            }
            catch
            {

            }
            this.lbName.Content = Appinfo.name;
            label1.Content = "版本:" + Appinfo.version;
            label2.Content = "大小：" + CommonHelp.ByteConversionGBMBKB(Appinfo.size);
            if (Appinfo.hasdownload)
            {
                Lbzt.Content = "已安装";

                Lbzt.Foreground = new SolidColorBrush(Colors.Green);
            }
            else
            {
                Lbzt.Content = "未安装";
                Lbzt.Foreground = new SolidColorBrush(Colors.Blue);
            }

        }

        private void label3_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {


                MainPage main = MainPage.CurrentPage;
                main.AppD.btnDownload.Content = "下载";

                // Before the slide-in starts, the first keyframe of ShowAppD's first animation is
                // set to main.GetAppDLerft(), so the panel animates from the position computed
                // there.
                Storyboard sb = (Storyboard)main.Resources["ShowAppD"];
                ((DoubleAnimationUsingKeyFrames)sb.Children[0]).KeyFrames[0].Value = main.GetAppDLerft();
                sb.Begin();
                Storyboard sb2 = (Storyboard)main.Resources["HideAps2"];
                sb2.Begin();
                // Passes the entity last given to SetApp; any failure in this handler is swallowed
                // silently.
                main.AppD.SetApp(m_AppInfo);
            }
            catch
            {

            }
        }

    }
}
