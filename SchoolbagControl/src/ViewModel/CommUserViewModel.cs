/*
 * Holds display state for a WPF user tile: an image source string, two Visibility values and a
 * title. Each setter stores the value and raises a property-changed notification under the
 * property's own name, so bindings refresh. The constructor builds LoadedCommand, whose action
 * runs an empty method, so the command can be bound but does nothing when executed.
 */
using SchoolbagControl.Common;
using System;
using System.Windows;

namespace SchoolbagControl.ViewModel
{
    public class CommUserViewModel : NotificationObject
    {

        #region  变量
        private string _ImgSouce;
        /// <summary>
        /// 头像信息
        /// </summary>
        public string ImgSouce
        {
            get { return _ImgSouce; }
            set
            {
                _ImgSouce = value;
                RaisePropertyChanged("ImgSouce");
            }
        }

        private Visibility _RuningVisbi;
        /// <summary>
        /// 光标显示隐藏
        /// </summary>
        public Visibility RuningVisbi
        {
            get { return _RuningVisbi; }
            set
            {
                _RuningVisbi = value;
                RaisePropertyChanged("RuningVisbi");
            }
        }

        private Visibility _ImgVisbi;
        /// <summary>
        /// 图片显示隐藏
        /// </summary>
        public Visibility ImgVisbi
        {
            get { return _ImgVisbi; }
            set
            {
                _ImgVisbi = value;
                RaisePropertyChanged("ImgVisbi");
            }
        }

        private string _Title;
        /// <summary>
        /// 名称
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }
        #endregion


        /// <summary>
        /// Any exception while building the commands is logged, so the view model is still created.
        /// </summary>
        public CommUserViewModel()
        {
            try
            {
                EventInit();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化", ex);
            }

        }

        private void EventInit()
        {
            // The ?? keeps a command that is already assigned, so running EventInit again does not
            // replace a bound command.
            LoadedCommand = LoadedCommand ?? new RelayCommand(() =>
            {
                Loaded();
            });
        }

        /// <summary>
        /// 加载
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// LoadedCommand runs this empty body, so executing it has no effect.
        /// </summary>
        private void Loaded()
        { }
    }
}
