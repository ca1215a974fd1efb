using System.Collections.Generic;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// Bundles everything a validation returns: header, user, organization, classes, lessons and
    /// semesters.
    /// </summary>
    public class UserValidate
    {
     
        /// <summary>
        /// Every list here stays null until the caller fills it.
        /// </summary>
        public List<Classes> UserClasses { get; set; }

        /// <summary>
        /// 机构信息
        /// </summary>
        public Organization UserOrgan { get; set; }
        public UserType UserType { get; set; }
        /// <summary>
        /// 随机数
        /// </summary>

        public string randomId { get; set; }

        /// <summary>
        /// 用户学科
        /// </summary>
        public List<LessonInfo> UserLessones { get; set; }

        /// <summary>
        ///  用户学期
        /// </summary>
        public List<Semester> UserSemester { get; set; }

        /// <summary>
        /// 用户基本信息
        /// </summary>
        public UserEntity UserInfo { get; set; }

        /// <summary>
        /// 协议返回头
        /// </summary>
        public ResponseHeader ResponseHeader { get; set; }
    }
}
