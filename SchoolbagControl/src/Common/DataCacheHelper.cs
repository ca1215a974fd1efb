/*
 * Holds the application's shared state as static members of one class, so views, view models and
 * helpers read and write the same values without passing them around. Settings such as the
 * download and homework addresses are read from appSettings once, when the class is first touched.
 * SetRegularApps fills the built-in app table according to UserInfo.UserType, so it has to run
 * after the current user has been loaded. SpaceID, OgranID, AppID and IsOnlineStart take one
 * shared lock; every other member is a plain static field or auto-property with no locking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Controls;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.LocalDBData;
using SchoolbagControl.SBService;
using SchoolbagControl.View;
using static SchoolbagControl.View.UpDownManageView;
using SchoolbagControl.ViewModel;
using System.Configuration;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// Every member is static, so the class works as one process-wide store, and an instance would
    /// carry no state of its own.
    /// </summary>
    public class DataCacheHelper
    {
        /// <summary>
        /// 下载源
        /// </summary>
        public static string Source = ConfigurationManager.AppSettings["updateversionURL"];

        /// <summary>
        /// Like the other appSettings reads here, this is evaluated once at type initialization; a
        /// missing key yields null rather than an exception.
        /// </summary>
        public static string HomeWorkSource = ConfigurationManager.AppSettings["homeworkURL"];


        #region 数据
        /// <summary>
        /// BaseDirectory normally ends with a separator, so the file name is appended directly,
        /// giving for example Data Source=C:\App\DB\BagDB.db3.
        /// </summary>
        public static string connStr = string.Format("Data Source=" + AppDomain.CurrentDomain.BaseDirectory + "DB\\BagDB.db3"  );

        //应用列表
        public static List<AppProduct> AllApps = new List<AppProduct>();

        /// <summary>
        /// Dictionary keys are unique, so adding a space whose key is already present throws
        /// instead of replacing it.
        /// </summary>
        public static Dictionary<string, Space> AllSpaces = new Dictionary<string, Space>();

        //网络状态
        public static bool IsOnNet = true;

        //默认应用相关信息
        public static Dictionary<string, RegularAppProduct> RegularApps = new Dictionary<string, RegularAppProduct>();


        #region 默认应用初始化函数
        /// <summary>
        /// 默认应用初始化函数
        /// </summary>
        public static void SetRegularApps()
        {
            // Icon paths are built as absolute paths under the application folder, so they do not
            // depend on the current working directory.
            string currentpath = AppDomain.CurrentDomain.BaseDirectory;

            // This reads the role of the already-loaded user. Every value other than Teacher,
            // including the default of a fresh UserEntity, takes the student branch.
            if (UserInfo.UserType == UserType.Teacher)
            {
                // Each entry is keyed by its own ID. Dictionary.Add throws on a duplicate key, so
                // a second call to SetRegularApps without clearing RegularApps fails at the first
                // Add.
                RegularApps.Add("108A028A-97EB-4E40-82A5-483C6BF3E43D", new RegularAppProduct { ID = "108A028A-97EB-4E40-82A5-483C6BF3E43D", Name = "我的教案", ImgURI = currentpath + "Img/Main/我的教案.png", UserType = UserType.Teacher, OpenGroups = true });
                RegularApps.Add("4580BAE1-803A-43CB-BC5E-880BE8A18827", new RegularAppProduct { ID = "4580BAE1-803A-43CB-BC5E-880BE8A18827", Name = "教学黑板", ImgURI = currentpath + "Img/Main/教学黑板.png", UserType = UserType.Teacher, OpenGroups = true });
                RegularApps.Add("368A0609-2D4E-4860-9173-A522B7EF8DDD", new RegularAppProduct { ID = "368A0609-2D4E-4860-9173-A522B7EF8DDD", Name = "课外练习", ImgURI = currentpath + "Img/Main/课外练习.png", UserType = UserType.Teacher, OpenGroups = true });
            }
            else
            {
                // The student set uses different IDs and icon files from the teacher set, so the
                // two sets never collide in the table.
                RegularApps.Add("CA96DFDD-16E8-46DA-888F-6325jkl507B2", new RegularAppProduct { ID = "CA96DFDD-16E8-46DA-888F-6325jkl507B2", Name = "我的电脑", ImgURI = currentpath + "Img/Main/我的电脑.png", UserType = UserType.Student, OpenGroups = true });
                RegularApps.Add("3450BAE1-803A-43CB-BC5E-88klj1208826", new RegularAppProduct { ID = "3450BAE1-803A-43CB-BC5E-88klj1208826", Name = "我的黑板", ImgURI = currentpath + "Img/Main/我的黑板.png", UserType = UserType.Student, OpenGroups = true });
                RegularApps.Add("58DB76E8-898A-4C87-A386-2kl1jkklj604", new RegularAppProduct { ID = "58DB76E8-898A-4C87-A386-2kl1jkklj604", Name = "课外练习", ImgURI = currentpath + "Img/Main/课外练习s.png", UserType = UserType.Student, OpenGroups = true });
            }


            // These two common entries are added for both roles, so each role ends up with five
            // entries.
            RegularApps.Add("B2A8296F-24B7-4950-AD11-2FB17169067e", new RegularAppProduct { ID = "B2A8296F-24B7-4950-AD11-2FB17169067e", Name = "班级通知", ImgURI = currentpath + "Img/Main/班级通知.png", UserType = UserType.Common, OpenGroups = true });
            RegularApps.Add("58DB76E8-FB8A-4C87-A386-2EE17E96C777", new RegularAppProduct { ID = "58DB76E8-FB8A-4C87-A386-2EE17E96C777", Name = "我的课表", ImgURI = currentpath + "Img/Main/我的课表.png", UserType = UserType.Common, OpenGroups = true });
        }

        #endregion


        /// <summary>
        /// This stays null until the view layer assigns it, and readers must allow for that before
        /// startup completes.
        /// </summary>
        public static ViewMainPage MainPage { get; set; }
        public static MainPageViewModel MainPageMainPageViewModel { get; set; }

        //使用机构
        public static UserOrganizationscs UserOrgan = new UserOrganizationscs();

        //服务器返回的原始使用机构
        public static List<Organization> UserOrganService = new List<Organization>();

        //当前用户数据(对应服务器返回数据)
        public static UserEntity UserInfo = new UserEntity();

        //当前用户本地配置数据
        public static UserInfoLocal UserConfig = new UserInfoLocal();

        //从选择界面显示框中选中的数据
        public static List<UserEntity> SelectUsers = new List<UserEntity>();

        //所有班级成员
        public static List<UserEntity> MyStusAndTeas = new List<UserEntity>();


        //应用下载下来的产品信息
        public static AppProduct appProduct = new AppProduct();

        public static HomeWorks homework = new HomeWorks();

        //是否开启消息提示
        public static bool IsNotify = true;
        #endregion



        /// <summary>
        /// 全局对象锁
        /// </summary>
        private static object ObjLock = new object();

        #region 属性配置A
        //空间
        private static string _SpaceID;
        public static string SpaceID
        {
            get
            {
                // lockTaken becomes true only once Monitor.Enter has actually acquired the lock,
                // so the finally block never calls Exit on a lock that was never taken.
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    // The value is read while the lock is held, and the finally block releases the
                    // lock before the caller receives it.
                    return _SpaceID;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    _SpaceID = value;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
        }

        //单位
        private static string _OgranID;
        /// <summary>
        /// This property shares ObjLock with SpaceID, AppID and IsOnlineStart, so any access to one
        /// waits for an access to another. Reading two of them in a row is still not atomic.
        /// </summary>
        public static string OgranID
        {
            get
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    return _OgranID;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    _OgranID = value;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
        }

        //应用
        private static string _AppID;
        public static string AppID
        {
            get
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    return _AppID;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    _AppID = value;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
        }
        

        //单机模式
        private static bool _IsOnlineStart = false;
        /// <summary>
        /// This starts as false and uses the same lock pattern as the string properties above.
        /// </summary>
        public static bool IsOnlineStart
        {
            get
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    return _IsOnlineStart;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
            set
            {
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(ObjLock, ref lockTaken);
                    _IsOnlineStart = value;
                }
                finally
                { if (lockTaken) System.Threading.Monitor.Exit(ObjLock); }
            }
        }

        //当前应用界面
        public static MainPage CurrentMainPage { get; set; }
        /// <summary>
        /// The share dialog in JsFromServer uses this window as its Owner, so it should be set
        /// before a page asks to share.
        /// </summary>
        public static ViewMainPage CurrentMainPage2 { get; set; }

        #endregion


        #region 班级通知相关
        /// <summary>
        /// 当前用户的学校信息
        /// </summary>
        public static string School_ID { get; set; }
        public static string School_name { get; set; }
 

        public static string IsNotifyLogout { get; set; }
        #endregion 班级通知相关


        //黑板中相关的数据
        public static List<Msg_Message> OldMessage = null;
        /// <summary>
        /// The flag is held as text, so callers compare it against "true" rather than testing a
        /// bool.
        /// </summary>
        public static string IsFirst = "true";
        public static SBService.BlackboardList bblist;


        public static string state;
        public static string token;
        /// <summary>
        /// This counter starts at zero and carries no locking of its own.
        /// </summary>
        public static int UnrendMess = 0;
        public static string msid;
        public static string hwid;
        public static Msg_ReusltBBord bb;

        //任务栏
        public static System.Windows.Forms.NotifyIcon notifyIcon;

        public static string srid = null;

        public static object BookObj = null;

        #region 班级通知相关保留
        public static List<Teacher_Class> ClsTea = new List<Teacher_Class>();
        public static List<SBService.Student> ClsStus = new List<SBService.Student>();
        #endregion

        public static UserControl CurrentUserControl = null;

        /// <summary>
        /// 设置参数
        /// </summary>
        public static int PageIndex = 1;       //本地资源 ， 云资源、 网络资源
        /// <summary>
        /// PageIndex starts at 1 and Rows at 10, so the first page covers the first ten items and
        /// page 2 covers items 11 to 20.
        /// </summary>
        public static int Rows = 10;       //本地资源 ， 云资源、 网络资源
        public static int BlackNum = 3;  //黑板3列
        public static int RarNum = 10;
        public static int Num = 3; //云资源列表默认是3列

        public static Student StudentInfo = new Student();
        public static List<Teacher_Class> TClass = null;
        public static string loginname = "demo_user";
        public static bool IsGetMsg = false;


        /// <summary>
        /// These controls are kept in memory for the process lifetime until some code removes them.
        /// </summary>
        public static List<UserControl> BlacboardList = new List<UserControl>();

        /// <summary>
        /// Each key maps to its own list of controls; a key that is not present has to be checked
        /// for before indexing.
        /// </summary>
        public static Dictionary<string, List<UserControl>> DirFilesData = new Dictionary<string, List<UserControl>>();

        /// <summary>
        /// ObservableCollection raises CollectionChanged, so WPF lists bound to Downloads and
        /// Uploads refresh on each add or remove. WPF normally expects those changes on the UI
        /// thread.
        /// </summary>
        public static ObservableCollection<DownloadManage> Downloads = new ObservableCollection<DownloadManage>();


        public static ObservableCollection<string> AppDown = new ObservableCollection<string>();

        public static ObservableCollection<DownloadManage> Uploads = new ObservableCollection<DownloadManage>();


        /// <summary>
        /// Started client processes are tracked by a string key, and Dictionary rules apply: a
        /// duplicate Add throws, and a missing key throws on the indexer.
        /// </summary>
        public static Dictionary<string, Process> ClientProList = new Dictionary<string, Process>();

        public static List<Msg_Message> localMsg = new List<Msg_Message>();

        public static string erssurl = System.Configuration.ConfigurationManager.AppSettings["erssurl"];

        /// <summary>
        /// There are seventeen relative image paths. SelectedBackgroudIndex is meant to range from
        /// 0 to 16, and its default of 0 selects a.jpg.
        /// </summary>
        public static List<string> SysBackgroundList = new List<string>
           { "Img/Background/a.jpg","Img/Background/b.jpg","Img/Background/c.jpg","Img/Background/d.jpg",
               "Img/Background/e.jpg","Img/Background/f.jpg","Img/Background/g.jpg","Img/Background/h.jpg",
               "Img/Background/i.jpg","Img/Background/j.jpg","Img/Background/k.jpg","Img/Background/l.jpg",
               "Img/Background/m.jpg","Img/Background/n.jpg","Img/Background/o.jpg","Img/Background/p.jpg",
               "Img/Background/q.jpg"};
        //背景图片ID...
        public static int SelectedBackgroudIndex = 0;
        public static int changetype = 0;

        /// <summary>
        /// A field named Debug here hides System.Diagnostics.Debug inside this class, so an
        /// unqualified Debug in this class means this string.
        /// </summary>
        public static string Debug = System.Configuration.ConfigurationManager.AppSettings["level"];
    }
}
