/*
 * Displays a blackboard image for one share ID in a window that closes on a double-click. ShareID
 * has to be set before the window loads, since the load handler reads it once to build the image
 * address and then sizes the image to the window.
 */
#pragma warning disable 1591

namespace SchoolbagControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media.Animation;


    /// <summary>
    /// BlackBoardShow
    /// </summary>
    public partial class BlackBoardShow : Window
	{
		
		#region 私有字段


        #endregion
		
		
		
		#region 构造

        public BlackBoardShow()
        {
            this.InitializeComponent();
            this.MouseLeftButtonDown += new MouseButtonEventHandler(this.BlackBoardShow_MouseLeftButtonDown);
        }

        private void BlackBoardShow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 means a double-click, so single clicks leave the window open.
            if (e.ClickCount == 2)
            {
                this.Close();
            }
        }

        private string m_ShareID;
        public string ShareID
        {
            get { return m_ShareID; }
            set { m_ShareID = value; }
        }
	    #endregion
		
		
		
		#region 事件处理

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception from the address lookup, URI parsing or image creation is swallowed,
            // which leaves the image empty while the window stays open.
            try
            {
                string addr = Common.CommonHelp.GetBBImageAddr(ShareID);
                ShowImg.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(addr));
                ShowImg.Width = this.ActualWidth;
                ShowImg.Height = this.ActualHeight;
            }
            catch
            {

            }
        }

	    #endregion
        
	}
}
