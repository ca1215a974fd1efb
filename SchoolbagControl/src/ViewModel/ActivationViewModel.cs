/*
 * Drives an activation window where a user enters two numbers and a name, validates them with the
 * server, picks classes and lessons, then activates the account. Validate and Activation each hand
 * work to a thread-pool thread through ServiceHandler.BeginInvoke; those threads call the
 * IRegisterAndActivation service synchronously and send dialogs and resizing back through
 * _ThisWin.Dispatcher. A successful validation fills Classs, Lessones and SemesterList and sets
 * SchoolName, which Activation requires. ClassClick and SubjectClick keep each class's LessonList,
 * the shared lesson ticks and the ClassCourse text summaries in step, and the small classes at the
 * end are bindable data items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SchoolbagControl.Common;
using SchoolbagControl.View;
using System.Collections.ObjectModel;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using System.Media;
using SchoolbagControl.Control;
using System.Windows;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.LocalDBData;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// Treats two UserEntity values as equal when both ID and Name match, and hashes the same two
    /// values so equal pairs always get equal hash codes.
    /// </summary>
    public class TeaEqualityComparer : IEqualityComparer<UserEntity>
    {

        /// <summary>
        /// Both arguments are dereferenced directly, so passing null for either one throws
        /// NullReferenceException.
        /// </summary>
        public bool Equals(UserEntity tea1, UserEntity tea2)
        {
            if (tea1.ID == tea2.ID && tea1.Name == tea2.Name)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes the concatenation of ID and Name. For example, ID "1" with Name "23" and ID "12"
        /// with Name "3" both give "123" and so the same hash, and Equals then tells them apart. A
        /// null ID or Name joins as an empty string.
        /// </summary>
        public int GetHashCode(UserEntity bx)
        {
            string str = bx.ID + bx.Name;
            return str.GetHashCode();
        }
    }

    /// <summary>
    /// 激活
    /// </summary>
    public class ActivationViewModel : NotificationObject
    {
        /// <summary>
        /// Static, so it holds the window of the most recently constructed view model and is shared
        /// by every instance. Every dispatcher call, resize and close in this class goes through
        /// it.
        /// </summary>
        public static ActivationView _ThisWin;

        /// <summary>
        /// The ActivationInfo handed to the constructor. ValidateAync writes the server's user ID,
        /// user type and randomId into it, and ActivationAync adds the chosen classes, identity
        /// fields and semester before sending it.
        /// </summary>
        private ActivationInfo _Activa;
        public ActivationInfo Activa
        {
            get { return _Activa; }
            set { _Activa = value; }
        }

        /// <summary>
        /// ID of the class last chosen through ClassClick. SubjectClick applies lesson ticks only
        /// to this class, and RemoveClass clears the shared lesson ticks only when removing this
        /// class. Being static, it is shared across instances.
        /// </summary>
        private static string CurrentClassID;

        private string _JobNumber;
        private string _IDNumber;
        private bool _WriteEnable;
        private string _Name;
        private string _SchoolName;
        private List<Classes> _Classs;
        private Classes _SelectItem;
        private IEnumerable _Lessones;
        private IEnumerable _ClassCourseBind;
        private Visibility _ValidatedVisibility;
        private Visibility _LessonVisibility;
        private double _ListBoxHeight;
        private double _BtnHeight;
        private double _MainHeight;
        private bool _ClassIsEnable;
        private bool _LessonIsEnable;
        private List<Semester> _SemesterList;
        private Semester _SemesterItem;
        private string _ValidateBtnContent;
        private string _ActivationBtnContent;

        /// <summary>
        /// The ?? keeps any command that is already assigned, so calling this again does not
        /// replace commands the view has bound.
        /// </summary>
        private void EventInit()
        {
            ActivationCommand = ActivationCommand ?? new RelayCommand(() => Activation());
            ValidateCommand = ValidateCommand ?? new RelayCommand(() => Validate());
            CloseCommand = CloseCommand ?? new RelayCommand(() => Close());
            SelectionChangedCommand = SelectionChangedCommand ?? new RelayCommand(() => SelectionChanged());
        }

        #region 属性

        public string JobNumber
        {
            get { return _JobNumber; }
            set { _JobNumber = value; RaisePropertyChanged("JobNumber"); }
        }

        public string IDNumber
        {
            get { return _IDNumber; }
            set { _IDNumber = value; RaisePropertyChanged("IDNumber"); }
        }

        public bool WriteEnable
        {
            get { return _WriteEnable; }
            set { _WriteEnable = value; RaisePropertyChanged("WriteEnable"); }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; RaisePropertyChanged("Name"); }
        }

        public string SchoolName
        {
            get { return _SchoolName; }
            set { _SchoolName = value; RaisePropertyChanged("SchoolName"); }
        }

        public List<Classes> Classs
        {
            get { return _Classs; }
            set { _Classs = value; RaisePropertyChanged("Classs"); }
        }

        public Classes SelectItem
        {
            get { return _SelectItem; }
            set { _SelectItem = value; RaisePropertyChanged("SelectItem"); }
        }

        public IEnumerable Lessones
        {
            get { return _Lessones; }
            set { _Lessones = value; RaisePropertyChanged("Lessones"); }
        }

        public IEnumerable ClassCourseBind
        {
            get { return _ClassCourseBind; }
            set { _ClassCourseBind = value; RaisePropertyChanged("ClassCourseBind"); }
        }

        public Visibility ValidatedVisibility
        {
            get { return _ValidatedVisibility; }
            set { _ValidatedVisibility = value; RaisePropertyChanged("ValidatedVisibility"); }
        }

        public Visibility LessonVisibility
        {
            get { return _LessonVisibility; }
            set { _LessonVisibility = value; RaisePropertyChanged("LessonVisibility"); }
        }

        public double ListBoxHeight
        {
            get { return _ListBoxHeight; }
            set { _ListBoxHeight = value; RaisePropertyChanged("ListBoxHeight"); }
        }

        public double BtnHeight
        {
            get { return _BtnHeight; }
            set { _BtnHeight = value; RaisePropertyChanged("BtnHeight"); }
        }

        public double MainHeight
        {
            get { return _MainHeight; }
            set { _MainHeight = value; RaisePropertyChanged("MainHeight"); }
        }

        public bool ClassIsEnable
        {
            get { return _ClassIsEnable; }
            set { _ClassIsEnable = value; RaisePropertyChanged("ClassIsEnable"); }
        }

        public bool LessonIsEnable
        {
            get { return _LessonIsEnable; }
            set { _LessonIsEnable = value; RaisePropertyChanged("LessonIsEnable"); }
        }

        public List<Semester> SemesterList
        {
            get { return _SemesterList; }
            set { _SemesterList = value; RaisePropertyChanged("SemesterList"); }
        }

        public Semester SemesterItem
        {
            get { return _SemesterItem; }
            set { _SemesterItem = value; RaisePropertyChanged("SemesterItem"); }
        }

        public string ValidateBtnContent
        {
            get { return _ValidateBtnContent; }
            set { _ValidateBtnContent = value; RaisePropertyChanged("ValidateBtnContent"); }
        }

        public string ActivationBtnContent
        {
            get { return _ActivationBtnContent; }
            set { _ActivationBtnContent = value; RaisePropertyChanged("ActivationBtnContent"); }
        }
        #endregion

        #region 事件属性

        public RelayCommand SelectionChangedCommand { get; set; }

        public RelayCommand ValidateCommand { get; set; }

        public RelayCommand ActivationCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }
        #endregion
        /// <summary>
        /// The service behind validation and activation; its name differs from the Activa property
        /// only by letter case.
        /// </summary>
        IRegisterAndActivation activa = new RegisterAndActivationService();
        /// <summary>
        /// The teacher's lessons, one list shared by every class. Its IsChecked flags show the
        /// lessons of the current class only; ClassClick rewrites them whenever the selection
        /// changes.
        /// </summary>
        ObservableCollection<LessonInfo> lessList = new ObservableCollection<LessonInfo>();
        /// <summary>
        /// Holds one entry per class that has ticked lessons, carrying the class ID, its display
        /// name and the lesson names as text. The collection itself is never replaced, so once
        /// ClassCourseBind points at it, adds and removes show up in bound views.
        /// </summary>
        ObservableCollection<ClassCourse> ClassCourseList = new ObservableCollection<ClassCourse>();

        /// <summary>
        /// The window is stored first because commands and later callbacks reach the UI through
        /// _ThisWin, and the commands exist before Init sets the starting state.
        /// </summary>
        public ActivationViewModel(ActivationView win, ActivationInfo ai)
        {
            _ThisWin = win;
            Activa = ai;
            EventInit();
            Init();
        }

        /// <summary>
        /// Leaves input editable and the class list disabled until a validation succeeds, and sets
        /// the starting captions of both buttons.
        /// </summary>
        private void Init()
        {
            try
            {
                WriteEnable = true;
                ClassIsEnable = false;
                ActivationBtnContent = "激 活";
                ValidateBtnContent = "验 证";
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化激活", ex);
            }
        }

        /// <summary>
        /// Runs when the class selection changes. A null selection does nothing, and any exception
        /// is swallowed without logging.
        /// </summary>
        private void SelectionChanged()
        {
            try
            {
                if (SelectItem != null)
                {
                    ClassClick(SelectItem.Id); //调用班级课程方法
                }
            }
            catch { };
        }

        /// <summary>
        /// 验证
        /// </summary>
        private void Validate()
        {
            // BeginInvoke runs ValidateAync on a thread-pool thread, so the command returns at
            // once and the UI stays responsive during the server call.
            ValidateDelegate = new ServiceHandler(ValidateAync);
            ValidateDelegate.BeginInvoke(null, null);
        }

        /// <summary>
        /// 验证两号一名
        /// </summary>
        private bool ValidateUserInfo()
        {
            // Checks the job number, then the ID number, then the name, and reports only the first
            // empty one. The dialog is queued with BeginInvoke, so the method returns false
            // without waiting for it to close. A value of only spaces passes, because only null
            // and empty strings are rejected.
            bool yo = false;
            WriteEnable = false;
            if (string.IsNullOrEmpty(JobNumber))
            {
                _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                {
                    WinBox win = new WinBox("请输入学籍号或教师资格证号", "提示", 1);
                    win.ShowDialog();
                }));
            }
            else if (string.IsNullOrEmpty(IDNumber))
            {
                _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                {
                    WinBox win = new WinBox("请输入身份证号", "提示", 1);
                    win.ShowDialog();
                }));
            }
            else if (string.IsNullOrEmpty(Name))
            {
                _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                {
                    WinBox win = new WinBox("请输入真实姓名", "提示", 1);
                    win.ShowDialog();
                }));
            }
            else
            {
                yo = true;
            }
            // Input is re-enabled whatever the outcome, so a failed check leaves the fields
            // editable.
            WriteEnable = true;

            return yo;
        }

        /// <summary>
        /// 异步验证
        /// </summary>
        private void ValidateAync()
        {
            try
            {
                // On a missing field the reason has already been queued as a dialog, so this
                // returns without changing the button.
                if (!ValidateUserInfo())
                {
                    return;
                }
                // Locks input and shows a progress caption while the request is in flight; every
                // failure path below restores both.
                WriteEnable = false;
                ValidateBtnContent = "验证中...";

                ActivationInfo Active = new ActivationInfo();

                // The two numbers are trimmed before sending, and the name is sent exactly as
                // typed.
                Active.IDNumber = IDNumber.Trim();
                Active.JobNumber = JobNumber.Trim();

                Active.Name = _Name;

                Active.userId_P = Activa.userId_P;

                // Synchronous call, made on the background thread started by Validate.
                UserValidate resh = activa.ValidateAction(Active);

                // On Lost or Exception the caption and input are restored and the server message
                // is shown. ValidateAyncNotify closes the whole window unless the user answers
                // yes.
                if (resh.ResponseHeader.State == MsgState.Lost || resh.ResponseHeader.State == MsgState.Exception)
                {
                    ValidateBtnContent = "验 证";
                    WriteEnable = true;
                    _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ValidateAyncNotify(resh.ResponseHeader.Message);
                    }));
                    return;
                }
                if (resh.ResponseHeader.State == MsgState.Success)
                {
                    ValidateBtnContent = "验证完成";
                    List<Classes> classesList = new List<Classes>();
                    // Only teachers get a lesson list. For students lessList is left as it was,
                    // which is empty until a teacher validation has filled it.
                    if (resh.UserType == UserType.Teacher)
                    {
                        // A fresh collection on each validation, so ticks from an earlier run are
                        // dropped.
                        lessList = new ObservableCollection<LessonInfo>();
                        foreach (LessonInfo ls in resh.UserLessones)
                        {
                            LessonInfo li = new LessonInfo();
                            li.ID = ls.ID;
                            li.IsChecked = false;
                            li.Name = ls.Name;

                            lessList.Add(li);
                        }
                    }

                    foreach (var cla in resh.UserClasses)
                    {
                        Classes cl = new Classes();
                        cl.Id = cla.Id;
                        cl.IsChecked = false;
                        // Appends the nickname in brackets when there is one: name "Class 1" with
                        // nick "A" becomes "Class 1(A)". SubjectClick later matches ClassCourse
                        // entries against this display name.
                        cl.Name = string.IsNullOrEmpty(cla.Nick) ? cla.Name : cla.Name + "(" + cla.Nick + ")";

                        classesList.Add(cl);
                    }

                    Classs = classesList;
                    // The first class is preselected, and an empty list leaves no selection.
                    SelectItem = classesList == null || classesList.Count == 0 ? null : classesList[0];
                    Lessones = lessList;
                    SemesterList = resh.UserSemester;
                    // The first semester is preselected. An empty or null list throws here, and
                    // the catch below resets the button.
                    SemesterItem = SemesterList[0];
                    SchoolName = resh.UserOrgan.Name;

                    ClassIsEnable = true;
                    // Teachers get the two course rows at 110 each and a window height of 621 (535
                    // + 86). Students get those rows collapsed to 0 and a height of 371. Resizing
                    // touches UI elements, so it is queued on the dispatcher.
                    if (resh.UserType == UserType.Teacher)
                    {
                        _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ViewAyncNotify(110, 535 + 86, 130); //改变界面大小
                        }));
                        // Lesson picking is enabled only for teachers.
                        LessonIsEnable = true;
                    }
                    else
                    {
                        _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ViewAyncNotify(0, 371, 0);
                        }));
                    }

                    // ActivationAync branches on UserType, and the server sends the ID and
                    // randomId back with the activation request.
                    Activa.ID = resh.UserInfo.ID;
                    Activa.UserType = resh.UserType;
                    Activa.randomId = resh.randomId;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed server call or an empty semester list,
                // restores the button and input and is only logged.
                ValidateBtnContent = "验 证";
                WriteEnable = true;

                CommonHelp.Log("验证两号一名", ex);
            }
        }

        /// <summary>
        /// 改变界面大小
        /// </summary>
        private void ViewAyncNotify(double gridHeight, double Height, double courseHeight)
        {
            // Sets both course rows to the same height and then sets the window height. This must
            // run on the UI thread, which is why callers go through the dispatcher.
            _ThisWin.courseInfo.Height = new GridLength(gridHeight);
            _ThisWin.courseclass.Height = new GridLength(gridHeight);
            _ThisWin.Height = Height;
        }

        /// <summary>
        /// 验证完成通知异步
        /// </summary>
        private void ValidateAyncNotify(string mess)
        {
            // Shows the message modally and closes the activation window unless the user answers
            // yes. Errors are logged and not shown.
            try
            {
                WinBox win = new WinBox(mess, "提示", 1);
                win.msg.Width = 200;
                win.ShowDialog();

                if (!win.IsYes)
                {
                    _ThisWin.Close();
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("激活--选择", ex);
            }
        }

        /// <summary>
        /// 选择班级
        /// </summary>
        /// <param name="strID"></param>
        public void ClassClick(string strID)
        {
            // Makes the class with this ID current. If it has no lessons, the class and every
            // lesson are unticked. Otherwise the class is ticked and exactly the lessons whose IDs
            // are in its LessonList are ticked. For example, a class holding Math shows only Math
            // ticked. Before validation Classs is null, so the loop throws and the error is
            // logged.
            try
            {
                foreach (Classes classs in Classs)
                {
                    if (classs.Id == strID)
                    {
                        CurrentClassID = classs.Id; //当前选择的班级

                        if (classs.LessonList.Count == 0)
                        {
                            classs.IsChecked = false;
                            foreach (LessonInfo lessons in lessList)
                            {
                                lessons.IsChecked = false;
                            }
                        }
                        else
                        {
                            classs.IsChecked = true;

                            List<string> lessIDList = new List<string>();

                            foreach (LessonInfo ccc in classs.LessonList)
                            {
                                lessIDList.Add(ccc.ID); //查找班级下的课程
                            }

                            foreach (LessonInfo cc in lessList)
                            {
                                if (lessIDList.Contains(cc.ID))//课程
                                {
                                    cc.IsChecked = true;
                                }
                                else
                                {
                                    cc.IsChecked = false;
                                }
                            }
                        }
                        // Reassigning the same collection raises a change notification, so the
                        // bound list redraws with the new ticks.
                        Lessones = lessList;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择班级", ex);
            }
        }

        /// <summary>
        /// 移除选择的班级
        /// </summary>
        /// <param name="id"></param>
        public void RemoveClass(string id)
        {
            // Unticks the class and gives it an empty lesson list. The shared lesson ticks are
            // cleared only if this is the current class, because lessList shows just that class.
            // Its ClassCourse entry is then removed; when there is none, Remove gets null and
            // removes nothing. Any exception is swallowed.
            try
            {
                foreach (Classes clas in Classs)
                {
                    if (clas.Id == id)
                    {
                        clas.IsChecked = false;
                        clas.LessonList = new List<LessonInfo>();
                    }
                }

                if (CurrentClassID == id)
                {
                    foreach (LessonInfo ls in lessList)
                    {
                        ls.IsChecked = false;
                    }
                }
                var ClassCourse = (from c in ClassCourseList where c.ID == id select c).SingleOrDefault();
                ClassCourseList.Remove(ClassCourse);
            }
            catch { };
        }

        /// <summary>
        /// 选择课程
        /// </summary>
        /// <param name="strID"></param>
        public void SubjectClick(string strID)
        {
            // Reads the lesson's IsChecked as its new state and applies it to the current class
            // only. A tick adds the lesson to LessonList and appends "Name;" to that class's
            // ClassCourse text. An untick removes the lesson and strips "Name;" from the text. For
            // example, ticking Math then Art gives "Math;Art;", and then unticking Math leaves
            // "Art;". Entries are matched by the class display name here, but removed by ID.
            ClassCourse cla;

            try
            {
                foreach (Classes cla_temp in Classs)
                {
                    if (cla_temp.Id == CurrentClassID)
                    {
                        foreach (LessonInfo lesss in lessList)
                        {
                            if (lesss.ID == strID)
                            {
                                if (lesss.IsChecked)
                                {
                                    cla_temp.LessonList.Add(lesss); //添加班级下的 课程
                                    // SingleOrDefault returns null when the class has no entry
                                    // yet, and throws if two entries share the name; that
                                    // exception is logged.
                                    cla = (from es in ClassCourseList where es.ClassName == cla_temp.Name select es).SingleOrDefault();
                                    if (cla == null)
                                    {
                                        // A new entry is built from the whole LessonList, which
                                        // already includes the lesson just added.
                                        ClassCourse cc = new ClassCourse();
                                        cc.ClassName = cla_temp.Name;
                                        cc.ID = cla_temp.Id;
                                        foreach (LessonInfo l in cla_temp.LessonList)
                                        {
                                            // Courses starts as null and string concatenation
                                            // treats null as empty, so the first lesson gives
                                            // "Math;" and not a leading separator.
                                            cc.Courses = cc.Courses + l.Name + ";";
                                        }
                                        ClassCourseList.Add(cc);
                                    }
                                    else
                                    {
                                        cla.Courses = cla.Courses + lesss.Name + ";";
                                    }

                                    
                                }
                                else
                                {
                                    cla_temp.LessonList.Remove(lesss);
                                    foreach (ClassCourse c in ClassCourseList)
                                    {
                                        if (c.ClassName == cla_temp.Name)
                                        {
                                            // Passing null as the replacement makes Replace delete
                                            // every occurrence of "Name;" from the text.
                                            string course = c.Courses.Replace(lesss.Name + ";", null);
                                            c.Courses = course;
                                        }
                                    }
                                    
                                }
                                // Only the first lesson with this ID is handled.
                                break;
                            }
                        }

                        // A class counts as chosen exactly when it has at least one lesson. Once
                        // its last lesson goes, its summary entry is dropped too.
                        if (cla_temp.LessonList.Count > 0)
                        {
                            cla_temp.IsChecked = true;
                        }
                        else
                        {
                            cla_temp.IsChecked = false;
                            var classCourse = (from s in ClassCourseList where s.ID == cla_temp.Id select s).SingleOrDefault();
                            if (classCourse != null)
                            {
                                ClassCourseList.Remove(classCourse);
                            }                   
                        }
                    }
                }
                // Points the binding at the shared collection, which also covers the first call
                // when ClassCourseBind is still null.
                ClassCourseBind = ClassCourseList;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择课程", ex);
            }
        }

        /// <summary>
        /// 激活
        /// </summary>
        private void Activation()
        {
            try
            {
                // SchoolName is set only by a successful validation, so null means the user has
                // not validated yet. This check and its dialog run on the UI thread, before any
                // background work starts.
                if (SchoolName == null)
                {
                    new WinBox("请验证信息", "提示", 1).ShowDialog();
                    return;
                }
                ActivationDelegate = new ServiceHandler(ActivationAync);
                ActivationDelegate.BeginInvoke(null, null);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("激活--验证", ex);
            }
        }

        /// <summary>
        /// 激活异步
        /// </summary>
        private void ActivationAync()
        {
            try
            {
                // Rebuilt on every attempt. A student's single class is the dropdown selection,
                // ticked here, while a teacher's classes are every ticked class. A student with no
                // selected class throws at SelectItem, and the catch restores the button.
                Activa.UserClasses = new List<Classes>();
                if (Activa.UserType == UserType.Student)
                {
                    SelectItem.IsChecked = true;
                    Activa.UserClasses.Add(SelectItem);
                }
                else
                {
                    foreach (Classes classs in Classs)
                    {
                        if (classs.IsChecked)
                        {
                            Activa.UserClasses.Add(classs);
                        }
                    }
                }
                if (Activa.UserType == UserType.Student && Activa.UserClasses.Count > 1)
                {
                    _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ActivationAyncNotify("2", "学生只能选择一个班级");
                    }));
                    return;
                }
                // With no class chosen the user is asked to choose and the request is not sent.
                if (Activa.UserClasses.Count == 0)
                {
                    _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ActivationAyncNotify("2", "请选择课程");
                    }));
                    return;
                }
                // Each class a teacher chose needs at least one lesson. The first class without
                // one is named in the message and the request stops.
                foreach (Classes cla in Activa.UserClasses)
                {
                    if (cla.LessonList == null || cla.LessonList.Count == 0)
                    {
                        if (Activa.UserType == UserType.Teacher) //当选择课程为空
                        {
                            _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                            {
                                ActivationAyncNotify("2", cla.Name + "授课学科不能为空！");
                            }));
                            return;
                        }
                    }
                }
                // The button is disabled and relabelled through the dispatcher, because this
                // method runs off the UI thread.
                _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                {
                    _ThisWin.actBtn.IsEnabled = false;
                    ActivationBtnContent = "激活中...";
                }));
                // These values are sent as typed, untrimmed, unlike the validation request. The
                // semester comes from the current dropdown choice.
                Activa.IDNumber = IDNumber;
                Activa.JobNumber = JobNumber;
                Activa.semesterId = SemesterItem.ID;
                Activa.Name = Name;

                // Synchronous call on the background thread started by Activation.
                ResponseHeader resh = activa.ActivationAction(Activa);

                // On success the result code depends on whether DataCacheHelper.CurrentMainPage2
                // is set. With "3" the whole application shuts down after the dialog, and with "1"
                // only this window closes.
                if (resh.State == MsgState.Success)
                {
                    if (DataCacheHelper.CurrentMainPage2 != null)
                    {
                        _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ActivationAyncNotify("3", "恭喜您，账户已激活成为“实名制师生用户”需要重启程序方可生效！");
                        }));
                    }
                    else
                    {
                        _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            ActivationAyncNotify("1", "恭喜您，账户已激活成为“实名制师生用户”需要重启程序方可生效！");
                        }));
                    }

                    //如果UserID有记录，清除当前记录
                    List<UserInfoLocal> UserInfosLocalSelect = LocalDB.Select<UserInfoLocal>(new Model.Impl.LocalDB.Params()
                    {
                        Field = "UserID",
                        Value = Activa.ID
                    });
                    // Cached UserInfoLocal rows whose UserID matches the ID returned by validation
                    // are deleted, but only when the select found some.
                    if ((UserInfosLocalSelect == null) || (UserInfosLocalSelect.Count == 0))
                    {
                        //如果没有 则不操作
                    }
                    else
                    {
                        LocalDB.Delete<UserInfoLocal>(new Model.Impl.LocalDB.Params()
                        {
                            Field = "UserID",
                            Value = Activa.ID
                        });
                    }
                }
                else if (resh.State == MsgState.Lost)
                {
                    // Lost restores the button and shows a generic failure message; code "1" then
                    // closes the activation window.
                    _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ActivationBtnContent = "激 活";
                        _ThisWin.actBtn.IsEnabled = true;
                        ActivationAyncNotify("1", "激活失败");
                    }));
                }
                else if (resh.State == MsgState.Exception)
                {
                    // Exception shows the server's own message; like Lost, code "1" closes the
                    // window.
                    _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        ActivationBtnContent = "激 活";
                        _ThisWin.actBtn.IsEnabled = true;
                        ActivationAyncNotify("1", resh.Message);
                    }));
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors restore the button on the UI thread but show no message; they
                // are only logged.
                _ThisWin.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ActivationBtnContent = "激 活";
                    _ThisWin.actBtn.IsEnabled = true;
                }));
                CommonHelp.Log("激活", ex);
            }
        }

        /// <summary>
        /// 激活结果通知异步
        /// </summary>
        private void ActivationAyncNotify(string res, string mess)
        {
            // Code "1" shows a non-modal box and closes the activation window at once. Code "2"
            // shows a modal box and keeps the window open for corrections. Code "3" shows a modal
            // box and then shuts down the application, whichever way the box is closed. Any other
            // code does nothing.
            try
            {
                if (res == "1")
                {
                    WinBox win = new WinBox(mess, "提示", 1, 2);
                    win.msg.Width = 200;
                    win.Show();
                    _ThisWin.Close();
                }
                else if (res == "2")
                {
                    new WinBox(mess, "提示", 1).ShowDialog();
                }
                else if (res == "3")
                {
                    WinBox win = new WinBox(mess, "提示", 1);
                    win.msg.Width = 200;
                    win.ShowDialog();

                    if (win.IsYes || (!win.IsYes))
                    {
                        //关闭程序
                        Application.Current.Shutdown();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("激活--提示", ex);
            }
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Close()
        {
            _ThisWin.Close();
        }

        /// <summary>
        /// Parameterless delegate whose BeginInvoke queues the target on a thread-pool thread;
        /// Validate and Activation each keep their own instance.
        /// </summary>
        private delegate void ServiceHandler();
        private ServiceHandler ValidateDelegate, ActivationDelegate;
    }

    /// <summary>
    /// 班级
    /// </summary>
    public class Classes : NotificationObject
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        private string _Id;
        /// <summary>
        /// 班级名字
        /// </summary>
        private string _Name;
        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _IsChecked;

        /// <summary>
        /// ValidateAync folds the nickname into Name and leaves this property unset on the classes
        /// it builds.
        /// </summary>
        private string _Nick;
        /// <summary>
        /// 课程列表
        /// </summary>
        public List<LessonInfo> LessonList = new List<LessonInfo>();

        #region 属性

        /// <summary>
        /// 班级ID
        /// </summary>
        public string Id
        {
            get { return _Id; }
            set { _Id = value; RaisePropertyChanged("Id"); }
        }

        /// <summary>
        /// 班级名字
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        public string Nick
        {
            get { return _Nick; }
            set { _Nick = value; RaisePropertyChanged("Nick"); }
        }

        #endregion
    }

    /// <summary>
    /// 课程
    /// </summary>
    public class LessonInfo : NotificationObject
    {
        /// <summary>
        /// 课程ID
        /// </summary>
        private string _ID;

        /// <summary>
        /// 课程名字
        /// </summary>
        private string _Name;

        /// <summary>
        /// 是否选中
        /// </summary>
        private bool _IsChecked;

        #region 属性
        /// <summary>
        /// 课程ID
        /// </summary>
        public string ID
        {
            get { return _ID; }
            set { _ID = value; RaisePropertyChanged("ID"); }
        }

        /// <summary>
        /// 课程名字
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set { _Name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }
        #endregion
    }

    /// <summary>
    /// 学期
    /// </summary>
    public class Semester
    {
        /// <summary>
        /// 学期ID
        /// </summary>
        public string ID
        {
            get;
            set;
        }

        /// <summary>
        /// 学期名字
        /// </summary>
        public string Name
        {
            get;
            set;
        }

    }

    /// <summary>
    /// 班级课程
    /// </summary>
    public class ClassCourse : NotificationObject
    {
        /// <summary>
        /// The class display name, which SubjectClick uses to find this entry.
        /// </summary>
        private string _ClassName;

        public string ClassName
        {
            get { return _ClassName; }
            set { _ClassName = value;RaisePropertyChanged("ClassName"); }
        }
        /// <summary>
        /// Lesson names, each followed by ";", for example "Math;Art;". It is null until the first
        /// lesson is added.
        /// </summary>
        private string _Courses;

        public string Courses
        {
            get { return _Courses; }
            set { _Courses = value; RaisePropertyChanged("Courses"); }
        }

        /// <summary>
        /// The class ID, which RemoveClass and SubjectClick use to remove the entry.
        /// </summary>
        private string _ID;

        public string ID
        {
            get { return _ID; }
            set { _ID = value; RaisePropertyChanged("ID"); }
        }
    }
}
