using System.Collections.Generic;

namespace SchoolBag.Common.Entity
{
    /// <summary>
    /// 班级实体类.
    /// </summary>
    public class Class
    {
        /// <summary>
        /// 班级ID.
        /// </summary>
        public string ClassID { get; set; }

        /// <summary>
        /// 班级名称.
        /// </summary>
        public string ClassName { get; set; }

        /// <summary>
        /// 老师.
        /// </summary>
        public List<User> TeacherList { get; set; }

        /// <summary>
        /// 学生.
        /// </summary>
        public List<User> StudentList { get; set; }
    }
}
