/*
 * Shows the students of one class as a checkable list. On load it fills Stus with the unchecked
 * students of the class in App.userInfo.UserClassesList whose id equals ClasID, then binds the
 * control to itself. The select-all box copies its state onto every listed student.
 */
using SchoolbagControl.Common;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace SchoolbagControl.Control
{
    public partial class TClass :UserControl
    {

        public TClass()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(TClass_Loaded);
        }

        void TClass_Loaded(object sender, RoutedEventArgs e)
        {
            // Stus is rebuilt on each Loaded event, so ClasID must be set before the control
            // loads. If no class id matches, the list stays empty.
            Stus = new ObservableCollection<Student>();
            foreach (DorlaTo.ImpEntity.UserClasses cla in App.userInfo.UserClassesList)
            {

                if (cla.id != ClasID) continue;
                foreach (DorlaTo.ImpEntity.UserEntity stu in cla.AllStudents)
                {
                    Stus.Add(new Student { Stu = stu, IsCheck = false });
                }
            }
            // Assigned after the list is filled, so bindings read Stus in its final state; the
            // Stus property raises no change notice of its own.
            this.DataContext = this;
        }

        private void checkAllb_Click_1(object sender, RoutedEventArgs e)
        {
            int n = listview.Items.Count;
            for (int i = 0; i < n; i++)
            {
                Student stu = listview.Items[i] as Student;
                // IsChecked is a nullable bool, so an indeterminate state arrives here as null.
                // Each Student raises IsCheck, which updates its row's checkbox.
                stu.IsCheck = checkAllb.IsChecked; 
            }
        }

        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClasID { get; set; }


        public ObservableCollection<Student> Stus { get; set; }
        public class Student : NotificationObject
        {
            private DorlaTo.ImpEntity.UserEntity _Stu;
            public DorlaTo.ImpEntity.UserEntity Stu
            {
                get { return _Stu; }
                set 
                {
                    _Stu = value;
                    this.RaisePropertyChanged("Stu");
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
