using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// MesssageDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class MesssageDetailView : UserControl
    {
        public MesssageDetailView()
        {
            InitializeComponent();
            // DataContext is set by MessageListViewModel when a message is opened.
        }
    }
}
