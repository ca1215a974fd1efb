/*
 * Bookshelf control. Its data context is a BookShelfViewModel built with the control itself. The
 * code-behind only handles hover feedback: buttons and toggle buttons drop to 0.8 opacity while
 * the pointer is over them and go back to 1 when it leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    public partial class BookShelfView : UserControl
    {
        public BookShelfView()
        {
            InitializeComponent();
            this.DataContext = new BookShelfViewModel(this);
        }

        /// <summary>
        /// The sender must be a Button, or the cast yields null. The toggle-button handlers below
        /// mirror this pair.
        /// </summary>
        private void Check_MouseEnter(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Opacity = 0.8;
        }

        private void Check_MouseLeave(object sender, MouseEventArgs e)
        {
            Button btn = sender as Button;
            btn.Opacity = 1;
        }

        private void CheckAll_MouseEnter(object sender, MouseEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            btn.Opacity = 0.8;
        }

        private void CheckAll_MouseLeave(object sender, MouseEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;
            btn.Opacity = 1;
        }

    }
}
