/*
 * Window that, once loaded, fills its four text fields from the message in App.message.Message
 * whose ID matches App.msid.
 */
#region

using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.SBService;

#endregion

namespace SchoolbagControl
{
    /// <summary>
    ///     MessageDetail.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDetail : Window
    {
        public MessageDetail()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (Msg_Message message in App.message.Message)
            {
                // The ID is compared as a string and the loop does not stop at a match, so the
                // last matching message wins; with no match the fields stay as the XAML set them.
                if (message.MessageID.ToString().Equals(App.msid))
                {
                    SendObj.Text = message.SendObj;
                    MTitle.Text = message.Title;
                    STime.Text = message.SendTime.ToString();
                    MContent.Text = message.SendContent;
                }
            }
        }
    }
}
