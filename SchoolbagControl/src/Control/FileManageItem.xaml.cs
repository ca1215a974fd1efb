/*
 * Code-behind for the FileManageItem user control; its constructor just loads the XAML layout,
 * with no data context set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// FileManageItem.xaml 的交互逻辑
    /// </summary>
    public partial class FileManageItem : UserControl
    {
        public FileManageItem()
        {
            InitializeComponent();
        }
    }
}
