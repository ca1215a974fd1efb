/*
 * Event arguments carrying a finished or cancelled download's ResourceDownloadArgs together with
 * an optional caller tag; both are set only by the constructor, and Tag is null when omitted.
 */
using System;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.Database;


namespace DorlaTo.ModelService.ServiceEventArgs
{
    /// <summary>
    /// 下载完成参数
    /// </summary>
    public class DownloadCompletedArg : EventArgs
    {
        /// <summary>
        /// 下载完成资源
        /// </summary>
        public ResourceDownloadArgs param { get { return args; } }

        ResourceDownloadArgs args;
        public DownloadCompletedArg(ResourceDownloadArgs arg, object tag = null)
        {
            args = arg;
            Tag = tag;
        }
        private object fm;

        public object Tag
        {
            get { return fm; }
            private set { fm = value; }
        }
    }
}
