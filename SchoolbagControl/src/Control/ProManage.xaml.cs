/*
 * Code-behind for a panel that lists running apps. Each button carries an app ID in its Tag, and
 * the handlers match it against App.ID of each entry in ProEntity.Progresss. The static page
 * property must be assigned before any click, since every path ends by calling MainPage members
 * through it.
 */
using SchoolbagControl.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace SchoolbagControl.Control
{
    public partial class ProManage : UserControl
    {
        public static MainPage page { get; set; }
        public ProManage()
        {
            InitializeComponent();
            this.DataContext = new ProEntity();
        }
        private void BtnCloseWindow_Click_1(object sender, RoutedEventArgs e)
        {
            page.HideProManage(null, null);
        }


        private void btnAct_Click_1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            ProEntity pro = new ProEntity();
            for (int i = 0; i < pro.Progresss.Count; i++)
            {
                // The Tag is compared as a string. Each matching entry has its ID stored in
                // DataCacheHelper, is activated, and hides the panel.
                if (pro.Progresss[i].App.ID != btn.Tag.ToString()) continue;
                DataCacheHelper.AppID = btn.Tag.ToString();
                pro.Progresss[i].WebApp.Activate();
                page.HideProManage(null, null);
            }
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            ProEntity pro = new ProEntity();
            for (int i = 0; i < pro.Progresss.Count; i++)
            {
                if (pro.Progresss[i].App.ID != btn.Tag.ToString()) continue;
                pro.Progresss[i].WebApp.Close();
                pro.Progresss[i].WebApp.CurEWB.Dispose();
                pro.Progresss.Remove(pro.Progresss[i]);
            }

            // When no entries are left, the hide storyboard runs with ShowProManage_Completed
            // detached so that handler does not fire. The app icon and the panel are then
            // collapsed.
            if (pro.Progresss.Count == 0)
            {
                Storyboard ps = (Storyboard)page.Resources["HideProMangage"];
                ps.Completed -= page.ShowProManage_Completed;
                ps.Begin();
                page.proImg.Visibility = Visibility.Collapsed;
                page.proManage.Visibility = Visibility.Collapsed;
            }


        }
    }
}
