/*
 * Wraps the account web service calls for registration, user name and email checks, two-step
 * activation, password change and three-step password recovery. Every method follows one pattern:
 * it fills a parameter object and puts it in a request's headers.paramters. It then serializes the
 * request with JavaScriptSerializer, POSTs it as a serviceId/param form string, deserializes the
 * reply and reads body.content, usually as a dictionary. Registration and activation calls go to
 * ConfigHelper.ServiceURI, while password calls go to ConfigHelper.UserURI. Each method catches
 * its own errors and turns them into a result instead of throwing: ResponseHeader methods report a
 * MsgState, and the recovery methods return null.
 */
using System;
using System.Collections.Generic;
using SchoolbagControl.ViewModel;
using System.Web.Script.Serialization;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.Model.ServiceData.Base;
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.Impl
{
    /// <summary>
    /// Holds no fields, so each call builds its own request and serializer and calls do not share
    /// state.
    /// </summary>
    public class RegisterAndActivationService : IRegisterAndActivation
    {

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public ResponseHeader RegisterAction(ActivationInfo ai)
        {
            // Any failure, from the POST to a missing field in the reply, lands in the catch and
            // is reported as MsgState.Exception with a cannot-connect message.
            try
            {
                RequestHeart request = new RequestHeart();
                RegiestParam registerParam = new RegiestParam();
                registerParam.account = ai.UserName;
                registerParam.email = ai.Email;
                registerParam.idCard = ai.IDNumber;
                registerParam.pwd = ai.Password;
                // realName is always sent empty and sex always as "0"; nothing from ActivationInfo
                // is used for them.
                registerParam.realName = "";
                registerParam.sex = "0";
                request.headers.paramters = registerParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string registerStr = javaScriptSerializer.Serialize(request);

                // The serviceId selects the server operation; the serialized request follows as
                // the param value.
                string param = "serviceId=insertPortalUser&param=" + registerStr;

                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, param);
                // Only the serviceId and the reply are logged, not the request JSON that carries
                // the password.
                CommonHelp.Log("注册输入：serviceId=insertPortalUser");
                CommonHelp.Log("注册结果：" + content);
                ResponseRegiest responsePostData = javaScriptSerializer.Deserialize<ResponseRegiest>(content);
                ResponseHeader re = new ResponseHeader();
                int result = 0;

                // Convert.ToInt32 throws on a non-numeric result, which ends in the catch; 1 maps
                // to Success, 0 to Lost, and any other number returns a header with State and
                // Message left at their defaults.
                result = Convert.ToInt32(responsePostData.body.content.result);
                if (result == 1)
                {
                    re.State = MsgState.Success;
                    re.Message = "注册成功";
                }
                else if (result == 0)
                {
                    re.State = MsgState.Lost;
                    re.Message = "注册失败";
                }
                return re;
            }
            catch (Exception e)
            {
                CommonHelp.Log("注册Service", e);
                return new ResponseHeader() { State = MsgState.Exception, Message = "无法连接到服务器，请稍后再试！" };
            }
        }

        /// <summary>
        /// 检查用户名
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ResponseHeader CheckUserName(string name)
        {
            try
            {
                RequestHeart request = new RequestHeart();
                // Only the account name is sent.
                request.headers.paramters = new ValitateUserNameParam() { account = name };

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string ret = javaScriptSerializer.Serialize(request);
                string param = "serviceId=accountVerify&param=" + ret;

                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, param);
                ResponseValidateUserName responsePostData = javaScriptSerializer.Deserialize<ResponseValidateUserName>(content);
                // If content is not a dictionary, dc is null and the indexing below throws into
                // the catch.
                Dictionary<string, object> dc = responsePostData.body.content as Dictionary<string, object>;

                ResponseHeader re = new ResponseHeader();
                // Here "1" means the name is free (Success, no message) and "0" means it is taken;
                // any other value leaves the header at its defaults.
                if (dc["result"].ToString() == "1")
                {
                    re.State = MsgState.Success;
                }
                else if (dc["result"].ToString() == "0")
                {
                    re.State = MsgState.Lost;
                    re.Message = "用户名已存在";
                }
                return re;
            }
            catch (Exception e)
            {
                CommonHelp.Log("检查用户名Service", e);
                return new ResponseHeader() { State = MsgState.Exception, Message = "无法连接到服务器" };
            }
        }
        /// <summary>
        /// 检查邮箱
        /// </summary>
        /// <param name="Email"></param>
        /// <returns></returns>
        public ResponseHeader CheckUserEmail(string Email)
        {
            try
            {
                RequestHeart request = new RequestHeart();
                request.headers.paramters = new ValitateUserEmailParam() { email = Email };

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                string ret = javaScriptSerializer.Serialize(request);
                string param = "serviceId=emailVerify&param=" + ret;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, param);
                // Reuses the ResponseValidateUserName reply type, since only body.content is read.
                ResponseValidateUserName responsePostData = javaScriptSerializer.Deserialize<ResponseValidateUserName>(content);
                Dictionary<string, object> dc = responsePostData.body.content as Dictionary<string, object>;

                ResponseHeader re = new ResponseHeader();
                // The codes run the opposite way from CheckUserName: "0" means the email is free
                // and "1" that it is already used.
                if (dc["result"].ToString() == "0")
                {
                    re.State = MsgState.Success;
                }
                else if (dc["result"].ToString() == "1")
                {
                    re.State = MsgState.Lost;
                    re.Message = "邮箱已占用";
                }
                return re;
            }
            catch (Exception e)
            {
                CommonHelp.Log("检查邮箱Service", e);
                return new ResponseHeader() { State = MsgState.Exception, Message = "无法连接到服务器" };
            }
        }

        /// <summary>
        /// 激活
        /// </summary>
        /// <param name="ai"></param>
        /// <returns></returns>
        public ResponseHeader ActivationAction(ActivationInfo ai)
        {
            try
            {
                // Sends the same identity fields as ValidateAction (accountActivation_step1) plus
                // the account, password, class and subject data, to accountActivation_step2.
                RequestHeart2 request = new RequestHeart2();
                ActivationParam activationParam = new ActivationParam();
                activationParam.orgAccount = ai.JobNumber;
                activationParam.idCard = ai.IDNumber;
                activationParam.name = ai.Name;
                activationParam.userId_P = ai.userId_P;
                activationParam.mail = ai.Email;
                activationParam.userId = ai.ID;
                activationParam.account = ai.UserName;
                activationParam.password = ai.Password;
                // The password is sent again as its own confirmation, so both fields always match.
                activationParam.confirmPassword = ai.Password;
                // Teachers are sent userType "27" and students "26", the codes ValidateAction maps
                // back to these types; any other UserType sends neither a type nor a date. Only
                // students get enterSchoolDate, the local date in yyyy-MM-dd form.
                if (ai.UserType == UserType.Teacher)
                {
                    activationParam.userType ="27";
                }
                else if (ai.UserType == UserType.Student)
                {
                    activationParam.userType = "26";
                    activationParam.enterSchoolDate =DateTime.Now.ToString("yyyy-MM-dd");
                }

                activationParam.randomId = ai.randomId;
                activationParam.semesterId = ai.semesterId.ToString();

                // Each class adds three entries: its Id as-is to classIdList, a subjectMap with
                // its integer id and lesson ids, and a teacherDutyMap with duty 0. For class "12"
                // with lessons "3" and "5" that gives 12, {classId 12, subjectIds [3, 5]} and
                // {classId 12, teacherDuty 0}. A non-numeric id makes Convert.ToInt32 throw, which
                // is reported as a connection failure.
                if (ai.UserClasses != null && ai.UserClasses.Count > 0)
                {
                    foreach (Classes cs in ai.UserClasses)
                    {
                        activationParam.classIdList.Add(cs.Id);
                        ActivationParam.subjectMap map = new ActivationParam.subjectMap();
                        map.classId = Convert.ToInt32(cs.Id);
                        if (cs.LessonList != null && cs.LessonList.Count > 0)
                        {
                            foreach (LessonInfo li in cs.LessonList)
                            {
                                map.subjectIds.Add(Convert.ToInt32(li.ID));
                            }
                        }
                        // The map is added even when the class has no lessons, leaving subjectIds
                        // empty.
                        activationParam.subjectMapList.Add(map);
                        activationParam.teacherDutyMapList.Add(new ActivationParam.teacherDutyMap() { classId = Convert.ToInt32(cs.Id), teacherDuty = 0 });
                    }
                }
                request.headers.paramters = activationParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string activationStr = javaScriptSerializer.Serialize(request);

                string param = "serviceId=accountActivation_step2&param=" + activationStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, param);
                CommonHelp.Log("激活输入：serviceId=accountActivation_step2");
                CommonHelp.Log("激活结果：" + content);
                ResponseValidateUserName responsePostData = javaScriptSerializer.Deserialize<ResponseValidateUserName>(content);
                Dictionary<string, object> dc = responsePostData.body.content as Dictionary<string, object>;
                // A missing success key throws KeyNotFoundException into the catch; otherwise the
                // flag alone picks Success or Lost.
                bool success = Convert.ToBoolean(dc["success"]);
                ResponseHeader re = new ResponseHeader();
                if (success)
                {
                    re.Message = "激活成功";
                    re.State = MsgState.Success;
                }
                else
                {
                    re.Message = "激活失败";
                    re.State = MsgState.Lost;
                }
                return re;
            }
            catch (Exception e)
            {
                CommonHelp.Log("激活Service", e);
                return new ResponseHeader() { State = MsgState.Exception, Message = "无法连接到服务器，请稍后再试！" };
            }
        }

        /// <summary>
        /// 验证
        /// </summary>
        public UserValidate ValidateAction(ActivationInfo ai)
        {
            try
            {
                // Sends job number, ID number, name and userId_P; on success it returns the school
                // name, user type, classes, semesters, user id and randomId that the server holds
                // for that person.
                RequestHeart2 request = new RequestHeart2();
                ValitateUserInfoParam valitateParam = new ValitateUserInfoParam();
                valitateParam.orgAccount = ai.JobNumber;
                valitateParam.idCard = ai.IDNumber;
                valitateParam.name = ai.Name;
                valitateParam.userId_P = ai.userId_P;
                request.headers.paramters = valitateParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string validateStr = javaScriptSerializer.Serialize(request);
                string param = "serviceId=accountActivation_step1&param=" + validateStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, param);
                CommonHelp.Log("验证输入：serviceId=accountActivation_step1");
                CommonHelp.Log("验证结果：" + content);
                ResponseValitateUserInfo responsePostData = javaScriptSerializer.Deserialize<ResponseValitateUserInfo>(content);
                Dictionary<string, object> dca = responsePostData.body.content as Dictionary<string, object>;

                // When content is not a dictionary and is a string, the server's text becomes the
                // failure message; otherwise a fixed message reporting a failed real-name check is
                // used.
                if (dca == null)
                {
                    string msg = responsePostData.body.content as string;
                    UserValidate retUV = new UserValidate();
                    retUV.ResponseHeader = new ResponseHeader();
                    if (msg != null)
                        retUV.ResponseHeader.Message = msg;
                    else
                        retUV.ResponseHeader.Message = "实名制效验未通过！";
                    retUV.ResponseHeader.State = MsgState.Lost;
                    return retUV;
                }

                // Results 2 and 3 are refusals with their own messages (real-name check failed,
                // real-name user already taken); any other value goes on to parse the user data.
                int result = Convert.ToInt32(dca["result"]);
                if (result == 2)
                {
                    UserValidate retUV = new UserValidate();
                    retUV.ResponseHeader = new ResponseHeader();
                    retUV.ResponseHeader.Message = "实名制效验未通过！";
                    retUV.ResponseHeader.State = MsgState.Lost;
                    return retUV;
                }
                else if (result == 3)
                {
                    UserValidate retUV = new UserValidate();
                    retUV.ResponseHeader = new ResponseHeader();
                    retUV.ResponseHeader.Message = "实名用户已被占用！";
                    retUV.ResponseHeader.State = MsgState.Lost;
                    return retUV;
                }

                // A missing key throws here; a value of another type gives null, and the foreach
                // below then throws into the catch.
                object[] classMapList = dca["classMapList"] as object[];
                object[] semesterMapList = dca["semesterMapList"] as object[];

                UserValidate uv = new UserValidate();
                uv.UserOrgan = new Organization() { Name = dca["School_org_name"].ToString() };

                // 26 maps to Student and 27 to Teacher; any other code leaves UserType at its
                // default. UserLessones is filled only for teachers, from subjectMapList, and
                // stays unset for students.
                if (Convert.ToInt32(dca["userType"]) == 26)
                {
                    uv.UserType = UserType.Student;
                }
                else if (Convert.ToInt32(dca["userType"]) == 27)
                {
                    uv.UserType = UserType.Teacher;
                    object[] subjectMapList = dca["subjectMapList"] as object[];
                    uv.UserLessones = new List<LessonInfo>();
                    foreach (object o in subjectMapList)
                    {
                        Dictionary<string, object> dic = o as Dictionary<string, object>;
                        uv.UserLessones.Add(new LessonInfo() { ID = dic["subjectId"].ToString(), Name = dic["subjectName"].ToString() });
                    }
                }

                object rid;
                // randomId is optional: a missing or null value gives null instead of throwing.
                uv.randomId = dca.TryGetValue("randomId", out rid) && rid != null ? rid.ToString() : null;

                uv.UserClasses = new List<Classes>();
                foreach (Object o in classMapList)
                {
                    Dictionary<string, object> dic = o as Dictionary<string, object>;
                    // A null nick becomes an empty string, but classId and className must be
                    // present and non-null.
                    uv.UserClasses.Add(new Classes() { Id = dic["classId"].ToString(), Name = dic["className"].ToString(), Nick = dic["nick"] == null ? "" : dic["nick"].ToString() });
                }

                uv.UserSemester = new List<Semester>();
                foreach (Object o in semesterMapList)
                {
                    Dictionary<string, object> dic = o as Dictionary<string, object>;
                    // Semester entries arrive as key/val pairs, which become ID and Name.
                    uv.UserSemester.Add(new Semester() { ID = dic["key"].ToString(), Name = dic["val"].ToString() });
                }

                uv.UserInfo = new UserEntity();
                // userId must be present as a key but may be null.
                uv.UserInfo.ID = dca["userId"] == null ? null : dca["userId"].ToString();

                uv.ResponseHeader = new ResponseHeader();
                uv.ResponseHeader.State = MsgState.Success;

                return uv;
            }
            catch (Exception e)
            {
                // Every failure, including a malformed reply, is reported as MsgState.Exception
                // with the cannot-connect message.
                CommonHelp.Log("验证Service", e);
                UserValidate uv = new UserValidate();
                uv.ResponseHeader = new ResponseHeader();
                uv.ResponseHeader.Message = "无法连接到服务器，请稍后再试！";
                uv.ResponseHeader.State = MsgState.Exception;
                return uv;
            }
        }

        /// <summary>
        /// 找回密码重置密码
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public ResponseHeader UpdatePwdAction(string userName, string pwd, string oldPwd)
        {
            try
            {  
                // Changes a known user's password by sending the account, new password and old
                // password to user_modifyPwd.
                RequestHeart2 request = new RequestHeart2();
                UpdatePwdParam updatepwdParam = new UpdatePwdParam();
                updatepwdParam.account = userName;
                updatepwdParam.pwd = pwd;
                updatepwdParam.oldPwd = oldPwd;
                request.headers.paramters = updatepwdParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();
                string pwdStr = javaScriptSerializer.Serialize(request);
                string param = "serviceId=user_modifyPwd&param=" + pwdStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.UserURI, param);
                ResponseUpdatePwd responsePostData = javaScriptSerializer.Deserialize<ResponseUpdatePwd>(content);
                Dictionary<string, object> dc = responsePostData.body.content as Dictionary<string, object>;
                ResponseHeader re = new ResponseHeader();
                // The server's info text survives only on success; on failure it is replaced
                // below. A missing info or result key throws into the catch.
                re.Message = dc["info"].ToString();
                if (Convert.ToBoolean(dc["result"]))
                {
                    re.State = MsgState.Success;
                }
                else
                {
                    re.Message = "修改失败";
                    re.State = MsgState.Lost;
                }
                return re;
            }
            catch (Exception e)
            {
                CommonHelp.Log("找回密码重置密码", e);
                // Unlike the other ResponseHeader methods, failures here report Lost, not
                // Exception, so callers cannot tell a network error from a refused change.
                return new ResponseHeader() { Message = "修改失败", State = MsgState.Lost };
            }
        }

        /// <summary>
        /// 找回密码获取验证码
        /// </summary>
        public ResponseGetPwdGetCheckValidate.GetCheckValidate GetValidateAction(ActivationInfo ai)
        {
            try
            {
                // First recovery step: asks the server to generate a check code for the email. It
                // returns the success flag with userId and randomId, the same fields the two later
                // recovery calls take as parameters.
                RequestHeart2 request = new RequestHeart2();
                GetPwdCheckValidateParam checkValidateParam = new GetPwdCheckValidateParam();
                checkValidateParam.email = ai.Email;
                request.headers.paramters = checkValidateParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string validateStr = javaScriptSerializer.Serialize(request);
                string param = "serviceId=retrievePassword_genCheckValidateSN&param=" + validateStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.UserURI, param);

                ResponseGetPwdGetCheckValidate responsePostData = javaScriptSerializer.Deserialize<ResponseGetPwdGetCheckValidate>(content);
                Dictionary<string, object> dca = responsePostData.body.content as Dictionary<string, object>;

                // Null values give null ids and success false, but a missing key throws and makes
                // the method return null.
                return new ResponseGetPwdGetCheckValidate.GetCheckValidate()
                {
                    randomId = dca["randomId"] == null ? null : dca["randomId"].ToString(),
                    success = dca["success"] == null ? false : Convert.ToBoolean(dca["success"]),
                    userId = dca["userId"] == null ? null : dca["userId"].ToString()
                };
            }
            catch (Exception e)
            {
                CommonHelp.Log("找回密码获取验证码", e);
                // Null stands for any exception, so callers must check for it before reading the
                // result.
                return null;
            }
        }

        /// <summary>
        /// 找回密码验证验证码
        /// </summary>
        public ResponseGetPwdValidateClient.ValidateClient ValidateClientAction(string userID, string clientSN, string randomId)
        {
            try
            {
                // Second recovery step: sends clientSN with the userId and randomId; the reply
                // carries the same three fields as GetValidateAction.
                RequestHeart2 request = new RequestHeart2();
                GetPwdValidateClientParam validateClientParam = new GetPwdValidateClientParam();
                validateClientParam.clientSN = clientSN;
                validateClientParam.randomId = randomId;
                validateClientParam.userId = userID;
                request.headers.paramters = validateClientParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string validateStr = javaScriptSerializer.Serialize(request);
                string param = "serviceId=retrievePassword_validateClientSN&param=" + validateStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.UserURI, param);

                ResponseGetPwdValidateClient responsePostData = javaScriptSerializer.Deserialize<ResponseGetPwdValidateClient>(content);
                Dictionary<string, object> dca = responsePostData.body.content as Dictionary<string, object>;

                return new ResponseGetPwdValidateClient.ValidateClient()
                {
                    randomId = dca["randomId"] == null ? null : dca["randomId"].ToString(),
                    success = dca["success"] == null ? false : Convert.ToBoolean(dca["success"]),
                    userId = dca["userId"] == null ? null : dca["userId"].ToString()
                };
            }
            catch (Exception e)
            {
                CommonHelp.Log("找回密码验证验证码", e);
                return null;
            }
        }

        /// <summary>
        /// 找回密码重置密码
        /// </summary>
        public ResponseGetPwdUpdate.PwdUpdate ResetPwdAction(string userID, string pwd, string randomId)
        {
            try
            {
                // Last recovery step: sends the new password twice, as password and
                // confirmPassword, for the userId under the given randomId. Only the success flag
                // is returned, or null on any exception.
                RequestHeart2 request = new RequestHeart2();
                GetPwdUpdateParam updateParam = new GetPwdUpdateParam();
                updateParam.password = pwd;
                updateParam.confirmPassword = pwd;
                updateParam.randomId = randomId;
                updateParam.userId = userID;
                request.headers.paramters = updateParam;

                JavaScriptSerializer javaScriptSerializer = new JavaScriptSerializer();

                string resetStr = javaScriptSerializer.Serialize(request);
                string param = "serviceId=retrievePassword_updatePW&param=" + resetStr;
                string content = WPFSparkClient.HttpUtils.SendPostRequest(ConfigHelper.UserURI, param);

                ResponseGetPwdUpdate responsePostData = javaScriptSerializer.Deserialize<ResponseGetPwdUpdate>(content);
                Dictionary<string, object> dca = responsePostData.body.content as Dictionary<string, object>;
                return new ResponseGetPwdUpdate.PwdUpdate()
                {
                    success = dca["success"] == null ? false : Convert.ToBoolean(dca["success"])
                };
            }
            catch (Exception e)
            {
                CommonHelp.Log("找回密码重置密码", e);
                return null;
            }
        }
    }
}
