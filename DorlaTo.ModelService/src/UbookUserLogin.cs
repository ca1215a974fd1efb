/*
 * Logs a platform user in, preferring the server and falling back to the local user store when the
 * server cannot be reached, and logs them out again. AuthenticationUser decodes the Base64
 * password, stops early if GlobalVariant.Instance.User is already set, then probes the server
 * through Authentication(account). A reachable server leads to the online login, which posts the
 * credentials, stores CAS cookies on the shared WebClient, inserts or updates the local ubook_user
 * row and publishes an app_user globally. The offline path matches account and encoded password
 * against stored rows, and SendLogoOut clears the global login and posts the CAS cookies to the
 * logout endpoint.
 */
using System;
using System.Linq;
using System.Text;
using log4net;
using System.Collections;
using System.Linq.Expressions;
using System.Security.Cryptography ;

using DorlaTo.ICore.Dao;
using DorlaTo.Common.Extension;

using Newtonsoft.Json;

using EmitMapper;
using EmitMapper.MappingConfiguration;

using DorlaTo.Model.Database;
using RestSharp;
using Unity;
using DorlaTo.Platform.Core.App;
using DorlaTo.Common;
using DorlaTo.Common.Global;
using DorlaTo.DataAccess.AdoDotNet;
namespace DorlaTo.ModelService
{
    /// <summary>
    /// 优课用户登陆验证类
    /// </summary>
    public class UbookUserLogin
    {
        /// <summary>
        /// Local user store; every login path reads it, and the online path also inserts or updates
        /// rows in it.
        /// </summary>
        IUbookUserDao ubookUserDao;
        private ILog _logger = LogManager.GetLogger("UbookUserLogin");

