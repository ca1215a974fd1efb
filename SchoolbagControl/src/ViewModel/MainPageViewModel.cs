/*
 * The view model behind the main window: it shows the user caption and the background brush. On
 * load it builds the tree of organizations, spaces and apps, from web services when
 * DataCacheHelper.IsOnNet is set and from the local database otherwise, then copies it into
 * DataCacheHelper.AllSpaces and has the window draw it through the dispatcher. Window_Load, run by
 * LoadedCommand, wires the notice, logout-setting and my-app change handlers, starts an STA worker
 * thread for that load, starts the named-pipe server once and sends a login record on a background
 * thread. State passes between methods through the static DataCacheHelper and GlobalDataCache, so
 * the worker's step order matters: UserOrgan must be filled before the province lookup,
 * InitAppToMemory and UpdateLocalDataBase read it. The remaining commands cycle the background,
 * open the message and user centers, show the progress panel and handle exit.
 */
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.LocalDBData;
using SchoolbagControl.Control;
using SchoolBag.Controls.MessageCenter;
using SchoolbagControl.Common;
using SchoolbagControl.Common.mvvm;
using SchoolbagControl.View;
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using Point = System.Windows.Point;
using static SchoolbagControl.Control.AppsContent;
using SchoolBag.Common;
using SchoolBag.Common.Entity;
using SchoolBag.Controls.Pipe;
using SchoolBag.Controls.UserCenter;
using System.Security.Cryptography;

namespace SchoolbagControl.ViewModel
{
    using App = SchoolBag.Common.Entity.App;

    public class MainPageViewModel : NotificationObject
    {
        #region 属性

        /// <summary>
        /// 课堂主视图
        /// </summary>
        public static ViewMainPage CurrentMainPage { get; set; }
        /// <summary>
        /// Caption for the window, set by InitUserData with a role prefix taken from
        /// DataCacheHelper.UserInfo.UserType.
        /// </summary>
        private string _UserName;
        public string UserName
        {
            get { return _UserName; }
            set
            {
                _UserName = value;
                RaisePropertyChanged("UserName");
            }
        }

        private string _SchoolName;
        public string SchoolName
        {
            get { return _SchoolName; }
            set
            {
                _SchoolName = value;
                RaisePropertyChanged("SchoolName");
            }
        }
        /// <summary>
        /// Window background, always built from SysBackgroundList at SelectedBackgroudIndex under
        /// the application base directory; InitUserData and ClothesChange replace it.
        /// </summary>
        private ImageBrush _ImageSource;
        public ImageBrush ImageSource
        {
            get { return _ImageSource; }
            set
            {
                _ImageSource = value;
                RaisePropertyChanged("ImageSource");
            }
        }
        public SchoolBag.Controls.AppCenter.AppCenter ac = null;
        /// <summary>
        /// Named-pipe server; Window_Load creates and starts it only while this is null, so it is
        /// started at most once per view model.
        /// </summary>
        private PipeServer p;
        public ProManageViewModel ProViewModel
        {
            get { return _ProViewModel; }
            set { _ProViewModel = value; }
        }

        /// <summary>
        /// Created together with the view model, so ProViewModel is never null.
        /// </summary>
        private ProManageViewModel _ProViewModel = new ProManageViewModel();//个人材料管理界面个中心
        /// <summary>
        /// Message center window, kept so ShowMessage reuses it until it is disposed.
        /// </summary>
        public MessageCenter mc = null;
        /// <summary>
        /// Service used by GetSpaceApps for space apps and by GetClass for class data.
        /// </summary>
        IUser userInterface = new UserService();
        /// <summary>
        /// User center window, reused by UserInfoShow until it is disposed.
        /// </summary>
        UserCenter uc = null;
        #endregion


        #region 构造

        /// <summary>
        /// Stores the window both in the static CurrentMainPage and in DataCacheHelper, so that
        /// static methods and other classes can reach it. Shows the Loading overlay, which the
        /// worker thread in Window_Load hides once data is loaded.
        /// </summary>
        public MainPageViewModel(ViewMainPage win)
        {
            CurrentMainPage = win;
            DataCacheHelper.CurrentMainPage2 = win;
            CurrentMainPage.Loading.Visibility = Visibility.Visible;
            EventInit();
            DataCacheHelper.MainPage = win;
            DataCacheHelper.MainPageMainPageViewModel = this;
        }
        #region EventInit
        /// <summary>
        /// The ?? keeps any command that is already set, so calling this again does not replace
        /// bindings. ProgressCommand calls the window's ShowProManage directly, not the methods of
        /// the same name in this class.
        /// </summary>
        private void EventInit()
        {
            LoadedCommand = LoadedCommand ?? new RelayCommand(() => { Window_Load(); });
            ShowMessageCommand = ShowMessageCommand ?? new RelayCommand(() => { ShowMessage(); });
            ClothesChangeCommand = ClothesChangeCommand ?? new RelayCommand(() => { ClothesChange(); });
            UserInfoCommand = UserInfoCommand ?? new RelayCommand(() => { UserInfoShow(); });
            WinExitCommand = WinExitCommand ?? new RelayCommand(() => { WinExit(); });
            ProgressCommand = ProgressCommand ?? new RelayCommand(new Action<object>(obj => DataCacheHelper.CurrentMainPage2.ShowProManage()));
        }
        #region 命令
        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand ShowMessageCommand { get; set; }

        public RelayCommand ClothesChangeCommand { get; set; }

