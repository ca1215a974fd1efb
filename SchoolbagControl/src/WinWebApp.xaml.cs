/*
 * Window hosting an embedded browser for a web app. It records itself in the static currentWeb,
 * repositions toolbar controls on each resize, and on load configures the browser before
 * navigating to web.Url, so web must be set before the window loads. When a page finishes, it
 * hides the loading mask, shows the grid and chooses scroll bars by comparing web.Height with the
 * work area. The close image removes matching entries from ProEntity.Progresss and hides the
 * process panel when none remain.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.Windows.Navigation;
using SchoolbagControl.Common;
using SchoolbagControl.Common.webbrowser;
using SchoolbagControl.Model;
using SchoolbagControl.Model.ServiceData;
using System.Windows.Controls.Primitives;
using SchoolbagControl.Model.Data;
using System.Windows.Threading;
using SchoolbagControl.ViewModel;
using SchoolbagControl.View;
using SchoolbagControl.Control;
using System.Windows.Forms;
using Clock = System.Windows.Media.Animation.Clock;
using System.Windows.Forms.Integration;

namespace SchoolbagControl
{
    /// <summary>
    /// WinWebApp.xaml 的交互逻辑
    /// </summary>
    public partial class WinWebApp : System.Windows.Window
    {

        public static WinWebApp currentWeb
        {
            get;
            set;
        }
        public WinWebApp()
        {
            InitializeComponent();
            // Each construction overwrites currentWeb with the newest window, and
            // Wb_DocumentCompleted resizes currentWeb rather than this.
            currentWeb = this;
            this.SizeChanged += new SizeChangedEventHandler(WebApp_SizeChanged);
        }

        public WebPageAppInfo web
        {
            get;
            set;
        }

        public bool ShowScrollBar;

        private void WebApp_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Right-aligns controls against ActualWidth. Example: at width 800 with a 30-wide
            // CloseBtn, its left edge is 760. lbhb is placed from lbShare.Width, and GoForward
            // sits to the right of the centered black.
            CloseBtn.SetValue(Canvas.LeftProperty, this.ActualWidth - CloseBtn.Width - 10);
            lbShare.SetValue(Canvas.LeftProperty, this.ActualWidth - lbShare.Width - 40);
            lbhb.SetValue(Canvas.LeftProperty, this.ActualWidth - lbShare.Width - 110);
            black.SetValue(Canvas.LeftProperty, (this.ActualWidth - black.Width) / 2 - 10);
            GoForward.SetValue(Canvas.LeftProperty, (this.ActualWidth - GoForward.Width) / 2 + black.Width + 10);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Leaves 30 pixels for the toolbar, so a 630-high canvas gives Wb.Height 600. When the
            // canvas is 30 or less, the XAML height stays.
            if (OuterCanvas.ActualHeight > 30)
                Wb.Height = (int)(OuterCanvas.ActualHeight - 30);
            Wb.ObjectForScripting = new JsFromServer();
            Wb.ScriptErrorsSuppressed = true;
            Wb.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(Wb_DocumentCompleted);
            Wb.BeforeNewWindow += new EventHandler<SchoolbagControl.Common.webbrowser.WebBrowserExtendedNavigatingEventArgs>(Wb_BeforeNewWindow);
            // Handlers are attached before Url is set, so the first page's events are caught.
            Wb.Url = new System.Uri(web.Url);
        }

        private void Wb_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            ((ExtendedWebBrowser)sender).Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
            var ew = (ExtendedWebBrowser)sender;
            double winheight = SystemParameters.WorkArea.Height;
            // A page shorter than the work area gets no scroll bars. A taller one shrinks
            // currentWeb to the work-area height and enables scrolling. Example: work area 1040
            // and web.Height 1200 give height 1040 with scroll bars.
            if (web.Height < winheight)
            {
                ew.ScrollBarsEnabled = false;
            }
            else
            {
                currentWeb.Height = winheight;
                ew.ScrollBarsEnabled = true;
            }
            MarkBord.Visibility = Visibility.Hidden;
            grid.Visibility = Visibility.Visible;
        }

        void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {


            // Marking the error handled keeps the browser from reporting the script error.
            e.Handled = true;

        }
        private void Wb_BeforeNewWindow(object sender, SchoolbagControl.Common.webbrowser.WebBrowserExtendedNavigatingEventArgs e)
        {
            // Cancels the popup and loads its URL in this same browser instead.
            e.Cancel = true;
            ((ExtendedWebBrowser)sender).Navigate(e.Url);
        }

        void Wb_LoadCompleted(object sender, NavigationEventArgs e)
        {
            MarkBord.Visibility = Visibility.Hidden;
        }

        private bool MusicForm_oncontextmenu()
        {
            return false;
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Closes and disposes each tracked web window whose app ID equals
                // DataCacheHelper.AppID, then removes it from the list.
                ProEntity proEnity = new ProEntity();
                for (int i = 0; i < proEnity.Progresss.Count; i++)
                {
                    if (proEnity.Progresss[i].App.ID == DataCacheHelper.AppID)
                    {
                        proEnity.Progresss[i].WebApp.Close();
                        proEnity.Progresss[i].WebApp.CurEWB.Dispose();
                        proEnity.Progresss.Remove(proEnity.Progresss[i]);
                    }
                }
                // With no windows left, it detaches ShowProManage_Completed from the hide
                // storyboard before starting it, then hides the main page's process icon and
                // panel.
                if (proEnity.Progresss.Count == 0)
                {
                    var board = (Storyboard)MainPage.CurrentPage.Resources["HideProMangage"];
                    board.Completed -= MainPage.CurrentPage.ShowProManage_Completed;
                    board.Begin();
                    MainPage.CurrentPage.proImg.Visibility = Visibility.Hidden;
                    MainPage.CurrentPage.proManage.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, leaving state as far as the loop got.
                CommonHelp.Log("关闭网页窗口", ex);
            }
        }

        private void label2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var sp = new SharePage();
            sp.isOnlySelectPerson = false;
            sp.ShowDialog();
        }

        private void lbhb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MainPage.CurrentPage.ShowBlackBorad1();
            // Hide keeps the window object alive, so it can be shown again later.
            Hide();
        }

        private void Window_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so the state check guards it.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void goblack_MouseLeftButtonDown_GoBlack(object sender, MouseButtonEventArgs e)
        {
            // Back and forward act only when history allows, so clicks at either end do nothing.
            if (Wb.CanGoBack)
                Wb.GoBack();
        }

        private void goblack_MouseLeftButtonDown_GoForward(object sender, MouseButtonEventArgs e)
        {
            if (Wb.CanGoForward)
                Wb.GoForward();
        }

        public object web_BeforeNewWindow { get; set; }

        public object web_Navigated { get; set; }
    }
}
