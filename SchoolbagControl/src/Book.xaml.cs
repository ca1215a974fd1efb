/*
 * Code-behind for a WPF page that only builds its XAML-defined content. The Window_Loaded handler
 * has an empty body, so the page adds no behavior of its own.
 */
#region

using System.Security.AccessControl;
using System.Windows;
using System.Windows.Controls;
using DownAndUpload;
using SchoolbagControl;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using SchoolbagControl.Control;
using SchoolbagControl.SBService;

#endregion

namespace SchoolbagControl
{
    /// <summary>
    ///     Book.xaml 的交互逻辑
    /// </summary>
    public partial class Book : Page
    {
        public Book()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
