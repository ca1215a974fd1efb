/*
 * Teacher picker for one class. On Loaded it finds each entry in App.userInfo.UserClassesList
 * whose id equals ClasID and wraps every teacher of that class, unchecked, in a Teachers item in
 * Teas, then binds to itself. The select-all box copies its state to every listed item, and change
 * notifications keep the bound check boxes in step.
 */
using SchoolbagControl.Common;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DorlaTo.ImpEntity;
using System.Collections.ObjectModel;

namespace SchoolbagControl.Control
{
    public partial class TClassTea : UserControl
    {
        public TClassTea()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TClassTea_Loaded);
        }
        /// <summary>
        /// Must be set before Loaded fires, because it is only read there.
        /// </summary>
        public String ClasID { get; set; }
        void TClassTea_Loaded(object sender, RoutedEventArgs e)
        {
            Teas = new ObservableCollection<Teachers>();
            foreach (UserClasses clas in App.userInfo.UserClassesList)
            {
                if (clas.id == ClasID)
                {
                    foreach (UserEntity userEntity in clas.AllTeachers)
                    {
                        Teas.Add(new Teachers() { Tea = userEntity, IsCheck = false });
                    }
                }
            }
            // DataContext is set after Teas is replaced. Teas raises no change notification, so
            // bindings see the new collection only because they are attached here, afterwards.
            this.DataContext = this;
        }

        private void checkAllb_Click_1(object sender, RoutedEventArgs e)
        {
            for (int i = listview.Items.Count, j = 0; j < i; j++)
            {
                Teachers series = listview.Items[j] as Teachers;
                // IsChecked is bool?, so an indeterminate select-all state copies null to each
                // item.
                series.IsCheck = checkAllb.IsChecked;
            }
        }

        /// <summary>
        /// List row item whose setters raise PropertyChanged, so bound check boxes update when
        /// select-all changes IsCheck.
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
        public ObservableCollection<Teachers> Teas { get; set; }
    }
}
