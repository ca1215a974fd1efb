/*
 * Code-behind for a panel that lists ProEntity entries, where each row's button Tag holds an app
 * ID, and lets the user activate or close an entry. Each handler builds a new ProEntity and
 * searches its Progresss for the entry whose App.ID equals the Tag. Closing the last entry hides
 * the panel through the main page's HideProMangage storyboard.
 */
using SchoolbagControl.Common;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Automation;
using System;
using System.Windows.Media.Animation;

namespace SchoolbagControl.Control
{
    public partial class ProManage2 : UserControl
    {
        public ProManage2()
        {
            this.InitializeComponent();
            // This ProEntity serves only the bindings; each click handler creates its own.
            this.DataContext = new ProEntity();

        }

        
        private void BtnCloseWindow_Click_1(object sender, RoutedEventArgs e)
        {
            MainPage.CurrentPage.HideProManage(null, null);
        }

        private void btnAct_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var b = sender as Button;
                var proModel = new ProEntity();
                for (int i = 0; i < proModel.Progresss.Count; i++)
                {
                    if (proModel.Progresss[i].App.ID == b.Tag.ToString())
                    {
                        // The ID is stored in DataCacheHelper.AppID before the WebApp is
                        // activated, and the panel is hidden afterwards.
                        DataCacheHelper.AppID = b.Tag.ToString();
                        proModel.Progresss[i].WebApp.Activate();

                        MainPage.CurrentPage.HideProManage(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("激活", ex);
            }
        }

        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                var b = sender as Button;
                var proModel = new ProEntity();
                for (int i = 0; i < proModel.Progresss.Count; i++)
                {
                    if (proModel.Progresss[i].App.ID == b.Tag.ToString())
                    {
                        proModel.Progresss[i].WebApp.Close();
                        proModel.Progresss[i].WebApp.CurEWB.Dispose();
                        proModel.Progresss.Remove(proModel.Progresss[i]);
                    }
                }

                // With no entries left, ShowProManage_Completed is detached from the storyboard's
                // Completed event before it plays, so hiding does not run that handler, and proImg
                // and proManage are collapsed.
                if (proModel.Progresss.Count == 0)
                {
                    Storyboard sb = (Storyboard)MainPage.CurrentPage.Resources["HideProMangage"];
                    sb.Completed -= MainPage.CurrentPage.ShowProManage_Completed;
                    sb.Begin();
                     MainPage.CurrentPage.proImg.Visibility = Visibility.Collapsed;
                     MainPage.CurrentPage.proManage.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("激活", ex);
            }

        }
    }
}
