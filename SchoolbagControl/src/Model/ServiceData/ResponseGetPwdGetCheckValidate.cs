/*
 * Response for a validation-code check whose body content is a GetCheckValidate carrying a random
 * ID, a user ID and a success flag.
 */
namespace SchoolbagControl.Model.ServiceData
{
    public class ResponseGetPwdGetCheckValidate: SchoolbagControl.Model.ServiceData.Base.RequestHeart2
    {
        public ResponseGetPwdGetCheckValidate()
        {
            // Needs body to exist already; the base RequestHeart2 constructor runs first and must
            // have created it.
            body.content = new GetCheckValidate();
        }
        public class GetCheckValidate
        {
            /// <summary>
            /// 验证码id
            /// </summary>
            public string randomId { get; set; }
            /// <summary>
            /// 用户id
            /// </summary>
            public string userId { get; set; }
            /// <summary>
            /// 是否有效
            /// </summary>
            public bool success { get; set; }
        }
    }
}
