/*
 * Starts the desktop client. OnStartup runs in a fixed order: it hooks the handler for
 * non-UI-thread exceptions, runs Change to put the 32- or 64-bit SQLite assemblies beside the
 * executable to match the process and record that in sys.ini, then checks for an open main window.
 * If one exists it brings it forward and shuts this launch down, otherwise it opens the login
 * page. Both exception handlers show the message in a MsgBox and log it to the "LogFile" logger.
 * The public static fields hold session-wide state read elsewhere, such as userOrgan in
 * OrganManage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using System.Threading;
using System.Windows.Threading;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.ObjectModel;
using static SchoolbagControl.Control.UpDownManage;
using DorlaTo.ImpEntity;
using SchoolbagControl.SBService;
using SchoolBag.Controls;

// log4net reads its settings (the logger "LogFile") from SchoolbagControl.exe.config.
[assembly: log4net.Config.XmlConfigurator(Watch = true)]

namespace SchoolbagControl
{
    public partial class App : Application
    {
        /// <summary>
        /// Win32 imports for finding a top-level window and raising it; FindWindow with a null
        /// class name matches on the window title alone.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindow", CharSet = CharSet.Unicode)]
        static extern IntPtr FindWindow(string cls, string win);
        [DllImport("user32", EntryPoint = "SetForegroundWindow")]
        static extern IntPtr SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32", EntryPoint = "IsIconic")]
        static extern bool IsIconic(IntPtr hWnd);
        [DllImport("user32", EntryPoint = "OpenIcon")]
        static extern bool OpenIcon(IntPtr hWnd);
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        public static string state;
        public static string token;
        public static int msnum;
        public static string msid;
        public static string hwid;
        public static MsgResponse_GetMessages message;
        public static HomeWorks homework;
        public static BlackboardList bblist;

        /// <summary>
        /// 应用程序的静态资源字典-根节点
        /// </summary>
        public static ResourceDic_Root DicRoot = null;

        /// <summary>
        /// 登录名
        /// </summary>
        public static string loginname = "demouser";

        public static string srid = null;

        /// <summary>
        /// 学生信息
        /// </summary>
        public static Student StudentInfo = new Student();

        /// <summary>
        /// 教师所教班级
        /// </summary>
        public static List<Teacher_Class> TClass = null;

        public static List<Teacher_Class> ClsTea = new List<Teacher_Class>();

        public static List<Student> ClsStus = new List<Student>();

        /// <summary>
        /// Bitness-specific copies of the SQLite managed and native assemblies; Change copies one
        /// pair over the files beside the executable, relying on BaseDirectory ending in a
        /// separator.
        /// </summary>
        static readonly string Dll32 = AppDomain.CurrentDomain.BaseDirectory + "dll\\sqlite\\32\\System.Data.SQLite.dll";
        static readonly string DllIntor32 = AppDomain.CurrentDomain.BaseDirectory + "dll\\sqlite\\32\\SQLite.Interop.dll";
        static readonly string Dll64 = AppDomain.CurrentDomain.BaseDirectory + "dll\\sqlite\\64\\System.Data.SQLite.dll";
        static readonly string DllIntor64 = AppDomain.CurrentDomain.BaseDirectory + "dll\\sqlite\\64\\SQLite.Interop.dll";

        /// <summary>
        /// 用户组织机构
        /// </summary>
        public static UserOrganizationscs userOrgan = null;
        /// <summary>
        /// 用户信息
        /// </summary>
        public static UserEntity userInfo = null;

        //所选机构ID
        public static string currentOrganID = null;

        /// <summary>
        /// 教师/家长：我的学生列表
        /// 教师：我所教班级的学生和教师列表
        /// 并在发送消息里面界面中使用
        /// </summary>
        public static List<UserEntity> MyStusAndTeas = new List<UserEntity>();

        //树形的新建
        public static List<UserEntity> SelectUsers = new List<UserEntity>();

        /// <summary>
        /// 当前课程
        /// </summary>
        public static AppProduct appProduct = new AppProduct();

        public static object BookObj = null;


        public static UserControl CurrentUserControl = null;

        public static bool IsNotify = false;

        /// <summary>
        /// 下载的管理
        /// </summary>
        public static ObservableCollection<DownloadManage> Downloads = new ObservableCollection<DownloadManage>();

        /// <summary>
        /// 上传的东西
        /// </summary>
        public static ObservableCollection<DownloadManage> Uploads = new ObservableCollection<DownloadManage>();


        Mutex mutex;

        public App()
            : base()
        {
            // Attached in the constructor so UI-thread exceptions are caught before OnStartup
            // runs; the handler for other threads is attached later, in OnStartup.
            this.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Application_DispatcherUnhandledException);
        }

        ///<summary>
        ///UI线程异常
        ///</summary> 
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        { try {
                // Any failure while showing or logging falls into the empty catch, so the handler
                // itself never throws.
                new MsgBox().Show(e.Exception.Message, "UI线程异常");

                log4net.ILog LogFile = log4net.LogManager.GetLogger("LogFile");
                LogFile.Info("UI线程异常", e.Exception);
            }
            catch
            {
            }
            finally
            {
                // Set in finally so the exception counts as handled even when the message box or
                // logging failed, which keeps WPF from ending the application.
                e.Handled = true;
            }
        }

        ///<summary>
        ///非UI线程异常
        ///</summary> 
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // This event can fire on any thread, so the message box goes through the UI
            // dispatcher; Invoke blocks the raising thread until the delegate returns.
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // When IsTerminating is true the process ends after the handlers return, so
                    // only a fixed notice is shown; otherwise the exception's own message is
                    // shown, and the cast assumes the thrown object is an Exception.
                    if (e.IsTerminating)
                        new MsgBox().Show("对不起，发送严重错误，程序即将停止运行");
                    else
                        new MsgBox().Show(((Exception)e.ExceptionObject).Message, "非UI线程异常");

                    log4net.ILog LogFile = log4net.LogManager.GetLogger("LogFile");
                    LogFile.Info("非UI线程异常", (Exception)e.ExceptionObject);
                }
                catch
                {
                }
            }));
        }

        //激活其他窗口
        private static void ActivateOtherWindow()
        {
            var ptr = FindWindow(null, "lbox");
            if (ptr != IntPtr.Zero)
            {
                SetForegroundWindow(ptr);
                if (IsIconic(ptr))
                {
                    OpenIcon(ptr);
                }
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                //非UI线程异常 
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);

                // Runs before the single-instance check, so a second launch that exits at once
                // still goes through Change.
                Change();

                // An open instance is recognised by the exact main-window title; any top-level
                // window with that title, from any process, counts.
                var ptr = FindWindow(null, "师生实名制网络学习空间");
                if (IntPtr.Zero != ptr)
                {
                    HandleRunningInstance(ptr);
                    Shutdown();
                }
                else
                {
                    // StartupUri is set only on this branch, so a launch that found a running
                    // instance opens no window before Shutdown.
                    StartupUri = new System.Uri("LoginAndRegister.xaml", UriKind.RelativeOrAbsolute);
                    base.OnStartup(e);
                }
            }
            catch (Exception ex)
            {
                 // Failures are logged and not rethrown.
                 CommonHelp.Log("单实例",ex);
            }
        }

        private static void HandleRunningInstance(IntPtr ptr)
        {
            // SW_SHOWNORMAL (1) restores a minimised or maximised window to its normal size before
            // it is raised; ShowWindowAsync posts the request without waiting for the other
            // process.
            const int SW_SHOWNORMAL = 1;
            ShowWindowAsync(ptr, SW_SHOWNORMAL);
            SetForegroundWindow(ptr);
        }

        //配置数据库
        private static void Change()
        {
            // The target paths beside the executable that get overwritten with the
            // bitness-matching files.
            string di = AppDomain.CurrentDomain.BaseDirectory + "System.Data.SQLite.dll";
            string xu = AppDomain.CurrentDomain.BaseDirectory + "SQLite.Interop.dll";

            // Stays empty when sys.ini is newly created, so neither early return below matches and
            // the copy always runs on first start.
            string iniStr = "";
            bool Is64Flag = false;
            string inifile2 = AppDomain.CurrentDomain.BaseDirectory + "sys.ini";

            StreamReader sr = null;
            StreamWriter sw = null;
            try
            {
                // Follows the process, not the OS: a 32-bit process on 64-bit Windows takes the
                // 32-bit files.
                Is64Flag = Environment.Is64BitProcess;

                if (!File.Exists(inifile2))
                {
                    FileStream fs1 = File.Create(inifile2);
                    fs1.Close();
                }
                else
                {
                    sr = new StreamReader(inifile2, System.Text.Encoding.UTF8);
                    iniStr = sr.ReadToEnd();
                    sr.Close();
                }

                // Skips the copy when sys.ini already shows a finished copy for this bitness; the
                // tests are plain substring checks, so a 64-bit process with "64" and "true" in
                // the file returns, while a file holding "32" and "true" falls through and is
                // rewritten.
                if (Is64Flag && iniStr.IndexOf("64") >= 0 && iniStr.IndexOf("true") >= 0)
                {
                    return;
                }
                else if (!Is64Flag && iniStr.IndexOf("32") >= 0 && iniStr.IndexOf("true") >= 0)
                {
                    return;
                }


                // Overwrites sys.ini with only the bitness number and no "true", so if a copy
                // below fails the next start finds no "true" and tries again.
                sw = new StreamWriter(inifile2, false);

                sw.WriteLine(Is64Flag ? 64 : 32);
                sw.Close();
                sw = null;
            }
            catch
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }
            }
            // Each target is created or truncated, then overwritten from the matching subfolder,
            // and "true" is appended to sys.ini only after both copies succeed; a locked or
            // missing file throws into the catch, which leaves sys.ini without "true".
            if (Is64Flag)
            {
                try
                {
                    using (File.Create(di))
                    {

                    }
                    File.Copy(Dll64, di, true);
                    using (File.Create(xu))
                    {

                    }
                    File.Copy(DllIntor64, xu, true);

                    sw = new StreamWriter(inifile2, true, System.Text.Encoding.UTF8);
                    sw.WriteLine("true");
                    sw.Close();
                    sw = null;
                }
                catch
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }
            else
            {
                // Same steps as the 64-bit branch, using the files from the 32 folder.
                try
                {
                    using (File.Create(di))
                    {

                    }
                    File.Copy(Dll32, di, true);


                    using (File.Create(xu))
                    {

                    }
                    File.Copy(DllIntor32, xu, true);

                    sw = new StreamWriter(inifile2, true, System.Text.Encoding.UTF8);
                    sw.WriteLine("true");
                    sw.Close();
                    sw = null;
                }
                catch
                {
                    if (sw != null)
                    {
                        sw.Close();
                    }
                }
            }


        }

    }
}
