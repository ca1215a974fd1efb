/*
 * Message list control bound to a MessageListViewModel that receives this view. The control runs
 * the view model's LoadedCommand on load, and its send button switches the cached main page to the
 * Smsg element.
 */
using SchoolbagControl.Model;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;


namespace SchoolbagControl.View
{
    /// <summary>
    /// MessageListView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageListView : UserControl
    {
        public MessageListView()
        { 
            InitializeComponent();
            this.DataContext = new MessageListViewModel(this);
            // Loaded fires again whenever the control is re-added to the visual tree, so the
            // command can run more than once.
            this.Loaded += (s, e) => (this.DataContext as MessageListViewModel).LoadedCommand.Execute(null);
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        private void SendMsg_Click(object sender, RoutedEventArgs e)
        {
            ViewMainPage main = SchoolbagControl.Common.DataCacheHelper.CurrentMainPage2;
            // CommHide is called before SetToCenter, which is then given the main page's Smsg
            // element.
            main.CommHide();
            main.SetToCenter(main.Smsg);
        }
    }
}
