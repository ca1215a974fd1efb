/*
 * Drives the app detail panel of the store list. DownloadCommand runs DownloadApp, which checks
 * the user's type against the app and records the app in the local AppInfoLocal table. On success
 * it installs the app into AppContent, queues a server-side add on the main page dispatcher and
 * marks AppItem as installed. DownloadAppExe handles zip-packaged programs: it fetches them over
 * FTP when needed, and either it or man_DownloadComplete unpacks them, saves the download state
 * and starts the program named in StartFile.xml. App must be set before any command runs, and the
 * static AppItem before an install succeeds; Close hides the panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Animation;


using System.IO;
using System.Xml;

using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using SchoolbagControl.View;
using SchoolbagControl.Model.LocalDBData;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Control;


namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 应用详情ViewModel层
    /// </summary>
    public class AppInfoDetailViewModel : SchoolbagControl.Common.NotificationObject
    {
        /// <summary>
        /// Creates the commands here, so both exist as soon as the object is built.
        /// </summary>
        public AppInfoDetailViewModel()
        {
            EventInit();
        }

        #region 字段
        AppsearchItemEntity _App;
        #endregion

        #region 属性
        //当前的应用项
        public static SearchListItemViewModel AppItem { get; set; }

        //商城列表里项的应用
        public AppsearchItemEntity App
        {
            get { return _App; }
            set
            {
                _App = value;
                RaisePropertyChanged("App");
            }

        }
        //下载应用
        public RelayCommand DownloadCommand
        { get; set; }
        //关闭
        public RelayCommand CloseCommand
        { get; set; }
        #endregion

        #region 事件初始化
        /// <summary>
        /// 页面时间初始化
        /// </summary>
        private void EventInit()
        {
            // The ?? keeps any command already assigned; on the first call both are null and get
            // new RelayCommands.
            DownloadCommand = DownloadCommand ?? new RelayCommand(() =>
            {
                DownloadApp();
            });

            CloseCommand = CloseCommand ?? new RelayCommand(() =>
            {
                Close();
            });

        }
        #endregion


        #region 方法

        /// <summary>
        /// 添加应用
        /// </summary>
        public void DownloadApp()
        {
            try
            {
                // A public (Common) user who picks an app with OpenGroups set is offered
                // activation instead. Whether or not they accept, nothing is installed, and the
                // method returns without closing the panel.
                if(App.OpenGroups&&DataCacheHelper.UserInfo.UserType==UserType.Common)
                {
                    WinBox winBox = new WinBox("您是公众用户，您是否激活成师生用户！", "提示", 3, 1, "确 定", "取 消");
                    winBox.ShowDialog();

                    if (winBox.IsYes)
                    {
                        // Pre-fills the activation form with the cached login name, password, user
                        // ID and email.
                        ActivationInfo info = new ActivationInfo();
                        info.UserName = DataCacheHelper.UserInfo.LoginName;
                        info.Password = DataCacheHelper.UserInfo.Password;
                        info.userId_P = DataCacheHelper.UserInfo.ID;
                        info.Email = DataCacheHelper.UserInfo.Email;
                        ActivationView actView = new ActivationView(info);
                        actView.Show();
                    }
                    return;
                }
            	// && binds tighter than ||, so this reads as (student user and teacher app) or
            	// (teacher user and student app). Example: a student choosing an app with UserType
            	// Teacher matches the first pair and sees the teacher-only message. A Common user
            	// never matches here.
            	if(DataCacheHelper.UserInfo.UserType==UserType.Student&&App.UserType==UserType.Teacher||DataCacheHelper.UserInfo.UserType==UserType.Teacher&&App.UserType==UserType.Student)
            	{
                    if (App.UserType == UserType.Teacher)
                    {
                        WinBox winBox = new WinBox("此应用只适用于教师", "提示", 1, 1, "确 定", "取 消");
                        winBox.ShowDialog();
                        return;
                    
                    }
                    else
                    {
                        WinBox winBox = new WinBox("此应用只适用于学生", "提示", 1, 1, "确 定", "取 消");
                        winBox.ShowDialog();
                        return;
                    }
                	
            	}
                // Saves the record with state APPInit; false means the insert or update failed or
                // threw.
                bool AddFlag = AddAppToDB(APPDownloadState.APPInit);
                if (AddFlag)
                {
                     // 添加到 IsolatedStorge中
                    SchoolbagControl.Control.AppsContent.AppContent.InstallApp((AppProduct)App);

                    //将添加到应用 添加到服务器
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(ServiceProduct_add));
                    // AppItem is static and must already point at the list item, or this throws
                    // and the exception is only logged. The server add queued just above runs
                    // later on the main page's dispatcher and logs its own errors.
                    AppItem.LbztContent = "已安装";
                    
                }
                else
                {
                    // Uses Show rather than ShowDialog, so the method goes straight on to close
                    // the panel without waiting.
                    WinBox winBox = new WinBox("添加应用失败", "提示", 2, 2, "确 定", "取 消");
                    winBox.Show();
                }
                // Reached after either the install or the failure message; the early returns above
                // leave the panel open.
                Close();
            }
            catch (Exception ex)
            {
                // Any exception skips Close, so the panel stays open and only the log records the
                // error.
                SchoolbagControl.Common.CommonHelp.Log("商城应用下载", ex);
            }
        }
        /// <summary>
        /// 将添加应用的数据更新到服务器端
        /// </summary>
        private static IUser userInterface = new UserService();
        /// <summary>
        /// Sends App.ID with the cached space and organization IDs. A failure is only logged, so
        /// the local record and the installed app remain even when the server add does not go
        /// through.
        /// </summary>
        private void ServiceProduct_add()
        {
            try
            {
                //后台保存
                userInterface.PersonalProduct_add(App.ID, DataCacheHelper.SpaceID, DataCacheHelper.OgranID);
            }
            catch (Exception ex)
            {

                SchoolbagControl.Common.CommonHelp.Log("把添加应用的数据更新到服务器端", ex);
            }
        }

        /// <summary>
        /// 将应用添加到本地数据库AppInfoLocal中，以供显示
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private bool AddAppToDB(int state)
        {
            try
            {
                // Builds the full row first; Date is the current time as text.
                AppInfoLocal app = new AppInfoLocal();
                app.AppID = App.ID;
                app.AppName = App.Name;
                app.AppType = App.AppType;
                app.Date = DateTime.Now.ToString();
                app.FileName = App.FileName;
                app.Height = App.Height;
                app.ImgURL = App.ImgURI;
                app.OrganID = DataCacheHelper.OgranID;
                app.SpaceID = DataCacheHelper.SpaceID;
                app.UserID = DataCacheHelper.UserInfo.ID;
                app.Version = App.Version;
                app.WebURL = App.WebURL;
                app.Width = App.Width;
                app.AppDownloadState = state;
                
                // Looks for a row with the same app, user, space and organization. The same four
                // fields select the row for the update below.
                List<AppInfoLocal> apps = LocalDB.Select<AppInfoLocal>(
                    new LocalDB.Params { Field = "AppID", Value = App.ID },
                    new LocalDB.Params { Field = "SpaceID", Value = DataCacheHelper.SpaceID },
                    new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID },
                    new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
                // No match, or a null result, leads to an insert; otherwise the existing row is
                // overwritten. Adding the same app twice for the same user, space and organization
                // therefore updates the row rather than duplicating it.
                if (apps == null || apps.Count == 0)
                {
                    return LocalDB.Insert<AppInfoLocal>(app);
                }

                else
                {
                    return LocalDB.Update<AppInfoLocal>(app,
                    new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID },
                    new LocalDB.Params { Field = "AppID", Value = app.AppID },
                    new LocalDB.Params { Field = "SpaceID", Value = DataCacheHelper.SpaceID },
                    new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID });
                }
            }
            catch (Exception ex)
            {

                SchoolbagControl.Common.CommonHelp.Log("添加应用记录到数据库", ex);
                // Errors become false, so callers show their failure box.
                return false;
            }
        }

        /// <summary>
        /// 打开EXE应用
        /// </summary>
        /// <param name="FilePath"></param>
        public void OpenExeApp(String FilePath)
        {

            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                System.IO.FileInfo file1 = new System.IO.FileInfo(FilePath);
                // The working folder is the executable's own, so files it opens by relative path
                // resolve beside it.
                p.StartInfo.WorkingDirectory = file1.Directory.FullName;
                p.StartInfo.FileName = FilePath;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                // Close frees this Process object's resources; the started program keeps running.
                p.Close();
            }
            catch (Exception ex)
            {
                SchoolbagControl.Common.CommonHelp.Log("打开ExE应用", ex);
            }
        }

        /// <summary>
        /// 下载EXE应用文件
        /// </summary>
        public void DownloadAppExe()
        {
            string appPath = null;
            string appName = null;
            try
            {

                //文件保存的目录路径  
                string filepath = CommonHelp.LocalAppPath;
                //文件保存的路径
                appPath = string.Format(@"{0}\{1}", filepath, Path.GetFileName(App.FileName));
                ZipDemo t = new ZipDemo();
                // Strips the file name to leave its folder with a trailing separator. Example:
                // LocalAppPath "D:\apps" and FileName "pkg/game.zip" give appPath
                // "D:\apps\game.zip" and unZipPath "D:\apps\".
                string unZipPath = appPath.Replace(Path.GetFileName(appPath), "");
                // appName is used below as the folder name under unZipPath. The package counts as
                // installed only if that folder exists.
                appName = t.DestDirectory(appPath);
                // An empty name, a missing folder or a state other than APPInstallOK each mean the
                // app is not installed. A download starts only if the zip is also absent or the
                // state is still APPInit, and its completion goes to man_DownloadComplete.
                if (string.IsNullOrEmpty(appName) || !Directory.Exists(unZipPath + appName) || App.AppDownloadState != APPDownloadState.APPInstallOK)
                {
                    //压缩包未下载
                    if (!File.Exists(appPath) || App.AppDownloadState == APPDownloadState.APPInit)
                    {
                        // Clears any existing zip at appPath before the new download writes there.
                        File.Delete(appPath);
                        //下载并解压
                        UpDownManageView man = new UpDownManageView();
                        man.DownloadComplete += new EventHandler<UpDownManageView.UpDownManageArgs>(man_DownloadComplete);
                        man.DownloadFtp(filepath, App.FileName, App.ftpUserName, App.ftpPwd, App.Name);
                    }
                }

                else
                {
                    // The app is installed and its folder exists, so the zip is unpacked again
                    // over unZipPath, and the row is set to APPInstallOK below.
                    t.ExtractZip(appPath, unZipPath, "", "");
                    if (appName == null)
                    {
                        WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                        winBox.Show();
                    }
                    else
                    {
                        bool AddFlag = AddAppToDB(APPDownloadState.APPInstallOK);
                        if (!AddFlag)
                        {
                            WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                            winBox.Show();
                        }
                    }
                }
                // Whichever branch ran, launching depends on StartFile.xml inside the app folder.
                // Example: appName "game" and a path node of " bin\run.exe " give
                // "D:\apps\game\bin\run.exe" after Trim.
                string RunPath = unZipPath + appName + @"\StartFile.xml";
                if (File.Exists(RunPath))
                {
                    XmlNode node = XMLHelp.GetXmlNodeByXpath(RunPath, "ExeXml/path");
                    string FileName = node.InnerText;
                    if (FileName != null)
                    {

                        unZipPath = unZipPath + appName + @"\" + FileName.Trim();
                        // Queued on the main page's dispatcher rather than run inline.
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.OpenExeApp(unZipPath);
                        }));
                    }

                }
                else //下次打开时应直接打开，而不能下载了
                {
                    //添加到数据库
                    bool AddFlag = AddAppToDB(APPDownloadState.APPInit);
                    // With no start file, the app is recorded as APPInit and an FTP download
                    // begins, so that man_DownloadComplete can unpack it and record APPInstallOK.
                    if (AddFlag)
                    {
                        UpDownManageView man = new UpDownManageView();
                        man.DownloadComplete += new EventHandler<UpDownManageView.UpDownManageArgs>(man_DownloadComplete);
                        man.DownloadFtp(filepath, App.FileName, App.ftpUserName, App.ftpPwd, App.Name);
                    }
                    else
                    {
                        WinBox winBox = new WinBox("下载应用失败", "提示", 2, 2, "确 定", "取 消");
                        winBox.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported to the user as a failed download.
                SchoolbagControl.Common.CommonHelp.Log("下载EXE应用文件", ex);

                WinBox winBox = new WinBox("下载应用失败", "提示", 2, 2, "确 定", "取 消");
                winBox.Show();
            }
           }

        /// <summary>
        /// EXE 应用下载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void man_DownloadComplete(object sender, UpDownManageView.UpDownManageArgs e)
        {
            try
            {
                // A failed download ends here with no message, and the row is left as it was.
                if (e.Error != null)
                {
                    return;
                }
                // The handler receives only the event args, so it rebuilds appPath and unZipPath
                // exactly as DownloadAppExe does.
                string filepath = CommonHelp.LocalAppPath;
                //文件保存的路径
                string appPath = string.Format(@"{0}\{1}", filepath, Path.GetFileName(App.FileName));
                

                string unZipPath = appPath.Replace(Path.GetFileName(appPath), "");  //解压至系统
                string appName = null;
              
                ZipHelper unzip = new ZipHelper();
                appName = unzip.DecompressFileToDestDirectory(appPath, unZipPath);
                // A null name is treated as failed unpacking.
                if (appName == null)
                {
                    // The row moves to APPDownloadOK, so the zip on disk is recorded even though
                    // it did not unpack. The same failure box appears whether or not that save
                    // worked, created through the main page's dispatcher.
                    bool AddFlag1 = AddAppToDB(APPDownloadState.APPDownloadOK);
                    if (AddFlag1)
                    {
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                            winBox.Show();
                        }));
                        
                    }
                    else
                    {
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            
                        WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                        winBox.Show();
                            
                        }));
                    }
                    return;
                }

                // Success follows the same steps as DownloadApp: record APPInstallOK, install into
                // AppContent, queue the server add and label AppItem. It then launches the program
                // named in StartFile.xml.
                bool AddFlag = AddAppToDB(APPDownloadState.APPInstallOK);
                if (AddFlag)
                {
                    // 添加到 IsolatedStorge中
                    SchoolbagControl.Control.AppsContent.AppContent.InstallApp((AppProduct)App);

                    //将添加到应用 添加到服务器
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(ServiceProduct_add));
                    AppItem.LbztContent = "已安装";

                    string RunPath = unZipPath + appName + @"\StartFile.xml";

                    if (File.Exists(RunPath))
                    {
                        XmlNode node = XMLHelp.GetXmlNodeByXpath(RunPath, "ExeXml/path");
                        string FileName = node.InnerText;
                        if (FileName != null)
                        {

                            unZipPath = unZipPath + appName + @"\" + FileName.Trim();
                            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(()=>{this.OpenExeApp(unZipPath);}));
                            
                        }
                    }
                }
                else
                {
                    // A failed save shows the failure box and skips installing and launching.
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                        winBox.Show();
                    }));
                }

            }
            catch (Exception ex)
            {
                // Exceptions show the failure box through the dispatcher and are logged.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() =>
                {
                  
                    WinBox winBox = new WinBox("打开应用失败", "提示", 2, 2, "确 定", "取 消");
                    winBox.Show();
                }));
                SchoolbagControl.Common.CommonHelp.Log("商城应用下载完成", ex);
            
               
            }

        }

        /// <summary>
        /// 关闭商城
        /// </summary>
        public void Close()
        {
            try
            {
                // Plays HideAppD from the main page's resources to hide the panel; any failure is
                // only logged.
                Storyboard howeworkQueShow = (Storyboard)(DataCacheHelper.CurrentMainPage2.Resources["HideAppD"]);
                howeworkQueShow.Begin();
            }
            catch (Exception ex)
            {

                SchoolbagControl.Common.CommonHelp.Log("商城关闭", ex); 
            }
        }
        #endregion


    }
}
