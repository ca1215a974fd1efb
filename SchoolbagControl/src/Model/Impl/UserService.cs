/*
 * Wraps the remote account and app services for the client: online and offline login, logout,
 * sign-on checks, and listing, adding, removing and describing apps, spaces and classes. Most
 * methods follow one path: put a parameter object in the headers.paramters of a RequestHeart or
 * RequestHeart2, serialize it with JavaScriptSerializer, append it as serviceId=...&param=JSON to
 * a base address, fetch it with Net.GetResponseEncryption, then map the deserialized dictionaries
 * or typed responses onto entities. Login fills static fields of GlobalDataCache and
 * DataCacheHelper, and the app and class calls read DataCacheHelper.UserInfo, so they need that
 * user in place first. Most failures are caught and logged, then returned as null, false or an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SchoolbagControl.Model.Data;
using System.Web.Script.Serialization;
using WPFSparkClient;
using SchoolbagControl.Common;
using SchoolbagControl.Model.ServiceData;
using System.Net.NetworkInformation;
using System.Management;
using System.Text.RegularExpressions;
using SchoolbagControl.Model.LocalDBData;
using SchoolBag.Common;
using SchoolbagControl.Model.ServiceData.Base;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Model.Impl
{
    public class UserService : IUser
    {
        /// <summary>
        /// Static, so every UserService instance shares it. It starts empty and is sent as
        /// headers.Ticket by Login, Logout and both Logined overloads.
        /// </summary>
        private static string MacInfo = string.Empty;
        public UserService()
        {
        }

        /// <summary>
        /// Has three kinds of result. It returns null when the server sends code 0, when content is
        /// neither a number nor an object, or when any step throws. It returns a UsersInfo with
        /// State Lost and a message for wrong credentials, unverified contact or a disabled
        /// account. It returns a UsersInfo with State Success and a filled UserInfo and OrganInfo
        /// once the full profile is parsed; that path also writes shared static caches.
        /// </summary>
        public UsersInfo Login(string LoginName, string Pwd)
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.Ticket = MacInfo;
                head.headers.paramters = new LoginParam()
                {
                    symbol = LoginName,
                    pwd = Pwd
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=auth_login&param=" + param ;
                string gatewayUrl = GlobalDataCache.UserService + "appRequest/?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                // Only the login name is logged, not the password.
                CommonHelp.Log("登陆输入：" + LoginName);
                ResponseLogin res = jSerializer.Deserialize<ResponseLogin>(strResult);
                
                // res.body.content comes back in one of two shapes: a bare number for a rejected
                // login, or a JSON object for a successful one. Convert.ToInt32 succeeds only for
                // the first shape. For an object it throws, and the empty catch below passes
                // control on to the dictionary parsing.
                int stateValue = 0;

                try
                {
                    stateValue = Convert.ToInt32(res.body.content);
                    UsersInfo userInfo = new UsersInfo();
                    userInfo.ResHerder = new ResponseHeader();
                    // Code 0 is handled like a failed call, so the caller gets null rather than a
                    // message.
                    if (stateValue == 0)
                    {
                        return null;  
                    }
                    else if (stateValue == 1 || stateValue == 2 )
                    {
                        // Codes 1 and 2 share the same wrong-name-or-password message.
                        userInfo.ResHerder.Message = "用户名或密码错误";
                        userInfo.ResHerder.State = MsgState.Lost;
                    }
                    else if (stateValue == 3)
                    {
                        userInfo.ResHerder.Message = "手机/邮箱未验证";
                        userInfo.ResHerder.State = MsgState.Lost;
                    }
                    // Any other numeric code, such as 5, also ends here. The UsersInfo returned
                    // then has a header with no message or state set and no UserInfo.
                    return userInfo;
                }
                catch{}
                // Reached only when the numeric conversion threw. If content is not a dictionary
                // either, the login is treated as failed. A missing key anywhere below throws
                // KeyNotFoundException, which the outer catch turns into null.
                Dictionary<string, object> data = res.body.content as Dictionary<string, object>;
                if (data == null)
                {
                    return null;
                }
                // A user whose enable_status is 1 is rejected even though the credentials matched.
                if (Convert.ToInt32(data["enable_status"]) == 1)
                {
                    UsersInfo userInfo = new UsersInfo();
                    userInfo.ResHerder = new ResponseHeader();
                    userInfo.ResHerder.Message = "用户已被禁用";
                    userInfo.ResHerder.State = MsgState.Lost;
                    return userInfo;
                }

                UsersInfo userinfo = new UsersInfo();
                userinfo.UserInfo = new UserEntity();
                userinfo.UserInfo.Name = data["name"] == null ? null : data["name"].ToString();
               

                // user_type 26 maps to Student, 27 to Teacher and 144 to Common. Any other value
                // leaves UserType at whatever UserEntity starts with.
                if (Convert.ToInt32(data["user_type"]) == 26)
                {
                    userinfo.UserInfo.UserType = UserType.Student;
                }
                else if (Convert.ToInt32(data["user_type"]) == 27)
                {
                    userinfo.UserInfo.UserType = UserType.Teacher;
                }
                else if (Convert.ToInt32(data["user_type"]) == 144)
                {
                    userinfo.UserInfo.UserType = UserType.Common; 
                }
                userinfo.UserInfo.UserTicket = data["ticket"] == null ? null : data["ticket"].ToString();
              
                // Only 0 and 1 are copied into IsActivaed; other values leave it unchanged.
                if (Convert.ToInt32(data["Account_status"])==0)
                {
                    userinfo.UserInfo.IsActivaed = 0;
                }
                else if (Convert.ToInt32(data["Account_status"]) == 1)
                {
                    userinfo.UserInfo.IsActivaed = 1; 
                }

                // Common users skip semester and school, so those properties stay unset for them.
                if (userinfo.UserInfo.UserType != UserType.Common)
                {
                    userinfo.UserInfo.Semester = data["semester_name"] == null ? null : data["semester_name"].ToString(); 
                    userinfo.UserInfo.School = data["School_org_name"] == null ? null : data["School_org_name"].ToString();
                }

                userinfo.UserInfo.ID = data["user_id"] == null ? null : data["user_id"].ToString();
                userinfo.UserInfo.Email = data["mail"] == null ? null : data["mail"].ToString();
                // School_name holds the school organization id here, not a name.
                // Sapce_getProductInfo later compares it to a space id and swaps in the real
                // school name when they match.
                DataCacheHelper.School_name = data["School_Org_id"] == null ? null : data["School_Org_id"].ToString();
                // TryParse writes straight into the static field. A value of " 2 " becomes 2 after
                // Trim. A null value or text such as "x" makes the condition true, so the field is
                // set to 3, overwriting the 0 that a failed TryParse leaves.
                if (data["changetype"] == null || !int.TryParse(data["changetype"].ToString().Trim(), out DataCacheHelper.changetype))
                {
                    DataCacheHelper.changetype = 3;
                }
                // The list is always built in the order province, city, district, school, and the
                // indexes below depend on that order. Each id and name turns both null and "" into
                // null. For example, an empty district_Org_id gives District.ID = null.
                List<Organization> organs = new List<Organization> 
                {
                    new Organization()
                    {
                       OrganType = OrganType.Province,
                       ID=(data["Province_org_id"]==null||data["Province_org_id"].ToString()=="")?null:data["Province_org_id"].ToString(),
                       Name=(data["Province_org_name"] == null || data["Province_org_name"].ToString()=="")?null:data["Province_org_name"].ToString(),
                       Spaces=new List<Space>()
                    },
                    new Organization()
                    {
                       OrganType = OrganType.City,
                       ID=(data["City_Org_id"]==null||data["City_Org_id"].ToString()=="")?null:data["City_Org_id"].ToString(),
                       Name=(data["City_Org_name"] == null||data["City_Org_name"].ToString()=="")?null:data["City_Org_name"].ToString(),
                       Spaces=new List<Space>()
                    },
                    new Organization()
                    {
                       OrganType = OrganType.District,
                       ID=(data["district_Org_id"]==null||data["district_Org_id"].ToString()=="")?null: data["district_Org_id"].ToString(),
                       Name=(data["district_Org_name"] == null||data["district_Org_name"].ToString()=="")?null:data["district_Org_name"].ToString(),
                       Spaces=new List<Space>()
                    },
                    new Organization()
                    {
                       OrganType = OrganType.School,
                       ID=(data["School_Org_id"]==null||data["School_Org_id"].ToString()=="")?null:data["School_Org_id"].ToString(),
                       Name=(data["School_org_name"] == null||data["School_org_name"].ToString()=="" )?null:data["School_org_name"].ToString(),
                       Spaces=new List<Space>()
                    }
                };
                // Exposes the same four Organization objects both as named properties and through
                // the Organization list, so a change made through one is seen through the other.
                userinfo.OrganInfo = new UserOrganizationscs()
                {
                    ProvinceOrganization=organs[0],
                    CityOrganization=organs[1],
                    DistrictOrganization=organs[2],
                    SchoolOrganization=organs[3],
                    Organization=organs
                };
                // These global caches are shared with the rest of the program and are overwritten
                // on every successful online login.
                GlobalDataCache.UserPhoto = data["photo"] == null ? null : data["photo"].ToString();
                GlobalDataCache.SchoolOrganization=organs[3].ID;
                GlobalDataCache.DistrictOrganization = organs[2].ID;
                GlobalDataCache.CityOrganization=organs[1].ID;
                GlobalDataCache.ProvinceOrganization = organs[0].ID;
                // Strips every character that is not an ASCII letter or digit; for example
                // "ab-12_c" becomes "ab12c". A null uo_password throws here and the whole login
                // returns null.
                GlobalDataCache.EncryptPasswod = Regex.Replace(data["uo_password"].ToString(), "[^a-zA-Z0-9]*", "");
                ResponseHeader res1 = new ResponseHeader();
                res1.State = MsgState.Success;
                userinfo.ResHerder = res1;
                return userinfo;
            }
            catch (Exception ex)
            {
                // Any exception in the online login is logged and reported as null, the same
                // result as code 0.
                CommonHelp.Log("登录Service", ex);
                return null;
            }
        }
        /// <summary>
        /// Offline login against the local database. It returns a Lost header with a generic
        /// failure message when no stored row matches, a Success UsersInfo built from the first
        /// matching row, or null if anything throws.
        /// </summary>
        public UsersInfo NoNetLogin(string LoginName, string Pwd)
        {
            try
            {
                // The password is encrypted before the lookup, so the stored Password column has
                // to hold the same encrypted form for the match to succeed.
                Pwd = CommonHelp.Encrypt(Pwd, "KEY_HERE");
                // Both filters are passed together, so a row must match both the user name and the
                // encrypted password.
                List<UserInfoLocal> UserInfoList = LocalDB.Select<UserInfoLocal>( new LocalDB.Params { Field = "UserName", Value = LoginName },new LocalDB.Params { Field = "Password", Value = Pwd });
                if (UserInfoList == null || UserInfoList.Count == 0)
                {
                    UsersInfo userInfo = new UsersInfo();
                    userInfo.ResHerder = new ResponseHeader();
                    userInfo.ResHerder.Message = "登录失败";
                    userInfo.ResHerder.State = MsgState.Lost;
                    return userInfo;
                }
                UsersInfo userinfo = new UsersInfo();
                userinfo.UserInfo = new UserEntity();
                // If several rows match, only the first is used.
                userinfo.UserInfo.Account = UserInfoList[0].Account;
                userinfo.UserInfo.ID = UserInfoList[0].UserID;
                userinfo.UserInfo.LoginName = UserInfoList[0].UserName;
                userinfo.UserInfo.Name = UserInfoList[0].Name;
                userinfo.UserInfo.School = UserInfoList[0].SchoolName;
                // The stored UserType string must be an enum name such as Student. Any other text
                // makes Enum.Parse throw, and the method returns null.
                userinfo.UserInfo.UserType = (UserType)Enum.Parse(typeof(UserType), UserInfoList[0].UserType);
                // Offline logins get an empty organization list with Province as the default
                // organization, because no organization data is stored locally.
                userinfo.OrganInfo = new UserOrganizationscs();
                userinfo.OrganInfo.Organization = new List<Organization>();
                userinfo.OrganInfo.DefaultOrgan = OrganType.Province;
                userinfo.ResHerder = new ResponseHeader();
                userinfo.ResHerder.State = MsgState.Success;
                return userinfo;
            }
            catch (Exception)
            {
                // Unlike Login, failures here are not logged.
                return null;
            }
        }

        /// <summary>
        /// Sends the logout request using the cached user's CAS cookies and login name. Every
        /// exception is swallowed, so a missing DataCacheHelper.UserInfo or a network error ends
        /// the call quietly.
        /// </summary>
        public void Logout()
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.Ticket = MacInfo;
                head.headers.paramters = new ExitinformationParam()
                {
                    CASTGC = DataCacheHelper.UserInfo.Castgc,
                    CASPRIVACY = DataCacheHelper.UserInfo.CasPrivacy,
                    account = DataCacheHelper.UserInfo.LoginName
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=auth_logout&param=" + param;
                string gatewayUrl = GlobalDataCache.UserService + "appRequest/?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                // The response is deserialized, but the method returns nothing and no field of it
                // is read.
                ResponseExitinformation res = jSerializer.Deserialize<ResponseExitinformation>(strResult);
            }
            catch { }
        }

        public void Heart()
        {
        }

        /// <summary>
        /// Heartbeat check for the cached user. It returns false when the server's result is "1" or
        /// when anything throws (no cached user, network error, or an unexpected reply shape), and
        /// true for any other result value.
        /// </summary>
        public bool Logined()
        {
            try
            {
                RequestHeart head = new RequestHeart (); 
                head.headers.Ticket = MacInfo;
                head.headers.paramters = new SingleSignOnParam()
                {
                    account = DataCacheHelper.UserInfo.LoginName,
                    CASTGC = DataCacheHelper.UserInfo.Castgc
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                // The heartbeat uses serviceId auth_heart, while the overload below uses
                // auth_logined.
                string postdata = @"serviceId=auth_heart&param=" + param;
                string gatewayUrl = GlobalDataCache.UserService + "appRequest/?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ResponseSingleSignOn res = jSerializer.Deserialize<ResponseSingleSignOn>(strResult);
                string msg = res.body.content.result.ToString();
                if (msg == "1")
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Asks whether the given login name is signed in, without using the cached user's cookies.
        /// It uses the same "1" means false rule as the parameterless overload, and exceptions also
        /// give false.
        /// </summary>
        public bool Logined(string LoginName)
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.Ticket = MacInfo;
                // The field name sybmol is sent as spelled, so the JSON key is sybmol.
                head.headers.paramters = new SingleSignOnParam()
                {
                    sybmol = LoginName
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=auth_logined&param=" + param;
                string gatewayUrl = GlobalDataCache.UserService + "appRequest/?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ResponseSingleSignOn res = jSerializer.Deserialize<ResponseSingleSignOn>(strResult);
                string msg = res.body.content.result.ToString();
                if (msg == "1")
                {
                    return false;
                }
                return true;
            }
            catch{
                return false;
            }
        }

        public void GetRolesByUserID()
        {
        }

        public void GetSapceInfo()
        {
        }

        public void GetProductListBySpaceID()
        {
        }

        public void GetProductRecommendationListBySpaceID()
        {
        }

        public void GetProductListBySpaceIDProName()
        {
        }

        #region 安装和卸载

        /// <summary>
        /// Lists the current user's personally added apps. Each product id is expanded into full
        /// details through one Product_getProductInfo request per id. It returns an empty list when
        /// there are no ids, and null on any failure, so callers must tell the two apart.
        /// </summary>
        public List<AppsearchItemEntity> PersonalProduct_lst()
        {
            try
            {
                RequestHeart2 head = new RequestHeart2();
                // RequestHeart2 carries no Ticket. A user ID that is not numeric makes
                // Convert.ToInt64 throw, and the method then returns null.
                head.headers.paramters = new InstalledappParam
                {
                    userId = Convert.ToInt64(DataCacheHelper.UserInfo.ID)
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=personalProduct_lst&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string result = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ResponseInstalledapp res = jSerializer.Deserialize<ResponseInstalledapp>(result);
                Dictionary<string, object> data = res.body.content as Dictionary<string, object>;

                // Only addedProIds drives the result; the organization and space id arrays are
                // read but not used below.
                object[] OrganIds = data["addedOrganIds"] as object[];
                object[] SpaceIds = data["addedSpaceIds"] as object[];
                object[] ProIds = data["addedProIds"] as object[];
                List<AppsearchItemEntity> lstRet = new List<AppsearchItemEntity>();
                if (ProIds == null || ProIds.Length == 0)
                {
                    return lstRet;
                }
                for (int i = 0; i < ProIds.Length; i++)
                {
                    AppsearchItemEntity appinfo = new AppsearchItemEntity();
                    // Null entries keep a null ID. Product_getProductInfo then sends a null proId
                    // and usually fails, so the loop drops that entry.
                    appinfo.ID = ProIds[i] == null ? null : ProIds[i].ToString();
                    // Both ids are set to the literal "_1" before the lookup, and
                    // Product_getProductInfo leaves them untouched.
                    appinfo.SpaceID = "_1";
                    appinfo.OrganiztionId = "_1";
                    // Product_getProductInfo returns null on failure. Such apps are skipped rather
                    // than stopping the whole list.
                    appinfo = Product_getProductInfo(appinfo);
                    if (appinfo != null && appinfo.ID != null)
                    {
                        lstRet.Add(appinfo);
                    }
                }
                return lstRet;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取个人已安装和已删除的应用编号Service", ex);
                return null;
            }
        }

        /// <summary>
        /// Removes an app from the user's list. It returns true only when the server reports
        /// exactly one deleted row: 0 or a negative count gives false, and so does 2. Exceptions
        /// are logged and give false.
        /// </summary>
        public bool PersonalProduct_del(string pID, string sID, string oID)
        {
            try
            {
                RequestHeart2 head = new RequestHeart2();
                head.headers.paramters = new RemoveAppParam()
                {
                    proId = pID,
                    userId = DataCacheHelper.UserInfo.ID,
                    spaceId = sID,
                    organId = oID
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=personalProduct_del&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string result = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ResponseRemoveApp res = jSerializer.Deserialize<ResponseRemoveApp>(result);
                Dictionary<string, object> data = res.body.content as Dictionary<string, object>;
                int deleted = Convert.ToInt32(data["deleted"]);
                if (deleted < 1)
                {
                    return false;
                }
                else if (deleted == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除应用Service", ex);
                return false;
            }
        }

        /// <summary>
        /// Adds an app to the user's list. It returns true only when exactly one of updated and
        /// inserted is 1 and the other is 0. For example, 1 and 1 gives false, and so does 0 and 0.
        /// Exceptions are logged and give false.
        /// </summary>
        public bool PersonalProduct_add(string pID, string sID, string oID)
        {
            try
            {
                RequestHeart2 head = new RequestHeart2();
                head.headers.paramters = new AddAppParam()
                {
                    proId = pID,
                    userId = DataCacheHelper.UserInfo.ID,
                    spaceId = sID,
                    organId = oID
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=personalProduct_add&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string result = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ResponseAddApp res = jSerializer.Deserialize<ResponseAddApp>(result);
                Dictionary<string, object> data = res.body.content as Dictionary<string, object>;
                int updated = Convert.ToInt32(data["updated"]);
                int inserted = Convert.ToInt32(data["inserted"]);
                if (updated == 0 && inserted == 0)
                {
                    return false;
                }
                else if (updated == 1 && inserted == 0)
                {
                    return true;
                }
                else if (updated == 0 && inserted == 1)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("添加应用Service", ex);
                return false;
            }
        }

        #endregion 安装和卸载

        /// <summary>
        /// Loads the apps of one space and, through ref, updates that space's Name and ImgURI from
        /// the reply's info block. The list is created before the try, so an exception returns
        /// whatever apps were already added rather than null.
        /// </summary>
        public List<AppsearchItemEntity> Sapce_getProductInfo(ref Space spa)//根据空间获取产品信息
        {
            List<AppsearchItemEntity> lstRet = new List<AppsearchItemEntity>();
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new AppsBySpaceParam()
                {
                    spaceId = spa.ID
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=sapce_getProductInfo&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl ,string.Empty ,10);

                ResponseAppsBySpace res = jSerializer.Deserialize<ResponseAppsBySpace>(strResult);
                // The reply nests the payload as content.result, holding a proData array and
                // optionally an info dictionary.
                Dictionary<string, object> resultData = res.body.content.result as Dictionary<string, object>;
                foreach(object item in resultData["proData"] as object[])
                {
                    Dictionary<string, object> data = item as Dictionary<string, object>;
                    AppsearchItemEntity appinfo = new AppsearchItemEntity();
                    appinfo.ID = data["Product_id"] == null ? null : data["Product_id"].ToString();
                    appinfo.SpaceID = spa.ID;
                    // A null is_default becomes a null string, and Convert.ToInt32 of a null
                    // string gives 0, so such apps get Sort 0.
                    appinfo.Sort = Convert.ToInt32(data["is_default"] == null ? null : data["is_default"].ToString());
                    // Each app costs one extra request. The returned object replaces appinfo, and
                    // a null result means the app is skipped.
                    appinfo = Product_getProductInfo(appinfo);
                    if (appinfo != null && appinfo.ID != null)
                    {
                        lstRet.Add(appinfo);
                    }
                }
                // If info is missing, the space keeps its existing name and image.
                if (resultData.ContainsKey("info"))
                {
                    Dictionary<string, object> infoData = resultData["info"] as Dictionary<string, object>;
                    // A null space_name or Logo_link value makes ToString throw. The catch then
                    // ends the method, but the apps already gathered are still returned.
                    if (!string.IsNullOrEmpty(infoData["space_name"].ToString()))
                    {
                        spa.Name = infoData["space_name"].ToString();
                    }
                    if (!string.IsNullOrEmpty(infoData["Logo_link"].ToString()))
                    {
                        spa.ImgURI = infoData["Logo_link"].ToString();
                    }

                    // The school name is replaced only when the cached School_name still equals
                    // this space's id, which is the school organization id Login stored. After the
                    // swap it holds a name, so later calls no longer match. The view model gets a
                    // fallback label when the trimmed name is empty.
                    if (!string.IsNullOrEmpty(infoData["name"].ToString()) && DataCacheHelper.School_name == spa.ID)
                    {
                        DataCacheHelper.School_name = infoData["name"].ToString().Trim();
                        DataCacheHelper.MainPageMainPageViewModel.SchoolName = string.IsNullOrEmpty(DataCacheHelper.School_name) ? "不属于任何学校" : DataCacheHelper.School_name;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("根据空间获取产品信息Service", ex);
            }
            return lstRet;
        }

        /// <summary>
        /// Fills the passed entity in place with product details and returns the same instance, or
        /// null on any failure. On failure, fields set before the exception stay changed on the
        /// caller's object.
        /// </summary>
        public AppsearchItemEntity Product_getProductInfo(AppsearchItemEntity appinfo)//获取产品详细信息
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new AppInfoParam()
                {
                    proId = appinfo.ID
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=product_getProductInfo&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl ,string.Empty, 10);
                ResponseAppInfo res = jSerializer.Deserialize<ResponseAppInfo>(strResult);
                Dictionary<string, object> resultData = res.body.content.result as Dictionary<string, object>;
                Dictionary<string, object> data = resultData["data"] as Dictionary<string, object>;
                // OpenGroups becomes true whenever user_type is present. Only 144 turns it back
                // off. An unknown code such as 30 leaves UserType unchanged but OpenGroups true.
                if (data["user_type"] != null)
                {
                    appinfo.OpenGroups = true;
                    if (data["user_type"].ToString() == "26")
                    {
                        appinfo.UserType = UserType.Student; 
                    }
                    else if (data["user_type"].ToString() == "27")
                    {
                        appinfo.UserType = UserType.Teacher; 
                    }
                    else if (data["user_type"].ToString() == "28")
                    {
                        appinfo.UserType = UserType.MasterTea; 
                    }else if (data["user_type"].ToString() == "144")
                    {
                        appinfo.UserType = UserType.Common;
                        appinfo.OpenGroups = false;
                    }
                }
                // Convert.ToInt32 of a null Pro_type gives 0.
                appinfo.AppType = Convert.ToInt32(data["Pro_type"]);
                // ID is overwritten with the server's Pro_id. A null Pro_id makes callers drop the
                // app, because they keep only entries with an ID.
                appinfo.ID = data["Pro_id"] == null ? null : data["Pro_id"].ToString();
                // A null Pro_name throws, and the whole lookup returns null.
                appinfo.Name =data["Pro_name"].ToString();
                // Null, DBNull and empty text all become 0. For example, "600" becomes 600.0,
                // while "" becomes 0.
                appinfo.Height = (data["Win_height"] == null || data["Win_height"] ==DBNull.Value||data["Win_height"].ToString()=="") ? 0 : Convert.ToDouble(data["Win_height"]);
                appinfo.Width = (data["win_width"] == null || data["win_width"] == DBNull.Value || data["win_width"].ToString() == "") ? 0 : Convert.ToDouble(data["win_width"]);
                appinfo.Version = data["Pro_version"] == null ? null : data["Pro_version"].ToString();
                appinfo.WebURL = data["Pro_link_address"] == null ? null : data["Pro_link_address"].ToString();
                appinfo.CompanyID = data["cooperator_id"] == null ? null : data["cooperator_id"].ToString();
                appinfo.ImgURI = data["Logo_link"] == null ? null : data["Logo_link"].ToString();
                return appinfo;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取产品详细信息Service", ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the current user's classes, each with its students and teachers. For every class
        /// it scans the full student and teacher arrays, matching class_id as strings. It returns
        /// null on any failure, including a missing array or a null class_id.
        /// </summary>
        public List<UserClasses> User_getUserClassInfo()
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new ClassinformationParam()
                {
                    userId = DataCacheHelper.UserInfo.ID,
                    userType = DataCacheHelper.UserInfo.UserType == UserType.Student ? "26" : "27"
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=user_getUserClassInfo&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl ,String.Empty,10);
                ReponseClassinfor res = jSerializer.Deserialize<ReponseClassinfor>(strResult);
                Dictionary<string, object> resultData = res.body.content.result as Dictionary<string, object>;
                object[] data = resultData["classInfo"] as object[];
                object[] data1 = resultData["studentInfo"] as object[];
                object[] data2 = resultData["teacherInfo"] as object[];
                
                List<UserClasses> lst = new List<UserClasses>();
                // Class order follows the server's classInfo array. A person listed under several
                // classes is added as a separate UserEntity to each one.
                for (int i = 0; i < data.Length; i++)
                {
                    Dictionary<string, object> dataitem = data[i] as Dictionary<string, object>;
                    UserClasses uc = new UserClasses();
                    uc.ID = dataitem["class_id"] == null ? null : dataitem["class_id"].ToString();
                    uc.Name = dataitem["class_name"] == null ? null : dataitem["class_name"].ToString();
                    uc.AllStudents = new List<UserEntity>();
                    uc.AllTeachers = new List<UserEntity>();
                    foreach (object item in data1)
                    {
                        Dictionary<string, object> dataitem1 = item as Dictionary<string, object>;
                        if (dataitem1["class_id"].ToString() == dataitem["class_id"].ToString())
                        {
                            UserEntity ue = new UserEntity();
                            ue.ID = dataitem1["user_id"] == null ? null : dataitem1["user_id"].ToString();
                            ue.Name = dataitem1["name"] == null ? null : dataitem1["name"].ToString();
                            // School receives the organization id, not a name, the same way Login
                            // fills School_name.
                            ue.School = dataitem1["School_Org_id"] == null ? null : dataitem1["School_Org_id"].ToString();
                            uc.AllStudents.Add(ue);
                        }
                    }
                    foreach (object item in data2)
                    {
                        Dictionary<string, object> dataitem2 = item as Dictionary<string, object>;
                        if (dataitem2["class_id"].ToString() == dataitem["class_id"].ToString())
                        {
                            UserEntity ue = new UserEntity();
                            ue.ID = dataitem2["user_id"] == null ? null : dataitem2["user_id"].ToString();
                            ue.Name = dataitem2["name"] == null ? null : dataitem2["name"].ToString();
                            ue.School = dataitem2["School_Org_id"] == null ? null : dataitem2["School_Org_id"].ToString();
                            ue.Subject = dataitem2["subject_name"] == null ? null : dataitem2["subject_name"].ToString();
                            uc.AllTeachers.Add(ue);
                        }
                    }
                    lst.Add(uc);
                }
                return lst;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取用户班级信息", ex);
                return null;
            }
        }

        /// <summary>
        /// Fetches organization data for an account. It has no try/catch, so network and
        /// deserialization exceptions reach the caller.
        /// </summary>
        public ResponseUserOragns User_getUserInfoByOrgAccount(string orgAccount)
        {
            RequestHeart head = new RequestHeart();
            head.headers.paramters = new UserInformationParam()
            {
                orgAccount = orgAccount
            };
            JavaScriptSerializer jSerializer = new JavaScriptSerializer();
            string param = jSerializer.Serialize(head);
            string postdata = "serviceId=user_getUserInfoByOrgAccount&param=" + param;
            // Unlike the gateway calls, this sends postdata as the body of a POST to
            // ConfigHelper.ServiceURI instead of appending it to a URL.
            string strResult = HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, postdata);
            return jSerializer.Deserialize<ResponseUserOragns>(strResult);
        }

        /// <summary>
        /// Lists the spaces for the given organizations, keeping only issued ones and sorting them
        /// by Sort. It returns null on any failure.
        /// </summary>
        public List<Space> Sapce_getSapceInfo(string orgs)
        {
            try
            {
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new SpaceListParam()
                {
                    orgs = orgs
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = "serviceId=sapce_getSapceInfo&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl ,string.Empty ,10);
                ReponseSpaceList res = jSerializer.Deserialize<ReponseSpaceList>(strResult);
                Dictionary<string, object> resultData = res.body.content.result as Dictionary<string, object>;

                object[] data = resultData["spaceData"] as object[];
                
                List<Space> lstSpas = new List<Space>();
                for (int i = 0; i < data.Length; i++)
                {
                    Dictionary<string, object> item = data[i] as Dictionary<string, object>;
                    Space spa = new Space();
                    // A space is kept only when issued is non-null and converts to true; all
                    // others are skipped without error.
                    if (item["issued"] != null && Convert.ToBoolean(item["issued"]))
                    {
                        spa.ID = item["space_id"] == null ? null : item["space_id"].ToString();
                        // A null sort becomes 0, so such spaces come first after ordering.
                        spa.Sort = Convert.ToInt32(item["sort"] == null ? null : item["sort"].ToString());
                        spa.Apps = new List<AppProduct>();
                        // A null logo_address throws here and makes the whole call return null.
                        spa.ImgURI = item["logo_address"].ToString();
                        spa.Name =
                            item["space_name"] == null ? null : item["space_name"].ToString();
                        // A null or "0" space_type maps to Common; any other value maps to Nomal.
                        if ((item["space_type"] == null ? "0" : item["space_type"].ToString()) == "0")
                        {
                            spa.SpaceType = SpaceType.Common;
                        }
                        else
                        {
                            spa.SpaceType = SpaceType.Nomal;
                        }
                        
                        lstSpas.Add(spa);
                    }
                }
                // OrderBy is stable, so spaces with equal Sort keep the server's order.
                return lstSpas.OrderBy(s => s.Sort).ToList();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("", ex);
                return null;
            }
        }

        /// <summary>
        /// Lists the apps of a space from a typed response. It returns null on any failure,
        /// including a null data array.
        /// </summary>
        public AppsearchEntity GetProductListBySpaceID(string spaceID)
        {
            try
            {
                AppsearchEntity result = new AppsearchEntity();
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new SpaceAppParam()
                {
                    spaceID = spaceID
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=getProductListBySpaceID&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl, string.Empty, 10);
                ReponseSpaceApp res = jSerializer.Deserialize<ReponseSpaceApp>(strResult);
                ReponseSpaceApp.AppInfo appc = res.body.content;
                List<AppsearchItemEntity> lstApps = new List<AppsearchItemEntity>();
                foreach (ReponseSpaceApp.SpaceApp item in appc.data)
                {
                    AppsearchItemEntity subEntity = new AppsearchItemEntity();
                    subEntity.AppType = item.Pro_type;
                    subEntity.FileName = item.Pro_link_address;
                    subEntity.ID = item.Pro_id;
                    // The image address is plain string concatenation of appDevice.httpURL and
                    // Logo_link, with no separator added between them.
                    subEntity.ImgURI = appc.appDevice.httpURL + item.Logo_link;
                    subEntity.Name = item.Pro_name;
                    subEntity.Assess = item.Total_core;
                    // Each entry is tagged with the requested space id, since the reply items
                    // carry none.
                    subEntity.SpaceID = spaceID;
                    lstApps.Add(subEntity);
                }
                result.AppsearchItemEntityList = lstApps;
                return result;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获得最新应用列表", ex);
                return null;
            }
        }

        /// <summary>
        /// Same mapping as GetProductListBySpaceID, but for the recommended-apps service with a
        /// fixed RecommendationValue of "999".
        /// </summary>
        public AppsearchEntity GetProductRecommendationListBySpaceID(string spaceID)
        {
            try
            {
                AppsearchEntity result = new AppsearchEntity();
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new RecommendedAppParam()
                {
                    spaceID = spaceID,
                    RecommendationValue = "999"
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=getProductRecommendationListBySpaceID&param=" + param;
                string gatewayUrl = GlobalDataCache.AppService + "?" + postdata;
                string strResult = Net.GetResponseEncryption(gatewayUrl ,string.Empty, 10);
                ReponseRecommendedAppcs res = jSerializer.Deserialize<ReponseRecommendedAppcs>(strResult);
                ReponseRecommendedAppcs.Appc appc = res.body.content;
                List<AppsearchItemEntity> lstApps = new List<AppsearchItemEntity>();
                foreach (ReponseRecommendedAppcs.RecommendedAppcs item in appc.data)
                {
                    AppsearchItemEntity subEntity = new AppsearchItemEntity();
                    subEntity.AppType = item.Pro_type;
                    subEntity.FileName = item.Pro_link_address;
                    subEntity.ID = item.Pro_id;
                    subEntity.ImgURI = appc.appDevice.httpURL + item.Logo_link;
                    subEntity.Name = item.Pro_name;
                    subEntity.Assess = item.Total_core;
                    subEntity.SpaceID = spaceID;
                    lstApps.Add(subEntity);
                }
                result.AppsearchItemEntityList = lstApps;
                return result;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获得推荐应用列表", ex);
                return null;
            }
        }

        /// <summary>
        /// Searches a space's apps by name over a direct POST. It also writes the total hit count
        /// into the app store view state, so calling it updates the UI text as a side effect. It
        /// returns null on any failure.
        /// </summary>
        public AppsearchEntity GetProductListBySpaceIDProName(string spaceID, string proName)
        {
            try
            {
                AppsearchEntity result = new AppsearchEntity();
                RequestHeart head = new RequestHeart();
                head.headers.paramters = new AppSearchParam()
                {
                    spaceID = spaceID,
                    proName = proName
                };
                JavaScriptSerializer jSerializer = new JavaScriptSerializer();
                string param = jSerializer.Serialize(head);
                string postdata = @"serviceId=getProductListBySpaceIDProName&param=" + param;
                string strResult = HttpUtils.SendPostRequest(ConfigHelper.ServiceURI, postdata);
                ReponseAppSearch res = jSerializer.Deserialize<ReponseAppSearch>(strResult);
                ReponseAppSearch.Search search = res.body.content;
                // Assigns search.total as text to AppStoreViewModel.AppStoreViewState.te. A null
                // te throws here, and the search returns null even if results arrived.
                AppStoreViewModel.AppStoreViewState.te.Text = search.total.ToString();
                List<AppsearchItemEntity> lstApps = new List<AppsearchItemEntity>();
                foreach (ReponseAppSearch.AppSearch item in search.data)
                {
                    AppsearchItemEntity subEntity = new AppsearchItemEntity();
                    subEntity.AppType = item.Pro_type;
                    subEntity.FileName = item.Pro_link_address;
                    subEntity.ID = item.Pro_id;
                    subEntity.ImgURI = search.appDevice.httpURL + item.Logo_link;
                    subEntity.Name = item.Pro_name;
                    subEntity.Assess = item.Total_core;
                    lstApps.Add(subEntity);
                }
                // Unlike the other two list methods, SpaceID is not set on the search results.
                result.AppsearchItemEntityList = lstApps;
                return result;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("应用搜索", ex);
                return null;
            }
        }
       
    }
}
