/*
 * Code-behind for a user control that runs its view model's load command once the control is
 * loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.ViewModel;



namespace SchoolbagControl.View
{
    /// <summary>
    /// 提供给我的资源控件
    /// </summary>
    public partial class BookUserView : UserControl
    {
        public BookUserView()
        {
            InitializeComponent();
            // The DataContext must already be a BookUserViewModel when Loaded fires; otherwise the
            // as-cast gives null and the call throws.
            this.Loaded += (s, e) => (this.DataContext as BookUserViewModel).LodeadCommand.Execute(null);
        }
       
    }
}
