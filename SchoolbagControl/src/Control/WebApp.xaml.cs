/*
 * A WPF user control that shows a web page in the browser Wb, with the overlay MarkBord covering
 * it until the page finishes loading. Resizing keeps the close button and two labels pinned to the
 * right edge. Loading sizes the browser, exposes JsFromServer to page script and hooks
 * LoadCompleted, which hides the overlay and shows the browser. Clicking the image reverses that
 * swap and asks MainPage.CurrentPage to hide the control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using System.Windows.Threading;
using System.Windows.Interop;

namespace SchoolbagControl.Control
{
    public partial class WebApp : UserControl
    {
        public WebApp()
        {
            InitializeComponent();
            this.SizeChanged += new SizeChangedEventHandler(WebApp_SizeChanged);
        }
        public bool ShowScrollBar = false;

        private void WebApp_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the close button 10 px from the right edge; with ActualWidth 800 and a 30 px
            // button, Left is 760.
            CloseBtn.SetValue(Canvas.LeftProperty, this.ActualWidth - CloseBtn.Width - 10);
            lbShare.SetValue(Canvas.LeftProperty, this.ActualWidth - lbShare.Width - 40);
            // The offset uses lbShare.Width, not lbhb's own width, so lbhb's left edge always sits
            // 70 px left of lbShare's.
            lbhb.SetValue(Canvas.LeftProperty, this.ActualWidth - lbShare.Width - 110);
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
          
            WebBrowserExtensions.SuppressScriptErrors(Wb, true);
            // Shrinks the browser only when the canvas is taller than 30 px, so the computed
            // height can never be zero or negative.
            if (OuterCanvas.ActualHeight > 30)
            {
                Wb.Height = OuterCanvas.ActualHeight - 30;
            }
            // ObjectForScripting lets script in the page call public members of JsFromServer
            // through window.external.
            Wb.ObjectForScripting = new Common.JsFromServer();
            Wb.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(Wb_LoadCompleted);
        }

        /// <summary>
        /// The page has loaded: the overlay goes and the browser shows (as WinWebApp does when its
        /// document completes).
        /// </summary>
        private void Wb_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            MarkBord.Visibility = Visibility.Collapsed;
            Wb.Visibility = Visibility.Visible;
        }

        private void Wb_Navigated(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
        }

        //禁止网页右键菜单
        private bool MusicForm_oncontextmenu()
        {
            return false;
        }
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Undoes Wb_LoadCompleted: the browser is hidden and the overlay shown again before
            // the host hides this control.
            Wb.Visibility = Visibility.Collapsed;
            MarkBord.Visibility = Visibility.Visible ;
            MainPage.CurrentPage.HideWA();
        }


        private void label2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void lbhb_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The click is passed to the main page and is not handled here.
            MainPage.CurrentPage.ShowBlackBorad1();
        }

    }
   
}