        public RelayCommand UserInfoCommand { get; set; }

        public RelayCommand WinExitCommand { get; set; }

        public RelayCommand ProgressCommand { get; set; }
        #endregion
        #endregion

        #endregion

        #region 方法
        /// <summary>
        /// 窗装载
        /// </summary>
        private void Window_Load()
        {
            // Runs first so that UserName, the background and GlobalDataCache are set before the
            // handlers and threads below read them.
            InitUserData();
            Notices.GetUserInfo();

            // A positive count sets the flag at once. A zero count clears it only when the sum
            // over all Notices.NewNoticesCount entries is zero. Example: counts {0, 2} sum to 2,
            // so the flag keeps its current value.
            Notices.NewNoticesEvent += (nt, count) =>
            {
                if (nt != null)
                {
                    if (count > 0)
                    {
                        HasNewNotices = true;
                    }
                    else
                    {
                        int c = 0;
                        foreach (int n in Notices.NewNoticesCount)
                        {
                            c = c + n;
                        }
                        if (c == 0)
                        {
                            HasNewNotices = false;
                        }
                    }
                }
            };

            // Persists the logout-prompt setting to the local database whenever GlobalDataCache
            // reports that IsNotifyLogout changed.
            GlobalDataCache.PropertyChanged += (pName, pValue) =>
            {
                if (pName == "IsNotifyLogout")
                {
                    UserSetSaveLocal();
                }
            };

            // Keeps the "_1" space in step with installs and removals of my apps; see AppChanged.
            MyAppCache.MyAppChanged += AppChanged;

            // Loads data off the UI thread. The steps must run in this order: the org tree, then
            // classes, then the province lookup, then AllSpaces, then the UI.
            Thread thread = new Thread(() =>
            {
                InitOrgSpaceAppData();
                // 班级（分享、作业、消息选人）：在线时取服务并存本地，离线时读本地
                if (DataCacheHelper.IsOnNet) GetClass(); else InitClass();

                // Requires UserOrgan to contain a province organization with at least one space;
                // InitOrgSpaceAppData has just built UserOrgan.
                DataCacheHelper.OgranID = DataCacheHelper.UserOrgan.Organization.Find(m => m.OrganType == OrganType.Province).ID;
                // In online mode each organization gets exactly one space, whose ID equals the
                // organization ID, so this is that single space.
                DataCacheHelper.SpaceID = DataCacheHelper.UserOrgan.Organization.Find(m => m.ID == DataCacheHelper.OgranID).Spaces[0].ID;
                MainPageViewModel.InitAppToMemory(DataCacheHelper.UserOrgan);
                // UI objects belong to the dispatcher thread, so TablePlate.InitSpace is queued
                // there rather than run on this worker.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(TablePlate.InitSpace), null);
                // Only online data is written back, so the next offline start reads the tree from
                // this session.
                if (DataCacheHelper.IsOnNet)
                    UpdateLocalDataBase();
                // Invoke blocks until the UI thread has hidden the overlay, then ViewUpdate sizes
                // the panel from the spaces just loaded.
                DataCacheHelper.MainPage.Dispatcher.Invoke((Action)delegate { CurrentMainPage.Loading.Visibility = Visibility.Hidden; }, new object[] { });
                DataCacheHelper.MainPage.Dispatcher.Invoke((Action)ViewUpdate, new object[] { });
            });
            // STA apartment, as WPF objects created on this thread require.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            try
            {
                // Guarded so that a repeated load does not start a second pipe server; a startup
                // failure is only logged and loading continues.
                if(this.p==null)
                {
                    this.p = new PipeServer();
                    p.StartServers();
                }
            }
            catch (Exception ex)
            { CommonHelp.Log("命名管道启动失败", ex); }
            
            // Background thread, so a slow collection request does not keep the process alive at
            // exit.
            new Thread(
                () =>
                {
                    LoginInfoCollect();
                }
                ) { IsBackground = true }.Start();

        }
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitUserData()
        {
          
            try
            {
                // Teacher and MasterTea get the teacher prefix and Student the student prefix.
                // Common shows a fixed public-user text, and any other type leaves UserName as it
                // was.
                if (DataCacheHelper.UserInfo.UserType == UserType.Teacher || DataCacheHelper.UserInfo.UserType == UserType.MasterTea)
                {
                    UserName = string.Format("教师：{0}", DataCacheHelper.UserInfo.Name);
                }
                else if (DataCacheHelper.UserInfo.UserType == UserType.Student)
                {
                    UserName = string.Format("学生：{0}", DataCacheHelper.UserInfo.Name);
                }
                else if (DataCacheHelper.UserInfo.UserType == UserType.Common)
                {
                    UserName = "公众用户";
                }
                // The school caption is always this fixed text, whatever the user's organizations
                // are.
                SchoolName = "不属于任何学校";
                List<UserInfoLocal> temp = LocalDB.Select<UserInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });

                if (temp != null && temp.Count > 0)
                {
                    // A stored value of 0 keeps the current index. Larger values wrap by the list
                    // size, e.g. stored 7 with 5 backgrounds gives index 2.
                    if (temp[0].BackGround > 0)
                    {
                        DataCacheHelper.SelectedBackgroudIndex = temp[0].BackGround % DataCacheHelper.SysBackgroundList.Count;
                    }
                    DataCacheHelper.UserConfig.IsNotifyLogout = temp[0].IsNotifyLogout;
                }

