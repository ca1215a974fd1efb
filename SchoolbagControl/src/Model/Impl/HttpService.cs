/*
 * Fetches a user's organization info from a remote service by organization account: the request is
 * serialized to JSON, sent as a form-style POST body, and the reply text is parsed back into
 * ResponseUserOragns.
 */
using SchoolbagControl.Model.Interface;
using System.Configuration;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Model.Impl
{
    public class HttpService
    {
        /// <summary>
        /// Read once from the application settings when the class is first used; a missing
        /// "serviceURL" key leaves this null.
        /// </summary>
        private static readonly string ServiceURI = ConfigurationManager.AppSettings["serviceURL"];

        /// <summary>
        /// One serializer per instance is used both to build the request body and to parse the
        /// response.
        /// </summary>
        private System.Web.Script.Serialization.JavaScriptSerializer jsss = new System.Web.Script.Serialization.JavaScriptSerializer();

        public ResponseUserOragns GetUserOragns(string orgAccount)
        {
            RequestHeart req = new RequestHeart();
            req.headers.paramters = new UserOragnsParam() { orgAccount = orgAccount };
            // The body has the form "serviceId=user_getUserInfoByOrgAccount&param=<json of req>".
            string param = string.Format("serviceId=user_getUserInfoByOrgAccount&param={0}", jsss.Serialize(req));
            // The raw response string from the POST is deserialized and returned as is, with no
            // check of its status fields.
            ResponseUserOragns res = jsss.Deserialize<ResponseUserOragns>(WPFSparkClient.HttpUtils.SendPostRequest(ServiceURI, param));
            return res;
        }
    }
}
