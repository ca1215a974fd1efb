/*
 * Hosts the activation window, whose DataContext is an ActivationViewModel built from the passed
 * ActivationInfo. The click handlers read the Tag of the clicked CheckBox or Image and pass it as
 * a string to that view model. A combo box selection change runs the view model's
 * SelectionChangedCommand, and clicking the minimize image minimizes the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.View;
using SchoolbagControl.Common;
using SchoolbagControl.ViewModel;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.View
{
    public partial class ActivationView : System.Windows.Window
    {
        System.Windows.Forms.NotifyIcon notifyIcon;
        public ActivationView(ActivationInfo ai)
        {
            InitializeComponent();
            // The view model gets the window itself along with the activation data. Every handler
            // below casts DataContext back to ActivationViewModel, so assigning a different
            // DataContext would make them fail.
            this.DataContext = new ActivationViewModel(this, ai);
        }

        private void CheckBox_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ActivationViewModel view = this.DataContext as ActivationViewModel;
                CheckBox cb = sender as CheckBox;
                // The Tag must be set on the CheckBox in XAML. A null Tag, a sender that is not a
                // CheckBox or a missing view model throws, and the empty catch then drops the
                // click without logging.
                view.SubjectClick(cb.Tag.ToString());
            }
            catch
            {


            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as ActivationViewModel).SelectionChangedCommand.Execute(null);
        }

        private void Image_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Only the WindowState changes here; any exception is written to the log rather
                // than shown.
                this.WindowState = System.Windows.WindowState.Minimized;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("最小化到托盘错误", ex);
            }
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                ActivationViewModel view = this.DataContext as ActivationViewModel;
                Image img = sender as Image;
                // The Image's Tag string is passed to RemoveClass. A null Tag or a non-Image
                // sender is dropped silently, like the checkbox handler above.
                view.RemoveClass(img.Tag.ToString());
            }
            catch
            {


            }
        }

      
    }
}
