using System;
using System.IO;
using System.Net;
using System.Threading;
using DorlaTo.ICore.ITransfer;
using log4net;

namespace DorlaTo.Platform.Core.Transfer
{
    /// <summary>
    /// 资源文件传输：每个任务一个后台线程，先写到临时文件，完成后换成目标文件
    /// </summary>
    public class ResourceFileManager : IResourceFileManager
    {
        static readonly ILog _logger = LogManager.GetLogger("ResourceFileManager");

        public ResourceFileTaskInf StarthttpTask(string url, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler canceled)
        {
            var task = NewTask(url, localFile, title, param);
            Start(task, () => Download(System.Net.WebRequest.Create(url), task), completed, null, canceled);
            return task;
        }

        public ResourceFileTaskInf StartftpDownload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled)
        {
            var task = NewTask(remoteFile, localFile, title, param);
            Start(task, () =>
            {
                FtpWebRequest request = Ftp(ftp, remoteFile);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                Download(request, task);
            }, completed, faulted, canceled);
            return task;
        }

        public ResourceFileTaskInf StartftpUpload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled, bool resume)
        {
            var task = NewTask(remoteFile, localFile, title, param);
            Start(task, () =>
            {
                FtpWebRequest request = Ftp(ftp, remoteFile);
                request.Method = resume ? WebRequestMethods.Ftp.AppendFile : WebRequestMethods.Ftp.UploadFile;
                using (Stream source = File.OpenRead(localFile))
                {
                    task.FileTransferInf.TotalBytes = source.Length;
                    using (Stream target = request.GetRequestStream())
                        Copy(source, target, task);
                }
                using (request.GetResponse()) { }
            }, completed, faulted, canceled);
            return task;
        }

        static ResourceFileTaskInf NewTask(string remote, string local, string title, object param)
        {
            return new ResourceFileTaskInf { RemoteFile = remote, LocalFile = local, Title = title, Param = param, Resource = param };
        }

        static FtpWebRequest Ftp(FtpServerInf ftp, string remoteFile)
        {
            var uri = new UriBuilder("ftp", ftp.FtpHost, ftp.FtpHostPort > 0 ? ftp.FtpHostPort : 21, remoteFile.Replace('\\', '/')).Uri;
            var request = (FtpWebRequest)System.Net.WebRequest.Create(uri);
            request.Credentials = new NetworkCredential(ftp.FtpUsername, ftp.FtpPassword);
            request.UseBinary = true;
            return request;
        }

        static void Start(ResourceFileTaskInf task, Action transfer, ResourceFileTaskComHandler completed,
            ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled)
        {
            new Thread(() =>
            {
                task.FileTransferInf.FileTransferState = FileTransferState.Transfer_Is_Ongoing;
                try
                {
                    transfer();
                }
                catch (OperationCanceledException)
                {
                    task.FileTransferInf.FileTransferState = FileTransferState.Transfer_Is_Canceled;
                    if (canceled != null) canceled(task);
                    return;
                }
                catch (Exception ex)
                {
                    _logger.Error("传输失败：" + task.RemoteFile, ex);
                    task.FileTransferInf.Error = ex;
                    task.FileTransferInf.FileTransferState = FileTransferState.Transfer_Is_Failed;
                    if (faulted != null) faulted(task);
                    return;
                }
                task.FileTransferInf.FileTransferState = FileTransferState.Transfer_Is_Completed;
                if (completed != null) completed(task);
            }) { IsBackground = true }.Start();
        }

        /// <summary>下载到临时文件，完成后换成目标文件</summary>
        static void Download(System.Net.WebRequest request, ResourceFileTaskInf task)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(task.LocalFile));
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            string tmp = task.LocalFile + ".part";
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream source = response.GetResponseStream())
                {
                    task.FileTransferInf.TotalBytes = response.ContentLength;
                    using (Stream target = File.Create(tmp))
                        Copy(source, target, task);
                }
            }
            catch
            {
                if (File.Exists(tmp))
                    File.Delete(tmp);
                throw;
            }
            if (File.Exists(task.LocalFile))
                File.Delete(task.LocalFile);
            File.Move(tmp, task.LocalFile);
        }

        static void Copy(Stream source, Stream target, ResourceFileTaskInf task)
        {
            var buffer = new byte[81920];
            int n;
            while ((n = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (task.CancelRequested)
                    throw new OperationCanceledException();
                target.Write(buffer, 0, n);
                task.FileTransferInf.TransferedBytes += n;
            }
        }
    }
}
