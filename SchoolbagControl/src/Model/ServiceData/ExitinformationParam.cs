/*
 * Request parameters adding CASTGC, CASPRIVACY and account to those of Headers.Paramters.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ExitinformationParam : Headers.Paramters
    {
        public string CASTGC { get; set; }
        public string CASPRIVACY { get; set; }
        public string account { get; set; }   
    }
}
