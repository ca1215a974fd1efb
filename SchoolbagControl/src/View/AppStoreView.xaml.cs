/*
 * Code-behind for the app store view: it binds a new AppStoreViewModel built from this control and
 * turns the Enter key into a search.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// AppStoreView.xaml 的交互逻辑
    /// </summary>
    public partial class AppStoreView : UserControl
    {
        public AppStoreView()
        {
            InitializeComponent();
            this.DataContext = new AppStoreViewModel(this);
        }

        private void UserControl_KeyDown_1(object sender, KeyEventArgs e)
        {
            if (e.Key==Key.Return)
            {
                 // Runs the search through the view model's static GetMoreData, using the search
                 // type.
                 AppStoreViewModel.GetMoreData(AppStoreViewModel.AppStoreType.SeacherApp, false);
            }
        }
    }
}
