/*
 * Code-behind for a user control. It builds its XAML content and then binds itself to a new
 * AppInfoDetailViewModel.
 */
using SchoolbagControl.Model;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace SchoolbagControl.View
{
    /// <summary>
    /// AppInfoDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class AppInfoDetailView : UserControl
    {
        public AppInfoDetailView()
        {
            InitializeComponent();
            // The view model is set after InitializeComponent, so bindings in the XAML resolve
            // against it.
            this.DataContext = new AppInfoDetailViewModel();
        }

    }
}
