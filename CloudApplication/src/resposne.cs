/*
 * Plain holder of a success flag and a message, the same pair CloudUpload returns under the
 * "result" and "msg" dictionary keys.
 */
namespace CloudApplication
{
    class resposne
    {
        private bool result;                        //回显结果
        private string responseMsg;                 //请求id或错误码

        public bool Result
        {
            get { return result; }                              //判断请求是否成功
            set { result = value; }
        }

        public string ResponseMsg
        {
            get { return responseMsg; }                         //请求id或错误码
            set { responseMsg = value; }
        }

    }
}
