/*
 * Login parameters as a Headers.Paramters subtype; symbol and pwd start as empty strings, not
 * null.
 */
using SchoolbagControl.Model.ServiceData.Base;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Model.ServiceData
{
    public class LoginParam : Headers.Paramters
    {
        public string symbol = "";
        public string pwd = "";
    }
}
