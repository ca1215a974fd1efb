/*
 * A message-sending panel that creates its own SendMsgPanelViewModel as its DataContext, so each
 * instance of the view gets a separate view model.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// SendMsgPanelView.xaml 的交互逻辑
    /// </summary>
    public partial class SendMsgPanelView : UserControl
    {
        public SendMsgPanelView()
        {
            InitializeComponent();
            this.DataContext = new SendMsgPanelViewModel();
        }
    }
}
