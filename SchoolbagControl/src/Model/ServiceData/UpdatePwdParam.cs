/*
 * Extends the inherited header parameters with an account and two password strings, pwd and
 * oldPwd.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class UpdatePwdParam: Headers2.Paramters
    {
        public string account { get; set; }
        public string pwd { get; set; }
        public string oldPwd { get; set; }
    }
}
