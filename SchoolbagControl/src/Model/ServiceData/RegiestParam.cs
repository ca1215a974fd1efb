/*
 * Registration request parameters held as public fields; each defaults to an empty string except
 * sex, which starts as "0".
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class RegiestParam : Headers.Paramters
    {
        public string account = "";
        public string pwd = "";
        public string sex = "0";
        public string realName = "";
        public string idCard = "";
        public string email = "";
    }
}
