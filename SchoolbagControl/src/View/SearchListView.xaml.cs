/*
 * Hosts the search list and gives it a SearchListViewModel that receives this view, so the view
 * model can reach the control's elements directly.
 */
using log4net;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;

namespace SchoolbagControl.View
{
    /// <summary>
    /// SearchListView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchListView : UserControl
    {
        public SearchListView()
        {
            InitializeComponent();
            this.DataContext = new SearchListViewModel(this);
           
        }

    }
}
