/*
 * Response model for class information: a RequestHeart whose body.content.result is replaced in
 * the constructor with a Classinfor holding teacher, student and class lists. TeacherInfo,
 * StudentInfo and ClassInfo are flat records whose properties are all strings, including dates,
 * counts and status fields, so callers must parse them before using them as numbers or dates.
 * Property names stand as written, with mixed casing such as Account_status beside account_type.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.ServiceData
{
    public class ReponseClassinfor : RequestHeart
    {
        /// <summary>
        /// Relies on the base constructor having already created body and body.content. It swaps
        /// the result for an empty Classinfor whose three lists start out null.
        /// </summary>
        public ReponseClassinfor()
        {
            this.body.content.result = new Classinfor();
        }

        /// <summary>
        /// Result payload; each of its lists stays null until it is filled.
        /// </summary>
        public class Classinfor : ContentBase
        {
            public List<TeacherInfo> teacherInfo { get; set; }
            public List<StudentInfo> studentInfo { get; set; }
            public List<ClassInfo> classInfo { get; set; }
           
        }
        /// <summary>
        /// One teacher account row that combines user and organisation fields with teaching fields.
        /// The fields teacher_id, class_id, duty, subject_id and subject_name tie the row to one
        /// class and subject.
        /// </summary>
        public class TeacherInfo
        {
            public string user_id { get; set; }
            public string Account_status { get; set; }
            public string Initpwd { get; set; }
            public string Password { get; set; }
            public string org_account { get; set; }
            public string account { get; set; }
            public string cellphone { get; set; }
            public string name { get; set; }
            public string mail { get; set; }
            public string First_login { get; set; }
            public string user_type { get; set; }
            /// <summary>
            /// Dates such as created_date and last_login_date are kept as raw strings, with no
            /// format applied here.
            /// </summary>
            public string created_date { get; set; }
            public string acitive_date { get; set; }
            public string last_login_date { get; set; }
            public string login_times { get; set; }
            /// <summary>
            /// Like the other count-like fields, banlance and login_times are strings and need
            /// parsing before any arithmetic.
            /// </summary>
            public string banlance { get; set; }
            public string City_Org_id { get; set; }
            public string City_Org_name { get; set; }
            public string district_Org_id { get; set; }
            public string district_Org_name { get; set; }
            public string School_Org_id { get; set; }
            public string School_org_name { get; set; }
            public string Province_org_id { get; set; }
            public string Province_org_name { get; set; }
            public string account_type { get; set; }
            public string del { get; set; }
           
            public string sys_user_name { get; set; }
            public string mail_valid { get; set; }
            public string cellphone_valid { get; set; }
            public string idcard { get; set; }
            public string modify_time { get; set; }
            public string is_public { get; set; }
            public string user_action_status { get; set; }
            public string enable_status { get; set; }
            public string teacher_id { get; set; }
            public string class_id { get; set; }
            public string duty { get; set; }
            public string subject_id { get; set; }
            public string subject_name { get; set; }
            public string class_name { get; set; }
       
        }

        /// <summary>
        /// One student row with the same account and organisation fields as TeacherInfo, plus
        /// class, grade and semester IDs and names. It has no teacher_id, duty or subject fields.
        /// </summary>
        public class StudentInfo
        {
            public string user_id { get; set; }
            public string birthday { get; set; }
            public string nick { get; set; }
            public string sex { get; set; }
            public string Enter_school_date { get; set; }
            public string class_id { get; set; }
            public string grade_id { get; set; }
            public string del { get; set; }
            public string semester_name { get; set; }
            public string semester_id { get; set; }
            public string grade_name { get; set; }
            public string class_name { get; set; }
            public string Account_status { get; set; }
            public string Initpwd { get; set; }
            public string Password { get; set; }
            public string org_account { get; set; }
            public string account { get; set; }
            public string cellphone { get; set; }
            public string name { get; set; }
            public string mail { get; set; }
            public string First_login { get; set; }
            public string user_type { get; set; }
            public string created_date { get; set; }
            public string acitive_date { get; set; }
            public string last_login_date { get; set; }
            public string login_times { get; set; }
            public string banlance { get; set; }
            public string City_Org_id { get; set; }
            public string City_Org_name { get; set; }
            public string district_Org_id { get; set; }
            public string district_Org_name { get; set; }
            public string School_Org_id { get; set; }
            public string School_org_name { get; set; }
            public string Province_org_id { get; set; }
            public string Province_org_name { get; set; }
            public string account_type { get; set; }
            public string sys_user_name { get; set; }
            public string mail_valid { get; set; }
            public string cellphone_valid { get; set; }
            public string idcard { get; set; }
            public string modify_time { get; set; }
            public string is_public { get; set; }
            public string user_action_status { get; set; }
            public string enable_status { get; set; }

        }

        /// <summary>
        /// One class row linking class_id and class_name to its school, section, grade and creator.
        /// Its class_id and grade_id use the same field names as those in StudentInfo.
        /// </summary>
        public class ClassInfo
        {
            public string class_id { get; set; }
            public string class_name { get; set; }
            public string school_org_id { get; set; }
            public string school_org_name { get; set; }
            public string create_date { get; set; }
            public string del { get; set; }
            public string creator { get; set; }
            public string creator_name { get; set; }
            public string section_name { get; set; }
            public string section_id { get; set; }
            public string grade_name { get; set; }
            public string grade_id { get; set; }
            public string nick { get; set; }
        }
    }
}
