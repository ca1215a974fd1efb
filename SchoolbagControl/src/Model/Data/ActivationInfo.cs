/*
 * Plain data holder for a user's identity, login credentials, user type, random code, semester id,
 * classes and subjects. It has no logic, so every value is whatever a caller assigns, and both
 * lists stay null until they are set.
 */
using System.Collections.Generic;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Model.Data
{
    public class ActivationInfo
    {
        public string JobNumber { get; set; }
        public string IDNumber { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string ID { get; set; }
        public string userId_P { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public UserType UserType { get; set; }
        /// <summary>
        /// 随机码
        /// </summary>
        public string randomId { get; set; }

        /// <summary>
        /// 学期id
        /// </summary>
        public string semesterId { get; set; }

        /// <summary>
        /// 用户班级
        /// </summary>
        public List<Classes> UserClasses { get; set; }

        /// <summary>
        /// 用户学科
        /// </summary>
        public List<LessonInfo> UserLesson { get; set; }

    }
}
