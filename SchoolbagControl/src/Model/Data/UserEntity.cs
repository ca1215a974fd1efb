/*
 * User record combining account and login names, password, user type, ticket and CAS values,
 * school, email, subject, semester, an activation flag and the user's classes. It is plain data
 * with no validation, so every field holds whatever the caller stores.
 */
using System.Collections.Generic;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 用户实体
    /// </summary>
    public class UserEntity
    {
        /// <summary>
        /// Only UserClasses has an explicit backing field, but its accessors just read and write
        /// this field, so it behaves like the auto-properties around it.
        /// </summary>
        private List<UserClasses> _UserClasses;
        public string ID { get; set; }
        public string Account { get; set; }
        public string Name { get; set; }
        public string LoginName { get; set; }
        public string Password { get; set; }
        public UserType UserType { get; set; }
        public string UserTicket { get; set; }
        public string CasPrivacy { get; set; }
        public string Castgc { get; set; }
        public string School { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Semester { get; set; }
        public int IsActivaed { get; set; }
        public List<UserClasses> UserClasses
        {
            get
            {
                return _UserClasses;
            }
            set
            {
                _UserClasses = value;
            }
        }
    }
}
