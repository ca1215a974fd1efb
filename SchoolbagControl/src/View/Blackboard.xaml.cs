/*
 * Code-behind for the blackboard control, which hands most work to a BlackboardViewModel built
 * with this view. Ink-size slider changes go to ChangeSizeCommand. LoadedCommand runs once, queued
 * at Loaded dispatcher priority after the control first becomes visible. The remaining handlers
 * toggle a tools panel at the pointer, turn wheel motion in a list box into horizontal scrolling,
 * and check toggle controls when a border is clicked.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SchoolbagControl.ViewModel;
using System.Windows;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using log4net;

namespace SchoolbagControl.View
{
    /// <summary>
    /// Blackboard.xaml 的交互逻辑
    /// </summary>
    public partial class Blackboard : UserControl
    {
        public Blackboard()
        {
            InitializeComponent();
            this.DataContext = new BlackboardViewModel(this);
            this.IsVisibleChanged += Blackboard_IsVisibleChanged;
        }

        /// <summary>
        /// The board sits in a collapsed canvas of the main window and has no size until it is
        /// first shown, so LoadedCommand (which sizes the ink pages) runs after that first layout.
        /// </summary>
        private void InkSize_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            (this.DataContext as BlackboardViewModel).ChangeSizeCommand.Execute(sender);
        }

        private void Blackboard_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Transitions to hidden are ignored; detaching on the first show keeps later shows
            // from running LoadedCommand again.
            if (!this.IsVisible) return;
            this.IsVisibleChanged -= Blackboard_IsVisibleChanged;
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                new Action(() => (this.DataContext as BlackboardViewModel).LoadedCommand.Execute(null)));
        }

        private void ToolsCommand(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid g = sender as Grid;
                Thickness t = g.Margin;
                BlackboardViewModel vmodel = this.DataContext as BlackboardViewModel;
                Point p = Mouse.GetPosition(this);

                // Places tools at the pointer's X and 50 px above the current ink page's bottom,
                // e.g. ink 600 and tools 100 give a top margin of 450.
                tools.Margin = new Thickness(p.X, vmodel.CurrentInk.ActualHeight - tools.ActualHeight - 50, 0, 0);
                // Hidden, not Collapsed, so the panel keeps its layout space while toggled off.
                if (tools.Visibility == System.Windows.Visibility.Visible)
                {
                    tools.Visibility = System.Windows.Visibility.Hidden;
                }
                else tools.Visibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            { }
        }

        private void MainSp_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var vLstbox = sender as ListBox;

            var vScrollViewer = FindVisualChild<ScrollViewer>(vLstbox);

            if (vScrollViewer != null)
            {
                int vDelta = e.Delta;
                // Negative delta (wheel down) moves one line right and positive moves one line
                // left; resetting to the top keeps the list scrolling only sideways.
                if (vDelta < 0)
                    vScrollViewer.LineRight();

                if (vDelta > 0)
                    vScrollViewer.LineLeft();

                vScrollViewer.ScrollToTop();
            }
        }

        #region FindVisualChild<T>
        /// <summary>
        /// Depth-first search that tests each child before descending into it and returns the first
        /// match of type T, or null when obj is null or nothing matches.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj != null)
            {
                for (int vCount = 0; vCount < VisualTreeHelper.GetChildrenCount(obj); vCount++)
                {
                    var vChild = VisualTreeHelper.GetChild(obj, vCount);
                    if (vChild != null && vChild is T)
                    {
                        return (T)vChild;
                    }
                    else
                    {
                        var vChildOfChild = FindVisualChild<T>(vChild);
                        if (vChildOfChild != null)
                        {
                            return vChildOfChild;
                        }
                    }
                }
            }

            return null;
        }
        #endregion

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click on the border checks the ChangePage toggle; any exception is ignored.
                this.ChangePage.IsChecked = true;
            }
            catch
            { }
        }

        private void Border_MouseLeftButtonDown2(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.StylusCheck.IsChecked = true;
            }
            catch
            { }
        }

    }
}
