/*
 * Fetches one class list from the app service and turns it into a list of Class objects, each with
 * its own teachers and students. The raw response text, its parsed Json and the built list each
 * sit in a static field and are computed lazily, each from the one before. When the list is built,
 * the flat class, teacher and student arrays are copied into private record lists on a throwaway
 * instance. Classes are then matched to people by class id. Once built, the list is kept for the
 * life of the process.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using SchoolBag.Common;
using SchoolBag.Common.Entity;
using System.Linq;

namespace SchoolBag.Common
{
    public class UserListCache
    {
        /// <summary>
        /// Flat row for one student entry; its class id is the join key used when building the
        /// class list.
        /// </summary>
        private class StudentRecord
        {
            private string _UserID = null;
            private string _name = null;
            private string _ClassID = null;

            public string GetUserId() { return _UserID; }
            public void SetUserId(string value) { _UserID = value; }
            public string name { get { return _name; } set { _name = value; } }
            public string GetClassId() { return _ClassID; }
            public void SetClassId(string value) { _ClassID = value; }
        }

        /// <summary>
        /// Flat row for one class entry from "classList".
        /// </summary>
        private class ClassRecord
        {
            private string _ClassID = null;
            private string _name = null;

            public string GetClassId() { return _ClassID; }
            public void SetClassId(string value) { _ClassID = value; }
            public string name { get { return _name; } set { _name = value; } }
        }

        /// <summary>
        /// Flat row for one teacher entry, joined to classes by class id like the students.
        /// </summary>
        private class TeacherRecord
        {
            private string _UserID = null;
            private string _name = null;
            private string _ClassID = null;

            public string GetUserId() { return _UserID; }
            public void SetUserId(string value) { _UserID = value; }
            public string name { get { return _name; } set { _name = value; } }
            public string GetClassId() { return _ClassID; }
            public void SetClassId(string value) { _ClassID = value; }
        }

        /// <summary>
        /// Raw response text; stays null when the request returns null, so a later access asks
        /// again.
        /// </summary>
        private static string _UserListString = null;

        private static Json _UserListJson = null;

        private static List<Class> _UserList = null;

        /// <summary>
        /// These instance lists are only scratch space for the UserList builder, which fills them
        /// on a new instance each time it runs.
        /// </summary>
        private List<ClassRecord> _ClassList = new List<ClassRecord>();

        private List<StudentRecord> _StudentList = new List<StudentRecord>();

        private List<TeacherRecord> _TeacherList = new List<TeacherRecord>();

        private static string UserListDataText
        {
            get
            {
                if (_UserListString is null)
                {
                    // The query carries the current user's id and database type, with groupType
                    // fixed at 2.
                    string _UserListUrl = GlobalDataCache.AppService + "/app/common/classList.aspx?groupType=2&" + string.Format("actionUserID={0}&dbType={1}", GlobalDataCache.UserID, GlobalDataCache.UserDBType);

                    _UserListString = Net.GetResponseEncryption(_UserListUrl, "", 10);
                }

                return _UserListString;
            }
        }

        public static Json UserListJson
        {
            get
            {
                if (_UserListJson is null)
                {
                    // Parsing happens only for non-empty text; otherwise the field stays null and
                    // every later access checks again.
                    if (!string.IsNullOrEmpty(UserListDataText)) _UserListJson = new Json(UserListDataText);
                }

                return _UserListJson;
            }
        }

        public static List<Class> UserList
        {
            get
            {
                if (_UserList is null)
                {
                    // Nothing is built while the Json is null, so the property returns null until
                    // a load succeeds.
                    if (UserListJson is object)
                    {
                        UserListCache _UserDataDalCache = new UserListCache();

                        ArrayList classList = (ArrayList)UserListJson.GetValue("classList");
                        // Each element is cast to NameArray and every field is trimmed.
                        foreach (NameArray item in classList)
                        {
                            ClassRecord classRecord = new ClassRecord();
                            classRecord.SetClassId(item["id"].ToString().Trim());
                            classRecord.name = item["name"].ToString().Trim();
                            _UserDataDalCache._ClassList.Add(classRecord);
                        }

                        ArrayList teacherList = (ArrayList)UserListJson.GetValue("teacherList");
                        foreach (NameArray item in teacherList)
                        {
                            TeacherRecord teacherRecord = new TeacherRecord();
                            teacherRecord.SetUserId(item["uid"].ToString().Trim());
                            teacherRecord.name = item["name"].ToString().Trim();
                            // The "id" key on a teacher entry holds a class id, not the teacher's
                            // own id, which comes from "uid".
                            teacherRecord.SetClassId(item["id"].ToString().Trim());
                            _UserDataDalCache._TeacherList.Add(teacherRecord);
                        }

                        ArrayList studentList = (ArrayList)UserListJson.GetValue("studentList");
                        foreach (NameArray item in studentList)
                        {
                            StudentRecord studentRecord = new StudentRecord();
                            studentRecord.SetUserId(item["uid"].ToString().Trim());
                            studentRecord.name = item["name"].ToString().Trim();
                            studentRecord.SetClassId(item["id"].ToString().Trim());
                            // A student's "id" likewise names the class the student belongs to.
                            _UserDataDalCache._StudentList.Add(studentRecord);
                        }

                        // The result is created only after all three arrays have been read, so an
                        // exception while parsing leaves _UserList null and the next access
                        // retries.
                        _UserList = new List<Class>();

                        foreach (ClassRecord item in _UserDataDalCache._ClassList)
                        {
                            Class newClass;
                            _UserList.Add(newClass = new Class() { ClassID = item.GetClassId(), ClassName = item.name })
;

                            newClass.TeacherList = new List<User>();
                            // Each class scans the whole teacher list: with classes A and B and
                            // teacher T whose id is A, T appears only under A. A person whose
                            // class id matches no class appears in no class, and one listed under
                            // several ids appears in each matching class.
                            foreach (TeacherRecord teacher in _UserDataDalCache._TeacherList.Where(v => v.GetClassId() == item.GetClassId()))
                            {
                                newClass.TeacherList.Add(new User() { UserID = teacher.GetUserId(), UserName = teacher.name });
                            }

                            newClass.StudentList = new List<User>();
                            // Students are matched the same way, so the cost is classes times
                            // people for each of the two lists.
                            foreach (StudentRecord student in _UserDataDalCache._StudentList.Where(v => v.GetClassId() == item.GetClassId()))
                            {
                                newClass.StudentList.Add(new User() { UserID = student.GetUserId(), UserName = student.name });
                            }

                        }
                    }
                }

                // The built list is shared: callers get the same instance each time, and it is
                // never rebuilt.
                return _UserList;
            }
        }
    }
}
