/*
 * Holds process-wide static state for the signed-in user: service addresses read from appSettings
 * once when the type is first initialized, identity fields filled by Init or the setters, and
 * values derived from them. UserDBType and MyResousePath both branch on UserType, and
 * MyResousePath also uses UserID, so those must be set before either is read. IsNotifyLogout
 * publishes its changes through the static PropertyChanged event. Reading MyResousePath creates
 * any missing folders on disk as a side effect.
 */
using System;
using System.IO;
using System.Windows;
using System.Configuration;

namespace SchoolBag.Common
{
    /// <summary>
    /// 用户登录信息.
    /// </summary>
    public class GlobalDataCache
    {
        #region 服务器接口地址

        public static bool IsOnLine = true;

        /// <summary>
        /// 中心 API 服务端地址.
        /// </summary>
        public static string Service = ConfigurationManager.AppSettings[StringTable.Strings.Get(802)];

        /// <summary>
        /// 中心 API 服务端地址.
        /// </summary>
        public static string UserService = ConfigurationManager.AppSettings[StringTable.Strings.Get(820)];

        /// <summary>
        /// 当前版本.
        /// </summary>
        public static string Version = ConfigurationManager.AppSettings[StringTable.Strings.Get(846)];
        /// <summary>
        /// 用户协议地址.
        /// </summary>
        public static string UserProtocolUrl = ConfigurationManager.AppSettings[StringTable.Strings.Get(864)];
        /// <summary>
        /// 用户反馈地址.
        /// </summary>
        public static string UserFeedbackUrl = ConfigurationManager.AppSettings[StringTable.Strings.Get(898)];
        /// <summary>
        /// 更多信息地址.
        /// </summary>
        public static string MoreUrl = ConfigurationManager.AppSettings[StringTable.Strings.Get(932)];
        #endregion

        #region 用户信息

        /// <summary>
        /// 当前用户 ID.
        /// </summary>
        public static string UserID { get; set; }

        /// <summary>
        /// 用户登录名.
        /// </summary>
        public static string UserLoginName { get; set; }

        /// <summary>
        /// 当前用户类型.
        /// U=用户中心用户;T=教师;S=学生.
        /// </summary>
        public static string UserType { get; set; }

        /// <summary>
        /// 当前用户 数据库 类型， 教师共享空间.
        /// TS 表示教师共享空间数据库.
        /// student 表示学生个人数据库.
        /// </summary>
        public static string UserDBType
        {
            get
            {
                // A null UserType, "U", or any value other than "T" or "S" falls to the default
                // entry. For example, Init("7", "li", "S") makes this return the 668 entry.
                switch (UserType)
                {
                    case "T":
                        return StringTable.Strings.Get(660);
                    case "S":
                        return StringTable.Strings.Get(668);
                    default:
                        return StringTable.Strings.Get(676);
                }
            }
        }

        /// <summary>
        /// 当前用户 登录密码.
        /// </summary>
        public static string UserPasswod { get; set; }
        /// <summary>
        /// 用户加密字符串.
        /// </summary>
        public static string EncryptPasswod { get; set; }
        /// <summary>
        /// 当前用户姓名.
        /// </summary>
        public static string UserName { get; set; }
        /// <summary>
        /// 用户头像.
        /// </summary>
        public static string UserPhoto { get; set; }

        /// <summary>
        /// 用户所属班级.
        /// </summary>
        public static string ClassInfo { get; set; }
        /// <summary>
        /// 用户所属机构.
        /// </summary>
        public static string SchoolOrganization { get; set; }
        /// <summary>
        /// 用户所属区域信息.
        /// </summary>
        public static string DistrictOrganization { get; set; }
        /// <summary>
        /// 用户所属市区信息.
        /// </summary>
        public static string CityOrganization { get; set; }
        /// <summary>
        /// 用户所属省信息.
        /// </summary>
        public static string ProvinceOrganization { get; set; }
        /// <summary>
        /// 用户登录后返回的授权 票 .
        /// </summary>
        public static string UserTicket { get; set; }

