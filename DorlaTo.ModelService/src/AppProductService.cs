/*
 * Builds an in-memory tree of the current user's organizations, their spaces and the app products
 * in each, and imports, registers and deletes products. The constructor runs InitialData in three
 * steps. GetUserOrganizationscs fills organization ids from the logged-in platform user. GetSpases
 * refreshes the local space tables and downloads missing logos when connected, then reads spaces
 * back from the local database. GetApps attaches locally stored products to each space.
 * ImportData, SetProductSvr and DeletProduct all work through the shared ProductAction, setting
 * its app_product before they call into it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorlaTo.Common;
using RestSharp;
using Newtonsoft.Json;
using DorlaTo.ICore;
using DorlaTo.Model;
using DorlaTo.ImpEntity;
using DorlaTo.ICore.Dao;
using DorlaTo.Platform.Core.App;
using DorlaTo.Platform.Core.Service;
using DorlaTo.Common.FileHelper;
using System.IO;
using System.Net;
using DorlaTo.ICore.ITransfer;
using DorlaTo.Model.Database;
using DorlaTo.Common.Global;
using Ionic.Zip;
using Unity;
using System.Diagnostics;
using log4net;
using System.Threading;

namespace DorlaTo.ModelService
{
    /// <summary>
    /// 应用产品服务
    /// </summary>
    public class AppProductService : IAppProductService
    {
        /// <summary>
        /// Logo cache folder, read once when the service is created; GetSpases saves logos here and
        /// GetLocalSpace builds cover paths from it.
        /// </summary>
        string SpaceLogoPath = GlobalVariant.Instance.UserCacheSpaceDir;

        private ILog _logger = LogManager.GetLogger("AppProductService");//日志记录器
        #region ctor

        public AppProductService()
        {
            // InitialData replaces this instance with the one built by GetUserOrganizationscs, so
            // only that one reaches the properties set below.
            UserOrganizationscs = new UserOrganizationscs();

            // ProductAction must exist before any later call to ImportData, SetProductSvr or
            // DeletProduct, because all three set and read its app_product.
            this.ProductAction = new ProductAction();
            InitialData();

            // The default current organization is the province, and the default space is that
            // organization's first space. If the province has no spaces, CurrentSpaceId stays
            // null.
            CurrentOrganizationId = UserOrganizationscs.ProvinceOrganization.id;
            if (UserOrganizationscs.ProvinceOrganization.Spaces.Count > 0)
                CurrentSpaceId = UserOrganizationscs.ProvinceOrganization.Spaces[0].id;
        }
        /// <summary>
        /// Order matters: spaces need the organizations, and GetApps iterates the Spaces lists that
        /// GetSpases assigns. The stopwatch only feeds the debug log.
        /// </summary>
        void InitialData()
        {
            Stopwatch w = new Stopwatch();
            w.Start();
            UserOrganizationscs = GetUserOrganizationscs();
            GetSpases(UserOrganizationscs);
            GetApps(UserOrganizationscs);
            w.Stop();
            _logger.Debug("总运行时间：" + w.Elapsed);
            _logger.Debug("测量实例得出的总运行时间（毫秒为单位）：" + w.ElapsedMilliseconds);
            _logger.Debug("总运行时间(计时器刻度标识)：" + w.ElapsedTicks);
        }
        #endregion
        #region 获取用户、机构、空间信息
        /// <summary>
        /// 获取用户、机构、空间信息
        /// </summary>
        UserOrganizationscs GetUserOrganizationscs()
        {
            // Each of the four organization levels gets its id as a string from the user's numeric
            // org id, plus the matching name.
            UserOrganizationscs userOrganizationscs = new UserOrganizationscs();
            app_user user = GlobalVariant.Instance.ResPlatformUser;
            userOrganizationscs.ProvinceOrganization = new Organization();
            userOrganizationscs.ProvinceOrganization.id = user.Province_org_id.ToString();
            userOrganizationscs.ProvinceOrganization.name = user.Province_org_name;

            userOrganizationscs.CityOrganization = new Organization();
            userOrganizationscs.CityOrganization.id = user.City_Org_id.ToString();
            userOrganizationscs.CityOrganization.name = user.City_Org_name;

            userOrganizationscs.DistrictOrganization = new Organization();
            userOrganizationscs.DistrictOrganization.id = user.district_Org_id.ToString();
            userOrganizationscs.DistrictOrganization.name = user.district_Org_name;

            userOrganizationscs.SchoolOrganization = new Organization();
            userOrganizationscs.SchoolOrganization.id = user.School_Org_id.ToString();
            userOrganizationscs.SchoolOrganization.name = user.School_org_name;

            return userOrganizationscs;
        }
        #endregion 
        #region 获取空间的信息
        /// <summary>
        /// 获取空间的信息
        /// </summary>
        /// <param name="UserOrganizationscs"></param>
        void GetSpases(UserOrganizationscs UserOrganizationscs)
        {
            try
            {
                // The server refresh runs only in the Connected_Passport state. In any other
                // state, only the local load after the try/catch runs.
                if (MyApp.NetworkContext.CurrentNetworkState == Platform.Core.App.NetworkStatFlag.Connected_Passport)
                {
                    // Builds a comma-separated id list, e.g. ids 5 and 7 give "5,7,". The Remove
                    // call then drops the trailing comma, leaving "5,7".
                    string orgids = "";
                    foreach (var org in UserOrganizationscs.OrganizationList)
                    {
                        orgids += org.id + ",";

                    }

                    orgids = orgids.Remove(orgids.Length - 1);
                    App_spaceSvrManager manager = new App_spaceSvrManager();
                    var svrData = manager.getapp_space(orgids);
                    if (svrData != null)
                    {
                        Dictionary<string, string> spaceLogUrlsTDic = new Dictionary<string, string>();

                        foreach (var item in svrData.result.spaceData)
                        {
                            // Server logo paths are relative, so they are prefixed with the
                            // picture server URL. The local file name is the last '/' segment,
                            // e.g. "pics/a.png" gives "a.png".
                            item.Logo_address = svrData.result.picDevice.httpURL + item.Logo_address;

                            string[] array = item.Logo_address.Split('/');
                            item.LocalLogoFile = array[array.Length - 1];
                            string path = System.IO.Path.Combine(SpaceLogoPath, item.LocalLogoFile);
                            if (!File.Exists(path))
                            {
                                // The dictionary holds each missing logo URL once, so spaces
                                // sharing a logo cause a single download.
                                if (!spaceLogUrlsTDic.Keys.Contains(item.Logo_address))
                                {
                                    spaceLogUrlsTDic.Add(item.Logo_address, path);
                                }
                            }


                            // The existing row is always deleted, and it is re-added only when del
                            // is "false" and Issued is "true" (case-insensitive). Deleted or
                            // unissued spaces therefore leave the local table.
                            app_spaceDao.DeleteEntity(item);
                            if (item.del != null && item.Issued != null && item.del.ToLower() == "false" && item.Issued.ToLower() == "true")
                            {

                                app_spaceDao.AddEntity(item);

                            }
                        }

                        foreach (var item in svrData.result.spaceOrgData)
                        {
                            var space_org = new rel_space_org()
                            {
                                Org_id = item.Org_id,
                                Org_name = item.Org_name,
                                Logo_address = item.Logo_address,
                                Space_id = item.Space_id,
                                Space_name = item.Space_name
                            };
                            // Delete followed by add replaces any stored relation row for the same
                            // space and organization with the server's copy.
                            rel_space_orgDao.DeleteEntity(space_org);
                            rel_space_orgDao.AddEntity(space_org);

                        }

                        // Logo downloads go through the resolved "ResourceTaskManager" file
                        // manager, one HTTP task per missing file.
                        IResourceFileManager resourceFileManager = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<IResourceFileManager>("ResourceTaskManager");
                        List<ResourceFileTaskInf> resourceFileTasks = new List<ResourceFileTaskInf>();
                        foreach (var item in spaceLogUrlsTDic)
                        {
                            ResourceFileTaskInf resourceFileTaskInf = resourceFileManager.StarthttpTask(item.Key, item.Value, "", null, null, null);
                            resourceFileTasks.Add(resourceFileTaskInf);
                        }
                        // Polls once per second until no task is still waiting or transferring.
                        // With no tasks, the loop sleeps once and exits. Each pass that still sees
                        // an active task sets the flag back to true and breaks.
                        bool isloopstart = true;
                        while (isloopstart)
                        {
                            if (resourceFileTasks.Count == 0)
                            {
                                isloopstart = false;
                            }
                            foreach (var item in resourceFileTasks)
                            {

                                if (item.FileTransferInf.FileTransferState == DorlaTo.ICore.ITransfer.FileTransferState.Yet_To_Start_Transfer || item.FileTransferInf.FileTransferState == DorlaTo.ICore.ITransfer.FileTransferState.Transfer_Is_Ongoing)
                                {
                                    isloopstart = true;
                                    break;
                                }
                                isloopstart = false;
                            }

                            Thread.Sleep(1000);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure during the refresh is only logged. The local load below still runs
                // with whatever the tables already hold.
                _logger.Debug("获取机构下空间通过网络服务失败");
                _logger.Debug(ex);

            }
            // Every organization gets a fresh Spaces list. Those with an empty or non-numeric id
            // keep it empty.
            foreach (var item in UserOrganizationscs.OrganizationList)
            {
                item.Spaces = new List<Space>();
                if (!String.IsNullOrEmpty(item.id))
                {
                    long id = 0;
                    if (long.TryParse(item.id, out id))
                    {
                        var spaces = GetLocalSpace(id);
                        item.Spaces = spaces;
                    }
                }
            }
        }
        #endregion
        #region 产品服务操作
        /// <summary>
        /// 获取机构下app产品
        /// </summary>
        /// <param name="UserOrganizationscs"></param>
        void GetApps(UserOrganizationscs UserOrganizationscs)
        {
            // Each space's Apps list is rebuilt from local product rows matching the current user,
            // the space id and the organization id. Spaces whose id is not numeric get an empty
            // list.
            foreach (var org in UserOrganizationscs.OrganizationList)
            {
                if (org == null)
                    continue;
                foreach (var space in org.Spaces)
                {
                    space.Apps = new List<AppProduct>();
                    if (!String.IsNullOrEmpty(space.id))
                    {
                        long spaceid = 0;
                        if (long.TryParse(space.id, out spaceid))
                        {
                            var products = GetLocalapp_product(spaceid, org.id);
                            foreach (var item in products)
                            {
                                string OrgId = org.id;
                                var appproduct = GetProductFromDbData(item, OrgId);
                                // GetProductFromDbData returns null for unknown product types, and
                                // such rows are skipped.
                                if (appproduct != null)
                                    space.Apps.Add(appproduct);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Maps a stored product row to its runtime form by Pro_type. Type 0 becomes an exe
        /// launcher for startmain.exe in the product folder. Type 1 becomes a web page with its
        /// link and window size, and a null size counts as 0. Type 2 becomes a dll entry
        /// startmain.dll. Any other type gives null.
        /// </summary>
        AppProduct GetProductFromDbData(DorlaTo.Model.Database.app_product prodb, string OrgId)
        {
            AppProduct app = null;
            // A separate ProductAction is used here, so the shared one keeps its app_product.
            ProductAction action = new ProductAction();
            action.app_product = prodb;
            switch (prodb.Pro_type)
            {
                case 0:

                    app = new ExeAppInfomation()
                    {
                        AppFullFileName = Path.Combine(action.GetProductDir(), "startmain.exe"),

                    };

                    break;
                case 1:
                    WebPageAppInfomation urlapp = new WebPageAppInfomation();
                    urlapp.Url = prodb.Pro_link_address;
                    urlapp.Width = prodb.win_width == null ? 0 : (double)prodb.win_width;
                    urlapp.Hight = prodb.Win_height == null ? 0 : (double)prodb.Win_height;
                    app = urlapp;
                    break;
                case 2:
                    app = new DllAppInfomation()
                    {
                        DllFullName = Path.Combine(action.GetProductDir(), "startmain.dll")
                    };
                    break;
                default:
                    break;
            }
            if (app != null)
            {
                app.id = prodb.Pro_id;
                app.name = prodb.Pro_name;
                app.coverFileName = action.ConverFullFileName;
                app.OrganizationId = OrgId;
                app.Spacesid = prodb.space_id.ToString();
            }
            return app;
        }

        /// <summary>
        /// 获取当前用户在空间、机构下的本地产品
        /// </summary>
        /// <param name="spaceid"></param>
        /// <param name="org_id"></param>
        /// <returns></returns>
        List<DorlaTo.Model.Database.app_product> GetLocalapp_product(long spaceid, string org_id)
        {
            string userid = GlobalVariant.Instance.ResPlatformUser.id;
            List<DorlaTo.Model.Database.app_product> reslist = new List<DorlaTo.Model.Database.app_product>();
            // Loads every product row and filters in memory. A row must match the user, the space
            // and the organization exactly to be returned.
            var products = app_productDao.GetEntitysByCriteria(item => true);
            reslist = products.Where(pro => pro.user_platform_id == userid && pro.space_id == spaceid && pro.org_id == org_id).ToList();
            return reslist;
        }

        /// <summary>
        /// 获取本地空间信息
        /// </summary>
        /// <param name="orgid"></param>
        /// <returns></returns>
        List<DorlaTo.ImpEntity.Space> GetLocalSpace(long orgid)
        {
            List<DorlaTo.ImpEntity.Space> reslist = new List<DorlaTo.ImpEntity.Space>();
            // Returns an empty list when the organization has no space relation rows.
            var space_orgs = rel_space_orgDao.GetEntitysByCriteria(item => item.Org_id == orgid);
            if (space_orgs.Count() == 0) return reslist;
            var appspaces = app_spaceDao.GetEntitysByCriteria(item => true);
            // User type 26 keeps spaces whose user_type_s is "false", and every other type keeps
            // those whose user_type_t is "false". Null flags exclude the space.
            if (GlobalVariant.Instance.ResPlatformUser.user_type == 26)
            {
                appspaces = appspaces.Where(item => item.user_type_s != null && item.user_type_s.ToLower() == "false");
            }
            else
            {
                appspaces = appspaces.Where(item => item.user_type_t != null && item.user_type_t.ToLower() == "false");
            }
            // Inner join on Space_id: each kept space gets its name from the relation row and its
            // cover path from the logo cache and the stored local file name.
            var spaces = appspaces.Join(space_orgs,
                                    appspace => appspace.Space_id,
                                    space_org => space_org.Space_id,
                                    (appspace, space_org) =>
                                    {
                                        var app_space = new DorlaTo.ImpEntity.Space();
                                        app_space.id = appspace.Space_id.ToString();
                                        app_space.name = space_org.Space_name;
                                        app_space.coverFileName = System.IO.Path.Combine(this.SpaceLogoPath, appspace.LocalLogoFile);
                                        return app_space;
                                    });
            reslist = spaces.ToList();
            return reslist;
        }



        /// <summary>
        /// 获取本地产品信息
        /// </summary>
        public DorlaTo.Model.Database.app_product GetLocalapp_product(string proid)
        {
            DorlaTo.Model.Database.app_product prod;
            app_productDao.TryGetEntity(item => item.Pro_id == proid, out prod);
            return prod;
        }


        void SaveLacolfile(AppProduct app)
        {
        }

        IApp_spaceDao app_spaceDao
        {
            // Each access calls the DaoLayer factory rather than reusing a stored reference.
            get { return MyApp.Facade.DaoLayer().Createapp_spaceDao(); }
        }

        Irel_space_orgDao rel_space_orgDao
        {
            get { return MyApp.Facade.DaoLayer().Createrel_space_orgDao(); }
        }
        /// <summary>
        /// 产品表数据访问
        /// </summary>
        Iapp_productDao app_productDao
        {
            get { return MyApp.Facade.DaoLayer().Createapp_productDao(); }
        }
        /// <summary>
        /// 产品-空间 关系表 
        /// </summary>
        Irel_space_productDao rel_space_productDao
        {
            get { return MyApp.Facade.DaoLayer().Createrel_space_productDao(); }
        }
        ProductAction ProductAction { get; set; }

        /// <summary>
        /// 机构、空间、应用等信息
        /// </summary>
        public UserOrganizationscs UserOrganizationscs { get; set; }

        /// <summary>
        /// 事件，当应用添加到列表中出发的事件
        /// </summary>
        public event Action<object> AppAdding;


        public string CurrentSpaceId { get; set; }
        public string CurrentOrganizationId { get; set; }
        /// <summary>
        /// 导入产品数据
        /// </summary>
        /// <param name="param"></param>
        public void ImportData(object param)
        {
            // Does nothing unless the parameter is a ProductInfsvrData.
            var model = param as ProductInfsvrData;
            if (model == null)
                return;
            this.ProductAction.app_product = model.result.data;
            // Every type except web pages (type 1) ships as a zip at DownloadFileName. The zip is
            // unpacked into the product folder and overwrites existing files.
            if (model.result.data.Pro_type != 1)
            {
                var strZipPath = this.ProductAction.DownloadFileName;
                var unZipDir = this.ProductAction.GetProductDir();
                ZipFile zip = new ZipFile(strZipPath, System.Text.Encoding.GetEncoding("utf-8"));
                try
                {
                    // All entries are checked before any file is written, so one bad entry stops
                    // the whole extraction. The finally block disposes the zip even when the check
                    // throws.
                    EnsureEntriesWithinDir(zip, unZipDir);
                    zip.ExtractAll(unZipDir, ExtractExistingFileAction.OverwriteSilently);
                }
                finally
                {
                    zip.Dispose();
                }
            }
            var app = model.result.data;
            app_productDao.AddEntity(app);
            var newapp = GetProductFromDbData(app, app.org_id);
            // AppAdding is raised at most once, and only if the product's organization and space
            // both appear in the in-memory tree.
            foreach (var org in UserOrganizationscs.OrganizationList)
            {
                if (org.id == newapp.OrganizationId)
                {
                    foreach (var space in org.Spaces)
                    {
                        if (space.id == newapp.Spacesid)
                        {
                            if (AppAdding != null)
                            {
                                AppAdding(newapp);
                            }
                            break;
                        }
                    }
                    break;
                }
            }

        }

        /// <summary>
        /// Throws InvalidDataException if any entry resolves outside dir. The trailing separator
        /// makes "C:\apps\p1evil\x" fail against base "C:\apps\p1\". Comparison ignores case.
        /// </summary>
        private static void EnsureEntriesWithinDir(ZipFile zip, string dir)
        {
            string baseDir = Path.GetFullPath(dir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            foreach (ZipEntry entry in zip)
            {
                string target = Path.GetFullPath(Path.Combine(baseDir, entry.FileName));
                if (!target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    throw new InvalidDataException("Zip entry is outside the product directory: " + entry.FileName);
            }
        }

        /// <summary>
        /// Stamps a server product with the current space, organization, user and download time
        /// before it is stored. CurrentSpaceId must be a numeric string, or long.Parse throws.
        /// </summary>
        public void SetProductSvr(DorlaTo.Model.Database.app_product data)
        {
            // The server id is kept in platform_id before Pro_id is replaced by the local id,
            // which GetLocalId computes after app_product is set to data.
            data.platform_id = data.Pro_id;
            data.space_id = long.Parse(CurrentSpaceId);
            data.org_id = CurrentOrganizationId;
            data.downloadtime = DateTime.Now.ToString();
            data.user_platform_id = GlobalVariant.Instance.ResPlatformUser.id;
            ProductAction.app_product = data;
            data.Pro_id = ProductAction.GetLocalId();

        }

        public void DeletProduct(DorlaTo.Model.Database.app_product data)
        {
            ProductAction.app_product = data;
            // Clears the product's file folder first, then removes its database row.
            FileHelper.ClearPath(ProductAction.GetProductIDDir());
            app_productDao.DeleteEntity(data);
        }
        #endregion

        public DorlaTo.ImpEntity.UserEntity GetUserEntity()
        {
            // Starts with a null ticket. It is set below from the platform session cookie.
            string ticket = null;
            DorlaTo.ImpEntity.UserEntity entity = new DorlaTo.ImpEntity.UserEntity()
            {
                id = GlobalVariant.Instance.ResPlatformUser.id,
                account = GlobalVariant.Instance.ResPlatformUser.account,
                name = GlobalVariant.Instance.ResPlatformUser.name,
                UserTicket = ticket,
            };
            // A JSESSIONID cookie for the platform address marks the user as connected and
            // supplies the ticket. Without it, the ticket is null and the state is
            // Disconnected_Platform.
            var cookie = Platform.Core.App.WebClient.Cookies.GetCookies(Platform.Core.App.WebClient.ResPlatformUri)["JSESSIONID"];
            if (cookie != null)
            {
                ticket = cookie.Value;
                entity.UserTicket = ticket;
                entity.NetworkStatFlag = DorlaTo.ImpEntity.UserNetworkStatFlag.Connected_Passport;
            }
            else
            {
                entity.UserTicket = null;
                entity.NetworkStatFlag = DorlaTo.ImpEntity.UserNetworkStatFlag.Disconnected_Platform;
            }

            // Same user-type rule as GetLocalSpace: 26 counts as student, everything else as
            // teacher.
            if (GlobalVariant.Instance.ResPlatformUser.user_type == 26)
            {
                entity.UserType = ImpEntity.UserType.Student;
            }
            else
            {
                entity.UserType = ImpEntity.UserType.Teacher;
            }
            return entity;
        }
    }
}
