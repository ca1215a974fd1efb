/*
 * Describes the response to user validation. It extends RequestHeart2 and places a
 * ValitateUserInfo in body.content. That class holds the account, identity and contact details,
 * the organization chain from province to school, and lists of school stages, teacher duties and
 * subjects. The nested map classes hold those lists' key and value pairs.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseValitateUserInfo : SchoolbagControl.Model.ServiceData.Base.RequestHeart2
    {
        /// <summary>
        /// Puts an empty ValitateUserInfo into body.content so a new response carries the nested
        /// type from the start. This depends on the base constructor having created body; otherwise
        /// this line throws a NullReferenceException.
        /// </summary>
        public ResponseValitateUserInfo()
        {
            body.content = new ValitateUserInfo();
        }

        /// <summary>
        /// User profile returned by validation, with userType as an int code and the province,
        /// city, district and school organizations each given as an ID and a name.
        /// </summary>
        public class ValitateUserInfo
        {
            /*随机ID*/
            public string randomId
            {
                get;
                set;
            }
            /*用户账户*/
            public string account
            {
                get;
                set;
            }
            /*教育局账户*/
            public string orgAccount
            {
                get;
                set;
            }
            /*身份证*/
            public string idCard
            {
                get;
                set;
            }
            /*用户ID*/
            public string userId
            {
                get;
                set;
            }
            /*用户类型*/
            public int userType
            {
                get;
                set;
            }
            /*用户邮箱*/
            public string mail
            {
                get;
                set;
            }
            /*用户手机*/
            public string cellphone
            {
                get;
                set;
            }
            /*学段Map*/
            public List<semesterMap> semesterMapList
            {
                // semesterMapList, teacherDutyMapList and subjectMapList stay null until assigned;
                // nothing here creates them.
                get;
                set;
            }
            /*班级*/
            public string classMapList
            {
                // Unlike the other ...MapList members, classMapList is a single string, not a
                // list.
                get;
                set;
            }
            /*教师职务列表*/
            public List<teacherDutyMap> teacherDutyMapList
            {
                get;
                set;
            }
            /*教师科目Map*/
            public List<subjectMap> subjectMapList
            {
                get;
                set;
            }
            /*生日*/
            public string birthday
            {
                get;
                set;
            }
            /*省组织ID*/
            public string Province_org_id
            {
                get;
                set;
            }
            /*省组织名称*/
            public string Province_org_name
            {
                get;
                set;
            }
            /*市组织id*/
            public string City_Org_id
            {
                get;
                set;
            }
            /*市组织名称*/
            public string City_Org_name
            {
                get;
                set;
            }
            /*区国家id*/
            public string district_Org_id
            {
                get;
                set;
            }
            /*区国家名称*/
            public string district_Org_name
            {
                get;
                set;
            }
            /*学校ID*/
            public string School_Org_id
            {
                get;
                set;
            }
            /*学校名称*/
            public string School_Org_name
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One school stage entry: an int key paired with its string label.
        /// </summary>
        public class semesterMap
        {
            public string val
            {
                get;
                set;
            }

            public int key
            {
                get;
                set;
            }
        }

        /// <summary>
        /// One subject entry pairing an int subjectId with its name.
        /// </summary>
        public class subjectMap
        {
            public string subjectName
            {
                get;
                set;
            }

            public int subjectId
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Same int key and string val shape as semesterMap, kept as a separate type for teacher
        /// duties.
        /// </summary>
        public class teacherDutyMap
        {
            public string val
            {
                get;
                set;
            }

            public int key
            {
                get;
                set;
            }
        }
    }
}