        /// <summary>
        /// 初始化用户信息
        /// </summary>
        public static void Init(params string[] userInfo)
        {
            // Arguments are positional: 0 is UserID, 1 login name, 2 type, 3 password, 4 display
            // name, 5 ticket. Fewer arguments leave the later properties at their previous values;
            // for example, Init("42", "bob") changes only UserID and UserLoginName.
            for (int index = 0; index < userInfo.Length; index++)
            {
                switch (index)
                {
                    case 0:
                        UserID = userInfo[index]; break;
                    case 1:
                        UserLoginName = userInfo[index]; break;
                    case 2:
                        UserType = userInfo[index]; break;
                    case 3:
                        UserPasswod = userInfo[index]; break;
                    case 4:
                        UserName = userInfo[index]; break;
                    case 5:
                        UserTicket = userInfo[index]; break;
                    // Reached only at index 6, so any seventh or later argument ends the loop
                    // without being stored.
                    default:
                        return;
                }
            }
        }

        #endregion

        #region 消息通知

        /// <summary>
        /// 数据属性改变通知.
        /// </summary>
        public static event Action<string, object> PropertyChanged;

        /// <summary>
        /// Starts true, so assigning true before any assignment of false raises no event.
        /// </summary>
        static bool _isNotifyLogout = true;

        /// <summary>
        /// 通知退出.
        /// </summary>
        public static bool IsNotifyLogout
        {
            get
            {
                return _isNotifyLogout;
            }
            set
            {
                // Notifies only on a real change; assigning the same value twice in a row raises
                // one event at most.
                if (_isNotifyLogout != value)
                {
                    _isNotifyLogout = value;
                    // Skipping the call when nothing is subscribed avoids invoking a null
                    // delegate; subscribers receive the new value boxed as object.
                    if (PropertyChanged != null)
                        PropertyChanged(StringTable.Strings.Get(686), _isNotifyLogout);
                }
            }
        }

        #endregion

        #region 2.1B获取配置信息，DataGet通信地址设置.

        /// <summary>
        /// 中心 消息 服务端地址.
        /// </summary>
        public static string MessageService = ConfigurationManager.AppSettings[StringTable.Strings.Get(950)];
        /// <summary>
        /// 中心 应用 服务端地址.
        /// </summary>
        public static string AppService = ConfigurationManager.AppSettings[StringTable.Strings.Get(982)];
        /// <summary>
        /// 应用中心的的服务.
        /// </summary>
        public static string AppCenterService = ConfigurationManager.AppSettings[StringTable.Strings.Get(1006)];
        /// <summary>
        /// 中心 通知 服务端地址.
        /// </summary>
        public static string NoticeService = ConfigurationManager.AppSettings[StringTable.Strings.Get(1042)];
        /// <summary>
        /// 中心 收藏 服务端地址.
        /// </summary>
        public static string CollectService = ConfigurationManager.AppSettings[StringTable.Strings.Get(1072)];
        /// <summary>
        /// 个人工作空间路径,对应数据库类型 教师(TS)或学生(student)文件夹目录.
        /// </summary>
        public static string MyResousePath
        {
            get
            {
                // DoNotVerify returns the documents path without checking that it exists. Plain
                // concatenation is used, so any separators must already be part of the table
                // entries.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify)
                    + StringTable.Strings.Get(718);
                string dbManageName = "";
                // Unlike UserDBType, "U" gets its own folder here. Any other value, including
                // null, leaves dbManageName empty, so the user folder sits directly under the base
                // path.
                switch (UserType)
                {
                    case "T": dbManageName = StringTable.Strings.Get(750); break;
                    case "S": dbManageName = StringTable.Strings.Get(768); break;
                    case "U": dbManageName = StringTable.Strings.Get(786); break;
                    default: break;
                }
                // Every read re-checks and creates the missing levels in order: base folder, type
                // folder, then the per-user folder.
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + dbManageName))
                {
                    Directory.CreateDirectory(path + dbManageName);
                }
                // A null UserID concatenates as empty, so the per-user folder becomes the type
                // folder plus the separator entry and is shared.
                if (!Directory.Exists(path + dbManageName + StringTable.Strings.Get(540) + UserID))
                {
                    Directory.CreateDirectory(path + dbManageName + StringTable.Strings.Get(540) + UserID);
                }
                // Rebuilds the same string checked above, so the returned directory exists unless
                // it is removed after this check.
                return path + dbManageName + StringTable.Strings.Get(540) + UserID;
            }
        }
        #endregion
    }
}
