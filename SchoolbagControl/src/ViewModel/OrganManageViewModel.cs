/*
 * Backs the organization-switch panel. InitData fills a shared list with the user's organizations
 * that have at least one space, and the ChangeOrgan command applies the selected one. Switching
 * writes the new organization and space IDs into DataCacheHelper, queues a view refresh, then runs
 * MainPageViewModel.InitAppToMemory asynchronously. When that finishes, the spaces are refreshed
 * and the panel is hidden on the main page's dispatcher, and the chosen organization is saved to
 * the local database in the background.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Windows;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.View;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.LocalDBData;
using System.Collections.ObjectModel;

namespace SchoolbagControl.ViewModel
{
    public class OrganManageViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so every instance and the static InitData share one list.
        /// </summary>
        private static ObservableCollection<Organization> _Organs = new ObservableCollection<Organization>();

        public OrganManageViewModel()
        {
            this.ChangeOrgan = this.ChangeOrgan ?? new RelayCommand(() => { this.ChangeOrgans(); });
            this.LostFocusCommand = this.LostFocusCommand ?? new RelayCommand(() => { this.LostFocus(); });
        }
        #region Property

        public ObservableCollection<Organization> Organs
        {
            get { return _Organs; }
            // The empty setter discards assignments; in this class the list is changed only by
            // InitData.
            private set{}
        }

        private Organization _SelectedItem;
        public Organization SelectedItem
        {
            get { return _SelectedItem; }
            set
            {
                _SelectedItem = value;
                this.RaisePropertyChanged("SelectedItem");
            }
        }
        public RelayCommand ChangeOrgan { get; set; }
        public RelayCommand LostFocusCommand { get; set; }
        #endregion

        #region Method

        private void LostFocus()
        {
            DataCacheHelper.CurrentMainPage2.HideOrganManage();
        }

        public static void InitData()
        {
            try
            {
                // Runs once per process: once the list has items, later calls return at once and
                // later changes to UserOrgan are not picked up.
                if(_Organs.Count>0)return;
                if (DataCacheHelper.UserOrgan == null || DataCacheHelper.UserOrgan.Organization == null || DataCacheHelper.UserOrgan.Organization.Count == 0) return;
                foreach (Organization org in DataCacheHelper.UserOrgan.Organization)
                {
                    // Organizations with a null or empty Spaces list are skipped, since
                    // ChangeOrgans takes the first space of the chosen one.
                    if (org.Spaces != null && org.Spaces.Count > 0)
                    {
                        _Organs.Add(org);
                    }
                }
            }
            catch (Exception e)
            {
                CommonHelp.Log("初始化机构",e);
            }
        }

        private void ChangeOrgans()
        {
            try
            {
                Organization org = SelectedItem;
                if (org == null) return;
                DataCacheHelper.OgranID = org.ID;
                // The view update is only queued on the main page's dispatcher and doesn't run
                // inside this call.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(MainPageViewModel.ViewUpdate));//界面更新
                UserOrganizationscs userOrgan = DataCacheHelper.UserOrgan; //内存保存
                // Looks the organization up again by ID in the cached data; SingleOrDefault throws
                // if two entries share the ID, and the catch below logs it.
                Organization defaultOrg = userOrgan.Organization.SingleOrDefault(m => m.ID == DataCacheHelper.OgranID);//取得机构
                if (defaultOrg!=null && org.Spaces != null && org.Spaces.Count > 0)
                {
                    // The first space becomes current, e.g. an organization with spaces A and B
                    // switches to A.
                    DataCacheHelper.SpaceID = defaultOrg.Spaces.First().ID;
                }
                SaveLocal = MainPageViewModel.InitAppToMemory;
                // Delegate BeginInvoke runs InitAppToMemory on a thread-pool thread, and
                // SaveLocalCompelet is called on that thread when it ends.
                this.SaveLocal.BeginInvoke(userOrgan, new AsyncCallback(SaveLocalCompelet), null);   //本地保存

            }
            catch (Exception e1)
            {
                CommonHelp.Log("更改机构", e1);
            }
        }

        /// <summary>
        /// Called on the pool thread that ran InitAppToMemory, so the UI steps are sent through the
        /// main page's dispatcher.
        /// </summary>
        public void SaveLocalCompelet(IAsyncResult result)
        {
            if (result.IsCompleted)
            {
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(TablePlate.InitSpace));
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { DataCacheHelper.CurrentMainPage2.HideOrganManage(); }));

                // The save to the local database starts only after the in-memory reload has ended,
                // and it also runs on a pool thread.
                this.SaveConfig = SaveOrgan;
                this.SaveConfig.BeginInvoke(null, null);
            }
        }

        private void SaveOrgan()
        {
            try
            {
                // Finds the local row of the current user by UserID; when none exists nothing is
                // written.
                var result = LocalDB.Select<UserInfoLocal>(new LocalDB.Params {Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                if (result != null && result.Count > 0)
                {
                    // Only the first matching row is changed, and the update is keyed by the same
                    // UserID.
                    result[0].DefaultOrgan = DataCacheHelper.OgranID;
                    LocalDB.Update<UserInfoLocal>(result[0], new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                }
            }
            catch (Exception e1)
            {
                CommonHelp.Log("保存背景设置", e1);
            }
        }
        /// <summary>
        /// Delegate fields hold the methods so they can be started asynchronously with BeginInvoke.
        /// </summary>
        private LocalHandler SaveConfig;
        private ChangeHandler SaveLocal;
        private delegate void ChangeHandler(UserOrganizationscs userOrgan);
        private delegate void LocalHandler();
        #endregion
    }
}
