using System;
using System.ComponentModel;
using System.Net;

namespace DownAndUpload
{
    /// <summary>
    /// 文件下载: one download per call, over HTTP (FileDownload, HttpDownloadFileAsync) or FTP
    /// (DownloadFileAsync). Events report the remote address as the file name.
    /// </summary>
    public class DownloadFile
    {
        /// <summary>
        /// WebClient that carries the download's remote address and the caller's parameter to the
        /// event handlers (it is their sender).
        /// </summary>
        public class MyWebClient : WebClient
        {
            public string FileName { get; set; }

            public object Param { get; set; }
        }

        public class CumDownloadProgressChangedEventArgs : EventArgs
        {
            public CumDownloadProgressChangedEventArgs(int progressPercentage)
            {
                ProgressPercentage = progressPercentage;
            }

            public int ProgressPercentage { get; private set; }
        }

        public class DownloadProgressEventArgs : EventArgs
        {
            // 007 passes speed and sizes too; nothing reads them, so they are not kept.
            public DownloadProgressEventArgs(int downloadArge, string speed, string downloadSize, string totalSize, string fileName)
            {
                DownloadArge = downloadArge;
                FileName = fileName;
            }

            /// <summary>
            /// 下载进度 (percent)
            /// </summary>
            public int DownloadArge { get; private set; }

            public string FileName { get; private set; }
        }

        public class DownloadCompletedEventArgs : EventArgs
        {
            public DownloadCompletedEventArgs(string fileName, Exception error, object param)
            {
                FileName = fileName;
                Error = error;
                Param = param;
            }

            public string FileName { get; private set; }

            public Exception Error { get; private set; }

            public object Param { get; private set; }
        }

        public delegate void De_DownloadProgressChanged(object sender, CumDownloadProgressChangedEventArgs e);

        public delegate void De_DownloadDataCompleted(object sender, AsyncCompletedEventArgs e);

        /// <summary>
        /// FileDownload progress.
        /// </summary>
        public event EventHandler<DownloadProgressEventArgs> DownloadProgress;

        /// <summary>
        /// FileDownload end, with the error when it failed.
        /// </summary>
        public event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;

        /// <summary>
        /// HttpDownloadFileAsync / DownloadFileAsync progress; the sender is the MyWebClient.
        /// </summary>
        public event De_DownloadProgressChanged DownloadProgressChanged;

        /// <summary>
        /// HttpDownloadFileAsync / DownloadFileAsync end; the sender is the MyWebClient.
        /// </summary>
        public event De_DownloadDataCompleted DownloadDataCompleted;

        /// <summary>
        /// Downloads url into dir + name (dir ends with a separator).
        /// </summary>
        public void FileDownload(string url, string dir, string name, object param)
        {
            MyWebClient client = new MyWebClient { FileName = url, Param = param };
            client.DownloadProgressChanged += (s, e) =>
            {
                EventHandler<DownloadProgressEventArgs> handler = DownloadProgress;
                if (handler != null)
                {
                    handler(this, new DownloadProgressEventArgs(e.ProgressPercentage, null, null, null, client.FileName));
                }
            };
            client.DownloadFileCompleted += (s, e) =>
            {
                client.Dispose();
                EventHandler<DownloadCompletedEventArgs> handler = DownloadCompleted;
                if (handler != null)
                {
                    handler(this, new DownloadCompletedEventArgs(client.FileName, e.Error, client.Param));
                }
            };
            client.DownloadFileAsync(new Uri(url), dir + name);
        }

        /// <summary>
        /// Downloads url (http) into the file localPath.
        /// </summary>
        public void HttpDownloadFileAsync(string url, string localPath, object param)
        {
            Start(new MyWebClient { FileName = url, Param = param }, url, localPath);
        }

        /// <summary>
        /// Downloads url (ftp) into the file localPath with the given account.
        /// </summary>
        public void DownloadFileAsync(string url, string localPath, string ftpUserID, string ftpPassword, object param)
        {
            MyWebClient client = new MyWebClient { FileName = url, Param = param };
            client.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
            Start(client, url, localPath);
        }

        private void Start(MyWebClient client, string url, string localPath)
        {
            client.DownloadProgressChanged += (s, e) =>
            {
                De_DownloadProgressChanged handler = DownloadProgressChanged;
                if (handler != null)
                {
                    handler(client, new CumDownloadProgressChangedEventArgs(e.ProgressPercentage));
                }
            };
            client.DownloadFileCompleted += (s, e) =>
            {
                client.Dispose();
                De_DownloadDataCompleted handler = DownloadDataCompleted;
                if (handler != null)
                {
                    handler(client, e);
                }
            };
            client.DownloadFileAsync(new Uri(url), localPath);
        }
    }
}
