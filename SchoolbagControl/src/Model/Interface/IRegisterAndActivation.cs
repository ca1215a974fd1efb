/*
 * Declares five calls for activation and password recovery that return their results directly.
 * Three take an ActivationInfo, while ValidateClientAction and ResetPwdAction take a userID and a
 * randomId string and return nested types from ServiceData.
 */
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.ServiceData;

namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 注册、实名激活与找回密码 (RegisterAndActivationService).
    /// </summary>
    public interface IRegisterAndActivation
    {
        ResponseHeader ActivationAction(ActivationInfo ai);

        UserValidate ValidateAction(ActivationInfo ai);

        ResponseGetPwdGetCheckValidate.GetCheckValidate GetValidateAction(ActivationInfo ai);

        ResponseGetPwdValidateClient.ValidateClient ValidateClientAction(string userID, string clientSN, string randomId);

        ResponseGetPwdUpdate.PwdUpdate ResetPwdAction(string userID, string pwd, string randomId);
    }
}
