using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Threading;
using CloudApplication;

namespace DownAndUpload
{
    /// <summary>
    /// 文件上传: to a web address (UploadFileAsync) or into the cloud storage (UploadCloudAsync,
    /// through CloudApplication's CloudUpload). Events report the local file as the file name.
    /// </summary>
    public class UploadFile
    {
        public class UploadProgressEventArgs : EventArgs
        {
            public UploadProgressEventArgs(ProgressChangedEventArgs uploadArge, string fileName)
            {
                UploadArge = uploadArge;
                FileName = fileName;
            }

            public ProgressChangedEventArgs UploadArge { get; private set; }

            public string FileName { get; private set; }
        }

        public class UploadCompletedEventArgs : EventArgs
        {
            public UploadCompletedEventArgs(string fileName, Exception error)
            {
                FileName = fileName;
                Error = error;
            }

            public string FileName { get; private set; }

            public Exception Error { get; private set; }
        }

        public event EventHandler<UploadProgressEventArgs> UploadProgress;

        public event EventHandler<UploadCompletedEventArgs> UploadCompleted;

        /// <summary>
        /// Posts the local file location to the address fileName.
        /// </summary>
        public void UploadFileAsync(string location, string fileName)
        {
            WebClient client = new WebClient();
            client.UploadProgressChanged += (s, e) => OnUploadProgress(new UploadProgressEventArgs(e, location));
            client.UploadFileCompleted += (s, e) =>
            {
                client.Dispose();
                OnUploadCompleted(new UploadCompletedEventArgs(location, e.Error));
            };
            client.UploadFileAsync(new Uri(fileName), "POST", location);
        }

        /// <summary>
        /// Stores the local file location in the cloud storage under the key fileName.
        /// </summary>
        public void UploadCloudAsync(string fileName, string location)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Exception error = null;
                try
                {
                    Dictionary<string, object> map = new CloudUpload().putObject(fileName, location);
                    if (!(bool)map["result"])
                    {
                        error = new Exception(Convert.ToString(map["msg"]));
                    }
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                if (error == null)
                {
                    OnUploadProgress(new UploadProgressEventArgs(new ProgressChangedEventArgs(100, null), location));
                }
                OnUploadCompleted(new UploadCompletedEventArgs(location, error));
            });
        }

        private void OnUploadProgress(UploadProgressEventArgs e)
        {
            EventHandler<UploadProgressEventArgs> handler = UploadProgress;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnUploadCompleted(UploadCompletedEventArgs e)
        {
            EventHandler<UploadCompletedEventArgs> handler = UploadCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
