/*
 * View model for the reset-password window: it holds the new password and its confirmation,
 * validates them, and sends them with the stored user ID and random ID through
 * RegisterAndActivationService. The constructor keeps the window and request data in static fields
 * and builds the submit, close and minimize commands. Submit disables the button while the service
 * call runs and closes the window on success.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.ServiceData;
using System.Security.Cryptography;


namespace SchoolbagControl.ViewModel
{
    public class ResetPwdViewModel : NotificationObject
    {
        private readonly IRegisterAndActivation activa = new RegisterAndActivationService();


        /// <summary>
        /// 提交按钮是否可用
        /// </summary>
        private bool _SubmitBtnIsEnabled;
        public bool SubmitBtnIsEnabled
        {
            get { return _SubmitBtnIsEnabled; }
            set
            {
                _SubmitBtnIsEnabled = value;
                RaisePropertyChanged("SubmitBtnIsEnabled");
            }
        }

        /// <summary>
        /// Static: every instance shares the window and request last passed to a constructor, and
        /// Minied, Close and Submit act on those.
        /// </summary>
        public static Window _ThisWin;
        static SchoolbagControl.Model.ServiceData.GetPwdUpdateParam userInfo;
        public ResetPwdViewModel(Window win, SchoolbagControl.Model.ServiceData.GetPwdUpdateParam info)
        {
            _ThisWin = win;
            userInfo = info;
            EventInit();
            SubmitBtnIsEnabled = true;
        }



        /// <summary>
        /// 密码
        /// </summary>
        private string _Pwd;
        public string Pwd
        {
            get { return _Pwd; }
            set
            {
                _Pwd = value;
                RaisePropertyChanged("Pwd");
            }
        }

        /// <summary>
        /// 确认 密码
        /// </summary>
        private string _YesPwd;
        public string YesPwd
        {
            get { return _YesPwd; }
            set
            {
                _YesPwd = value;
                RaisePropertyChanged("YesPwd");
            }
        }

        void EventInit()
        {
            // The ?? keeps any existing command, so calling EventInit again does not replace them.
            SubmitCommand = SubmitCommand ?? new RelayCommand(() =>
            {
                Submit();
            });

            // The command parameter is ignored; Close always closes _ThisWin.
            CloseCommand = CloseCommand ?? new RelayCommand((obj) =>
            {
                Close();
            });

            MiniedCommand = MiniedCommand ?? new RelayCommand(() =>
            {
                Minied();
            });
        }

        public RelayCommand MiniedCommand { get; set; }

        public RelayCommand SubmitCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }

        /// <summary>
        /// 最小化
        /// </summary>
        void Minied()
        {
            _ThisWin.WindowState = WindowState.Minimized;
        }

        void Submit()
        {
            try
            {
                // Checks run in this order: empty, then format, then match; each failure shows a
                // message and returns, leaving the button enabled.
                if (string.IsNullOrEmpty(Pwd))
                {
                    new WinBox("密码不能为空", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                    return;
                }

                // Allows 6 to 20 letters, digits or underscores: "abc_12" passes, while "abc12"
                // (five characters) and "abc 123" fail.
                if (!Regex.IsMatch(Pwd, "^[a-zA-Z0-9_]{6,20}$"))
                {
                    new WinBox("密码格式错误", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                    return;
                }

                if (Pwd != YesPwd)
                {
                    new WinBox("两次输入密码不同", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                    return;
                }

                SubmitBtnIsEnabled = false;

                // The regex admits no whitespace, so Trim leaves an accepted password unchanged.
                userInfo.confirmPassword = Pwd.Trim();
                userInfo.password = Pwd.Trim();




                // Only userId, password and randomId go to the service; confirmPassword is set on
                // userInfo but is not passed here.
                SchoolbagControl.Model.ServiceData.ResponseGetPwdUpdate.PwdUpdate pw = activa.ResetPwdAction(userInfo.userId, userInfo.password, userInfo.randomId);
                if (pw.success == true)
                {
                    new WinBox("修改成功", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                    Close();
                }
                else
                {
                    // On failure or exception the button is re-enabled so the user can retry; on
                    // success it stays disabled because the window closes.
                    SubmitBtnIsEnabled = true;
                    new WinBox("修改失败", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
                }
              
            }
            catch (Exception)
            {
                SubmitBtnIsEnabled = true;
                new WinBox("修改失败", "提示", 1, 1, "确 定", "取 消", 61, 61).ShowDialog();
            }
        }

        void Close()
        {
            _ThisWin.Close();
        }
    }
}
