/*
 * Gives SendHmkView a new SendHmkViewModel and runs its LoadedCommand on every Loaded event, which
 * WPF raises again each time the control is re-added to the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using SchoolbagControl.ViewModel;
using SchoolbagControl.Model.Data;
using System.Printing;

namespace SchoolbagControl.View
{
    /// <summary>
    /// SendHmkView.xaml 的交互逻辑
    /// </summary>
    public partial class SendHmkView : UserControl
    {
        public SendHmkView()
        {
            InitializeComponent();
            this.DataContext = new SendHmkViewModel();
            this.Loaded += (s, e) => (this.DataContext as SendHmkViewModel).LoadedCommand.Execute(null);
        }
    }

}
