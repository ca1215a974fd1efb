/*
 * Shows a panel of app buttons whose contents depend on FunctionType, which must be set before
 * Refresh is called. Refresh empties AppList1 and rebuilds it through SetLabel. For "Installed",
 * SetLabel adds one view-style FunctionBtn for each app in every space that is not a ManageSpace.
 * Double-clicking a button sends an "appDelete" request to MainPage carrying that app's ID.
 * UninstallUIApp later removes the matching button. The constructor stores itself in a static
 * property so other code can reach the live control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SchoolbagControl.Common;
using System.Collections.Generic;
using SchoolbagControl.SBService;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// Recapp.xaml 的交互逻辑
    /// </summary>
    public partial class Recapp : UserControl
    {
        #region 属性定义
        /// <summary>
        /// Each construction overwrites this with the newest instance, so it points at the last
        /// Recapp created.
        /// </summary>
        public static Recapp Recapps { get; set; }

        public string FunctionType
        {
            get { return m_FunctionType; }
            set { m_FunctionType = value; }
        }
        private string m_FunctionType;
        #endregion
        #region 构造
        public Recapp()
        {
            InitializeComponent();
            Recapps = this;
        }
        #endregion
        #region 界面刷新
        public void Refresh()
        {
            // SetLabel only appends buttons, so without this clear a second Refresh would show
            // every app twice.
            AppList1.Children.Clear();
            SetLabel(FunctionType);
        }
        #endregion
        #region 控制
        private void SetLabel(string FunctionType)
        {
            // Matching is exact and case-sensitive; a null or unknown value falls to default,
            // leaving the panel empty and the label text unchanged.
            switch (FunctionType)
            {
                case "Installed":
                    label1.Text = "已安装应用(双击卸载)";
                    foreach (SchoolbagControl.Model.Data.Space sy in DataCacheHelper.AllSpaces.Values)
                    {

                        // Apps in management spaces are left out of the installed list.
                        if (sy.SpaceType != SchoolbagControl.Model.Data.SpaceType.ManageSpace)
                        {
                            foreach (SchoolbagControl.Model.Data.AppProduct appProduct in sy.Apps)
                            {
                                //获取已安装的应用
                                FunctionBtn fb = new FunctionBtn();
                                fb.BtnType = FunctionBtn.FunctionBtnType.View;
                                fb.FunctionID = appProduct.ID;
                                // The handler reads the sender as a FunctionBtn to learn which app
                                // was double-clicked.
                                fb.MouseDoubleClick += addBtn_MouseLeftButtonDown;
                                // Inserting at Count appends, so buttons follow the order of
                                // spaces and then apps.
                                AppList1.Children.Insert(AppList1.Children.Count, fb);
                            }
                        }
                    }
                    break;
                case "Unstalled":

                    break;
                case "Hot":
                    label1.Text = "热门应用";
                    List<string> SmallAppIDList = new List<string>();
                    foreach (string reID in SmallAppIDList)
                    {
                        FunctionBtn fb = new FunctionBtn();
                        fb.FunctionID = reID;
                        fb.BtnType = FunctionBtn.FunctionBtnType.DownLoad;
                        AppList1.Children.Insert(AppList1.Children.Count, fb);
                    }
                    break;
                default:
                    break;
            }
        }

        // 卸载商城管理中的应用
        public void UninstallUIApp(string appID)
        {
            try
            {
                FunctionBtn fb = null;
                // Stops at the first button whose ID matches, so if an ID appears twice only one
                // button is removed; with no match nothing changes, and any exception is logged
                // rather than rethrown.
                for (int i = 0; i < AppList1.Children.Count; i++)
                {
                    fb = AppList1.Children[i] as FunctionBtn;
                    if (fb.FunctionID == appID)
                    {
                        AppList1.Children.Remove(AppList1.Children[i]);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                SchoolbagControl.Common.CommonHelp.Log("卸载商城管理中的应用", ex);
            }
        }
        #endregion
        #region 事件
        private void addBtn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FunctionBtn item = sender as FunctionBtn;
            // The parameter array holds only the app ID, which MainPage receives under the
            // "appDelete" tag.
            MainPage.OnCallBlackEvent(new CallBlackEventArgs() { Tag = "appDelete", param = new object[] { item.FunctionID } });
        }

        #endregion
    }
}
