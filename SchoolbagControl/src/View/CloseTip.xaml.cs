/*
 * A dialog window backed by CloseTipViewModel, owned by DataCacheHelper.MainPage and kept off the
 * taskbar, that the user can drag by pressing the left mouse button.
 */
using log4net;
using SchoolbagControl.Common;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace SchoolbagControl.View
{
    /// <summary>
    /// CloseTip.xaml 的交互逻辑
    /// </summary>
    public partial class CloseTip : Window
    {
        
        public CloseTip()
        {
            InitializeComponent();

            this.DataContext = new CloseTipViewModel(this);
            this.Owner = DataCacheHelper.MainPage;
            this.ShowInTaskbar = false;
        }

        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the pressed-state check.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

       
    }
}
