/*
 * Response to a password validation request. The constructor puts a ValidateClient into the
 * inherited body's content, so readers find randomId, userId and the success flag there.
 */
using System;
using SchoolbagControl.Model.ServiceData.Base;

namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 获取密码验证的返回结果
    /// </summary>
    public class ResponseGetPwdValidateClient : SchoolbagControl.Model.ServiceData.Base.RequestHeart2
    {
        public ResponseGetPwdValidateClient()
        {
            body.content = new ValidateClient();
        }
        
        
        public class ValidateClient
        {
            public string randomId { get; set; }		
            public string userId { get; set; }
            /// <summary>
            /// 成功、失败
            /// </summary>
            public Boolean success { get; set; }
            public ValidateClient() { }
        }

    }
}
