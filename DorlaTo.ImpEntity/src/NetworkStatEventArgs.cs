/*
 * Event data carrying one online or offline flag, fixed by the constructor because the property
 * setter is private.
 */
using System;


namespace DorlaTo.ImpEntity
{
    /// <summary>
    /// 用来处理在线和离线的时间，并传递传递参数
    /// </summary>

    public class NetworkStatEventArgs : EventArgs
    {
        private UserNetworkStatFlag _networkStat;

        /// <summary>
        /// The flag is stored as given, and Connected_Passport and Disconnected_Platform equal
        /// Online and Offline.
        /// </summary>
        public NetworkStatEventArgs(UserNetworkStatFlag flag)
        {
            NetworkStat = flag;
        }

        /// <summary>
        /// 返回登录的标记在线还是离线
        /// </summary>
        public UserNetworkStatFlag NetworkStat
        {
            get { return _networkStat; }
            private set { _networkStat = value; }
        }
    }
}
