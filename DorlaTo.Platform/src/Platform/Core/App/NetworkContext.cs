/*
 * Holds the current network state as one settable value, which starts as Disconnected_Passport
 * until the host assigns another.
 */
namespace DorlaTo.Platform.Core.App
{
    public interface INetworkContext
    {
        NetworkStatFlag CurrentNetworkState { get; set; }
    }

    /// <summary>
    /// 网络状态，由宿主按所在网络设定（未设定时为未连接）
    /// </summary>
    public class NetworkContext : INetworkContext
    {
        public NetworkStatFlag CurrentNetworkState { get; set; } = NetworkStatFlag.Disconnected_Passport;
    }
}
