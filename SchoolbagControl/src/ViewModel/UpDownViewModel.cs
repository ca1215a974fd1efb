/*
 * Keeps a static reference to the transfer management view and defines two nested types: a
 * bindable row for one transfer, and event arguments that carry an exception.
 */
using System;
using System.Windows.Media;
using SchoolbagControl.View;
using SchoolbagControl.Common;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 上传下载类
    /// </summary>
    public class UpDownViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so every instance and caller shares one view reference; this class never assigns
        /// it.
        /// </summary>
        public static UpDownManageView Current { get; set; }

        public UpDownViewModel()
        {
        }

        #region  子类
        /// <summary>
        /// 我的课件
        /// </summary>
        public class DownloadManage : NotificationObject
        {
            /// <summary>
            /// These four properties raise no change notification, so changes made after binding
            /// are not pushed to the view.
            /// </summary>
            public string SortName { get; set; }
            public string Filename { get; set; }
            public string SaveName { get; set; }
            public ImageSource Image { get; set; }
            private double _Total;
            /// <summary>
            /// Total, Value, IsComplete and Speed raise PropertyChanged on every set, even when the
            /// value is unchanged.
            /// </summary>
            public double Total { get { return _Total; } set { _Total = value; RaisePropertyChanged("Total"); } }
            private double _Value;
            public double Value { get { return _Value; } set { _Value = value; RaisePropertyChanged("Value"); } }
            private bool _IsComplete;
            public bool IsComplete { get { return _IsComplete; } set { _IsComplete = value; RaisePropertyChanged("IsComplete"); } }
            private string _Speed;
            public string Speed
            {
                get { return _Speed; } 
                set 
                { 
                    _Speed = value; 
                    RaisePropertyChanged("Speed"); 
                }
            }
        }

        public class UpDownManageArgs : EventArgs
        {
            /// <summary>
            /// The exception is stored as given; a null argument is accepted without checks.
            /// </summary>
            public UpDownManageArgs(Exception error)
            {
                Error = error;
            }

            public Exception Error { get; set; }
        }
        #endregion
    }
}
