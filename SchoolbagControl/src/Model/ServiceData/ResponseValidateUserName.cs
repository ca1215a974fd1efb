/*
 * Declares a response class with no members of its own beyond what its base class provides.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseValidateUserName : Base.RequestHeart2
    {
    }
}
