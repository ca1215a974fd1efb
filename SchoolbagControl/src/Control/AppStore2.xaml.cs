/*
 * Drives the app store panel, where three clickable headers each play a storyboard. When the
 * header's list holds at most one child, loading of that list is deferred until the storyboard
 * completes. Each Completed handler detaches itself before loading, so one empty-list click
 * fetches data only once. Refresh and Clear are called from outside to update or reset every list,
 * and Clear also returns to the recommended tab. InstallAPP and UnInstallAPP set an app's status
 * in FunctionManager.AllFunction, pass the change to MainPage's AppsContent21, and add or remove
 * the matching button in InstalledRecapp.AppList1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using System.Collections.Generic;
using System;
using System.Windows.Media.Animation;
using System.Linq;

namespace SchoolbagControl.Control
{
    //应用商店最顶层              注  搜索模块another就是指精品应用、最新应用，最近使用的所有模块。
    public partial class AppStore2 : UserControl
    {
        /// <summary>
        /// Static, so it is shared by every instance; the recommended and latest header clicks
        /// reassign it, while the all-apps click does not.
        /// </summary>
        public static SearchList Seacher { get; set; }
        public AppStore2()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 刷新用到的方法that被别人调用
        /// </summary>
        public void Refresh()
        {
            // One catch covers all four calls, so an exception in any of them skips the refreshes
            // after it and is silently dropped.
            try
            {
                InstalledRecapp.Refresh();
                AllFunctionList.Refresh();
                JPFunctionList.Refresh();
                ZEFunctionList.Refresh();
            }
            catch { }
        }
        /// <summary>
        /// 切换到应用商店时候用到的
        /// </summary>
        public void Clear()
        {
            try
            {
                AllFunctionList.Clear();
                JPFunctionList.Clear();
                ZEFunctionList.Clear();
                // Replays the recommended-header click; that handler never reads its arguments, so
                // null is passed.
                TextBlock_MouseLeftButtonDown(null, null);
                MainTab.SelectedIndex = 0;
            }
            catch { }
        }

        private void hide()
        {
            MainPage.CurrentPage.CommHide();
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
            if (e.Key == Key.Return)
            {
                // For example, typing "  math " and pressing Enter shows "math" in quotes in T2,
                // and T1 gets the child count of AllFunctionList's panel.
                T2.Text = '\"' + tbKeyWord.Text.Trim() + '\"';
                T1.Text = AllFunctionList.mainwp.Children.Count.ToString();
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            try
            {

                // Points Seacher at the recommended list; AppStore_JP_Completed loads
                // JPFunctionList directly.
                Seacher = JPFunctionList;

                // A panel with at most one child is treated as not yet loaded: the mark border
                // shows and the scroll view hides until loading runs after Show1 completes.
                if (JPFunctionList.mainwp.Children.Count <= 1)
                {
                    //动画完成后生成精品应用内容
                    ((System.Windows.Media.Animation.Storyboard)Resources["Show1"]).Completed += new EventHandler(AppStore_JP_Completed);
                    JPFunctionList.MarkBord.Visibility = Visibility.Visible;
                    JPFunctionList.Sview.Visibility = Visibility.Collapsed;
                }

                // Hborde and HStack stay hidden for this tab and are shown only for the all-apps
                // tab.
                Hborde.Visibility = HStack.Visibility = Visibility.Collapsed;
                ((System.Windows.Media.Animation.Storyboard)Resources["Show1"]).Begin();//搜索模块位移、搜索模块默认显示精品应用、最新应用、使用过的应用进行位移的动画
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击精品应用", ex);
            }
        }

        private void TextBlock_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Seacher = ZEFunctionList;
                // Same deferred-load pattern as the recommended tab, using Show2 and GetLaststAPP.
                if (ZEFunctionList.mainwp.Children.Count <= 1)
                {
                    ((System.Windows.Media.Animation.Storyboard)Resources["Show2"]).Completed += new EventHandler(AppStore_ZX_Completed);
                    ZEFunctionList.MarkBord.Visibility = Visibility.Visible;
                    ZEFunctionList.Sview.Visibility = Visibility.Collapsed;
                }

                Hborde.Visibility = HStack.Visibility = Visibility.Collapsed;

                ((System.Windows.Media.Animation.Storyboard)Resources["Show2"]).Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击最新应用", ex);
            }
        }

        private void TextBlock_MouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {

            // This header leaves Seacher unchanged, and its Completed handler only detaches itself
            // without loading anything.
            if (AllFunctionList.mainwp.Children.Count <= 1)
            {
                ((System.Windows.Media.Animation.Storyboard)Resources["Show3"]).Completed += new EventHandler(AppStore_Completed);
                AllFunctionList.MarkBord.Visibility = Visibility.Visible;
                AllFunctionList.Sview.Visibility = Visibility.Collapsed;
            }

            Hborde.Visibility = HStack.Visibility = Visibility.Visible;
            ((System.Windows.Media.Animation.Storyboard)Resources["Show3"]).Begin();
        }

        /// <summary>
        /// Removing a newly created EventHandler works because delegates compare equal by target
        /// and method, so this detaches the handler added at click time and later Show3 runs do not
        /// fire it.
        /// </summary>
        private void AppStore_Completed(object sender, EventArgs e)
        {
            ((System.Windows.Media.Animation.Storyboard)Resources["Show3"]).Completed -= new EventHandler(AppStore_Completed);
        }
        private void AppStore_JP_Completed(object sender, EventArgs e)
        {
            try
            {
                ((System.Windows.Media.Animation.Storyboard)Resources["Show1"]).Completed -= new EventHandler(AppStore_JP_Completed);
                // Runs after detaching, so a later Show1 run does not load the list again; any
                // failure is logged, not rethrown.
                JPFunctionList.GetRecommendAPP();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("动画完成后获取精品应用", ex);
            }
        }
        private void AppStore_ZX_Completed(object sender, EventArgs e)
        {
            try
            {
                ((System.Windows.Media.Animation.Storyboard)Resources["Show2"]).Completed -= new EventHandler(AppStore_ZX_Completed);
                ZEFunctionList.GetLaststAPP();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("动画完成后获取最新应用", ex);
            }
        }

        public void UnInstallAPP(string appid)
        {
            MainPage mp = MainPage.CurrentPage;
            FunctionManager.AllFunction[appid].SatchelAppStatues = 0;
            AppsContent ass = null;
            // Each of the four recognized leading characters of DataCacheHelper.AppID selects the
            // same AppsContent21; any other character leaves ass null.
            if (DataCacheHelper.AppID[0] == '1')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '2')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '3')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '4')
            {
                ass = mp.AppsContent21;
            }
            ass.UninstallApp(appid);
            // Only the first button whose FunctionID matches is removed, and the loop ends right
            // after Remove, so enumeration never resumes over the changed collection.
            foreach (UIElement u in InstalledRecapp.AppList1.Children)
            {
                if (u is FunctionBtn)
                {
                    FunctionBtn fb = u as FunctionBtn;
                    if (fb.FunctionID == appid)
                    {
                        InstalledRecapp.AppList1.Children.Remove(fb);
                        // The removed button is switched back to the Add type.
                        fb.BtnType = FunctionBtn.FunctionBtnType.Add;
                        break;
                    }

                }
            }
        }
        public void InstallAPP(string appid)
        {
            MainPage mp = MainPage.CurrentPage;
            FunctionManager.AllFunction[appid].SatchelAppStatues = 1;

            // A new button for the app is appended to InstalledRecapp.AppList1 once AppsContent21
            // has installed the app.
            FunctionBtn fb = new FunctionBtn();
            fb.FunctionID = appid;
            AppsContent ass = null;
            if (DataCacheHelper.AppID[0] == '1')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '2')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '3')
            {
                ass = mp.AppsContent21;
            }
            else if (DataCacheHelper.AppID[0] == '4')
            {
                ass = mp.AppsContent21;
            }
            ass.InstallApp(appid);
            InstalledRecapp.AppList1.Children.Add(fb);
            // Plays the new button's own ShowICO storyboard.
            Storyboard sb = (Storyboard)fb.Resources["ShowICO"];
            sb.Begin();
            // Re-enables every MainGrid child except wfhost and clears its Effect.
            foreach (UIElement uif in mp.MainGrid.Children)
            {
                if (uif != mp.wfhost)
                {
                    uif.IsEnabled = true;
                    uif.Effect = null;
                }
            }
        }
    }
}
