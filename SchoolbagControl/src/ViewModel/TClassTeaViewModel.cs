/*
 * View model for the TClassTea view. Loaded rebuilds Teas from the teachers of every UserClasses
 * entry whose ID equals ClasID, each starting unchecked, and then sets itself as the view's
 * DataContext. ClasID must therefore be set before LoadedCommand runs. CheckAll copies the
 * checkAllb state onto every item in listview. _TClassTea is static, so all instances share the
 * view passed to the most recent constructor.
 */
using System.Timers;
using System.Windows;
using System.Windows.Media.Animation;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using System.Collections.ObjectModel;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 班级管理
    /// </summary>
    public class TClassTeaViewModel : NotificationObject
    {
        public static TClassTea _TClassTea;
        public string ClasID { get; set; }
        public ObservableCollection<Teachers> Teas { get; set; }

        public TClassTeaViewModel(TClassTea tclass)
        {
            EventInit();
            _TClassTea = tclass;
        }

        private void EventInit()
        {
            // The ?? keeps commands that are already assigned and creates them only when missing.
            LoadedCommand = LoadedCommand ?? new RelayCommand(() => { Loaded(); });
            CheckAllCommand = CheckAllCommand ?? new RelayCommand(() => { CheckAll(); });
        }

        public RelayCommand LoadedCommand { get; set; }
        public RelayCommand CheckAllCommand { get; set; }

        private void Loaded()
        {
            Teas = new ObservableCollection<Teachers>();
            foreach (var item in DataCacheHelper.UserInfo.UserClasses)
            {
                // Several matching classes append all their teachers; no match leaves Teas empty.
                if (item.ID==ClasID)
                {
                    foreach (var tes in item.AllTeachers)
                    {
                        Teas.Add(new Teachers { Tea = tes, IsCheck = false });
                    }
                }
            }
            // The DataContext is assigned only after Teas is fully built.
            _TClassTea.DataContext = this;
        }

        private void CheckAll()
        {
            int count = _TClassTea.listview.Items.Count;
            for (int i = 0; i < count; i++)
            {
                Teachers ss = _TClassTea.listview.Items[i] as Teachers;
                // IsChecked is nullable, so an indeterminate header state (null) is copied to
                // every row as well; each item must be a Teachers.
                ss.IsCheck = _TClassTea.checkAllb.IsChecked;
            }
        }

        /// <summary>
        /// Row wrapper pairing a UserEntity with a nullable check flag, raising PropertyChanged on
        /// every set, even when the value is unchanged.
        /// </summary>
        public class Teachers : NotificationObject
        {
            private UserEntity _Tea;
            public UserEntity Tea
            {
                get { return _Tea; }
                set
                {
                    _Tea = value;
                    this.RaisePropertyChanged("Tea");
                }
            }

            private bool? _IsCheck;
            public bool? IsCheck
            {
                get { return _IsCheck; }
                set
                {
                    _IsCheck = value;
                    this.RaisePropertyChanged("IsCheck");
                }
            }
        }
    }
}
