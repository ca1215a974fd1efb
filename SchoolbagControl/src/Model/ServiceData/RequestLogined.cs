/*
 * Request envelope pairing headers with a body. The constructor creates the body but leaves
 * headers null until a caller assigns them.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class RequestLogined
    {
        public RequestLogined()
        {
            this.body = new Body();
        }
        public Headers headers { get; set; }
        public Body body { get; set; }

        public class Paramters : Headers.Paramters
        {
            public string sybmol = "";

        }
    }
}
