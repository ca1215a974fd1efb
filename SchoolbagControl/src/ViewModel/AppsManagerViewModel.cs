/*
 * Builds and manages the application list of the app manager view. The constructor stores the view
 * in a static property, after which the static Init fills its AppList with one FunctionBtn per app
 * of the current space. Double-clicking a button asks for confirmation, refuses while the app is
 * running, deletes its local record, removes it from the view and the app content, then queues a
 * server-side uninstall on the main page dispatcher that also resets the entry in the search list.
 * All state is static, so every instance shares the most recently stored view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using SchoolbagControl.Common;
using SchoolbagControl.View;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Data;
using System.Windows.Controls;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Impl;
using System.Collections.ObjectModel;
using SchoolbagControl.Model.LocalDBData;

namespace SchoolbagControl.ViewModel
{
    //应用中心ViewModel 
    public class AppsManagerViewModel : NotificationObject
    {
        #region 属性绑定

        /// <summary>
        /// 应用集合
        /// </summary>
         public static ObservableCollection<FunctionBtn> _Apps = new ObservableCollection<FunctionBtn>();
        public static ObservableCollection<FunctionBtn> Apps
        {
            get
            {
                return _Apps;
            }
            set
            {
                _Apps = value;
            }
        }
        #endregion

        #region Value

        /// <summary>
        /// Id of the button being uninstalled; it is set before ServiceProduct_del is queued, and
        /// that method reads it for the server call.
        /// </summary>
        private static string functionbtnID;
        //应用管理器
        private static AppsManager AppsManagerState { get; set; }

        #endregion
        /// <summary>
        /// Shared service used for the server-side uninstall.
        /// </summary>
        private static IUser userInterface = new UserService();
        //构造函数
        public AppsManagerViewModel(SchoolbagControl.View.AppsManager manager)
        {
            // Init and UninstallUIApp use this static view, so an instance must be constructed
            // before either is called.
            AppsManagerState = manager;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Clearing first lets Init run again without duplicating buttons.
            AppsManagerState.AppList.Children.Clear();
            FunctionBtn funcbtn;
            foreach (Space item in DataCacheHelper.AllSpaces.Values)
            {
                // Only the current space's apps are listed, and nothing is listed when that space
                // is a management space.
                if (item.ID == DataCacheHelper.SpaceID && item.SpaceType != Model.Data.SpaceType.ManageSpace)
                {
                    if (item.Apps != null && item.Apps.Count != 0)
                    {
                        foreach (AppProduct a in item.Apps)
                        {
                            funcbtn = new FunctionBtn(false);
                            funcbtn.BtnType = FunctionBtn.FunctionBtnType.View;
                            funcbtn.FunctionID = a.ID;
                            // Apps whose OpenGroups is false get a null background on the teastu
                            // element.
                            if (a.OpenGroups == false)
                            {
                                funcbtn.teastu.Background = null;
                            }
                            // Double-click is the only way this view starts an uninstall.
                            funcbtn.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(addBtn_MouseLeftButtonDown);
                            AppsManagerState.AppList.Children.Add(funcbtn);

                        }
                    }
                }
            }
        }

        //UI层卸载应用
        public static void UninstallUIApp(string appID)
        {
            try
            {
                FunctionBtn functionBtn = null;
                // Removes only the first button whose FunctionID matches; any exception is logged
                // rather than shown to the user.
                for (int i = 0; i < AppsManagerState.AppList.Children.Count; i++)
                {
                    functionBtn = AppsManagerState.AppList.Children[i] as FunctionBtn;
                    if (functionBtn.FunctionID == appID)
                    {
                        AppsManagerState.AppList.Children.Remove(AppsManagerState.AppList.Children[i]);
                        break;
                    }
                }
            }
            catch (Exception exception)
            {
                CommonHelp.Log("卸载商城管理中的应用", exception);
            }
        }
        /// <summary>
        /// 双击卸载应用
        /// </summary>
        private static void addBtn_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                WinBox wb = new WinBox("确定卸载此应用？", "提示", WinBoxImage.Help, WinBoxButtons.YesNo);
                wb.ShowDialog();
                // Nothing changes unless the user answers yes.
                if (!wb.IsYes) return;

                FunctionBtn btn = sender as FunctionBtn;
                // Looks the app up in the current space by id; SingleOrDefault throws if the id
                // occurs twice, and that exception lands in the catch below with a failure box.
                AppProduct appInfo = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.Where(a => a.ID == btn.FunctionID).SingleOrDefault();
                // An app with an entry in ProManageViewModel.progresss counts as running and is
                // left installed.
                var runningApp = ProManageViewModel.progresss.SingleOrDefault(app => app.App.ID == Convert.ToString(appInfo.ID));
                if (runningApp == null)
                {
                    // Deletes the local row matching app, space and organization; the UI and
                    // server steps run only when a row was actually removed.
                    bool flag = LocalDB.Delete<AppInfoLocal>(
                            new LocalDB.Params() { Field = "AppID", Value = appInfo.ID },
                            new LocalDB.Params() { Field = "SpaceID", Value = appInfo.SpaceID },
                            new LocalDB.Params() { Field = "OrganID", Value = DataCacheHelper.OgranID });
                    if (flag)
                    {
                        UninstallUIApp(btn.FunctionID);
                        AppsContent.AppContent.UninstallApp(btn.FunctionID);


                        // Must be set before the dispatcher call below, because ServiceProduct_del
                        // sends functionbtnID, not its argument, to the server.
                        functionbtnID = btn.FunctionID;
                        // BeginInvoke queues the server call on the main page dispatcher, so this
                        // handler returns before the server is told about the uninstall.
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action<string>(ServiceProduct_del), appInfo.ID);
                    }
                    else
                    {
                        new WinBox("应用卸载失败", "提示", WinBoxImage.Error, WinBoxButtons.OK).Show();
                    }
                }
                else
                {
                    new WinBox(string.Format("该应用正在运行中，请关闭后再卸载。"), "提示", WinBoxImage.Error, WinBoxButtons.OK).Show();
                }
                
            }
            catch (Exception ex)
            {
                new WinBox("应用卸载失败", "提示", WinBoxImage.Error, WinBoxButtons.OK).Show();
                CommonHelp.Log("卸载应用", ex);
            }
        }
        /// <summary>
        /// 卸载应用 
        /// </summary>
        /// <param name="appID"></param>
        private static void ServiceProduct_del(string appID)
        {
            try
            {
                
                // The search list is updated only when the server call returns true.
                bool sss = userInterface.PersonalProduct_del(functionbtnID, DataCacheHelper.SpaceID, DataCacheHelper.OgranID);
                if (sss == true)
                {
                    // Finds the search item whose AppID equals appID and changes its LbztContent
                    // status text, stopping at the first match.
                    for (int i = 0; i < SearchListViewModel.SeachList.mainwp.Children.Count; i++)
                    {
                        var itemView = SearchListViewModel.SeachList.mainwp.Children[i] as SearchListItemView;
                        var itemViewModel = itemView.DataContext as SearchListItemViewModel;

                        if (itemViewModel.AppID == appID)
                        {
                            itemViewModel.LbztContent = "未安装";
                            break;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged; by now the local record and the UI button are already
                // gone.
                CommonHelp.Log("卸载应用", exception);
            }
        }

    }
}
