namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 网络状态
    /// </summary>
    public enum NetworkStatFlag
    {
        /// <summary>未连接平台</summary>
        Disconnected_Passport = 0,
        /// <summary>已通过平台通行证（Cas）登录</summary>
        Connected_Passport = 1,
        /// <summary>在教室局域网中</summary>
        ClassRoom = 2,
        /// <summary>在校内网中</summary>
        NetworkInternalAccessFlag = 3,
    }
}
