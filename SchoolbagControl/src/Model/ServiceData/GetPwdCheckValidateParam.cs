/*
 * Request parameters adding an email field, built on Headers2.Paramters rather than
 * Headers.Paramters.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class GetPwdCheckValidateParam : Headers2.Paramters
    {
        public string email { get; set; }    
    }
}
