/*
 * Window that uses a SharePageViewModel built with a reference to itself as its data context. It
 * is kept out of the taskbar and can be dragged by holding the left mouse button.
 */
using System.Windows;
using DorlaTo.ImpEntity;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.SBService;
using System.Windows.Input;

namespace SchoolbagControl.View
{
    public partial class SharePageBBord : Window
    {
        public SharePageBBord()
        {
            InitializeComponent();
            this.DataContext = new SchoolbagControl.ViewModel.SharePageViewModel(this);
            //不在任务栏显示
            ShowInTaskbar = false;
        }

        /// <summary>
        /// 鼠标按下时拖动窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is called only while the left button is down, because calling it otherwise
            // throws InvalidOperationException.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }
    }
}
