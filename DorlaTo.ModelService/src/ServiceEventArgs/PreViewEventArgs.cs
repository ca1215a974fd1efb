/*
 * Event arguments carrying the ResourceDownloadInfo of a resource to preview; unlike the download
 * argument classes, Resource also has a public setter, so a handler can replace the resource after
 * construction.
 */
using System;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.ResModel.Vo;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.ICore.ITransfer;
using DorlaTo.Model.Database;

namespace DorlaTo.ModelService.ServiceEventArgs
{
    /// <summary>
    /// 预览参数
    /// </summary>
    public class PreViewEventArgs : EventArgs
    {
        /// <summary>
        /// 预览资源
        /// </summary>
        public ResourceDownloadInfo Resource
        {
            get { return vo; }
            set { vo = value; }
        }

        ResourceDownloadInfo vo;
        public PreViewEventArgs(ResourceDownloadInfo vo)
        {
            this.vo = vo;
        }
    }
}