                // The list entry is appended straight onto the base directory, so entries must be
                // relative paths without a leading separator.
                ImageSource = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + DataCacheHelper.SysBackgroundList[DataCacheHelper.SelectedBackgroudIndex], UriKind.RelativeOrAbsolute)));
           
                // The array order is: user ID, login name, type code from GetUserType, password,
                // display name, ticket.
                GlobalDataCache.Init(
                    new string[] { 
                    DataCacheHelper.UserInfo.ID, 
                    DataCacheHelper.UserInfo.LoginName, 
                    GetUserType() ,
                    DataCacheHelper.UserInfo.Password,
                    DataCacheHelper.UserInfo.Name,
                    DataCacheHelper.UserInfo.UserTicket
                    });

                // Only "0" turns the prompt off; any other stored value turns it on.
                GlobalDataCache.IsNotifyLogout = (DataCacheHelper.UserConfig.IsNotifyLogout.ToString() == "0" ? false : true);
            }
            catch (Exception ex) { CommonHelp.Log("MainPageViewModel.GetBackgroundConfig()", ex); }
        }

        /// <summary>
        /// Writes 1 or 0 to the user's local row. UserConfig is updated only when that write
        /// succeeds, and nothing happens when the user has no local row.
        /// </summary>
        private void UserSetSaveLocal()
        {
            var temp = LocalDB.Select<UserInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });

            if (temp != null && temp.Count > 0)
            {
                if (GlobalDataCache.IsNotifyLogout)
                {
                    temp[0].IsNotifyLogout = 1;
                }
                else
                {
                    temp[0].IsNotifyLogout = 0;
                }
                bool r = LocalDB.Update<UserInfoLocal>(temp[0], new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                if (r)
                {
                    DataCacheHelper.UserConfig.IsNotifyLogout = temp[0].IsNotifyLogout;
                }
            }
        }

        /// <summary>
        /// 监测MyApp内存对象变化
        /// </summary>
        private void AppChanged(App app, string action)
        {
            // Maps a changed my-app to an AppProduct in space "_1". An apptype of "1" becomes a
            // web app and anything else an exe.
            var xxczApp = new AppProduct()
            {
                SpaceID = "_1",
                ID = app.appid,
                Name = app.appname,
                ImgURI = app.applogo,
                WebURL = app.downurl,
                AppType = app.apptype == "1" ? 1 : 0, //添加类型，exe应用程序为0，web为1
                UserType = UserType.Common,
                OpenGroups = false
            };

            // AllSpaces is filled by InitAppToMemory on the worker thread, so changes that arrive
            // before that are ignored.
            if (DataCacheHelper.AllSpaces.ContainsKey("_1"))
            {
                Space space = DataCacheHelper.AllSpaces["_1"];
                // Removes every entry with the same app ID first, so an update replaces the app
                // instead of adding a duplicate. It adds the app back unless the action is "卸载".
                if (space.Apps.Count(a => a.ID == app.appid) > 0)
                {
                    List<AppProduct> apps = space.Apps.Where(a => a.ID == app.appid).ToList();
                    foreach (AppProduct appp in apps)
                    {
                        space.Apps.Remove(appp);
                    }
                }
                if (action != "卸载")
                {
                    space.Apps.Add(xxczApp);
                }
                //创建应用面板
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(AppContent.InitApps), null);
            }
        }

        /// <summary>
        /// 初始化组织机构空间应用数据
        /// </summary>
        private void InitOrgSpaceAppData()
        {
            #region 组织机构
            // All three local tables are read in both modes: org and space rows serve only the
            // offline path, while app rows, ordered by Date, also supply download state, sort and
            // version online.
            List<OrganInfoLocal> org = LocalDB.Select<OrganInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
            #endregion

            #region 空间
            List<SpaceInfoLocal> spaceTemp = LocalDB.Select<SpaceInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
            #endregion

            #region 应用
            List<AppInfoLocal> appListLocal = LocalDB.Select<AppInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID }).OrderBy(a => a.Date).ToList();
            #endregion

            #region 数据初始化
            // Cleared before rebuilding, so the tree never mixes results from two loads.
            DataCacheHelper.UserOrgan.Organization.Clear();
            if (DataCacheHelper.IsOnNet)
            {
                // i counts only organizations with a non-empty ID, so their spaces get sort values
                // 0, 1, 2 with no gaps.
                int i = 0;
                List<Organization> tempData = DataCacheHelper.UserOrganService;
                foreach (Organization t in tempData)
                {
                    if (string.IsNullOrEmpty(t.ID))
                    {
                        continue;
                    }
                    // The space uses the organization ID as its own ID. Its icon is chosen by
                    // type: School, District, City, otherwise Province.png.
                    Space space = new Space()
                    {
                        ID = t.ID,
                        Sort = i,
                        ImgURI = t.OrganType == OrganType.School ? "School.png" : (t.OrganType == OrganType.District) ? "District.png" : (t.OrganType == OrganType.City) ? "City.png" : "Province.png",
                        ImgDownloadState = 1,
                        Name = t.Name,
                        SpaceType = SpaceType.Common
                    };
                    // The space is passed by ref because the service call takes it that way.
                    space.Apps = GetSpaceApps(t, appListLocal, ref space);
                    t.Spaces = new List<Space>() { space };
                    DataCacheHelper.UserOrgan.Organization.Add(t);
                    i++;
                }
            }
            else
            {
                // Offline rebuild from the rows UpdateLocalDataBase wrote. Type strings come from
                // enum ToString, so Enum.Parse turns them back into the same members.
                foreach (OrganInfoLocal org2 in org)
                {
                    Organization tempOrg = new Organization();
                    tempOrg.ID = org2.OrganID;
                    tempOrg.ImgURI = org2.ImgURL;
                    tempOrg.ImgDownloadState = org2.ImgDownloadState;
                    tempOrg.Name = org2.OrganName;
                    tempOrg.OrganType = (OrganType)Enum.Parse(typeof(OrganType), org2.OrganType);
                    tempOrg.Spaces = new List<Space>();

                    List<SpaceInfoLocal> spaceList = spaceTemp.Where(s => (s.OrganID == org2.OrganID)).ToList();
                    foreach (SpaceInfoLocal spa in spaceList)
                    {
                        Space tempSpace = new Space();
                        tempSpace.OrganID = spa.OrganID;
                        tempSpace.ID = spa.SpaceID;
                        tempSpace.ImgURI = spa.ImgURL;
                        tempSpace.ImgDownloadState = spa.ImgDownloadState;
                        tempSpace.Name = spa.SpaceName;
                        tempSpace.Sort = spa.Sort;
                        tempSpace.SpaceType = (SpaceType)Enum.Parse(typeof(SpaceType), spa.SpaceType);
                        tempSpace.Apps = new List<AppProduct>();

                        // Each space gets the app rows that match both its organization and its
                        // space ID.
                        List<AppInfoLocal> appList = appListLocal.Where(a => (a.OrganID == org2.OrganID && a.SpaceID == spa.SpaceID)).ToList();
                        foreach (AppInfoLocal app in appList)
                        {
                            AppProduct tempApp = new AppProduct();
                            tempApp.AppType = app.AppType;
                            tempApp.Height = app.Height;
                            tempApp.WebURL = app.WebURL;
                            tempApp.Width = app.Width;
                            tempApp.ftpUserName = app.ftpUser;
                            tempApp.AppDownloadState = app.AppDownloadState;
                            tempApp.ImgDownloadState = app.ImgDownloadState;
                            tempApp.ftpPwd = app.ftpPwd;
                            // OpenGroups is stored inverted: 0 means true. UpdateLocalDataBase
                            // writes true as 0, so the value round-trips.
                            if (app.OpenGroups == 0)
                            {
                                tempApp.OpenGroups = true;
                            }
                            else
                            {
                                tempApp.OpenGroups = false;
                            }
                            tempApp.Sort = app.Sort;
                            tempApp.OrganiztionId = app.OrganID;
                            tempApp.IsUpdate = app.IsUpdate;
                            tempApp.Name = app.AppName;
                            tempApp.ImgURI = app.ImgURL;
                            tempApp.ID = app.AppID;
                            tempApp.FileName = app.FileName;
                            tempApp.Version = app.Version;
                            tempApp.AppPreStart = app.PreStart;
                            tempSpace.Apps.Add(tempApp);
                        }
                        tempOrg.Spaces.Add(tempSpace);
                    }
                    DataCacheHelper.UserOrgan.Organization.Add(tempOrg);
                }
            }
            #region 我的空间信息 2013-05-08

            // The "my space" organization is added last in both modes, with ID "_1" and sort 100.
            Organization myOrg = new Organization() { ID = "_1", Name = "我的空间" };
            Space mySpaces = new Space()
            {
                ID = "_1",
                Sort = 100,
                Apps = new List<AppProduct>(),
                ImgDownloadState = 1,
                Name = "我的空间",
                SpaceType = SpaceType.Nomal
            };
            List<App> myAppList;
            // Any failure while reading the my-app list is treated as having no apps; the space is
            // still added, empty.
            try
            {
                myAppList = MyAppCache.GetMyAppList();
            }
            catch
            {
                myAppList = null;
            }

            if (myAppList != null)
            {
                // Looks up the saved sort of one app in space "_1" for this user, with one
                // database query per app; it returns 0 when there is no row.
                Func<string, int> getAppSort = delegate(string appID)
                   {
                       AppInfoLocal appInfoLoacl = LocalDB.Select<AppInfoLocal>(new LocalDB.Params() { Field = "OrganID", Value = "_1" }, new LocalDB.Params() { Field = "AppID", Value = appID }, new LocalDB.Params() { Field = "SpaceID", Value = "_1" }, new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID }).SingleOrDefault();
                       if (appInfoLoacl != null)
                           return appInfoLoacl.Sort;
                       return 0;
                   };
                foreach (App app in myAppList)
                {
                    mySpaces.Apps.Add(new AppProduct()
                    {
                        SpaceID = "_1",
                        ID = app.appid,
                        Name = app.appname,
                        ImgURI = app.applogo,
                        WebURL = app.downurl,
                        AppType = app.apptype == "1" ? 1 : 0, //添加类型，exe应用程序为0，web为1
                        UserType = UserType.Common,
                        OpenGroups = false,
                        Sort = getAppSort(app.appid)
                    });
                }
            }

            myOrg.Spaces = new List<Space>() { mySpaces };

            DataCacheHelper.UserOrgan.Organization.Add(myOrg);
            #endregion

            #endregion
        }

        /// <summary>
        /// Filters the service's apps for the space by user type, then merges in local download
        /// state, sort and update flag, and returns them in ascending Sort order.
        /// </summary>
        private List<AppProduct> GetSpaceApps(Organization org,List<AppInfoLocal>appListLocal,ref Space spa)
        {
            List<AppProduct> appList = new List<AppProduct>(); 
            // 区别应用用户类型
            List<AppProduct> aplist = userInterface.Sapce_getProductInfo(ref spa).ToList<AppProduct>();
            foreach (AppProduct app in aplist)
            {
                // User type "U" sees every app. Other users see common apps, plus MasterTea apps
                // if they are a student or teacher, Teacher apps only as a teacher, and Student
                // apps only as a student. A MasterTea user therefore gets only common apps.
                if(GlobalDataCache.UserType=="U")
                appList.Add(app);

                // 公共应用
                else if (app.UserType == UserType.Common)
                {
                    appList.Add(app);
                }
                else //vip应用
                {
                    // 教师或者学生普通用户
                    if (app.UserType == UserType.MasterTea && (DataCacheHelper.UserInfo.UserType == UserType.Student || DataCacheHelper.UserInfo.UserType == UserType.Teacher))
                    {
                        appList.Add(app);//从教师授课助手添加为通用应用
                    }
                    else if (app.UserType == UserType.Teacher && DataCacheHelper.UserInfo.UserType == UserType.Teacher)
                    {
                        appList.Add(app); //教师VIP
                    }
                    else if (app.UserType == UserType.Student && DataCacheHelper.UserInfo.UserType == UserType.Student) //学生VIP
                    {
                        appList.Add(app);
                    }
                    else
                    {
                        continue;
                    }
                }
                // Matching requires SpaceID to equal the organization ID, which holds for online
                // spaces (see InitOrgSpaceAppData). Apps skipped by the filter never reach this
                // merge.
                var d = appListLocal.Where(a => (a.OrganID == org.ID && a.SpaceID == org.ID && a.AppID == app.ID && a.UserID == DataCacheHelper.UserInfo.ID));
                AppInfoLocal _loacl = null;
                // When several local rows match, only the first is used.
                if (d.Count() > 0)
                {
                    _loacl = d.First();
                }
                if (_loacl != null)
                {
                    app.AppDownloadState = _loacl.AppDownloadState;
                    app.Sort = _loacl.Sort;
                    // Versions are compared after trimming; any difference marks the app for
                    // update, e.g. "1.2 " against "1.3" gives IsUpdate = 1.
                    if (_loacl.Version.Trim() != app.Version.Trim())
                    {
                        app.IsUpdate = 1;
                    }
                }
                
            }
            // Sorting happens after the local merge, so the saved Sort values decide the order.
            return appList.OrderBy(a => a.Sort).ToList();
        }

        /// <summary>
        /// 空间应用保存到内存
        /// </summary>
        public static void InitAppToMemory(UserOrganizationscs userinfo)
        {
            // Rebuilds the ID-to-space map used by AppChanged and the window. IsFirst records the
            // first Common space of a province organization.
            try
            {
                DataCacheHelper.AllSpaces.Clear();
                int first = 0;
                foreach (Organization org in userinfo.Organization)
                {
                    foreach (Space spa in org.Spaces)
                    {
                        // first makes only the earliest matching space count, in organization then
                        // space order.
                        if (first == 0 && spa.SpaceType == SpaceType.Common && org.OrganType == OrganType.Province)
                        {
                            DataCacheHelper.IsFirst = spa.ID;
                            first++;
                        }
                        // The copy shares the same Apps list object, so changes through
                        // AllSpaces["_1"] also show in UserOrgan. A repeated space ID makes Add
                        // throw; the catch logs it and the spaces added so far stay.
                        DataCacheHelper.AllSpaces.Add(spa.ID, new Space()
                        {
                            Apps = spa.Apps,
                            ID = spa.ID,
                            Name = spa.Name,
                            ImgURI = spa.ImgURI,
                            SpaceType = spa.SpaceType,
                            FileName = spa.FileName
                        });
                    }
                }
            }
            catch (Exception ex)
            { CommonHelp.Log("保存到内存", ex); }
        }

        /// <summary>
        /// 保存用户的班级信息到本地数据库
        /// </summary>
        private void InitClass()
        {
            // Offline class load: groups the local rows by ClassID and takes the class name from
            // the first row. TypeID 1 rows become teachers, 2 students, and other values are
            // dropped.
            List<UserClasses> laCS = new List<UserClasses>();
            List<ClassAndUser> classAndUserList = LocalDB.Select<ClassAndUser>(new LocalDB.Params() { Field = "LoginID", Value = DataCacheHelper.UserInfo.ID });
            var v = from pet in classAndUserList group pet by pet.ClassID into g select g;
            foreach (var v2 in v)
            {
                List<ClassAndUser> v3 = v2.ToList<ClassAndUser>();
                UserClasses items = new UserClasses();
                items.ID = (v3[0]).ClassID;
                items.Name = (v3[0]).ClassName;

                foreach (ClassAndUser it in v3)
                {
                    UserEntity user = new UserEntity();
                    user.ID = it.UserID;
                    user.Name = it.UserName;
                    user.Subject = it.Subject;
                    if (it.TypeID == 1)
                    {
                        items.AllTeachers.Add(user);
                    }
                    else if (it.TypeID == 2)
                    {
                        items.AllStudents.Add(user);
                    }
                }

                laCS.Add(items);
            }
            // Replaces the user's classes outright, even with an empty list when there are no
            // rows.
            DataCacheHelper.UserInfo.UserClasses = laCS;
        }
        /// <summary>
        /// 获得用户的班级信息
        /// </summary>
        private void GetClass()
        {
            try
            {
                // An empty or null service result returns before the local table is touched, so
                // the previous offline copy is kept.
                List<UserClasses> cla = userInterface.User_getUserClassInfo();
                if ((cla == null || cla.Count == 0)) { return; }

                DataCacheHelper.UserInfo.UserClasses = cla;

                // Old rows are deleted before inserting. Each insert has its own try, so one
                // failing row does not stop the rest.
                LocalDB.Delete<ClassAndUser>(new LocalDB.Params() { Field = "LoginID", Value = DataCacheHelper.UserInfo.ID });
                foreach (UserClasses c in DataCacheHelper.UserInfo.UserClasses)
                {
                    try
                    {
                        foreach (UserEntity ua in c.AllStudents)
                        {
                            try
                            {
                                // An empty subject is stored as three spaces rather than an empty
                                // value.
                                bool b = LocalDB.Insert<ClassAndUser>(new ClassAndUser()
                                {
                                    TypeID = 2,
                                    UserID = ua.ID,
                                    UserName = ua.Name,
                                    ClassID = c.ID,
                                    ClassName = c.Name,
                                    Subject = string.IsNullOrEmpty(ua.Subject) ? "   " : ua.Subject,
                                    LoginID = DataCacheHelper.UserInfo.ID
                                });
                            }
                            catch { }
                        }
                        foreach (UserEntity te in c.AllTeachers)
                        {
                            try
                            {
                                bool b = LocalDB.Insert<ClassAndUser>(new ClassAndUser()
                                {
                                    TypeID = 1,
                                    UserID = te.ID,
                                    Subject = string.IsNullOrEmpty(te.Subject) ? "   " : te.Subject,
                                    UserName = te.Name,
                                    ClassID = c.ID,
                                    ClassName = c.Name,
                                    LoginID = DataCacheHelper.UserInfo.ID
                                });
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
            }
            catch (Exception ex)
            { CommonHelp.Log("更新本地数据库--班级", ex); }
        }

        /// <summary>
        /// 消息中心显示
        /// </summary>
        private void ShowMessage()
        {
            // Reuses the open message center and creates a new one only when there is none or it
            // was disposed.
            if (mc == null || mc.IsDisposed)
            {
                mc = new MessageCenter(DataCacheHelper.MainPage);
            }
            mc.Show();
        }

        /// <summary>
        /// 橱窗换衣
        /// </summary>
        public void ClothesChange()
        {
            // Steps to the next background and wraps at the end, e.g. with 4 backgrounds index 3
            // becomes 4, then 4 % 4 = 0. The new index is saved at once.
            DataCacheHelper.SelectedBackgroudIndex++;
            if (DataCacheHelper.SelectedBackgroudIndex > DataCacheHelper.SysBackgroundList.Count - 1)
                DataCacheHelper.SelectedBackgroudIndex %= DataCacheHelper.SysBackgroundList.Count;
            ImageSource = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + DataCacheHelper.SysBackgroundList[DataCacheHelper.SelectedBackgroudIndex], UriKind.RelativeOrAbsolute)));
            SaveBackgroundConfig();
        }
        /// <summary>
        /// 保存背景配置到本地数据库
        /// </summary>
        public void SaveBackgroundConfig()
        {
            try
            {
                // Updates only an existing user row; when there is none, nothing is saved, and the
                // update result is not checked.
                List<UserInfoLocal> temp = LocalDB.Select<UserInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                if (temp != null && temp.Count > 0)
                {
                    temp[0].BackGround = DataCacheHelper.SelectedBackgroudIndex;
                    bool r = LocalDB.Update<UserInfoLocal>(temp[0], new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                }
            }
            catch (Exception ex) { CommonHelp.Log("MainPageViewModel.SaveBackgroundConfig()", ex); }
        }

        /// <summary>
        /// 用户中心显示
        /// </summary>
        private void UserInfoShow(bool GotoUpdateRNC = false)
        {
            // GotoUpdateRNC is applied only when a new window is created; if one is already open,
            // the flag is ignored.
            if (uc == null || uc.IsDisposed)
            {
                uc = new UserCenter(DataCacheHelper.MainPage);

                if (GotoUpdateRNC)
                {
                    uc.GotoUpdateRNC = true;
                }
            }
            uc.Show();
            uc.Focus();
        }
        #region 全局进度管理
        private ImageBrush _ProImageBrush;
        public ImageBrush ProImageBrush
        {
            get { return _ProImageBrush; }
            set
            {
                _ProImageBrush = value;
                RaisePropertyChanged("ProImageBrush");
            }
        }
        /// <summary>
        /// 调整主窗体
        /// </summary>
        public static void ViewUpdate()
        {
            // Sets the space panel width to 120 per space of the current province organization,
            // with a minimum of 5 spaces, e.g. 3 spaces gives 600 and 8 gives 960. It returns
            // without change when the organization or its spaces are missing.
            var appListLocal = DataCacheHelper.UserOrgan.Organization.Where(o => o.ID == DataCacheHelper.OgranID).SingleOrDefault();
            if (appListLocal == null || appListLocal.Spaces == null)
            {
                return;
            }
            int count = appListLocal.Spaces.Count;

            if (count < 5)
            {
                count = 5;
            }
            DataCacheHelper.CurrentMainPage2.TP.Width = 120 * count;
        }

        /// <summary>
        /// 进度管理
        /// </summary>
        private void ShowProManage()
        {
            // Shows the progress panel through the window's own method.
            DataCacheHelper.CurrentMainPage2.ShowProManage();
        }

        #endregion
        /// <summary>
        /// 前台退出
        /// </summary>
        public void WinExit()
        {
            // When IsNotifyLogout is 1, only the close dialog is shown and that dialog handles
            // what follows. Otherwise logout starts asynchronously and the application shuts down
            // when CloseTipViewModel.Disp returns true.
            try
            {
                if (DataCacheHelper.UserConfig.IsNotifyLogout == 1)
                {
                    CloseTip ct = new CloseTip();
                    ct.ShowDialog();
                }
                else
                {
                    GetCloseTip = new CloseTipHandler(logingout);
                    GetCloseTip.BeginInvoke(null, null);
                    if (CloseTipViewModel.Disp())
                    {
                        Application.Current.Shutdown();
                    }
                }
            }
            catch (Exception e)
            {

                CommonHelp.Log("退出程序", e);
            }
        }
        /// <summary>
        /// 登出
        /// </summary>
        private static void logingout()
        {
            // Uses its own service instance and swallows every error, so exit goes on even when
            // logout fails.
            try
            {
                IUser userInterface = new UserService();
                userInterface.Logout();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 鼠标左键拖动窗口
        /// </summary>
        /// <param name="commandParameter"></param>
        private void OnMouseLeftButtonDown(ExtendedCommandParameter commandParameter)
        {
            if (commandParameter.EventArgs.GetType() == typeof(MouseEventArgs))
            {
                var mouseEventArgs = commandParameter.EventArgs as MouseEventArgs;
                var sourceEventHandler = commandParameter.Parameter as RoutedEventHandler;
            }
        }

        /// <summary>
        /// 进度管理
        /// </summary>
        /// <param name="obj"></param>
        public void ShowProManage(object obj)
        {
            // Snapshots the window at 96 dpi into a brush and places the progress panel 20 below
            // the cursor. Horizontally it sits at x - 10, unless it would pass the right edge;
            // then it is right-aligned 20 in from the edge. Example: window 1000 wide, panel 300,
            // cursor x 800 gives 1100 > 1000, so left = 680.
            Point sp = Mouse.GetPosition(DataCacheHelper.CurrentMainPage2);
            var v = Mouse.GetPosition(DataCacheHelper.CurrentMainPage2);
            RenderTargetBitmap target = new RenderTargetBitmap((int)DataCacheHelper.CurrentMainPage2.ActualWidth, (int)DataCacheHelper.CurrentMainPage2.ActualHeight, 96, 96, PixelFormats.Pbgra32);
            target.Render(DataCacheHelper.CurrentMainPage2);
            Canvas.SetTop(DataCacheHelper.CurrentMainPage2.proManage, v.Y + 20);
            if (v.X + DataCacheHelper.CurrentMainPage2.proManage.Width > DataCacheHelper.CurrentMainPage2.ActualWidth)
            {
                Canvas.SetLeft(DataCacheHelper.CurrentMainPage2.proManage, DataCacheHelper.CurrentMainPage2.ActualWidth - DataCacheHelper.CurrentMainPage2.proManage.Width - 20);
            }
            else
            {
                Canvas.SetLeft(DataCacheHelper.CurrentMainPage2.proManage, v.X - 10);
            }
            ImageBrush brush = new ImageBrush(target);
            brush.Stretch = Stretch.None;
            brush.AlignmentX = AlignmentX.Left;
            brush.AlignmentY = AlignmentY.Top;
            ProImageBrush = brush;
            DataCacheHelper.CurrentMainPage2.proImg.Background = brush;
            DataCacheHelper.CurrentMainPage2.proImg.Visibility = Visibility.Visible;
            DataCacheHelper.CurrentMainPage2.proManage.Visibility = Visibility.Visible;
            // The ShowProMangage storyboard must exist in the window's resources; the cast fails
            // otherwise.
            Storyboard sb = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["ShowProMangage"];
            sb.Begin();
        }
        private string GetUserType()
        {
            // In the form GlobalDataCache.UserType is read: Student maps to "S" and Common to "U".
            // Teacher, MasterTea and any other type map to "T".
            switch (DataCacheHelper.UserInfo.UserType)
            {
                case UserType.Student:
                    return "S";
                case UserType.Common:
                    return "U";
                default:
                    return "T";
            }
        }

        /// <summary>
        /// Reads the whole file into memory and closes it before decoding, so the image does not
        /// depend on the file afterwards. It returns null for an empty file or on any error.
        /// </summary>
        public static BitmapImage GetBitmapImageFromFile(string path)
        {
            try
            {
                FileStream file = new FileStream(path, FileMode.Open);
                if (file.Length == 0)
                {
                    file.Close();
                    return null;
                }

                byte[] bytes = new byte[file.Length];
                file.Read(bytes, 0, bytes.Length);
                file.Close();
                MemoryStream ms = new MemoryStream(bytes);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = ms;
                image.EndInit();
                return image;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// True when a GET request to path returns a response. HttpWebRequest throws for error
        /// statuses and network failures, and every exception gives false.
        /// </summary>
        public static bool ErssExists(string path)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(path);
                request.Method = "GET";
                HttpWebResponse res = (HttpWebResponse)request.GetResponse();
                res.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region 代理

        /// <summary>
        /// Signature for the logout delegate that WinExit starts with BeginInvoke.
        /// </summary>
        private delegate void CloseTipHandler();
        private delegate void GoinoutHander();
        #endregion

        /// <summary>
        /// Raised and cleared by the notice handler in Window_Load for the window to bind.
        /// </summary>
        public bool HasNewNotices
        {
            get { return _HasNewNotices; }
            set
            {
                _HasNewNotices = value;
                RaisePropertyChanged("HasNewNotices");
            }
        }
        ServiceHandler GetServiceData = null;
        ServiceHandler GetClassData = null;
        ServiceHandler GetLocalData = null;
        ServiceHandler UpdateLocal = null;
        ServiceHandler UpdateBack = null;
        static GoinoutHander GetData = null;
        /// <summary>
        /// Static, so it holds the logout delegate started by WinExit.
        /// </summary>
        static CloseTipHandler GetCloseTip = null;
        private bool _HasNewNotices;
        private delegate void ServiceHandler();

        /// <summary>
        /// 登录信息收集
        /// </summary>
        private void LoginInfoCollect()
        {
            try
            {
                string macAddress = ClientInfo.GetMacAddress(true);
                string reqtime = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
                string reqsys = ClientInfo.GetOSVersion();
                string reqIP = "未知";
                string IPaddress = "未知";
                string IPowner = "未知";
                SchoolBag.Common.IpLookup.IpInfo ip = IpLookup.GetIPProperty();
                if (ip != null)
                {
                    reqIP = ip.Ip;
                    IPaddress = ip.From;
                    IPowner = ip.Operator;
                }
                string UserType = DataCacheHelper.UserInfo.UserType.ToString();
                string url = SchoolBag.Common.GlobalDataCache.CollectService + "box/login";
                string P = String.Format("{{\"clienttype\":\"{0}\",\"device\":\"{1}\",\"network\":\"{2}\",\"account\":\"{3}\",\"reqIP\":\"{4}\",\"reqtime\":\"{5}\",\"reqsys\":\"{6}\",\"IPaddress\":\"{7}\",\"IPowner\":\"{8}\",\"usertype\":\"{9}\"}}",
                    "1",//1表示教师授课助手应用
                    macAddress,
                    "6",//应用启动的网络环境获得方法未写入
                    DataCacheHelper.UserInfo.LoginName,
                    reqIP,
                    reqtime,
                    reqsys,
                    IPaddress,
                    IPowner,
                    UserType == "Student" ? "26" : (UserType == "Teacher" ? "27" : (UserType == "Common" ? "144" : "未知")));
                string result = SchoolBag.Common.Net.GetResponse(url, P, 10);
                if (!String.IsNullOrEmpty(result))
                {
                    // Literal null tokens are replaced with empty strings before parsing. A
                    // "false" result is logged with its content, and any exception is logged too.
                    SchoolBag.Common.Json json = new Json(result.Replace("null", "\"\""));
                    if (json.GetValue("result").ToString().ToLower() == "false")
                    {
                        CommonHelp.Log("登录信息收集记录失败" + json.GetValue("content").ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("登录信息收集记录失败", ex);
            }
        }

        /// <summary>
        /// Replaces all local org, space and app rows for this user with the current UserOrgan
        /// tree, including the "_1" space. IsUpdate is reset to 0, Date is set to now and
        /// OpenGroups is stored inverted, matching what InitOrgSpaceAppData reads back.
        /// </summary>
        private void UpdateLocalDataBase()
        {
            LocalDB.Delete<AppInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
            LocalDB.Delete<SpaceInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
            LocalDB.Delete<OrganInfoLocal>(new LocalDB.Params() { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
            foreach (Organization org in DataCacheHelper.UserOrgan.Organization)
            {
                foreach (Space spa in org.Spaces)
                {
                    foreach (AppProduct app in spa.Apps)
                    {
                        AppInfoLocal appLocal = new AppInfoLocal()
                        {

                            AppID = app.ID,
                            AppName = app.Name,
                            AppType = app.AppType,
                            Date = System.DateTime.Now.ToString(),
                            FileName = app.FileName,
                            Height = app.Height,
                            ImgURL = app.ImgURI,
                            ImgDownloadState = app.ImgDownloadState,
                            OrganID = org.ID,
                            OpenGroups = app.OpenGroups ? 0 : 1,
                            SpaceID = spa.ID,
                            ftpPwd = app.ftpPwd,
                            ftpUser = app.ftpUserName,
                            UserID = DataCacheHelper.UserInfo.ID,
                            WebURL = app.WebURL,
                            Width = app.Width,
                            IsUpdate = 0,
                            Version = app.Version,
                            Sort = app.Sort,
                            AppDownloadState = app.AppDownloadState
                        };
                        LocalDB.Insert<AppInfoLocal>(appLocal);
                    }
                    LocalDB.Insert<SpaceInfoLocal>(new SpaceInfoLocal()
                    {
                        ImgDownloadState = spa.ImgDownloadState,
                        ImgURL = spa.ImgURI,
                        OrganID = org.ID,
                        Sort = spa.Sort,
                        SpaceID = spa.ID,
                        SpaceName = spa.Name,
                        SpaceType = spa.SpaceType.ToString(),
                        UserID = DataCacheHelper.UserInfo.ID,
                    });
                }
                LocalDB.Insert<OrganInfoLocal>(new OrganInfoLocal()
                {
                    ImgDownloadState = org.ImgDownloadState,
                    ImgURL = org.ImgURI,
                    OrganID = org.ID,
                    OrganName = org.Name,
                    OrganType = org.OrganType.ToString(),
                    UserID = DataCacheHelper.UserInfo.ID
                });
            }
        }
    }
}
