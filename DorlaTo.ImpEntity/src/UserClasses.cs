using System.Collections.Generic;

namespace DorlaTo.ImpEntity {
    /// <summary>
    /// 用户的班级
    /// </summary>
    public class UserClasses:BaseEntity {

        /// <summary>
        /// 班级所有的老师
        /// </summary>
        public List<UserEntity> AllTeachers {
            // Both teacher and student lists start null; callers must create them before adding.
            get;
            set;
        }

        /// <summary>
        /// 班级所有的学生
        /// </summary>
        public List<UserEntity> AllStudents {
            get;
            set;
        }
    }
}
