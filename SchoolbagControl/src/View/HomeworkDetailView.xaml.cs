/*
 * Code-behind for the homework detail view; it only loads the layout and binds it to a new view
 * model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using WPFSpark;
using SchoolbagControl.ViewModel;
using SchoolbagControl.View;
using SchoolbagControl.Common;

namespace SchoolbagControl.View
{
    public partial class HomeworkDetailView : UserControl
    {
        public HomeworkDetailView()
        {
            InitializeComponent();
            // This runs after InitializeComponent, so bindings from the markup resolve against
            // this view model, and each view gets its own instance.
            this.DataContext=new HomeworkDetailViewModel();
        }
    }
}
