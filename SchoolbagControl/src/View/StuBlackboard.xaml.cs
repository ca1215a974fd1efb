/*
 * A student blackboard panel that uses a StuBlackViewModel built from itself as its DataContext,
 * and runs that model's LoadedCommand, when it is set, on every Loaded event.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// StuBlackboard.xaml 的交互逻辑（学生黑板）
    /// </summary>
    public partial class StuBlackboard : UserControl
    {
        public StuBlackboard()
        {
            InitializeComponent();
            StuBlackViewModel vm = new StuBlackViewModel(this);
            this.DataContext = vm;
            this.Loaded += (s, e) => { if (vm.LoadedCommand != null) vm.LoadedCommand.Execute(null); };
        }
    }
}