        public UbookUserLogin()
        {
            ubookUserDao = new UbookUserAdoRespository();
        }
        /// <summary>
        /// 用户登陆验证
        /// </summary>
        /// <param name="orgaccount">用户账号</param>
        /// <param name="password">用户密码</param>
        /// <returns></returns>
        public bool AuthenticationUser(string orgaccount, string password, out string ErrorMessage)
        {
            // Assigned first, as an out parameter requires; it is replaced only on failure paths.
            ErrorMessage = "登陆成功";

            //解密密码
            password = DecropyPassword(password);

            // An existing global user makes the call succeed without checking the credentials.
            if (GlobalVariant.Instance.User != null)
            {
                return true;
            }

            //mainbo服务器判断
            #region  判断服务器是否在线

            if ( Authentication(orgaccount))
            {
                // The decoded password is passed on; the online path sends it as pwd and stores it
                // re-encoded.
                return Authentication(orgaccount, password, true, true, out ErrorMessage, false);
            }
            else
            {
                //查找是否保存了登录信息，
                return Authenticationlocal(orgaccount, password, true, true, out ErrorMessage);
            }

            #endregion 判断服务器是否在线
        }
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="account">账号</param>
        /// <param name="password">密码密文</param>
        /// <param name="autoLogin">是否自动登录</param>
        /// <param name="isCon">是否交换</param>
        /// <param name="ErrorMessage">错误信息</param>
        /// <returns></returns>
        public bool Authentication(string account, string password, bool autoLogin, bool rememberPassword, out string ErrorMessage, bool isCon = false)
        {
            ErrorMessage = "登陆成功";

            _logger.DebugFormat("开启服务器验证:{0}", account);


            WebClient client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            var req = WebRequest.Create("auth_login", WebRequest.WebRequestType.appRequest, Method.POST);

            req.AddWebParam("symbol", account);
            req.AddWebParam("pwd", password);

            WebResponse<ubook_user> response = client.Execute<ubook_user>(req);

            // PlatformError codes 1 to 6 map to specific messages; any other value, including
            // null, gives the generic server-content error.
            if (!response.AccessSccuessed)
            {
                _logger.ErrorFormat("优课3.0服务器返回错误信息-{0}", response.PlatformError);

                if (response.PlatformError == "1")
                    ErrorMessage = "账号不存在";
                else if (response.PlatformError == "2")
                    ErrorMessage = "密码错误，请重新输入";
                else if (response.PlatformError == "3")
                    ErrorMessage = "您输入的手机/邮箱未验证未验证，请先验证";
                else if (response.PlatformError == "4")
                    ErrorMessage = "用户删除";
                else if (response.PlatformError == "5")
                    ErrorMessage = "用户冻结";
                else if (response.PlatformError == "6")
                    ErrorMessage = "用户未激活";
                else
                    ErrorMessage = "服务器返回内容错误";

                return false;
            }

            try
            {
                #region Cas集中登录处理
                //保存Cook在客户端系统
                //经过服务器验证通过后首个CasUri

                var domain = response.GetPropertieFromBody<string>("domain");
                // CasUri is replaced only when the body carries a domain, so the cookies below go
                // to this address or to the one set earlier.
                if (!string.IsNullOrEmpty(domain))
                    WebClient.CasUri = new Uri(domain);

                var CASTGC = response.GetPropertieFromBody<string>("CASTGC");
                if (!string.IsNullOrEmpty(CASTGC))
                    client.SetCookie(WebClient.CasUri, "CASTGC", CASTGC);

                var serversessionId = response.GetPropertieFromBody<string>("serversessionId");
                if (!string.IsNullOrEmpty(serversessionId))
                    client.SetCookie(WebClient.CasUri, "JSESSIONID", serversessionId);

                
                    var CASPRIVACY = response.GetPropertieFromBody<string>("CASPRIVACY");
                    if (!string.IsNullOrEmpty(CASPRIVACY))
                        client.SetCookie(WebClient.CasUri, "CASPRIVACY", CASPRIVACY);

                    var jsessionid = response.GetPropertieFromBody<string>("jsessionid");
                    // This session id goes to ValtetroUri rather than to the CAS address.
                    if (!string.IsNullOrEmpty(jsessionid))
                        client.SetCookie(WebClient.ValtetroUri, "JSESSIONID", jsessionid);


                #endregion Cas集中登录处理


                var userServer = response.Entity;


                // Only user types 26 and 27 may log in; any other value rejects the account before
                // anything is stored.
                if (userServer.user_type != 27L
                    && userServer.user_type != 26L
                    )
                {
                    ErrorMessage = "不是有效帐号不允许登录";
                    return false;
                }

                userServer.login_times = 0;
                // The id is taken from the body's user_id, which the lookup below matches against
                // stored rows.
                userServer.id = response.GetPropertieFromBody<string>("user_id"); 


                var avatarStr = response.GetPropertieFromBody<string>("item");
                if (!string.IsNullOrEmpty(avatarStr))
                    userServer.logo = Convert.FromBase64String(avatarStr);
                userServer.last_login_date = DateTime.Now.ToDatabaseText();
                userServer.auto_login = autoLogin.ToDatabaseLong();
                userServer.remember_password = rememberPassword.ToDatabaseLong();
                // Stored Base64-encoded, the same form Authenticationlocal compares against.
                userServer.password = EncropyPassword(password);

                ubook_user userLocal=null;

         
                if (!ubookUserDao.TryGetUser(userItem => userItem.id == userServer.id, ref userLocal))
                { 
                    //如果是新用户
                    userLocal = userServer;
                    ubookUserDao.AddUser(userServer);
                }
                else
                {
                    // Existing rows take every server value except id, IsLogined and EntityKey,
                    // then are written back.
                    new ObjectMapperManager().GetMapper<ubook_user, ubook_user>(
                        new DefaultMapConfig()
                        .IgnoreMembers<ubook_user, ubook_user>(new string[] { "id", "IsLogined", "EntityKey" }))
                        .Map(userServer, userLocal);

                    ubookUserDao.UpdateUser(userLocal);
                }

                var user = GetUser(userLocal);
                // Publishing the user globally is the last step, so a failure while storing or
                // mapping leaves no user set.
                GlobalVariant.Instance.User = user;

             

            }
            catch (Exception ex)
            {
                // Any exception after the server accepted the credentials, including cookie,
                // mapping or storage errors, ends the login with this message.
                _logger.Error("数据保存转换错误!", ex);
                ErrorMessage = "数据保存转换错误!";
                return false;
            }
            _logger.Debug("服务器登录验证通过");
            return true;
        }

