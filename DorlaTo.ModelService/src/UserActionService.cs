/*
 * Collects user click-stream actions in memory for the "STUDENT" app and writes them to a uniquely
 * named XML file under the application's user\UserActionPath folder. UploadLocalFile then sends
 * each pending XML file by FTP, using a host and port read from a config file. After each upload
 * completes, the local file is deleted and an empty marker file is uploaded under Stat/Name with
 * the same file name. The remote folders are dated once, at construction. Errors in saving or
 * uploading are logged at debug level and then swallowed.
 */
using log4net;
using Unity;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using DorlaTo.Common.Global;
using DorlaTo.ICore;
using DorlaTo.ICore.IUserAtionRec;
using DorlaTo.ICore.ITransfer;
using DorlaTo.Model;

//Stat/Task/STUDENT/2015-10-12
namespace DorlaTo.ModelService
{
    public class UserActionService : IUserActionService
    {
        private String RemotePath;
        private String RemotePathName;
        String FtpUser = "<ftp-user>";
        String FtpPwd = "<ftp-password>";
        String FileExt = ".xml";
        /// <summary>
        /// Holds the path of the most recent save. Each call to SaveLocalFile overwrites it.
        /// </summary>
        private string fullFileName;
        #region Properties
        UserUseDataModel bg;
        private UserUseDataModel UserUseDataModel
        {
            get { return bg; }
            set { bg = value; }
        }
        #endregion Properties
        #region 构造
        public UserActionService()
        {
            UserUseDataModel = new UserUseDataModel();
            UserUseDataModel.AppName = "STUDENT";

            // The folder takes the form "Stat/Task/STUDENT/yyyy-MM-dd/", using the day the service
            // was constructed, even if it is used on later days.
            RemotePath = string.Format("Stat/Task/{0}/{1}/", UserUseDataModel.AppName, DateTime.Now.ToString("yyyy-MM-dd"));
            RemotePathName = string.Format("Stat/Name/{0}/{1}/", UserUseDataModel.AppName, DateTime.Now.ToString("yyyy-MM-dd"));
        }
        #endregion 构造
        #region UserActionService 成员

