/*
 * Backs the find-password page as a two-step flow driven by the label of its single button. The
 * first press sends a validation code to the entered email through the registration service and
 * keeps the response in a static field. The second press checks the typed code against that
 * response and opens the reset-password window with the returned ids. The window, timer and
 * response are static, so each new view model replaces them for all instances. Failures at either
 * step are reported in a message box and leave the page in its current step.
 */
using SchoolbagControl.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SchoolbagControl.Model.Data;

using SchoolbagControl.Control;

namespace SchoolbagControl.ViewModel
{
    public class GetBackPwdViewModel : NotificationObject
    {
        /// <summary>
        /// Cast to LoginAndRegister when closing, so the window passed in must be of that type.
        /// </summary>
        public static Window _ThisWin = null;

        private static ActivationInfo userInfo = null;

        /// <summary>
        /// Re-enables the submit button five seconds after a code check starts.
        /// </summary>
        private static DispatcherTimer tm = null;

        /// <summary>
        /// Response from sending the code; its userId and randomId feed the second step, so that
        /// step depends on a successful send first.
        /// </summary>
        private static Model.ServiceData.ResponseGetPwdGetCheckValidate.GetCheckValidate res = null;

        private string _Email;

        public string Email
        {
            get { return _Email; }
            set 
            { 
                 _Email = value;
                 this.RaisePropertyChanged("Email");
            }
        }



        private string _BtnContent;

        public string BtnContent
        {
            get { return _BtnContent; }
            set { _BtnContent = value;
                this.RaisePropertyChanged("BtnContent");
            }
        }



        private string _TexbloxText;
        public string TexbloxText
        {
            get { return _TexbloxText; }
            set { _TexbloxText = value;
                  this.RaisePropertyChanged("TexbloxText");
            }
        }


        private string _TexbloxText1;
        public string TexbloxText1
        {
            get { return _TexbloxText1; }
            set { _TexbloxText1 = value;
                this.RaisePropertyChanged("TexbloxText1");
            }
        }


        private Visibility _TextVisibility1;

        public Visibility TextVisibility1 
        {
            get { return _TextVisibility1; }
            set 
            { 
                _TextVisibility1 = value;
                this.RaisePropertyChanged("TextVisibility1");
            }
        }




        private Visibility _ValidateVisibility;

        public Visibility ValidateVisibility
        {
            get { return _ValidateVisibility; }
            set { _ValidateVisibility = value;
                this.RaisePropertyChanged("ValidateVisibility");
            }
        }

        private Visibility _TextVisibility;

        public Visibility TextVisibility
        {
            get { return _TextVisibility; }
            set { _TextVisibility = value;
                this.RaisePropertyChanged("TextVisibility");
            }
        }


        private string _Validate;

        public string Validate
        {
            get { return _Validate; }
            set { _Validate = value; RaisePropertyChanged("Validate"); }
        }

        /// <summary>
        /// Bound to the submit button's enabled state; cleared while a code check is in progress.
        /// </summary>
        private bool _IsEnable;

        public bool IsEnable
        {
            get { return _IsEnable; }
            set { _IsEnable = value; RaisePropertyChanged("IsEnable"); }
        }



        #region Event Object

        private void EventInit()
        {
            SubmitCommand = SubmitCommand ?? new RelayCommand(() =>
            {
                Submit();
            });

            CloseCommand = CloseCommand ?? new RelayCommand((obj) =>
            {
                Close();
            });
           
            MiniedCommand =  MiniedCommand?? new RelayCommand(() =>
            {
                Minied();             
            }); 


        }



        public RelayCommand MiniedCommand
        {
            get;
            set;
        }

        public RelayCommand SubmitCommand
        {
            get;
            set;
        }

        public RelayCommand CloseCommand
        {
            get;
            set;
        }

        #endregion

        private static string ValidateContent;




        /// <summary>
        /// Service used for both steps: sending the code and validating it.
        /// </summary>
        Model.Interface.IRegisterAndActivation activa = new Model.Impl.RegisterAndActivationService();

        /// <summary>
        /// The timer is created but not started; Submit starts it on each code check and tm_Tick
        /// stops it after one tick, so it acts as a one-shot delay.
        /// </summary>
        public GetBackPwdViewModel(Window win)
        {
            _ThisWin = win;
            this.EventInit();
            this.Init();
            tm = new DispatcherTimer();
            tm.Interval = new TimeSpan(0, 0, 5);
            tm.Tick += new EventHandler(tm_Tick);
        }

