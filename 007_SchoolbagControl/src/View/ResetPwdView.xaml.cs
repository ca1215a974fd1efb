using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace SchoolbagControl.View
{
    /// <summary>
    /// ResetPwdView.xaml 的交互逻辑
    /// </summary>
    public partial class ResetPwdView : Window
    {
        public ResetPwdView(GetPwdUpdateParam activa)
        {
            InitializeComponent();
            // Created after InitializeComponent, so the named elements exist when the view model
            // receives this window.
            this.DataContext = new ResetPwdViewModel(this,activa);
           
        }
    }
}
