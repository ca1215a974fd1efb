/*
 * Runs resource file transfers, each on its own background thread. The task object is returned at
 * once; the thread then marks it ongoing, then completed or failed, and calls the matching handler
 * on that thread. HTTP and FTP downloads stream into a .part file that replaces the local file
 * only after a full copy. Uploads first create the remote directories and then either send the
 * whole file or append it to the remote one.
 */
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
            var task = NewTask(url, localFile, param);
            // No faulted handler is passed here, so a failed HTTP download is only logged and
            // marked failed.
            Start(task, () => Download(System.Net.WebRequest.Create(url), task), completed, null);
            return task;
        }

        public ResourceFileTaskInf StartftpDownload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled)
        {
            var task = NewTask(remoteFile, localFile, param);
            Start(task, () =>
            {
                // Building the request and connecting both happen on the worker thread, so their
                // exceptions go to the faulted handler rather than to the caller.
                FtpWebRequest request = Ftp(ftp, remoteFile);
                request.Method = WebRequestMethods.Ftp.DownloadFile;
                Download(request, task);
            }, completed, faulted);
            return task;
        }

        public ResourceFileTaskInf StartftpUpload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled, bool resume)
        {
            var task = NewTask(remoteFile, localFile, param);
            Start(task, () =>
            {
                // Directories are made before the store request, so for a path such as a/b/c.zip,
                // /a and /a/b are in place first.
                MakeDirectories(ftp, remoteFile);
                FtpWebRequest request = Ftp(ftp, remoteFile);
                // With resume, the whole local file is sent from its start and appended to the
                // remote file.
                request.Method = resume ? WebRequestMethods.Ftp.AppendFile : WebRequestMethods.Ftp.UploadFile;
                using (Stream source = File.OpenRead(localFile))
                {
                    using (Stream target = request.GetRequestStream())
                        source.CopyTo(target);
                }
                // Getting and disposing the response completes the command, so a server error is
                // raised here and the task is marked failed.
                using (request.GetResponse()) { }
            }, completed, faulted);
            return task;
        }

        static ResourceFileTaskInf NewTask(string remote, string local, object param)
        {
            return new ResourceFileTaskInf { RemoteFile = remote, LocalFile = local, Param = param, Resource = param };
        }

        /// <summary>建立远程文件所在的各级目录（已有的目录不受影响）</summary>
        static void MakeDirectories(FtpServerInf ftp, string remoteFile)
        {
            // Backslashes become slashes and empty segments are dropped. For example,
            // "\res\a\b.zip" gives res, a and b.zip, so the loop visits /res and then /res/a and
            // skips the file name.
            string[] parts = remoteFile.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string dir = "";
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir += "/" + parts[i];
                FtpWebRequest request = Ftp(ftp, dir);
                request.Method = WebRequestMethods.Ftp.MakeDirectory;
                try
                {
                    // Any WebException, such as the one for a directory that already exists, is
                    // swallowed, so a real creation failure shows up only in the later transfer.
                    using (request.GetResponse()) { }
                }
                catch (WebException)
                {
                }
            }
        }

        static FtpWebRequest Ftp(FtpServerInf ftp, string remoteFile)
        {
            // A port of zero or less falls back to 21.
            var uri = new UriBuilder("ftp", ftp.FtpHost, ftp.FtpHostPort > 0 ? ftp.FtpHostPort : 21, remoteFile.Replace('\\', '/')).Uri;
            var request = (FtpWebRequest)System.Net.WebRequest.Create(uri);
            request.Credentials = new NetworkCredential(ftp.FtpUsername, ftp.FtpPassword);
            request.UseBinary = true;
            return request;
        }

        static void Start(ResourceFileTaskInf task, Action transfer, ResourceFileTaskComHandler completed,
            ResourceFileTaskComHandler faulted)
        {
            // Background threads do not keep the process alive, so a transfer still running stops
            // when the application exits.
            new Thread(() =>
            {
                task.FileTransferInf.FileTransferState = FileTransferState.Transfer_Is_Ongoing;
                try
                {
                    transfer();
                }
                catch (Exception ex)
                {
                    // Any exception ends the task as failed and skips completed.
                    _logger.Error("传输失败：" + task.RemoteFile, ex);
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
            // GetFullPath resolves a relative local path against the current directory, not
            // against MyApp.StartupPath.
            string dir = Path.GetDirectoryName(Path.GetFullPath(task.LocalFile));
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
            string tmp = task.LocalFile + ".part";
            try
            {
                using (WebResponse response = request.GetResponse())
                using (Stream source = response.GetResponseStream())
                {
                    using (Stream target = File.Create(tmp))
                        source.CopyTo(target);
                }
            }
            catch
            {
                // On any failure the partial file is removed and the exception is rethrown, which
                // leaves an existing target file untouched.
                if (File.Exists(tmp))
                    File.Delete(tmp);
                throw;
            }
            // File.Move does not overwrite here, so the old file is deleted first, and the target
            // is briefly absent between the two calls.
            if (File.Exists(task.LocalFile))
                File.Delete(task.LocalFile);
            File.Move(tmp, task.LocalFile);
        }
    }
}
