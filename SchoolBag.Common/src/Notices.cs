using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace SchoolBag.Common
{
    /// <summary>
    /// 新通知数：the user's unread notices by type, read from the notice service
    /// ({NoticeService}notice/count?userid=..., a JSON object of type : count). NewNoticesEvent is
    /// raised once per type with its count; NewNoticesCount holds the counts of all types.
    /// </summary>
    public static class Notices
    {
        private static readonly Dictionary<string, int> counts = new Dictionary<string, int>();

        public static event Action<string, int> NewNoticesEvent;

        public static int[] NewNoticesCount
        {
            get { lock (counts) return counts.Values.ToArray(); }
        }

        /// <summary>
        /// Reads the current user's notice counts on a background thread; a failed request leaves
        /// the counts as they were.
        /// </summary>
        public static void GetUserInfo()
        {
            new Thread(() =>
            {
                try
                {
                    string url = GlobalDataCache.NoticeService + "notice/count?userid=" + Uri.EscapeDataString(GlobalDataCache.UserID ?? "");
                    string response = Net.GetResponse(url, 10);
                    foreach (Match m in Regex.Matches(response, "\"([^\"]+)\"\\s*:\\s*(\\d+)"))
                    {
                        int count = int.Parse(m.Groups[2].Value);
                        lock (counts) counts[m.Groups[1].Value] = count;
                        NewNoticesEvent?.Invoke(m.Groups[1].Value, count);
                    }
                }
                catch
                {
                }
            }) { IsBackground = true }.Start();
        }
    }
}
