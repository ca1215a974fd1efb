/*
 * Turns a list of file paths into resource models, either directly or through a modal
 * copy-progress window. Both routes forward the caller's handler so it is raised as each resource
 * is created. The direct route copies the list and hands each entry to
 * ResourceAction.CreateResourceModel in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Linq.Expressions;
using Ionic.Zip;


using DorlaTo.Common;
using DorlaTo.Common.Res;
using DorlaTo.Common.Extension;
using DorlaTo.Common.FileHelper;

using DorlaTo.ICore.Bus;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.ServiceEventArgs;

using DorlaTo.Model.ResModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.Model.TeachModel;
using DorlaTo.Platform.Core;
using DorlaTo.Platform.Core.App;
using DorlaTo.Exceptions.FileCopy;
using DorlaTo.Exceptions;


namespace DorlaTo.ModelService.Service
{
    public class ResourceService
    {


        /// <summary>
        /// 资源文件导入
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        public List<ResourceBase> CreateResourcesWithProgress(string[] fileList, ResourceParam resourceParam, EventHandler<ResourceEventArgs> AfterCreateResourceHandler)
        {

            // A null list, or one with any null or empty entry such as ["a.png", ""], skips the
            // progress window and goes straight to CreateResources.
            if (IsEmptyFileList(fileList))
            {
                return CreateResources(fileList, resourceParam, AfterCreateResourceHandler);
            }

            FileCopyProcessView processView = new FileCopyProcessView(fileList, resourceParam);

            // Subscribed before ShowDialog because the dialog blocks until copying ends, and
            // events raised during that time would otherwise not reach the caller.
            processView.AfterCreateResourceHandler += AfterCreateResourceHandler;

            processView.ShowDialog();
            // ResourceBases is read only after the modal dialog has closed.
            return processView.ResourceBases;

        }


        /// <summary>
        /// 复制并创建资源对象
        /// </summary>
        /// <param name="fileList">语义化过的文件路径列表</param>
        /// <param name="resourceParam">导入参数</param>
        /// <returns></returns>
        public List<ResourceBase> CreateResources(string[] fileList, ResourceParam resourceParam, EventHandler<ResourceEventArgs> AfterAddResourceHandler)
        {

            List<ResourceBase> resourceObjectList = new List<ResourceBase>();

            ResourceAction resourceAction = new ResourceAction();

            //复制完成后创建资源模型的事件
            resourceAction.AfterAddResourceHandler += AfterAddResourceHandler;

            //标准化传入的fileList(防止为null)
            fileList = NormalizeFileList(fileList);


            // One model per entry, so the returned list matches the input order and length; a null
            // input yields one model built from an empty path.
            foreach (string file in fileList)
            {

                //创建一个ResourceBase
                ResourceBase resourceObject = resourceAction.CreateResourceModel(file, resourceParam);
                resourceObjectList.Add(resourceObject);
            }


            return resourceObjectList;
        }


        /// <summary>
        /// 标准化传入的fileList(防止为null)
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private string[] NormalizeFileList(string[] fileList)
        {

            //文件名为空时赋值，避免异常
            if (fileList == null)
                return new string[] { string.Empty };

            // Iteration runs over this separate array holding the same entries, not over the
            // caller's array.
            string[] returnFileList = new string[fileList.Length];

            //深拷贝（注：浅拷贝为同一个内存空间）
            fileList.CopyTo(returnFileList, 0);

            return returnFileList;
        }


        /// <summary>
        /// 是否为空文件列表
        /// </summary>
        /// <param name="fileList"></param>
        /// <returns></returns>
        private bool IsEmptyFileList(string[] fileList)
        {
            if (fileList == null)
                return true;
            // Collects null or empty entries; a single one is enough to return true.
            var var= from f in fileList where string.IsNullOrEmpty(f) select f;
            return var.Count()>0;
        }
    }
}
