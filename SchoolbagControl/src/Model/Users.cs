/*
 * User model with name, password, email and UserType; the two-argument constructor sets only name
 * and password, leaving Email null and UType at its default.
 */
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.Model
{
    /// <summary>
    /// 用户对象
    /// </summary>
    public class Users
    {
        public Users(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }
        public Users() { }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Email { get; set; }
        public UserType UType { get; set; }
    }
}
