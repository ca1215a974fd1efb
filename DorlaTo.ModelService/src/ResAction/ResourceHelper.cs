/*
 * Starts resource downloads for the signed-in user and turns their outcomes into events.
 * DownloadResource asks ResourceSearchService for FTP details, first checking purchase status for
 * school library searches, while DownloadNetResource downloads a web address over HTTP. Both build
 * a ResourceDownloadArgs, hand it to a shared IResourceFileManager, and get it back in the
 * completion or cancel callback. Those callbacks raise DownloadCompleted or Cancel with Tag as
 * sender, while failed requests raise DownloadFault and show a modal dialog. CheckPreview is a
 * separate static test of whether a file format is in a fixed preview list.
 */
using System;
using System.Collections.Specialized;
using DorlaTo.Model.ResModel;
using DorlaTo.Model.ResModel.Vo;
using DorlaTo.ModelService.Service;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.BaseAction;
using DorlaTo.ICore.ITransfer;
using System.Windows.Forms;
using DorlaTo.Model.Database;
using DorlaTo.ModelService.ServiceEventArgs;
using System.Web;
using DorlaTo.Common.Global;
using DorlaTo.Common.Controls;
using System.IO;
using log4net;
using DorlaTo.Platform.Core.App;
using Unity;
using DorlaTo.Platform.Core.Service;
namespace DorlaTo.ModelService.ResAction
{
    /// <summary>
    /// 资源下载辅助类
    /// </summary>
    public class ResourceHelper
    {
        /// <summary>
        /// Named logger for the class; ErrorDialogShow writes each failure message here before
        /// showing it.
        /// </summary>
        private ILog _logger = LogManager.GetLogger("moduleTeach");
        public ResourceHelper()
        {
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="info">下载资源</param>
        public void DownloadResource(IWin32Window sender, ResourceDownloadInfo info, int x, int y)
        {
            // Library id sent to the service and stored on the task; it stays 0, and downloadType
            // stays unset, when the search type matches none of the cases below.
            int LibType = 0;
            ResourceDownloadArgs arg = new ResourceDownloadArgs();
            // Maps the search type to a download type and library id: UCSearch gives "public" and
            // 3, UCCourseSearch gives "private" and 4, and both school search types give "other"
            // and 2.
            switch (info.type)
            {
                case ResourceSearchType.UCSearch://公共
                    arg.downloadType = "public";
                    LibType = 3;
                    break;
                case ResourceSearchType.UCCourseSearch://个人
                    arg.downloadType = "private";
                    LibType = 4;
                    break;
                case ResourceSearchType.UCClassSpeedSearch://校本
                case ResourceSearchType.UCClassSpeedSearchNew://校本新
                    arg.downloadType = "other";
                    LibType = 2;
                    break;
                default:
                    break;
            }
            // Only school library results are checked for purchase before downloading; other types
            // go straight to the download request.
            if (info.type == ResourceSearchType.UCClassSpeedSearch || info.type == ResourceSearchType.UCClassSpeedSearchNew)
            {
                // Asks the service whether this user may download the resource from its shipper; a
                // null result is handled as a failed request.
                CheckResStatusResult result = ResourceSearchService.CheckResrouceStatus(GlobalVariant.Instance.User.id, info.vo.resource_id, info.vo.shipper_id.ToString());//调用接口
                if (result == null)
                {
                    OnDownloadFault(this, new DownloadFaultArgs(info));
                    ErrorDialogShow("下载请求失败，请稍后再试");
                    return;
                }
                // Only the first entry of result is read, so result must hold at least one; a
                // false info raises the fault event and ends the call without downloading.
                if (!result.result[0].info)
                {
                    OnDownloadFault(this, new DownloadFaultArgs(info));
                    MessageBoxDlg dialog = new MessageBoxDlg();
                    dialog.StartPosition = FormStartPosition.CenterScreen;
                    dialog.InitialData("您未购买该厂商的资源，请购买后再尝试下载！", "提示", MessageBoxButtons.OK, MessageBoxDlgIcon.Information);
                    dialog.ShowDialog();
                    // The sender is compared by exact type, so only a System.Windows.Forms.Timer
                    // itself, not a subclass, is stopped here.
                    if (sender.GetType() == typeof(System.Windows.Forms.Timer))
                        (sender as System.Windows.Forms.Timer).Stop();
                    return;
                }
            }
            // The returned vo carries the FTP host, port, user and password, the relative path and
            // the resource id used below.
            ResDownVo vo = ResourceSearchService.DownloadResource(info.vo.resource_id, LibType.ToString(), GlobalVariant.Instance.User.id, GlobalVariant.Instance.User.org_id);
            if (vo == null)
            {
                OnDownloadFault(this, new DownloadFaultArgs(info));
                ErrorDialogShow("下载请求失败，请稍后再试");
                if (sender.GetType() == typeof(System.Windows.Forms.Timer))
                    (sender as System.Windows.Forms.Timer).Stop();
                return;
            }
            FtpServerInf ftposr = new FtpServerInf();
            ftposr.FtpUsername = vo.ftpUser;
            ftposr.FtpPassword = vo.ftpPWD;
            ftposr.FtpHost = vo.ftpHost;
            ftposr.FtpHostPort = vo.ftpPort;
            // GetTempFileName creates a uniquely named .tmp file and returns its path; only the
            // name is reused below.
            string filename = System.IO.Path.GetTempFileName();
            ResourceVo resovo = new ResourceVo();
            resovo.x = x;
            resovo.y = y;
            resovo.title = info.vo.title;
            resovo.formatName = "resource";
            resovo.resFormat = "resource";
            resovo.userPlatformId = GlobalVariant.Instance.User.id;
            resovo.resType = info.vo.format_name;
            resovo.resTypeName = info.vo.format_name;
            resovo.resContentType = info.vo.type_content_id;
            resovo.resContentTypeName = info.vo.type_content;
            // Replaces the last three characters, the "tmp" extension, with the format name:
            // C:\Temp\tmpA1B.tmp with format pdf becomes C:\Temp\tmpA1B.pdf.
            filename = string.Format("{0}{1}", filename.Substring(0, filename.Length - 3), resovo.resType);
            arg.vo = resovo;
            // A new GUID on each call gives every download its own id, even when the same resource
            // is requested twice.
            arg.guid = Guid.NewGuid().ToString();
            arg.filename = filename;
            arg.resId = vo.resID;
            arg.orgId = GlobalVariant.Instance.User.org_id;
            arg.orgName = GlobalVariant.Instance.User.org_name;
            arg.resLibId = LibType;
            // The requesting window is recorded only as its hash code, which travels with the task
            // into the completion arguments.
            arg.ownerHashCode = sender.GetHashCode();
            // ires1 is resolved by the name ResourceTaskManager from the Unity container on first
            // use and then shared by both download methods.
            if (ires1 == null)
            {
                ires1 = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<IResourceFileManager>("ResourceTaskManager");
            }
            // DownloadComplete and CancelComplete get arg back as the task's Param, which is how
            // they recover the resource details.
            ires1.StartftpDownload(ftposr, vo.relativeURL, filename, info.vo.title, new ResourceFileTaskComHandler(DownloadComplete), arg, null, CancelComplete);
        }
        /// <summary>
        /// 错误日志记录
        /// </summary>
        /// <param name="msg"></param>
        private void ErrorDialogShow(string msg)
        {
            // Logs before showing, so the message is recorded even while the modal dialog blocks
            // the thread.
            _logger.Error(msg);
            MessageBoxDlg dialog = new MessageBoxDlg();
            dialog.StartPosition = FormStartPosition.CenterScreen;
            dialog.InitialData(msg, "提示", MessageBoxButtons.OK, MessageBoxDlgIcon.Information);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Task manager for every download started by this helper; null until the first download
        /// call.
        /// </summary>
        private IResourceFileManager ires1;
        /// <summary>
        /// 下载完成回调函数
        /// </summary>
        /// <param name="param"></param>
        void DownloadComplete(ResourceFileTaskInf param)
        {
            // Tasks whose Param is not exactly a ResourceDownloadArgs are ignored; Param must not
            // be null, because GetType is called on it.
            if (param.Param.GetType() != typeof(ResourceDownloadArgs))
                return;
            ResourceDownloadArgs arg = (ResourceDownloadArgs)param.Param;
            // Reports the finished download to the service, using the library id chosen in
            // DownloadResource, before listeners are told.
            ResourceSearchService.DownloadResourceSucessed(GlobalVariant.Instance.User.account, arg.resId, arg.vo.userPlatformId, arg.orgId, arg.orgName, arg.resLibId, 1);
            // Listeners get Tag, not this helper, as the event sender, and the same Tag inside the
            // arguments.
            if (DownloadCompleted != null)
                this.DownloadCompleted(this.Tag, new DownloadCompletedArg(arg, Tag));
        }
        /// <summary>
        /// 下载取消回调函数
        /// </summary>
        /// <param name="param"></param>
        void CancelComplete(ResourceFileTaskInf param)
        {
            // Same type guard as DownloadComplete; a cancel only raises Cancel and reports nothing
            // to the service.
            if (param.Param.GetType() != typeof(ResourceDownloadArgs))
                return;
            ResourceDownloadArgs arg = (ResourceDownloadArgs)param.Param;
            if (Cancel != null)
                Cancel(this.Tag, new DownloadCompletedArg(arg, Tag));
        }
        /// <summary>
        /// 下载网资源
        /// </summary>
        public void DownloadNetResource(IWin32Window sender, ResourceDownloadInfo info, int x, int y)
        {
            string name = info.vo.title;

            //资源地址转码
            string url = info.vo.DownLoadUrl;
            // The address is URL-decoded here, and GetQueryString unescapes it once more before
            // splitting the query.
            url = HttpUtility.UrlDecode(url);
            var pars = GetQueryString(url);
            // ResType is read and then cleared, so a type set before this call applies to this one
            // download only.
            string restype = Platform.Core.Service.FacadeExtension.UILayer(DorlaTo.Platform.Core.App.MyApp.Facade).ReaderUI.INetResSvr.ResType;
            Platform.Core.Service.FacadeExtension.UILayer(DorlaTo.Platform.Core.App.MyApp.Facade).ReaderUI.INetResSvr.ResType = "";
            string exname = url.Substring(url.LastIndexOf("."));
            // A non-empty ResType overrides the extension: clip.flv with ResType mp4 gives .mp4.
            if (!string.IsNullOrEmpty(restype))
                if (exname != restype)
                    exname = "." + restype;

            //解析视频和动画url
            if (!string.IsNullOrEmpty(pars.Get("url")))
            {
                // When the query carries a url parameter, that inner address is downloaded
                // instead, but the extension stays the one taken from the outer address.
                url = pars["url"];
            }

            string filename = Path.GetTempFileName();

            string s = Path.GetFileNameWithoutExtension(filename);
            // Keeps the temp file's folder and base name but uses the chosen extension:
            // C:\Temp\tmp3F.tmp with .mp4 becomes C:\Temp\tmp3F.mp4.
            filename = string.Format("{0}\\{1}{2}", Path.GetDirectoryName(filename), s, exname);

            ResourceVo resovo = new ResourceVo();
            resovo.title = info.vo.title;
            resovo.formatName = "resource";
            resovo.resFormat = "resource";
            resovo.userPlatformId = GlobalVariant.Instance.User.id;
            resovo.resType = exname.Replace(".", "");
            resovo.resTypeName = resovo.resType;
            resovo.resContentType = info.vo.type_content_id;
            resovo.resContentTypeName = info.vo.type_content;
            resovo.x = x;
            resovo.y = y;
            ResourceDownloadArgs arg = new ResourceDownloadArgs();
            arg.vo = resovo;
            arg.guid = Guid.NewGuid().ToString();
            arg.filename = filename;
            // Web downloads have no server resource id, so 0 is stored, and library id 5 differs
            // from the 2, 3 and 4 used by DownloadResource.
            arg.resId = "0";
            arg.orgId = GlobalVariant.Instance.User.org_id;
            arg.orgName = GlobalVariant.Instance.User.org_name;
            arg.resLibId = 5;
            arg.ownerHashCode = sender.GetHashCode();
            if (ires1 == null)
            {
                ires1 = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<IResourceFileManager>("ResourceTaskManager");
            }
            // The inline completion handler marks the arguments as netresource and raises
            // DownloadCompleted without reporting to the service or checking Param's type; cancels
            // go to CancelComplete.
            ires1.StarthttpTask(url, filename, name, delegate(ResourceFileTaskInf param)
            {
                ResourceDownloadArgs arg1 = (ResourceDownloadArgs)param.Param;
                arg1.downloadType = "netresource";
                if (DownloadCompleted != null)
                    DownloadCompleted(Tag, new DownloadCompletedArg(arg1, Tag));
            }, arg, CancelComplete);
        }
        /// <summary>
        /// 获取url查询参数
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private NameValueCollection GetQueryString(string url)
        {
            // Add appends, so a name that appears twice keeps both values under one key.
            NameValueCollection nvc = new NameValueCollection();
            //解码
            string URL = System.Uri.UnescapeDataString(url);
            // Keeps what follows the first '?'; with no '?', IndexOf gives -1 and the whole string
            // is parsed.
            URL = URL.Substring(URL.IndexOf('?') + 1);
            // Both groups are greedy and need at least one character, so a=b=c splits at the last
            // '=' into name a=b and value c, while a pair with no '=' or an empty side matches
            // nothing and adds an empty name with an empty value.
            string pattern = @"^(?<name>.+)=(?<value>.+)$";
            foreach (string NameValue in System.Text.RegularExpressions.Regex.Split(URL, "&"))
            {
                string strNameValue = NameValue;
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(pattern);
                System.Text.RegularExpressions.Match m = reg.Match(strNameValue);
                string name = m.Groups["name"].Value;
                string value = m.Groups["value"].Value;
                if (value.IndexOf("'") > -1) value = value.Replace("'", "");
                // Names are lowercased for lookups; values keep their original case.
                nvc.Add(name.ToLower(), value);
            }
            return nvc;
        }

        /// <summary>
        /// 资源下载完成
        /// </summary>
        public event EventHandler<DownloadCompletedArg> DownloadCompleted;
        /// <summary>
        /// 资源下载取消
        /// </summary>
        public event EventHandler<DownloadCompletedArg> Cancel;
        /// <summary>
        /// 资源下载失败
        /// </summary>
        public event EventHandler<DownloadFaultArgs> DownloadFault;
        /// <summary>
        /// Raises DownloadFault with this helper as sender, unlike the completion events, which
        /// pass Tag.
        /// </summary>
        private void OnDownloadFault(object sender, DownloadFaultArgs e)
        {
            if (DownloadFault != null)
                DownloadFault(sender, e);
        }
        /// <summary>
        /// Caller-supplied object, passed as the sender and stored in the arguments of
        /// DownloadCompleted and Cancel.
        /// </summary>
        public object Tag;

        void ires2_TaskCompeleted(object sender, ResourceTaskEventArgs e)
        {
            ResourceDownloadArgs arg = (ResourceDownloadArgs)e.ResourceFileTaskInf.Resource;
            if (DownloadCompleted != null)
                this.DownloadCompleted(this.Tag, new DownloadCompletedArg(arg, Tag));
        }

        void ires1_TaskCompeleted(object sender, ResourceTaskEventArgs e)
        {
            if (e.ResourceFileTaskInf.Param.GetType() != typeof(ResourceDownloadArgs))
                return;
            ResourceDownloadArgs arg = (ResourceDownloadArgs)e.ResourceFileTaskInf.Param;
            if (DownloadCompleted != null)
                this.DownloadCompleted(this.Tag, new DownloadCompletedArg(arg, Tag));
        }

        /// <summary>
        /// 用于检查该文件格式是否可以进行预览
        /// </summary>
        /// <param name="format">文件格式</param>
        /// <returns></returns>
        public static bool CheckPreview(string format)
        {
            bool flag = false;
            // Covers document, image, audio and video formats; any other string, including an
            // empty one, returns false.
            string[] formatArray = new string[] { "doc", "docx", "xls", "xlsx", "pdf", "txt", "ppt", "pptx", "pps", "ppsx",
         "jpg","jpeg","gif","bmp","png","tif",
         "mp3", "Mid", "wma", "wav", "flac", "m4a", "voc",
         "rm", "rmvb", "flv", "Avi", "mkv", "wmv", "MP4", "f4v", "mpg", "asf", "webm","mov","swf"};

            // Compares in lower case, so PDF matches pdf and the mixed-case entries such as MP4
            // match mp4; a null format throws at ToLower.
            for (int i = 0; i < formatArray.Length; i++)
            {
                if (formatArray[i].ToLower() == format.ToLower())
                {
                    flag = true;
                    break;
                }
            }
            return flag;

        }
    }
}
