/*
 * Drives the close prompt shown when the user closes the main window. The view binds the remember,
 * minimize and quit flags and the commands, and the confirm command either minimizes the main page
 * or shuts the application down. Before quitting, Disp warns about pending transfers and asks each
 * tracked client process to close, and a false result from it stops the whole quit. The dialog is
 * held in a static field, so each new view model replaces the window that the commands close.
 * Logout is started on a background delegate just before the application shuts down.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model.Impl;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SchoolbagControl.ViewModel
{
    public class CloseTipViewModel : NotificationObject
    {
        /// <summary>
        /// Holds the delegate used to start logout asynchronously; it is static and reassigned on
        /// each quit.
        /// </summary>
        private static CloseTipHandler GetCloseTip;
        private bool _IsRemember;

        public bool IsRemember
        {
            get { return _IsRemember; }
            set { _IsRemember = value;
                this.RaisePropertyChanged("IsRemember");
            }
        }

        private bool _IsMinimize;

        public bool IsMinimize
        {
            get { return _IsMinimize; }
            set { _IsMinimize = value;
                this.RaisePropertyChanged("IsMinimize");
            }
        }



        /// <summary>
        /// Quit is the default choice, so confirming without touching the options exits the
        /// application.
        /// </summary>
        private bool _IsQuit = true;

        public bool IsQuit
        {
            get { return _IsQuit; }
            set { _IsQuit = value;
                this.RaisePropertyChanged("IsQuit");
            }
        }



        /// <summary>
        /// Static, so it refers to the dialog passed to the most recently constructed view model.
        /// </summary>
        public static View.CloseTip _CloseTip = null;

        public CloseTipViewModel(View.CloseTip closetip)
        {
            this.EventInit();
            _CloseTip = closetip;
        }

        #region 命令对象

        private void EventInit()
        {
            // The ?? guards mean a second call keeps the existing command instances instead of
            // replacing bound ones.
            LoadedCommand = LoadedCommand ?? new RelayCommand(() =>
            {
                Loaded();
            });

            ColoseCommand = ColoseCommand ?? new RelayCommand(() =>
            {
                Colose();
            });

            ColoseOKCommand = ColoseOKCommand ?? new RelayCommand(() =>
            {
                ColoseOK();
            });

        }
        public RelayCommand LoadedCommand
        {
            get;
            set;
        }

        public RelayCommand ColoseCommand
        {
            get;
            set;
        }

        public RelayCommand ColoseOKCommand
        {
            get;
            set;
        }



        #endregion

        private void Loaded()
        {

        }

        private void Colose()
        {
            // Any failure while closing the dialog is swallowed, so the command never throws into
            // the view.
            try
            {
                _CloseTip.Close();
            }
            catch (Exception exc)
            {

            }



        }

        private void ColoseOK()
        {
            try
            {
                // When quitting, Disp runs before the choice is saved, so cancelling its warning keeps the old
                // setting and leaves the prompt open.
                if (IsRemember == true)
                {
                    try
                    {                        
                        if (IsMinimize != true && !Disp())
                        {
                            return;
                        }

                        // Clearing the notify flag in both the user config and the global cache is
                        // what suppresses this prompt later; if saving throws, the error is logged
                        // and the chosen action still runs.
                        DataCacheHelper.UserConfig.IsNotifyLogout = 0;
                        SchoolBag.Common.GlobalDataCache.IsNotifyLogout = false;
                    }
                    catch (Exception exc)
                    {
                        CommonHelp.Log("保存用户设置到本地数据库",exc);
                    }
                }

                if (IsMinimize == true)  //最小化
                {
                    _CloseTip.Close();
                    DataCacheHelper.CurrentMainPage2.Minimize();
                }
                else                      //退出    
                {      
                    // With neither option selected nothing happens and the dialog stays open.
                    if (IsQuit == true)
                    {
                        if (!Disp())
                        {
                            // Returning here leaves the dialog open and nothing is shut down.
                            return;
                        }
                        // BeginInvoke runs logingout on a thread-pool thread and returns at once,
                        // so Shutdown below does not wait for the logout call.
                        GetCloseTip = new CloseTipHandler(logingout);
                        GetCloseTip.BeginInvoke(null, null);
                        _CloseTip.Close();
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
            catch (Exception exc)
            {
                CommonHelp.Log("退出提示",exc);
            }
        }
        private delegate void CloseTipHandler();

        /// <summary>
        /// Any exception from the logout service is discarded.
        /// </summary>
        private static void logingout()
        {
            try
            {
                Model.IUser user = new UserService();
                user.Logout();
            }
            catch
            {

            }
        }

        /// <returns>true 继续 ，false中断 </returns>
        public static bool Disp()
        {

            try
            {
                // Example: one pending download (Downloads.Count == 1) is enough to show the
                // warning; answering no returns false and the caller aborts the quit.
                if (DataCacheHelper.Downloads.Count > 0 || DataCacheHelper.Uploads.Count > 0||DataCacheHelper.AppDown.Count>0)
                {
                    WinBox box = new WinBox("当前还存在文件上传/下载任务，建议您完成后再退出！是否继续退出？", "提示", 3, 1, "确 定", "取 消", 61, 61);
                    box.Width = 400;
                    box.ShowDialog();
                    if (box.IsYes == false)
                    {
                        return false;
                    }
                }
                IntPtr hWnd = IntPtr.Zero;
                MyProcess pro = null;
                // Each tracked client process is asked to close by sending WM_CLOSE either to a
                // window found by a fixed title or, if none is found, to the process's main window
                // looked up by id; the Process object is then closed.
                foreach (KeyValuePair<string, Process> m in DataCacheHelper.ClientProList)
                {
                    hWnd = MyProcess.FindWindow(null, "优课教材");
                    if (hWnd != IntPtr.Zero)
                    {
                        MyProcess.SendMessage(hWnd, Model.ConstantHelper.WM_CLOSE, 0, 0);
                        m.Value.Close();
                    }
                    else
                    {
                        pro = new MyProcess();
                        IntPtr handle = pro.GetMainWindowHandle(m.Value.Id);
                        MyProcess.SendMessage(handle, Model.ConstantHelper.WM_CLOSE, 0, 0);
                        m.Value.Close();
                    }
                }
                return true;
            }
            catch
            {
               
                // Any error here still returns true, so a failure while warning or closing clients
                // never blocks quitting.
                return true;
            }
            
        }
    }
}
