using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// SharPageView.xaml 的交互逻辑
    /// </summary>
    public partial class SharPageView 
    {
        public SharPageView()
        {
            InitializeComponent();
            // This is set after InitializeComponent, so the named elements already exist when the
            // view model receives this window.
            this.DataContext = new SharPageViewModel(this);
            // Callers may set another SharPageViewModel as DataContext before showing the window.
            this.Loaded += (s, e) => (this.DataContext as SharPageViewModel).LoadedCommand.Execute(null);
        }

    }
}
