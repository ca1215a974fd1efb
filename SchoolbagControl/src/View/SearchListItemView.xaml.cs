using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// SearchListItemView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchListItemView : UserControl
    {
        public SearchListItemView()
        {
            InitializeComponent();
            // DataContext (SearchListItemViewModel) is set by AppStoreViewModel.
        }
    }
}
