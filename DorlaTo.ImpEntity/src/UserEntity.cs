using System;
using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 用户信息类
    /// </summary>
    public class UserEntity {

        /// <summary>
        /// 用户Id
        /// </summary>
        public string id {
            get;
            set;
        }

        /// <summary>
        /// 用户账号
        /// </summary>

        public string account {
            get;
            set;
        }

        /// <summary>
        /// 用户的姓名
        /// </summary>
        public string name {
            get;
            set;
        }
        /// <summary>
        /// 用户的类型 老师或者学生
        /// </summary>
        public UserType UserType {
            // Never set here, so a new user is Teacher, the first enum value.
            get;
            set;
        }

        /// <summary>
        /// 用户的身份票据
        /// </summary>

        public string UserTicket {
            get;
            set;
        }

        /// <summary>
        /// Null until assigned; this class never creates the list.
        /// </summary>
        public List<UserClasses> UserClassesList {
            get;
            set;
        }

        /// <summary>
        /// 用户登录的网络状态的标识，2：离线，3：在线
        /// </summary>
        public UserNetworkStatFlag NetworkStatFlag {
            // Never set here, so a new user holds 0, which is neither Offline (2) nor Online (3);
            // checks for one value alone will misread it.
            get;
            set;
        }

        /// <summary>
        /// 该事件是判断异地登录的，如果不是第一次登录就会调用改事件
        /// </summary>
        public event EventHandler<NetworkStatEventArgs> NetworkConnecting;

    }

    /// <summary>
    /// 用户的类型
    /// </summary>
    public enum UserType {
        /// <summary>
        /// 老师用户
        /// </summary>
        Teacher,

        /// <summary>
        /// 学生用户
        /// </summary>
        Student
    }


    /// <summary>
    /// 用户的网络状态
    /// </summary>
    public enum UserNetworkStatFlag {
        /// <summary>
        /// 离线
        /// </summary>
        Offline = 2,

        /// <summary>
        /// 在线
        /// </summary>
        Online = 3,

        /// <summary>
        /// 已连接平台通行证（在线）
        /// </summary>
        Connected_Passport = Online,

        /// <summary>
        /// 未连接平台（离线）
        /// </summary>
        Disconnected_Platform = Offline
    }
}
