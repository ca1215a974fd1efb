/*
 * Event arguments for a failed download request, carrying the ResourceDownloadInfo the caller
 * passed in so handlers can see which resource failed.
 */
using System;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.Database;


namespace DorlaTo.ModelService.ServiceEventArgs
{
    /// <summary>
    /// 下载失败参数
    /// </summary>
    public class DownloadFaultArgs : EventArgs
    {
        /// <summary>
        /// 下载失败的资源实例
        /// </summary>
        public ResourceDownloadInfo Info { get { return info; } }

        ResourceDownloadInfo info;
        public DownloadFaultArgs(ResourceDownloadInfo info)
        {
            this.info = info;
        }
    }
}
