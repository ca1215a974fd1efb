/*
 * Classifies network state in two stages. First, the WinINet connected-state flags must report a
 * modem or LAN connection, or the result is Break. Then each host in a list is pinged in turn: all
 * succeeding gives Normal, a failure share of 30% or more gives Break, and anything less gives
 * Unsteady.
 */
using System;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model
{
    public class NetWorkState
    {
        // 网络状态
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        const int INTERNET_CONNECTION_MODEM = 1; //调制解调器 
        const int INTERNET_CONNECTION_LAN = 2; //局域网 

        /// <summary>
        /// 测试是否连接网络
        /// </summary>
        /// <returns></returns>
        public static CurrentNetWorkState Test()
        {
            // Six hosts, so one failed ping still counts as Unsteady and two or more as Break.
            string webs="www.baidu.com;www.sina.com;www.cnblogs.com;www.google.com;www.163.com;www.csdn.com";
            string[] ws = webs.Split(';');
            return CheckServeStatus(ws);
        }


        /// <summary>
        /// 服务器连接状态
        /// </summary>  
        /// <param name="urls">测试url</param>
        /// <returns></returns>
        public static CurrentNetWorkState CheckServeStatus(string[] urls)
        {
            int errorCount=0;
            if (!LocalConnectionStatus())
                return CurrentNetWorkState.Break;
            if (!MyPing(urls,out errorCount))
            {
                // For six urls, one failure gives 1/6 ≈ 0.17 (Unsteady) and two give 2/6 ≈ 0.33
                // (Break).
                if (((double)errorCount / (double)urls.Length) >= 0.3)
                {
                    return CurrentNetWorkState.Break;
                }
                return CurrentNetWorkState.Unsteady;
            }
            else
                return CurrentNetWorkState.Normal;
        }

        private static bool LocalConnectionStatus()
        {
            int i = 0;
            if (!InternetGetConnectedState(ref i, 0)) return false;
            // Only the modem and LAN bits count; a connection reported only through other flag
            // bits returns false.
            if ((i & INTERNET_CONNECTION_MODEM) != 0) return true;
            if ((i & INTERNET_CONNECTION_LAN) != 0) return true;
            return false;
        }
         
        public static bool MyPing(string[] urls, out int errorCount)
        {
            bool pingable = true;
            Ping pingSender = new Ping(); 
            errorCount = 0;
            try
            {
                for (int i = 0; i < urls.Length; i++)
                {
                    // Send is synchronous with its default timeout, so the hosts are checked one
                    // after another and the caller is blocked meanwhile.
                    PingReply reply = pingSender.Send(urls[i]);

                    if (reply.Status != IPStatus.Success) { pingable = false; errorCount++; } 
                    Console.WriteLine("Ping " + urls[i] + "    " + reply.Status); 
                }
            }
            catch
            {
                pingable = false;
                // An exception on any host marks every host as failed, which always leads to
                // Break.
                errorCount = urls.Length;
            } 
            return pingable;
        }
    }
}
