using SchoolbagControl.Model.ServiceData.Base;
using System;
using System.Collections.Generic;

namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// Activation request parameters. Fields default to empty strings and lists, never null, and
    /// birthday defaults to the current local date.
    /// </summary>
    public class ActivationParam : Headers2.Paramters
    {
        public string randomId = "";
        /// <summary>
        /// 学期
        /// </summary>
        public string semesterId = "";

        /// <summary>
        /// 账号
        /// </summary>
        public string account = "";

        /// <summary>
        /// 账号
        /// </summary>
        public string userId_P = "";
        /// <summary>
        /// 密码
        /// </summary>
        public string password = "";
        /// <summary>
        /// 确认密码
        /// </summary>
        public string confirmPassword = "";
        /// <summary>
        /// Organisation code; empty unless set.
        /// </summary>
        public string orgAccount = "";
        /// <summary>
        /// 身份证号
        /// </summary>
        public string idCard = "";
        public string name = "";
        public string userId = "";
        /// <summary>
        /// 用户类型（0-教师，1-学生）
        /// </summary>
        public string userType = "";

        /// <summary>
        /// 生日（格式yyyy-MM-dd）
        /// </summary>
        public string birthday = DateTime.Now.ToString("yyyy-MM-dd");
        /// <summary>
        /// 邮箱
        /// </summary>
        public string mail = "";
        /// <summary>
        /// 手机号码
        /// </summary>
        public string cellphone = "";
        /// <summary>
        /// 入职日期（格式yyyy-MM-dd）
        /// </summary>
        public string enterSchoolDate = "";
        /// <summary>
        /// 班级ID列表
        /// </summary>
        public List<string> classIdList = new List<string>();
        /// <summary> 
        /// 教师职责信息
        /// </summary>
        public List<teacherDutyMap> teacherDutyMapList = new List<teacherDutyMap>();
        /// <summary>
        /// 科目信息
        /// </summary>
        public List<subjectMap> subjectMapList = new List<subjectMap>();


        /// <summary>
        /// 科目映射
        /// </summary>
        public class subjectMap
        {
            /// <summary>
            /// 班级ID
            /// </summary>
            public int classId = 0;
            /// <summary>
            /// 科目ID列表
            /// </summary>
            public List<int> subjectIds = new List<int>();
        }
        /// <summary>
        /// One entry per class: classId and that class's teacher duty code, both 0 by default.
        /// </summary>
        public class teacherDutyMap
        {
            /// <summary>
            /// 班级ID
            /// </summary>
            public int classId = 0;
            /// <summary>
            /// 班级对应的教师职责
            /// </summary>
            public int teacherDuty = 0;
        }
       
    }
}
