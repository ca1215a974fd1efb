/*
 * Makes a host name resolve by writing an ip-to-host line into the Windows hosts file when DNS
 * yields nothing for it. CheckDns does the lookup and calls WriteHosts only on an empty address
 * list or a socket error. WriteHosts then creates, appends to or rewrites the file so that the
 * line "ip, five spaces, host" is present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Net;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 系统hosts文件操作类
    /// </summary>
    public class HostsHelper
    {
        /// <summary>
        /// 检测域名是否有效
        /// </summary>
        /// <param name="url"></param>
        public static void CheckDns(string url, string ip)
        {
            // Other failures, such as a url that Uri cannot parse, fall into the empty catch at
            // the end and are swallowed.
            try
            {
                //判断域名是否有效
                Uri uri = new Uri(url);
                IPHostEntry host = Dns.GetHostEntry(uri.Host);
                IPAddress[] addresses = host.AddressList;
                if (addresses.Length == 0)
                {
                    WriteHosts(ip, uri.Host);
                }
            }
            catch (System.Net.Sockets.SocketException)
            {
                // Dns.GetHostEntry raises SocketException when the name cannot be resolved, which
                // is handled like an empty address list.
                WriteHosts(ip, new Uri(url).Host);
            }
            catch
            { }
        }

        private static void WriteHosts(string ip, string hostName)
        {
            try
            {
                // Writing here normally needs administrator rights; a failure ends up in the log
                // call below.
                string hostPath = Environment.SystemDirectory + @"\drivers\etc\hosts";
                if (!File.Exists(hostPath))
                {
                    // A missing file is created holding just the entry. The read pass below then
                    // finds that exact line, so nothing more is written.
                    StreamWriter sw1 = new StreamWriter(hostPath, false, Encoding.UTF8);
                    sw1.WriteLine();
                    sw1.WriteLine(ip + "     " + hostName);
                    sw1.Close();
                    sw1.Dispose();
                }
                StreamReader sr = new StreamReader(hostPath);
                // 判断域名是否存在;
                bool isExit = false;
                //域名是否参数错误;
                bool isError = false;
                // 获取hosts文件的原内容;
                List<string> lines = new List<string>();
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // Lines containing '#' are kept as they are.
                    if (line.IndexOf("#") < 0)
                    {
                        // 如果存在url行，则替换原来的ip;
                        if (Array.IndexOf(line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries), hostName) >= 0)
                        {
                            isExit = true;
                            if (line != (ip + "     " + hostName))
                            {
                                isError = true;
                                continue;
                            }
                        }
                        lines.Add(line);
                    }
                    else
                    {
                        lines.Add(line);
                    }
                }
                sr.Close();
                sr.Dispose();
                if (!isExit)  // 如果文件中原本不存在url行，则在文件中添加内容;
                {
                    StreamWriter sw = new StreamWriter(hostPath, true);
                    sw.WriteLine();
                    sw.WriteLine(ip + "     " + hostName);
                    sw.Close();
                    sw.Dispose();
                }
                else if (isError)
                {
                    // The file is rewritten from lines, which no longer hold any mismatched entry.
                    // If the entry was already exact, neither branch writes.
                    lines.Add(ip + "     " + hostName);
                    File.WriteAllLines(hostPath, lines);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("写入Hosts", ex);
            }
        }
    }
}