        /// <summary>
        /// Each pair becomes one dictionary entry, and a repeated ValueKey throws from
        /// Dictionary.Add. The time is stored as a culture-formatted string, which SaveLocalFile
        /// later parses back.
        /// </summary>
        public void AddUserAction(string key, DateTime actTime, string actId, params ValueKeyPair[] value)
        {
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            foreach (var item in value)
            {
                dicList.Add(item.ValueKey, item.ValueData);
            }
            UserUseDataModel.AddUserAction(key, actTime.ToString(), actId, dicList);
        }
        /// <summary>
        /// A null Hashtable records the action with no values. Keys must be strings, and each value
        /// is converted with ToString.
        /// </summary>
        public void AddUserAction(string key, DateTime actTime, string actid, Hashtable value)
        {
            Dictionary<string, string> dicList = new Dictionary<string, string>();
            if (value != null)
            {
                foreach (string item in value.Keys)
                {
                    dicList.Add(item, value[item].ToString());
                }
            }
            UserUseDataModel.AddUserAction(key, actTime.ToString(), actid, dicList);
        }
        public void AddUserActionTime(string key)
        {
            // Records the current time with act id "ClickTime" and no values, so it is saved with
            // ActKey "ClickTime_" followed by the key.
            AddUserAction(key, DateTime.Now, "ClickTime");
        }
        #region 保存与上传用户点击流记录
        public void SaveLocalFile()
        {
            try
            {
                //编号103671：学生端2.0还原pad版本学习库，日志信息中UserId为空
                if (GlobalVariant.Instance.User != null)
                    UserUseDataModel.UserId = GlobalVariant.Instance.User.id;
                // For example, user "u1" gives "u1_yyyy-MM-dd_" followed by 32 hex characters and
                // ".xml". The hyphen-free GUID makes every save name distinct.
                fullFileName = UserActionPath + UserUseDataModel.UserId + DateTime.Now.ToString("_yyyy-MM-dd_") + Guid.NewGuid().ToString().Replace("-", "") + FileExt; 
                if (!Directory.Exists(UserActionPath))
                {
                    Directory.CreateDirectory(UserActionPath);
                }
                if (File.Exists(fullFileName))
                {
                    File.Delete(fullFileName);
                }
                // The end of the recording period is stamped at save time.
                UserUseDataModel.EndRecordTime = DateTime.Now;
                XElement xsub = new XElement("UserUseData");
                xsub.Add(new XElement("AppName", UserUseDataModel.AppName));
                xsub.Add(new XElement("CurrentVersion", UserUseDataModel.CurrentVersion));
                xsub.Add(new XElement("UserId", UserUseDataModel.UserId));
                xsub.Add(new XElement("Id", UserUseDataModel.Id));
                xsub.Add(new XElement("StartRecordTime", UserUseDataModel.StartRecordTime));
                xsub.Add(new XElement("EndRecordTime", UserUseDataModel.EndRecordTime));
                XElement xUseList = new XElement("UserActionList");

                xsub.Add(xUseList);
                foreach (var item in UserUseDataModel.UserActionList)
                {
                    XElement xitem = new XElement("UserActionItem");
                    xitem.Add(new XElement("ActKey", item.ActId + "_" + item.Key));
                    // The stored time string is parsed back here, and a string that fails to parse
                    // sends the whole save into the catch.
                    xitem.Add(new XElement("ActTime", DateTime.Parse(item.ActTime)));
                    // The value dictionary is stored as JSON text inside the element.
                    var json = JsonConvert.SerializeObject(item.Value);
                    XElement xitem2 = new XElement("UserActionData", json);
                    xitem.Add(xitem2);
                    xUseList.Add(xitem);
                }
                xsub.Save(fullFileName);
            }
            catch (Exception ex)
            {
                _logger.Debug("保存用户收集文件出错！");
                _logger.Debug(ex);
            }
        }
        /// <summary>
        /// Resolves the "ResourceTaskManager" registration from the Unity container on every
        /// access.
        /// </summary>
        private IResourceFileManager IResourceFileManager
        {
            get
            {
                return DorlaTo.Platform.Core.App.MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<IResourceFileManager>("ResourceTaskManager");
            }
        }
        ILog _logger = LogManager.GetLogger("UserActionService");
        private string UserActionPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory + "user\\UserActionPath\\";
            }
        }
        public void UploadLocalFile()
        {
            try
            {
                if (!Directory.Exists(UserActionPath))
                {
                    return;
                }

                // Lists every file in the folder, and only names ending in ".xml" are uploaded.
                String[] localfileList = Directory.GetFiles(UserActionPath);FtpServerInf ftpsinf;

                String stkPath = AppDomain.CurrentDomain.BaseDirectory;
                String rsPath = stkPath + "config\\userdatasvrinf\\userdatasvrinf.xml";

                // The config must contain host and port elements, and the port must parse as an
                // int. Otherwise the catch ends the whole upload.
                XElement xRs = XElement.Load(rsPath);
                String FtpHost = xRs.Element("host").Value;
                String FtpPost = xRs.Element("port").Value;
                ftpsinf = new FtpServerInf();
                ftpsinf.FtpUsername = FtpUser;
                ftpsinf.FtpPassword = FtpPwd;
                ftpsinf.FtpHost = FtpHost;
                ftpsinf.FtpHostPort = int.Parse(FtpPost);
                foreach (var item in localfileList)
                {
                    if (item.EndsWith(FileExt))
                    {
                        FileInfo fi = new FileInfo(item);
                        string fln = fi.Name;
                        string rmPath = RemotePath + fln;
                        // The local path is passed as the task parameter, and the completion
                        // callback reads it back through rfi.Param to know which file to delete.
                        this.IResourceFileManager.StartftpUpload(ftpsinf, rmPath, item, "", new ResourceFileTaskComHandler(delegate(ResourceFileTaskInf rfi)
                        {
                            string fullfile = rfi.Param.ToString();
                            this._logger.Debug("删除文件！" + fullfile);
                            // Deleting the local file after upload keeps it from being sent again
                            // on the next run.
                            File.Delete(fullfile);
                            FileInfo fi1 = new FileInfo(fullfile);
                            string fln1 = fi1.Name;
                            string rmpathname = RemotePathName + fln1;
                            // GetTempFileName creates an empty file. Only its remote name under
                            // Stat/Name carries information.
                            string tmpfile = Path.GetTempFileName();
                            ftpsinf.Remotefilename = rmpathname;
                            this.IResourceFileManager.StartftpUpload(ftpsinf, rmpathname, tmpfile, "", null, null, null, null, false);
                        }), item, null, null, false);
                    }

                    // Waits 60 seconds after every listed file, skipped ones included, which
                    // blocks the calling thread for about a minute per file.
                    Thread.Sleep(60000);
                }
            }
            catch (Exception ex)
            {
                _logger.Debug("上传用户收集文件出错！");
                _logger.Debug(ex);
            }
        }
        #endregion

        #endregion
    }
}
