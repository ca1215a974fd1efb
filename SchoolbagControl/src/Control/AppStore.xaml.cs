/*
 * A user control that shows an app store with an installed-apps panel and three function lists:
 * all, JP and ZE. Each tab header starts its own storyboard. A list that holds at most one child
 * is treated as not yet loaded, so its data is fetched only when that storyboard completes,
 * through a Completed handler that detaches itself. Installing or uninstalling sets the app's
 * SatchelAppStatues in FunctionManager.AllFunction and adds or removes a FunctionBtn in
 * InstalledRecapp.AppList1. Closing and installing both re-enable the main page's MainGrid
 * children and clear their effects, skipping wfhost.
 */
using log4net;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// AppStore.xaml 的交互逻辑
    /// </summary>
    public partial class AppStore : UserControl
    {
        public AppStore()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            InstalledRecapp.Refresh();
            AllFunctionList.Refresh();
            JPFunctionList.Refresh();
            ZEFunctionList.Refresh();
        }

        public void Clear()
        {
            AllFunctionList.Clear();
            JPFunctionList.Clear();
            ZEFunctionList.Clear();
            // Calling the JP tab handler directly replays its Show1 animation and possible reload;
            // null arguments are fine because that handler reads neither.
            TextBlock_MouseLeftButtonDown(null, null);
            MainTab.SelectedIndex = 0;
        }

        /// <summary>
        /// Plays the main page's HideAps storyboard and undoes the disabled, effect-covered state
        /// of the other MainGrid children.
        /// </summary>
        void hide()
        {
            MainPage win = MainPage.CurrentPage;
            Storyboard sb = (Storyboard)win.Resources["HideAps"];
            sb.Begin();
            foreach (UIElement ui in win.MainGrid.Children)
            {
                if (ui != win.wfhost)
                {
                    ui.IsEnabled = true;
                    ui.Effect = null;
                }
            }
        }

        private void Close(object sender, MouseButtonEventArgs e)
        {
            hide();
        }

        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void tbKeyWord_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter searches; T2 shows the trimmed keyword in quotes, and T1 shows how many
            // children mainwp holds right after Search returns.
            if (e.Key == Key.Enter)
            {
                this.AllFunctionList.Clear();
                this.AllFunctionList.Search(this.tbKeyWord.Text);
                this.T2.Text = "\"" + this.tbKeyWord.Text.Trim() + "\"";
                this.T1.Text = this.AllFunctionList.mainwp.Children.Count.ToString();
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // At most one child counts as empty: the loading mark is shown, the scroll view
            // hidden, and GetRecommendAPP waits for Show1 to complete.
            if (JPFunctionList.mainwp.Children.Count <= 1)
            {
                ((Storyboard)this.Resources["Show1"]).Completed += new EventHandler(AppStore_JP_Completed);
                JPFunctionList.MarkBord.Visibility = System.Windows.Visibility.Visible;
                JPFunctionList.Sview.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The JP and ZE tabs hide the HStack and Hborde header, while the all-apps tab shows
            // it.
            this.HStack.Visibility = System.Windows.Visibility.Collapsed;
            this.Hborde.Visibility = this.HStack.Visibility = System.Windows.Visibility.Collapsed;
            ((Storyboard)this.Resources["Show1"]).Begin();
        }

        private void TextBlock_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            if (ZEFunctionList.mainwp.Children.Count <= 1)
            {
                ((Storyboard)this.Resources["Show2"]).Completed += new EventHandler(AppStore_ZX_Completed);
                ZEFunctionList.MarkBord.Visibility = System.Windows.Visibility.Visible;
                ZEFunctionList.Sview.Visibility = System.Windows.Visibility.Collapsed;
            }

            this.HStack.Visibility = System.Windows.Visibility.Collapsed;
            this.Hborde.Visibility = this.HStack.Visibility = System.Windows.Visibility.Collapsed;
            ((Storyboard)this.Resources["Show2"]).Begin();
        }

        private void TextBlock_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            if (AllFunctionList.mainwp.Children.Count <= 1)
            {
                ((Storyboard)this.Resources["Show3"]).Completed += new EventHandler(AppStore_Completed);
                AllFunctionList.MarkBord.Visibility = System.Windows.Visibility.Visible;
                AllFunctionList.Sview.Visibility = System.Windows.Visibility.Collapsed;
            }
            this.HStack.Visibility = System.Windows.Visibility.Visible;
            this.Hborde.Visibility = this.HStack.Visibility = System.Windows.Visibility.Visible;
            ((Storyboard)this.Resources["Show3"]).Begin();
        }

        /// <summary>
        /// Detaching first limits the load to one per subscription; an empty-keyword Search is what
        /// loads the all-apps list.
        /// </summary>
        private void AppStore_Completed(object sender, EventArgs e)
        {
            ((Storyboard)this.Resources["Show3"]).Completed -= AppStore_Completed;
            AllFunctionList.Search("");
        }

        private void AppStore_JP_Completed(object sender, EventArgs e)
        {
            ((Storyboard)this.Resources["Show1"]).Completed -= AppStore_JP_Completed;
            JPFunctionList.GetRecommendAPP();
        }
        private void AppStore_ZX_Completed(object sender, EventArgs e)
        {
            ((Storyboard)this.Resources["Show2"]).Completed -= AppStore_ZX_Completed;
            ZEFunctionList.GetLaststAPP();
        }


        /// <summary>
        /// Sets status 0, passes the id to the main page's AppsContent21 (chosen for AppID first
        /// characters '1' to '4'), then removes the matching button from the installed panel.
        /// </summary>
        public void UnInstallAPP(string appid)
        {
            MainPage currPage = MainPage.CurrentPage;
            FunctionManager.AllFunction[appid].SatchelAppStatues = 0;
            AppsContent curapc = null;
            if (DataCacheHelper.AppID[0] == '1')
            {
                curapc = currPage.AppsContent21;

            }
            else if (DataCacheHelper.AppID[0] == '2')
            {
                curapc = currPage.AppsContent21;

            }
            else if (DataCacheHelper.AppID[0] == '3')
            {
                curapc = currPage.AppsContent21;

            }
            else if (DataCacheHelper.AppID[0] == '4')
            {
                curapc = currPage.AppsContent21;

            }
            curapc.UninstallApp(appid);

            foreach (UIElement ui in this.InstalledRecapp.AppList1.Children)
            {
                if (ui is FunctionBtn)
                {
                    FunctionBtn fb = (ui as FunctionBtn);
                    if (fb.FunctionID == appid)
                    {
                        this.InstalledRecapp.AppList1.Children.Remove(fb);
                        // The removed button is switched to the Add type.
                        fb.BtnType = FunctionBtn.FunctionBtnType.Add;
                        // Leaving at once matters because Children was just modified, and the
                        // foreach must not keep enumerating it.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets status 1, appends a new FunctionBtn for the id to the installed panel, plays its
        /// own ShowICO storyboard and re-enables the MainGrid children as hide does, without
        /// HideAps.
        /// </summary>
        public void InstallAPP(string appid)
        {
            MainPage currPage = MainPage.CurrentPage;
            FunctionManager.AllFunction[appid].SatchelAppStatues = 1;
            FunctionBtn fb = new FunctionBtn();
            fb.FunctionID = appid;
            AppsContent curapc = null;

            if (DataCacheHelper.AppID[0] == '1')
            {
                curapc = currPage.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '2')
            {
                curapc = currPage.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '3')
            {
                curapc = currPage.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '4')
            {
                curapc = currPage.AppsContent21;
            }

            this.InstalledRecapp.AppList1.Children.Add(fb);
            Storyboard sb = (Storyboard)fb.Resources["ShowICO"];
            sb.Begin();
            foreach (UIElement ui in currPage.MainGrid.Children)
            {
                if (ui != currPage.wfhost)
                {
                    ui.IsEnabled = true;
                    ui.Effect = null;
                }
            }
        }
    }
}
