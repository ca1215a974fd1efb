/*
 * An organization-management panel whose DataContext is an OrganManageViewModel. The list's
 * selection handler forwards each change to that model's ChangeOrgan command.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// ViewOrganManage.xaml 的交互逻辑
    /// </summary>
    public partial class ViewOrganManage : UserControl
    {
        public ViewOrganManage()
        {
            InitializeComponent();
            this.DataContext = new OrganManageViewModel();
        }

        private void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as OrganManageViewModel).ChangeOrgan.Execute(null);
        }
    }
}
