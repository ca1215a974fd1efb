/*
 * Hosts the file-management panel: the constructor builds a FileManagerViewModel from this view,
 * makes it the DataContext, and runs its LoadedCommand on each Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// FileManagerView.xaml 的交互逻辑（文件管理）
    /// </summary>
    public partial class FileManagerView : UserControl
    {
        public FileManagerView()
        {
            InitializeComponent();
            FileManagerViewModel vm = new FileManagerViewModel(this);
            this.DataContext = vm;
            this.Loaded += (s, e) => vm.LoadedCommand.Execute(null);
        }
    }
}
