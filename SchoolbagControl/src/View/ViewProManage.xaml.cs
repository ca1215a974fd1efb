/*
 * Code-behind for the process manager panel. It binds a new ProManageViewModel and handles buttons
 * whose Tag holds an app ID. Start activates that app's web window and hides the panel. End closes
 * the window, removes it from the static progresss list, and hides the panel once the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using SchoolbagControl.ViewModel;
using SchoolbagControl.Common;

namespace SchoolbagControl.View
{
    /// <summary>
    /// ViewProManage.xaml 的交互逻辑
    /// </summary>
    public partial class ViewProManage : UserControl
    {
        public ViewProManage()
        {
            InitializeComponent();
            this.DataContext = new ProManageViewModel();
        }

        private void WebActive(string appID)
        {
            // SingleOrDefault throws if two entries share the ID; an unknown ID just returns
            // without effect.
            var app = ProManageViewModel.progresss.SingleOrDefault(app1 => app1.App.ID == appID);
            if (app == null) return;
            app.WebApp.Activate();
            DataCacheHelper.CurrentMainPage2.HideProManage();
        }
        private void KillWeb(string appID)
        {
            var app = ProManageViewModel.progresss.SingleOrDefault(app1 => app1.App.ID == appID);
            if (app == null) return;
            app.WebApp.Close();
            ProManageViewModel.progresss.Remove(app);
            if (ProManageViewModel.progresss.Count == 0) DataCacheHelper.CurrentMainPage2.HideProManage();
        }

        private void ProEnd(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // Convert.ToString turns a null Tag into an empty string, which then matches no app.
            KillWeb(Convert.ToString(button.Tag));
        }

        private void ProStart(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            WebActive(Convert.ToString(button.Tag));
        }

    }
}
