/*
 * Stylus settings window whose view model receives the window itself; a left press on its border
 * hides it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.Model;

namespace SchoolbagControl.View
{
    public partial class StylusSettings : Window
    {
        public StylusSettings()
        {
            InitializeComponent();

            this.DataContext = new ViewModel.StylusSettingsViewModel(this);
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Hide, unlike Close, keeps the window reusable; any exception here is ignored.
                Hide();
            }
            catch { }
        }
    }
}
