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

        /// <summary>
        /// PasswordBox.Password can't be bound, so both boxes hand their text to the view model.
        /// </summary>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ResetPwdViewModel vm = this.DataContext as ResetPwdViewModel;
            vm.Pwd = pw_Pwd.Password;
            vm.YesPwd = pw_YesPwd.Password;
        }
    }
}
