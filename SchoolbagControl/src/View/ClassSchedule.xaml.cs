/*
 * Code-behind that gives the control a new ScheduleViewModel built with a reference to itself, and
 * runs that model's LodedCommand whenever the Loaded event fires.
 */
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.View
{
    /// <summary>
    /// ClassSchedule.xaml 的交互逻辑
    /// </summary>
    public partial class ClassSchedule : UserControl
    {
        public ClassSchedule()
        {
            InitializeComponent();
            this.DataContext = new ScheduleViewModel(this);
            this.Loaded += (s, e) => (this.DataContext as ScheduleViewModel).LodedCommand.Execute(null);
        }

        
    }
}
