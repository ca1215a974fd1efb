/*
 * Response model for the password-update check. The constructor sets the inherited body.content to
 * a PwdUpdate instance, whose only field is the success flag.
 */
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 获取用户密码修改
    /// </summary>
    public class ResponseGetPwdUpdate : Base.RequestHeart2
    {
        public ResponseGetPwdUpdate()
        {
            this.body.content = new PwdUpdate();
        }
        public class PwdUpdate
        {
            /// <summary>
            /// true 计划1个月需要修改
            /// </summary>
            public bool success { get; set; }
        }
    }
}
