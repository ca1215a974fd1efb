/*
 * Code-behind for the Comment user control; it only loads the layout defined in XAML and sets no
 * data context or event logic here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SchoolbagControl.Model;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// Comment.xaml 的交互逻辑
    /// </summary>
    public partial class Comment : UserControl
    {


        public Comment()
        {
            InitializeComponent();
        }
    }
}