        private void Minied()
        {
            _ThisWin.WindowState = WindowState.Minimized;
        }



        void tm_Tick(object sender, EventArgs e)
        {
            this.IsEnable = true;
            tm.Stop();
        }


        /// <summary>
        /// Sets the first-step state; the button label here must match the string Submit compares
        /// against, or the send step is never taken.
        /// </summary>
        private void Init()
        {
            IsEnable = true;

            BtnContent = "发送验证码到邮箱";

            TexbloxText = "发送验证码到密保邮箱";

            ValidateVisibility = System.Windows.Visibility.Hidden;

            TextVisibility = System.Windows.Visibility.Hidden;

            TextVisibility1 = System.Windows.Visibility.Hidden;

        }



        private void Submit()
        {
            try
            {
                // Only null or empty is rejected; whitespace passes through to the service.
                if (string.IsNullOrEmpty(this.Email))
                {
                    WinBox box = new WinBox("请输入密保邮箱", "提示", 1, 1, "确 定", "取 消", 61, 61);
                    box.ShowDialog();
                    return;
                }
                // The button label doubles as the step marker: this text means no code has been
                // sent yet.
                if (this.BtnContent == "发送验证码到邮箱")
                {
                    try
                    {
                        Model.Data.ActivationInfo user = new Model.Data.ActivationInfo();

                        user.Email = this.Email;

                        res = activa.GetValidateAction(user);

                        // On success the code input and hints become visible and the label
                        // changes, which routes the next press to the validation branch.
                        if (res.success)//发送验证码成功
                        {
                            this.ValidateVisibility = System.Windows.Visibility.Visible;
                            this.TextVisibility = System.Windows.Visibility.Visible;
                            this.TextVisibility1 = System.Windows.Visibility.Visible;
                            BtnContent = "提      交";
                            TexbloxText1 = "请到邮箱获得验证码在左边输入";
                        }
                        else
                        {
                            // Show is modeless here, unlike the empty-email box, so Submit returns
                            // without waiting for the user.
                            WinBox box = new WinBox("获取验证码失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                            box.Show();
                            return;
                        }
                    }
                    catch (Exception)
                    {
                        WinBox box = new WinBox("获取验证码失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                        box.Show();
                        return;
                    }
                }
                else
                {
                    try
                    {
                        // The button is disabled before the service call and only the timer
                        // re-enables it, so even a quick failure blocks resubmitting for five
                        // seconds.
                        this.IsEnable = false;
                        tm.Start();

                        // Pairs the typed code with the userId and randomId kept from the send
                        // step.
                        Model.ServiceData.ResponseGetPwdValidateClient.ValidateClient re = activa.ValidateClientAction(res.userId, this.Validate, res.randomId);

                        if (!re.success)
                        {
                            WinBox box = new WinBox("验证码错误", "提示", 1, 2, "确 定", "取 消", 61, 61);
                            box.Show();
                            return;
                        }

                        // The reset window receives the ids from the validation response, not from
                        // the send step.
                        Model.ServiceData.GetPwdUpdateParam get = new Model.ServiceData.GetPwdUpdateParam();
                        get.randomId = re.randomId;
                        get.userId = re.userId;
                        View.ResetPwdView rpw = new View.ResetPwdView(get);
                        rpw.Show();
                        // After the reset window is open, this page returns to the login page.
                        this.Close();
                    }
                    catch (Exception)
                    {
                        WinBox box = new WinBox("验证验证码失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                        box.Show();
                        return;
                    }

                }
            }
            catch
            {
                // Catches failures outside the two inner handlers, such as one from the
                // empty-email prompt, and shows the same message.
                WinBox box = new WinBox("验证验证码失败", "提示", 1, 2, "确 定", "取 消", 61, 61);
                box.Show();
                return;
            }
        }

        /// <summary>
        /// The view is the find-password page inside the login window, so closing it goes back to
        /// the login page.
        /// </summary>
        private void Close()
        {
            ((LoginAndRegister)_ThisWin).GotoLoginPage(null, null);
        }

    }
}
