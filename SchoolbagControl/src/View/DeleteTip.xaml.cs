/*
 * Borderless confirmation dialog that the user can drag. Closing it or cancelling sets IsYes to
 * false. The delete button sets IsYes to true and sets IsOk only when the "yes" checkbox is
 * checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolBag.Common;

namespace SchoolbagControl.View
{
    /// <summary>
    /// Interaction logic for DeleteTip.xaml
    /// </summary>
    public partial class DeleteTip : Window
    {
        public DeleteTip()
        {
            InitializeComponent();
        }

        public bool IsYes { get; set; }

        public bool IsOk { get; set; }

        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is held down, so it is guarded.
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void closeclick(object sender, MouseButtonEventArgs e)
        {
            this.IsYes = false;
            this.Close();
        }

        private void cancelclick(object sender, RoutedEventArgs e)
        {
            this.IsYes = false;
            this.Close();
        }

        private void deleclick(object sender, RoutedEventArgs e)
        {
            this.IsYes = true;
            // IsYes is always true at this point, so IsOk depends on the checkbox alone. An
            // unchecked box, or an indeterminate null one, gives false.
            if (yes.IsChecked == true && this.IsYes == true)
            {
                this.IsOk = true;
            }
            else
            {
                this.IsOk = false;
            }
            this.Close();
        }
    }
   
}
