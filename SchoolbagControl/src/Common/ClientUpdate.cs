/*
 * Runs the client's self-update as an event-driven chain: Update makes sure the XML and OldVersion
 * folders exist and starts downloading the published VersionSaveNew.xml. Its completion handler
 * decides whether an update is due. When a backup copy exists in OldVersion, the two files'
 * VersionID values are compared and the chain stops unless the downloaded one is higher; with no
 * backup the version check is skipped. A missing updater executable or config file is downloaded
 * first, and the static IsExeExists and IsConfigExists flags tell the completion handlers which
 * one should finally call StartUpdateSoft, which launches the updater with this process's ID.
 */
using DownAndUpload;
using SchoolbagControl.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace SchoolbagControl.Common
{
    public class ClientUpdate
    {
        /// <summary>
        /// Both flags start true and are only ever set false, in df_DownloadCompleted; the download
        /// handlers read them to decide which one starts the updater.
        /// </summary>
        private static bool IsExeExists = true;
        private static bool IsConfigExists = true;
        private static string foot = AppDomain.CurrentDomain.BaseDirectory;

        public static void Update()
        {
            try
            {
                #region 创建XML文件目录和备份文件目录

                if (!Directory.Exists(foot + "/XML"))
                {
                    Directory.CreateDirectory(foot + "/XML");
                }

                if (!Directory.Exists(foot + "/OldVersion"))
                {
                    Directory.CreateDirectory(foot + "/OldVersion");
                }

                #endregion 创建XML文件目录和备份文件目录

                #region 下载XML文件

                DownloadFile df = new DownloadFile();
                df.DownloadCompleted += new EventHandler<DownloadFile.DownloadCompletedEventArgs>(df_DownloadCompleted);
                // The downloaded file is examined in df_DownloadCompleted; the catch here only
                // logs failures raised while setting up folders and the request.
                df.FileDownload(DataCacheHelper.Source + "XML/VersionSaveNew.xml", foot + "/XML/", "VersionSaveNew.xml", null);

                #endregion 下载XML文件
            }
            catch (Exception ex)
            {
                CommonHelp.Log("启动更新程序失败", ex);
            }
        }

        private static void df_DownloadCompleted(object sender, DownloadFile.DownloadCompletedEventArgs e)
        {
            try
            {
                #region 对比最新版本XML和本地XML文件版本，下载执行更新所需的

                // The handler inspects the file on disk rather than e.Error: a missing or
                // zero-length VersionSaveNew.xml ends the chain without logging.
                if (!File.Exists(foot + "/XML/VersionSaveNew.xml"))
                {
                    return;
                }

                var info = new FileInfo(foot + "/XML/VersionSaveNew.xml");
                if (info.Length == 0)
                {
                    return;
                }

                //读取新的XML数据文件
                if (File.Exists(foot + "/OldVersion/VersionSaveNew.xml"))
                {
                    // This comparison only happens when a previous copy exists in OldVersion;
                    // otherwise control goes straight to the updater file checks.
                    Stream s = new FileStream(foot + "/XML/VersionSaveNew.xml", FileMode.Open,
                        FileAccess.Read, FileShare.ReadWrite);
                    s.Position = 0;
                    VersionSave vsN = new VersionSave();
                    try
                    {
                        XmlSerializer xmlser = new XmlSerializer(typeof(VersionSave));
                        // If parsing fails, vsN stays the freshly constructed VersionSave, so the
                        // comparison below uses its default VersionID.
                        vsN = (VersionSave)xmlser.Deserialize(s);
                        s.Close();
                    }
                    catch
                    {
                        s.Close();
                    }

                    VersionSave vsLocal = new VersionSave();
                    try
                    {
                        Stream s1 = new FileStream(foot + "/OldVersion/VersionSaveNew.xml", FileMode.Open,
                         FileAccess.Read, FileShare.ReadWrite);
                        s1.Position = 0;
                        try
                        {
                            XmlSerializer xmlser = new XmlSerializer(typeof(VersionSave));
                            // An unreadable or unparsable backup likewise leaves vsLocal at its
                            // default VersionID.
                            vsLocal = (VersionSave)xmlser.Deserialize(s1);
                            s1.Close();
                        }
                        catch
                        {
                            s1.Close();
                        }
                    }
                    catch
                    {
                      
                    }
               
                    // Goes on only when the downloaded VersionID is strictly greater; an equal or
                    // lower value returns without updating.
                    if (vsN.VersionID > vsLocal.VersionID)
                    {
                    }
                    else
                    {
                        return;
                    }
                }
                #endregion 对比最新版本XML和本地XML文件版本，下载执行更新所需的

                if (!Directory.Exists(foot))
                {
                    return;
                }

                // Each missing updater file is fetched separately; the executable is saved as
                // SchoolBagUpdateNew.exe and renamed later by StartUpdateSoft.
                if (!File.Exists(foot + "/SchoolBagUpdateClient.exe"))
                {
                    IsExeExists = false;
                }

                if (!File.Exists(foot + "/UpdateConfig.xml"))
                {
                    IsConfigExists = false;
                }

                if (!IsExeExists)
                {
                    DownloadFile df = new DownloadFile();
                    df.DownloadCompleted += new EventHandler<DownloadFile.DownloadCompletedEventArgs>(Exe_DownloadCompleted);
                    df.FileDownload(DataCacheHelper.Source + "EXE/SchoolBagUpdateNew.exe", foot + "/", "SchoolBagUpdateNew.exe", null);
                }
                if (!IsConfigExists)
                {
                    DownloadFile df = new DownloadFile();
                    df.DownloadCompleted += new EventHandler<DownloadFile.DownloadCompletedEventArgs>(Config_DownloadCompleted);
                    df.FileDownload(DataCacheHelper.Source + "EXE/UpdateConfig.xml", foot + "/", "UpdateConfig.xml", null);
                }
                // With both files already present, the updater starts immediately without waiting
                // on any download.
                if (IsExeExists && IsConfigExists)
                {
                    StartUpdateSoft();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("启动更新程序失败22", ex);
            }
        }

        private static void Exe_DownloadCompleted(object sender, DownloadFile.DownloadCompletedEventArgs e)
        {
            // When the config is also being downloaded, starting is left to
            // Config_DownloadCompleted, so this handler returns.
            if (!IsConfigExists)
            {
                return;
            }
            if (e.Error == null)
            {
                StartUpdateSoft();
            }
        }

        private static void Config_DownloadCompleted(object sender, DownloadFile.DownloadCompletedEventArgs e)
        {
            // Starts the updater only if the config download reported no error.
            if (e.Error == null)
            {
                StartUpdateSoft();
            }
        }

        /// <summary>  
        /// 启动更新程序  
        /// </summary>  
        private static void StartUpdateSoft()
        {
            try
            {

                Process procCurrent = Process.GetCurrentProcess();
                Process P = new Process();
                // A downloaded SchoolBagUpdateNew.exe replaces any existing
                // SchoolBagUpdateClient.exe by delete-then-move, because File.Move throws when the
                // destination already exists.
                if (File.Exists(string.Format("{0}SchoolBagUpdateNew.exe", foot)))
                {
                    if (File.Exists(string.Format("{0}SchoolBagUpdateClient.exe", foot)))
                    {
                        File.Delete(string.Format("{0}SchoolBagUpdateClient.exe", foot));
                    }
                    File.Move(string.Format("{0}SchoolBagUpdateNew.exe", foot),
                        string.Format("{0}SchoolBagUpdateClient.exe", foot));
                }

                FileInfo fileInfo = new FileInfo(string.Format("{0}SchoolBagUpdateClient.exe", foot));
                P.StartInfo.WorkingDirectory = fileInfo.Directory.FullName;
                P.StartInfo.FileName = string.Format("{0}SchoolBagUpdateClient.exe", foot);
                P.StartInfo.CreateNoWindow = true;
                // The current process ID is the only argument handed to the updater.
                P.StartInfo.Arguments = procCurrent.Id.ToString();
                P.Start();
                P.Close();
            }
            catch (Exception ex)
            {
                CommonHelp.Log(ex.ToString());
            }
        }
    }
}
