using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace DownAndUpload
{
    /// <summary>
    /// 下载并记录状态: downloads one file and records in SysSet.ini beside it ([SysSet] State)
    /// how far it got (DownloadState), so a later start can skip what is done.
    /// </summary>
    public class NewDownload
    {
        public class DownloadProgressEventArgs : EventArgs
        {
            public DownloadProgressEventArgs(int downloadPercent)
            {
                DownloadPercent = downloadPercent;
            }

            public int DownloadPercent { get; private set; }
        }

        public class DownloadCompletedEventArgs : EventArgs
        {
            public DownloadCompletedEventArgs(Exception error, string param)
            {
                Error = error;
                Param = param;
            }

            public Exception Error { get; private set; }

            public string Param { get; private set; }
        }

        private const string IniName = "SysSet.ini";

        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// Downloads url into the file localPath; when it is complete the folder's state becomes
        /// DOWNORCOM.
        /// </summary>
        public void Download(string localPath, string url, string param)
        {
            WebClient client = new WebClient();
            client.DownloadProgressChanged += (s, e) =>
            {
                EventHandler<DownloadProgressEventArgs> handler = DownloadProgress;
                if (handler != null)
                {
                    handler(this, new DownloadProgressEventArgs(e.ProgressPercentage));
                }
            };
            client.DownloadFileCompleted += (s, e) =>
            {
                // The client is disposed before the handlers run, so they must not use it.
                client.Dispose();
                Exception error = e.Error;
                if (error == null)
                {
                    try
                    {
                        // Strips the file name and keeps the trailing separator: "C:\res\a.zip"
                        // gives "C:\res\", so the state goes to "C:\res\SysSet.ini".
                        Save(localPath.Substring(0, localPath.Length - Path.GetFileName(localPath).Length), DownloadState.DOWNORCOM);
                    }
                    catch (Exception ex)
                    {
                        // A failure to record the state is reported as the download's error.
                        error = ex;
                    }
                }
                EventHandler<DownloadCompletedEventArgs> handler = DownloadCompleted;
                if (handler != null)
                {
                    handler(this, new DownloadCompletedEventArgs(error, param));
                }
            };
            // Returns at once. DownloadProgress and DownloadCompleted are raised later by
            // WebClient's async events.
            client.DownloadFileAsync(new Uri(url), localPath);
        }

        /// <summary>
        /// Records state in dir + "SysSet.ini" (dir ends with a separator).
        /// </summary>
        public void Save(string dir, DownloadState state)
        {
            // The state is written as its integer value, not its name.
            WriteString("SysSet", "State", ((int)state).ToString(), dir + IniName);
        }

        /// <summary>
        /// The value of key in [section] of the ini file, or def when the file or key is missing.
        /// </summary>
        public static string ReadString(string section, string key, string def, string path)
        {
            if (!File.Exists(path))
            {
                return def;
            }
            string current = null;
            // Encoding.Default is the system ANSI code page, the same one WriteString uses.
            foreach (string raw in File.ReadAllLines(path, Encoding.Default))
            {
                string line = raw.Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // Section and key names compare case-insensitively, and surrounding spaces are
                    // trimmed.
                    current = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }
                int eq = line.IndexOf('=');
                // Lines before any section header, lines without "=", and lines starting with "="
                // never match. The first match wins.
                if (eq > 0 && string.Equals(current, section, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(eq + 1).Trim();
                }
            }
            return def;
        }

        private static void WriteString(string section, string key, string value, string path)
        {
            // A missing file starts empty, giving "[SysSet]" followed by "State=<n>".
            List<string> lines = File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.Default)) : new List<string>();
            string current = null;
            int sectionEnd = -1;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    current = line.Substring(1, line.Length - 2).Trim();
                    if (string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                    {
                        // sectionEnd is the index after the last line seen in the section,
                        // comments included. A new key goes there, before the next section.
                        sectionEnd = i + 1;
                    }
                    continue;
                }
                if (!string.Equals(current, section, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                sectionEnd = i + 1;
                int eq = line.IndexOf('=');
                if (eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                {
                    // The whole line is rewritten with the given key's case, and any spacing
                    // around "=" is lost.
                    lines[i] = key + "=" + value;
                    File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
                    return;
                }
            }
            if (sectionEnd < 0)
            {
                // The section is appended at the end when it is absent; the key follows it.
                lines.Add("[" + section + "]");
                sectionEnd = lines.Count;
            }
            // For example, with "[SysSet]", "A=1", "[Other]", sectionEnd is 2, so "State=<n>"
            // lands before "[Other]".
            lines.Insert(sectionEnd, key + "=" + value);
            File.WriteAllLines(path, lines.ToArray(), Encoding.Default);
        }
    }
}
