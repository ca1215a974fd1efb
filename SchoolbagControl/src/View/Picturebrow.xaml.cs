/*
 * A window whose DataContext is a PicturebrowViewModel built from the window itself and the path
 * given to the constructor.
 */
using System.Windows;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// 黑板图片浏览窗口，path 为图片所在目录
    /// </summary>
    public partial class Picturebrow : Window
    {
        public Picturebrow(string path)
        {
            InitializeComponent();
            this.DataContext = new PicturebrowViewModel(this, path);
        }
    }
}
