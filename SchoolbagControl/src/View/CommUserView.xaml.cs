using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// CommUserView.xaml 的交互逻辑
    /// </summary>
    public partial class CommUserView : UserControl
    {
        public CommUserView()
        {
            InitializeComponent();
            // DataContext (CommUserViewModel) is set by BookShelfViewModel; its LoadedCommand runs once the item is shown.
            this.Loaded += (s, e) =>
            {
                CommUserViewModel vm = this.DataContext as CommUserViewModel;
                if (vm != null && vm.LoadedCommand != null) vm.LoadedCommand.Execute(null);
            };
        }
    }
}
