namespace DorlaTo.Platform.Core.App
{
    public interface INetworkContext
    {
        NetworkStatFlag CurrentNetworkState { get; set; }
    }

    /// <summary>
    /// 网络状态：教室、校内网由宿主设定；未设定时，有平台通行证 Cookie（CASTGC）即为已连接
    /// </summary>
    public class NetworkContext : INetworkContext
    {
        NetworkStatFlag? state;

        public NetworkStatFlag CurrentNetworkState
        {
            get
            {
                if (state.HasValue)
                    return state.Value;
                if (WebClient.CasUri != null && !string.IsNullOrEmpty(WebClient.GetCasCook(WebClient.CasUri, "CASTGC")))
                    return NetworkStatFlag.Connected_Passport;
                return NetworkStatFlag.Disconnected_Passport;
            }
            set { state = value; }
        }
    }
}
