/*
 * Plain data types for file transfers: a task with remote and local paths, a caller parameter, an
 * owning resource and transfer state; event args carrying a task; and FTP server connection
 * details. None of these types contains logic.
 */
using System;

namespace DorlaTo.ICore.ITransfer
{
    public enum FileTransferState
    {
        Yet_To_Start_Transfer,
        Transfer_Is_Ongoing,
        Transfer_Is_Completed,
        Transfer_Is_Failed,
    }

    /// <summary>传输的状态和进度</summary>
    public class FileTransferInf
    {
        public FileTransferState FileTransferState { get; set; }
    }

    /// <summary>一个传输任务</summary>
    public class ResourceFileTaskInf
    {
        public string RemoteFile { get; set; }
        public string LocalFile { get; set; }
        /// <summary>调用者给的参数，回调时原样带回</summary>
        public object Param { get; set; }
        /// <summary>任务所属的资源</summary>
        public object Resource { get; set; }
        /// <summary>
        /// This property is get-only and created with the task, so each task starts with a non-null
        /// state object. Its FileTransferState defaults to Yet_To_Start_Transfer, the enum's zero
        /// value.
        /// </summary>
        public FileTransferInf FileTransferInf { get; } = new FileTransferInf();
    }

    public class ResourceTaskEventArgs : EventArgs
    {
        public ResourceTaskEventArgs(ResourceFileTaskInf task)
        {
            ResourceFileTaskInf = task;
        }

        public ResourceFileTaskInf ResourceFileTaskInf { get; private set; }
    }

    /// <summary>FTP 服务器</summary>
    public class FtpServerInf
    {
        public string FtpUsername { get; set; }
        public string FtpPassword { get; set; }
        public string FtpHost { get; set; }
        public int FtpHostPort { get; set; }
        public string Remotefilename { get; set; }
    }
}
