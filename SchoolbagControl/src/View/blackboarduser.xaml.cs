/*
 * Code-behind for a user control that only builds its XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace SchoolbagControl.View
{
    public partial class BlackboardUser : UserControl
    {
        public BlackboardUser()
        {
            InitializeComponent();
        }

    }
}
