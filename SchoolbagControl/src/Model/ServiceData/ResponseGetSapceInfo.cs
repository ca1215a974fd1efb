/*
 * Response shape that declares its own headers and body instead of deriving from RequestHeart; the
 * constructor creates body and leaves headers null.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseGetSapceInfo
    {
        public class Paramters : Headers.Paramters
        {
            public string sybmol = "";
            public string pwd = "";
        }


        public ResponseGetSapceInfo()
        {
            body = new Body();
        }

        #region
        /// <summary>
        /// 请求头
        /// </summary>
        public Headers headers { get; set; }

        /// <summary>
        /// 返回的body
        /// </summary>
        public Body body { get; set; }
        #endregion
    }
}
