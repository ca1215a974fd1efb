/*
 * Lists the students of one class as checkable rows, so other code can read which students the
 * user picked. ClasID must be assigned before the control's Loaded event, because the list is
 * built then by matching ClasID against DataCacheHelper.UserInfo.UserClasses. The control binds to
 * itself through Stus. The select-all box copies its state onto every row. SharPageViewModel later
 * reads the rows' IsCheck through listview.Items.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.View
{
    /// <summary>
    /// Interaction logic for TClass.xaml
    /// </summary>
    public partial class TClass : UserControl
    {
        /// <summary>
        /// Row wrapper pairing a UserEntity with its check state. It raises change notifications so
        /// bound checkboxes update when select-all writes IsCheck.
        /// </summary>
        public class Student : NotificationObject
        {
            private UserEntity _Stu;
            public UserEntity Stu
            {
                get { return this._Stu; }
                set
                {
                    this._Stu = value;
                    RaisePropertyChanged("Stu");
                }
            }

            /// <summary>
            /// Nullable so it can take the three-state IsChecked of the select-all box.
            /// SharPageViewModel treats null as selected, because it tests IsCheck != false.
            /// </summary>
            private Nullable<Boolean> _IsCheck;
            public Nullable<Boolean> IsCheck
            {
                get { return this._IsCheck; }
                set
                {
                    this._IsCheck = value;
                    RaisePropertyChanged("IsCheck");
                }
            }
        }


        public string ClasID { get; set; }

        public TClass()
        {
            InitializeComponent();
            // Filling the list waits for Loaded, so a ClasID set by the creator after construction
            // is already in effect.
            this.Loaded += new RoutedEventHandler(TClass_Loaded);
        }

        void TClass_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each Loaded builds a fresh collection, so all rows start unchecked again.
                Stus = new ObservableCollection<Student>();
                foreach (var item in DataCacheHelper.UserInfo.UserClasses)
                {
                    // If no class matches, including when ClasID is null, the list stays empty. If
                    // several classes share the ID, all of their students are appended.
                    if (item.ID == ClasID)
                    {
                        foreach (var stu in item.AllStudents)
                        {
                            Stus.Add(new Student() { Stu = stu, IsCheck = false });
                        }
                    }
                }
                // Stus raises no change notification, so the collection is filled before the
                // control becomes its own DataContext.
                this.DataContext = this;
            }
            catch (Exception ex)
            {

                CommonHelp.Log("班级页面初始化页面初始化", ex);
            }
          

        }

        private void checkAllb_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Walks the rows the list view holds rather than Stus directly.
                int count = listview.Items.Count;
                for (int i = 0; i < count; i++)
                {
                    Student temp = listview.Items[i] as Student;
                    // The select-all state, including null, is copied onto each row.
                    temp.IsCheck = checkAllb.IsChecked;
                }
            }
            catch (Exception ex)
            {

                CommonHelp.Log("选择事件", ex);
            }
          
        }
        public ObservableCollection<Student> Stus { get; set; }
    }
}
