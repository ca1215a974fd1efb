/*
 * Data shapes for user services: a response listing a user's classes, subjects and account record,
 * a response carrying a CASTGC value on exit, and the parameters of a password change. Each
 * response constructor puts a typed content object into the inherited body, so body.content
 * already has the expected concrete type once the object is built.
 */
using SchoolbagControl.Model.ServiceData.Base;

namespace SchoolbagControl.Model.ServiceData
{
    #region 获取用户学科班级

    public class ResponseUserOragns: RequestHeart2
    {
        public ResponseUserOragns()
        {
            // body comes from RequestHeart2; assigning a new UserOragnsContent here fixes the
            // concrete content type for this response.
            body.content = new UserOragnsContent();
        }
        public class UserOragnsContent : ContentBase
        {
            /// <summary>
            /// Class and subject lists plus the account record below; teacherInfo and studentInfo
            /// share the UserSubjectInfo shape of id and name.
            /// </summary>
            public TeacherClassInfo[] teacherClassInfo { get; set; }
            public UserSubjectInfo[] studentInfo { get; set; }
            public UserSubjectInfo[] teacherInfo { get; set; }
            public SysUserInfo sysUser { get; set; }
        }

        public class SysUserInfo
        {
            public int user_id { get; set; }
            public int Account_status { get; set; }
            public string Initpwd { get; set; }
            public string Password { get; set; }
            public string org_account { get; set; }
            public string account { get; set; }
            public string cellphone { get; set; }
            public string name { get; set; }
            public string mail { get; set; }
            /// <summary>
            /// Declared as object, like Province_org_name and sys_user_name, so these members
            /// accept any value shape, unlike the typed fields around them.
            /// </summary>
            public object First_login { get; set; }
            public int user_type { get; set; }
            public string created_date { get; set; }
            public string acitive_date { get; set; }
            public string last_login_date { get; set; }
            public int login_times { get; set; }
            public int banlance { get; set; }
            public int City_Org_id { get; set; }
            public string City_Org_name { get; set; }
            public int district_Org_id { get; set; }
            public string district_Org_name { get; set; }
            public int School_Org_id { get; set; }
            public string School_org_name { get; set; }
            public int Province_org_id { get; set; }
            public object Province_org_name { get; set; }
            public int account_type { get; set; }
            public bool del { get; set; }
            public object sys_user_name { get; set; }
            public bool mail_valid { get; set; }
            public bool cellphone_valid { get; set; }
        }

        public class TeacherClassInfo
        {
            public string class_id { get; set; }
            public string class_name { get; set; }
        }

        public class UserSubjectInfo
        {
            public string subject_id { get; set; }
            public string subject_name { get; set; }
        }
        
    }
    #endregion
    /// <summary>
    /// 退出信息
    /// </summary>
    public class ResponseExitinformation : RequestHeart
    {
        public ResponseExitinformation()
        {
            // Same pattern as ResponseUserOragns but on the RequestHeart base, with content
            // holding only CASTGC.
            body.content = new ExitinformatContent();
        }
        public class ExitinformatContent : ContentBase
        {
            public string CASTGC { get; set; }
        }
    }
    #region 修改密码
    /// <summary>
    /// Password-change parameters added to Headers2.Paramters; all four values, including userId,
    /// are carried as strings.
    /// </summary>
    public class GetPwdUpdateParam : Headers2.Paramters
    {
        public string userId { get; set; }

        public string password { get; set; }

        public string randomId { get; set; }

        public string confirmPassword { get; set; }
    }
    #endregion
}
