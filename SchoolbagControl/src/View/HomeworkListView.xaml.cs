/*
 * Binds the homework list view to a new HomeworkListViewModel; its assign-homework button switches
 * the main page over to the Shmk panel.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.ViewModel;
using SchoolbagControl.View;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SchoolbagControl.View
{
    public partial class HomeworkListView : UserControl
    {
        public HomeworkListView()
        {
            InitializeComponent();
            this.DataContext = new HomeworkListViewModel();
        }

        /// <summary>
        /// 布置作业
        /// </summary>
        private void SendHmk_Click(object sender, RoutedEventArgs e)
        {
            ViewMainPage main = DataCacheHelper.CurrentMainPage2;
            // CommHide runs first so the other panels are hidden before Shmk is centered.
            main.CommHide();
            main.SetToCenter(main.Shmk);
        }
    }
}
