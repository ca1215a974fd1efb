/*
 * User control whose bindings resolve against an AppsManagerViewModel built in the constructor and
 * given this view.
 */
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// AppsManager.xaml 的交互逻辑
    /// </summary>
    public partial class AppsManager : UserControl
    {
        public AppsManager()
        {
            InitializeComponent();
            this.DataContext = new AppsManagerViewModel(this);
        }
    }
}