        /// <summary>
        /// Copies the profile fields one by one into the app_user form that callers place in
        /// GlobalVariant.
        /// </summary>
        private static app_user GetUser(ubook_user userLocal)
        {
            var user = new app_user();
            user.id = userLocal.id;
            user.nick = userLocal.nick;
            user.sex = userLocal.sex;
            user.birthday = userLocal.birthday;
            user.birthday_view = userLocal.birthday_view;
            user.phase = userLocal.phase;
            user.phase_id = userLocal.phase_id;
            user.grade_level = userLocal.grade_level;
            user.grade_level_id = userLocal.grade_level_id;
            user.area_ids = userLocal.area_ids;
            user.area_names = userLocal.area_names;
            user.oicq = userLocal.oicq;
            user.msn = userLocal.msn;
            user.address = userLocal.address;
            user.zipcode = userLocal.zipcode;
            user.account_status = userLocal.account_status;
            user.account = userLocal.account;
            user.password = userLocal.password;
            user.cellphone = userLocal.cellphone;
            user.cellphone_view = userLocal.cellphone_view;
            user.cellphone_valid = userLocal.cellphone_valid;
            user.name = userLocal.name;
            user.mail = userLocal.mail;
            user.mail_valid = userLocal.mail_valid;
            user.mail_view = userLocal.mail_view;
            user.first_login = userLocal.first_login;
            user.user_type = userLocal.user_type;
            user.last_login_date = userLocal.last_login_date;
            user.login_times = userLocal.login_times;
            user.banlance = userLocal.banlance;
            user.org_id = userLocal.org_id;
            user.org_name = userLocal.org_name;
            user.created_date = userLocal.created_date;

            user.auto_login = userLocal.auto_login;
            user.remember_password = userLocal.remember_password;

            user.id = userLocal.id;
            user.org_id = userLocal.org_id;
            user.account = userLocal.account;
            user.name = userLocal.name;
            return user;
        }
        /// <summary>
        /// 本地登录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Authenticationlocal(string org_account, string password, bool autoLogin, bool rememberPassword, out string ErrorMessage)
        {
            ErrorMessage = "登陆成功";
            //密码加密
            password = EncropyPassword(password);

            _logger.DebugFormat("ubook开启本地验证:{0}", org_account);

            // Matches org_account together with the stored encoded password; when several rows
            // match, the first one is used.
            var idFind = from item in ubookUserDao.GetUsersByCriteria(item=>item.org_account==org_account&&item.password==password)     
                        select item;

            if (idFind.Count() > 0)
            {
                var ubookUser = idFind.First();

                // The flags are set on the found row before conversion, so the global user carries
                // them.
                ubookUser.auto_login = autoLogin.ToDatabaseLong();
                ubookUser.remember_password = rememberPassword.ToDatabaseLong();

                var user = GetUser(ubookUser);
                GlobalVariant.Instance.User = user;

                _logger.Debug("ubook本地用户登录验证通过");
                return true;
            }
            else
            {
                ErrorMessage = "不是有效用户";
                return false;
            }
        }

        /// <summary>
        /// Treats only -1 as unreachable; any other result from IsRepeatLogin, whatever its value,
        /// counts as online.
        /// </summary>
        public bool Authentication(string account)
        {
            _logger.DebugFormat("用户是否已在线验证");

            int result = IsRepeatLogin(account);
            if (result == -1)
            {
                _logger.Debug("连接服务器失败");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 判断是否重复登录
        /// </summary>
        /// <param name="account"></param>
        /// <returns></returns>
        private int IsRepeatLogin(string account)
        {
            WebClient client = MyApp.ServiceLocator.GetInstance<IUnityContainer>().Resolve<WebClient>();

            var request = WebRequest.Create("auth_logined", WebRequest.WebRequestType.appRequest, Method.POST);
            request.AddWebParam("sybmol", account);
            try
            {
                WebResponse<Hashtable> response = client.Execute<Hashtable>(request);
                // On success the body's result field is converted to int; a missing field gives 0,
                // since Convert.ToInt32 returns 0 for null.
                if (response.AccessSccuessed)
                    return Convert.ToInt32(response.Entity["result"]);
                return -1;
            }
            catch (Exception ex)
            {
                // Network or parsing failures are logged and reported as -1, the same as a failed
                // response.
                _logger.Error(ex);
                return -1;
            }
        }

        public void SendLogoOut()
        { 
         ILog _logger=LogManager.GetLogger("UbookUserLogin");
            _logger.Debug("退出应用");
            // Nothing is sent when no user is logged in or no CAS address was ever set.
            if (GlobalVariant.Instance.User == null)
                return;

            GlobalVariant.Instance.User.Logout();

            if (WebClient.CasUri == null)
                return;

            //清空退出其他应用的Cas Cookie
            var webClinet = new WebClient(MyApp.HostUri.OriginalString);
            if (webClinet.CookieContainer.Count == 0)
                return;

            var request = WebRequest.Create("auth_logout", WebRequest.WebRequestType.appRequest, Method.POST);


            // Cookie values come from the static GetCasCook lookup for the CAS address, not from
            // this new client.
            request.AddWebParam("CASTGC", WebClient.GetCasCook(WebClient.CasUri, "CASTGC"));
            request.AddWebParam("CASPRIVACY", WebClient.GetCasCook(WebClient.CasUri, "CASPRIVACY"));
            WebResponse<Hashtable> response = webClinet.Execute<Hashtable>(request);
            // The outcome is only logged; the local logout above has already happened either way.
            if (response.AccessSccuessed)
                _logger.Info("服务器退出成功");
            else
                _logger.Info("服务器退出失败－" + response.PlatformError);
        }

        /// <summary>
        /// 得到mainbo3.0服务器中,用户的密码期妙密码
        /// </summary>
        public string EncropyPassword(string password)
        {
            // Base64 of the UTF-8 bytes, e.g. "abc" becomes "YWJj".
            return Convert.ToBase64String(ASCIIEncoding.UTF8.GetBytes(password));
        }
        /// <summary>
        /// 解密密码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        public string DecropyPassword(string password)
        {
            // Inverse of EncropyPassword; input that is not valid Base64 throws FormatException.
            return ASCIIEncoding.UTF8.GetString(Convert.FromBase64String(password));
        }
    }
}
