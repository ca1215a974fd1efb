/*
 * Window for assigned homework. The constructor loads the XAML, then sets as its data context a
 * new AssignedHomeWorkViewModel that receives this window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using SchoolbagControl.ViewModel;
using SchoolbagControl.Common;

namespace SchoolbagControl.View
{
    public partial class AssignedHomeWorkView : Window
    {
        public AssignedHomeWorkView()
        {

            InitializeComponent();

            this.DataContext = new AssignedHomeWorkViewModel(this);
        }
    }
}
