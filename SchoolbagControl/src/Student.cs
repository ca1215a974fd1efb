using SchoolbagControl.Common;

namespace SchoolbagControl
{
    /// <summary>
    /// Plain data record with no validation. Unset strings stay null and Age stays 0.
    /// </summary>
    public class Student
    {
        /// <summary>
        /// 身份证
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }

        /// <summary>
        /// 年龄
        /// </summary>
        public int Age { get; set; }

        /// <summary>
        /// 家长姓名
        /// </summary>
        public string ParentName { get; set; }

        /// <summary>
        /// 家长电话
        /// </summary>
        public string ParentPhone { get; set; }

        /// <summary>
        /// 班级Code
        /// </summary>
        public string ClassCode { get; set; }
    }
}
