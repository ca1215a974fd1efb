/*
 * Hosts the apps content area and binds it by creating a new AppsContentViewModel as its
 * DataContext after initialisation.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.View;
using SchoolbagControl.Model;

namespace SchoolbagControl.View
{
    public partial class AppsContentView : UserControl
    {
        public AppsContentView()
        {
            InitializeComponent();

            this.DataContext = new ViewModel.AppsContentViewModel();
        }

    }
}
