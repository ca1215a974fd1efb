/*
 * An envelope pairing Headers2 and Body2; the constructor creates both, so subclasses can fill the
 * body right away.
 */
namespace SchoolbagControl.Model.ServiceData.Base
{
    public class RequestHeart2
    {
        public RequestHeart2()
        {
            body = new Body2();
            headers = new Headers2();
        }

        public Headers2 headers { get; set; }
        public Body2 body { get;  set; }
    }
}
