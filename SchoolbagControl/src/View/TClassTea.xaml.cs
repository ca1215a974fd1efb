/*
 * Lists the teachers of one class, with a checkbox for each and a select-all box. On load it looks
 * up every cached class whose ID equals ClasID and wraps each of its teachers unchecked. It then
 * removes duplicates by teacher ID and name and binds the control to itself so the view reads
 * Teas. The select-all handler copies its own checked state to every listed row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;

namespace SchoolbagControl.View
{
    /// <summary>
    /// 班级 教师信息
    /// </summary>
    public partial class TClassTea : UserControl
    {
        /// <summary>
        /// Must be set before the control loads; if no cached class matches it, Teas stays empty.
        /// </summary>
        public string ClasID { get; set; }
        
        public TClassTea()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TClassTea_Loaded);
        }

        private void TClassTea_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each Loaded replaces the collection with a fresh one. Teas itself raises no
                // change notice, so DataContext is set afterwards to make bindings pick up this
                // instance.
                Teas = new ObservableCollection<Teachers>();
                
                List<Teachers> tealist = new List<Teachers>();
                
                foreach (UserClasses uc in DataCacheHelper.UserInfo.UserClasses)
                {
                    if (uc.ID == ClasID)
                    {
                        foreach (UserEntity user in uc.AllTeachers)
                        {
                            tealist.Add(new Teachers() { Tea = user, IsCheck = false });
                        }
                    }
                }

                TeacherEqualityComparer TGC = new TeacherEqualityComparer();
                // Distinct keeps the first of each duplicate, in order; for example, the same
                // teacher ID and name listed twice shows once.
                tealist = tealist.Distinct(TGC).ToList();
                foreach (Teachers u in tealist)
                {
                    Teas.Add(u);
                }
                this.DataContext = this;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("教师班级页面初始化", ex);
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private void checkAllb_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Items are the Teachers objects bound from Teas. A null from a three-state
                // checkbox is copied too, since IsCheck is nullable.
                int rownumber = listview.Items.Count;
                for (int i = 0; i < rownumber; i++)
                {
                    Teachers tea = listview.Items[i] as Teachers;
                    tea.IsCheck = checkAllb.IsChecked;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("教师选择事件", ex);
            }
        }

        public ObservableCollection<Teachers> Teas {
            get;
            set;
        }

        public class Teachers : NotificationObject
        {
            private UserEntity _Tea;
            public UserEntity Tea
            {
                get
                {
                    return _Tea;
                }
                set
                {
                    _Tea = value;
                    RaisePropertyChanged("Tea");
                }
            }

            private bool? _IsCheck;
            public bool? IsCheck
            {
                get
                {
                    return _IsCheck;
                }
                set
                {
                    _IsCheck = value;
                    RaisePropertyChanged("IsCheck");
                }
            }
        }

        public class TeacherEqualityComparer : IEqualityComparer<Teachers>
        {
            public bool Equals(Teachers tea1, Teachers tea2)
            {
                // Both ID and Name must match, and Tea must be non-null on both sides or this
                // throws.
                if (tea1.Tea.ID == tea2.Tea.ID&& tea1.Tea.Name == tea2.Tea.Name)
                {
                    return true;
                }
                return false;
            }

            public int GetHashCode(Teachers bx)
            {
                // Joining ID and Name keeps the hash consistent with Equals. Different pairs can
                // still collide, such as ID 1 with name 23 and ID 12 with name 3, and Equals then
                // tells them apart.
                string str = bx.Tea.ID + bx.Tea.Name;
                return str.GetHashCode();
            }
        }
    }
}
