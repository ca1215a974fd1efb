/*
 * Wraps an account-name check request as headers plus a body. The constructor creates the body and
 * leaves headers null until they are assigned.
 */
namespace SchoolbagControl.Model.ServiceData
{
       public class RequestCheckName
    {
        /// <summary>
        /// 用户名
        /// </summary>
        public class Paramters : Headers.Paramters
        {
            public string account = "";
        }

           public RequestCheckName()
        {
            body = new Body();
        }

           public Headers headers { get; set; }

           public Body body { get; set; }
    }
}
