/*
 * Reports client machine details as strings: a coarse Windows name taken from
 * Environment.OSVersion, and the MAC address of the first IP-enabled adapter found through WMI,
 * optionally passed through Tools.GetStrMD5. Both methods are static, share no state, and return
 * "NULL" instead of throwing when anything inside them fails.
 */
using System;
using System.Management;//用于获取客的端信息

namespace SchoolBag.Common
{
    public class ClientInfo
    {
        /// <summary>
        /// 获取操作系统版本
        /// </summary>
        /// <returns>返回操作系统版本</returns>
        public static string GetOSVersion()
        {
            try
            {
                System.OperatingSystem OSInfo = System.Environment.OSVersion;
                string OSVersion = "";
                Version VistaMinVersion = new Version("6.0.6000");
                // The exact 5.1, 6.0 and 6.1 checks must come before the general ">= 6.0.6000"
                // test, or those versions would all report VistaOrHigh. For example, version 6.2
                // or 10.0 falls through to VistaOrHigh, and 5.2 ends in the final WinOrHigh
                // branch.
                if (OSInfo.Version.Major == 5 && OSInfo.Version.Minor == 1)
                {
                    OSVersion = "Microsoft WinXP";
                }
                else if (OSInfo.Version.Major == 6 && OSInfo.Version.Minor == 0)
                {
                    OSVersion = "Microsoft Vista";
                }
                else if (OSInfo.Version.Major == 6 && OSInfo.Version.Minor == 1)
                {
                    OSVersion = "Microsoft Win7";
                }
                else if (OSInfo.Version.CompareTo(VistaMinVersion) >= 0)
                {
                    OSVersion = "Microsoft VistaOrHigh";
                }
                else
                {
                    OSVersion = "Microsoft WinOrHigh";
                }
                return OSVersion;
            }
            catch
            {
                return "NULL";
            }
        }

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        /// <param name="isMD5">返回的地址是否MD5加密</param>
        /// <returns>返回MAC地址</returns>
        public static string GetMacAddress(bool isMD5)
        {
            //MAC_str:用于储存最终的MAC地址
            try
            {
                string MAC_str = "";
                // WMI queries need System.Management and a Windows host. Any failure here,
                // including a null IPEnabled value failing the bool unboxing, is turned into
                // "NULL" by the catch.
                ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    if ((bool)mo["IPEnabled"] == true)
                    {
                        MAC_str = mo["MacAddress"].ToString();
                        // Only the first adapter in enumeration order with IPEnabled true is used.
                        // If none match, MAC_str stays empty, and that empty string is what gets
                        // returned or hashed.
                        break;
                    }
                }
                moc = null;
                mc = null;
                if (isMD5)
                    MAC_str = Tools.GetStrMD5(MAC_str);
                return MAC_str;
            }
            catch
            {
                return "NULL";
            }
        }
    }
}
