/*
 * Holds three nested record types, for a class, a subject and a user's id with account status. The
 * outer class declares no members of its own and only groups these names.
 */
using SchoolbagControl.Model.Data;
namespace SchoolbagControl.Model.ServiceData
{
    public class ReponseOrgans
    {
        public class ClassInfo
        {
            public string class_id { get; set; }
            public string class_name { get; set; }
        }
        public class TeacherSubjectInfo
        {
            public string subject_id { get; set; }
            public string subject_name { get; set; }
        }



        public class UserInfo
        {
            public string user_id { get; set; }
            public string Account_status { get; set; }
        }
    }
}
