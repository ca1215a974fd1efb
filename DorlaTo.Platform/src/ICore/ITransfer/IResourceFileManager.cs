namespace DorlaTo.ICore.ITransfer
{
    /// <summary>任务完成（或取消、失败）时的回调</summary>
    public delegate void ResourceFileTaskComHandler(ResourceFileTaskInf task);

    /// <summary>
    /// 资源文件传输管理：HTTP 下载，FTP 上传和下载；任务在后台进行
    /// </summary>
    public interface IResourceFileManager
    {
        /// <summary>HTTP 下载 url 到 localFile</summary>
        ResourceFileTaskInf StarthttpTask(string url, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler canceled);

        /// <summary>从 FTP 下载 remoteFile 到 localFile</summary>
        ResourceFileTaskInf StartftpDownload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled);

        /// <summary>把 localFile 上传到 FTP 的 remoteFile；resume 为真时续传到已有文件之后</summary>
        ResourceFileTaskInf StartftpUpload(FtpServerInf ftp, string remoteFile, string localFile, string title,
            ResourceFileTaskComHandler completed, object param, ResourceFileTaskComHandler faulted, ResourceFileTaskComHandler canceled, bool resume);
    }
}
