/*
 * Wraps each server group operation as one blocking form POST. Every method builds its URL from
 * ServerPathEnums.BasePath plus the path for its operation, form-encodes its arguments, sends them
 * through HtmlCommon.GetHtml with UTF-8 and an empty cookie, and reads the JSON reply. A top-level
 * code of "0" counts as success; any other code copies the reply's msg into the ref Error
 * argument. Error is always cleared first, so false with an empty Error means the reply could not
 * be read as expected. Only Create turns the reply into an object; the others return a bool, and
 * request exceptions from GetHtml reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BrimeNo.Services;
using System.Data;

namespace BrimeNo.Services
{
    /// <summary>
    /// Has no fields, so nothing carries over between calls; its methods are internal, so only code
    /// in the same assembly can call them.
    /// </summary>
    public class Group
    {
        /// <summary>
        /// 获取群信息
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool Detail(string groupid, ref string Error)
        {
            // Cleared before anything else so that a caller reusing one string across calls never
            // sees a message left from an earlier failure.
            Error = string.Empty;
            // A new ServerPathEnums is made only to look up the path for this operation; no
            // separator is added here, so the joined URL depends on the two values alone.
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupDetail);
            // groupid is written into the body as given, without URL encoding, so it must hold no
            // & or = characters; for example groupid 15 gives the body groupid=15.
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            // Blocking call made outside the try below: a timeout or an HTTP error status thrown
            // by GetHtml goes straight to the caller, while a non-200 reply it does not throw on
            // comes back as an empty string.
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                // An empty reply deserializes to null and the index on the next line then throws;
                // a JSON array fails this cast. Both end in the catch.
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                // A missing code key gives null and ToString throws, which also lands in the
                // catch. A numeric 0 and the string "0" both print as "0", so either form counts
                // as success.
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // Only the status is reported; the group data in the reply is dropped here.
                    return true;
                }
                else
                {
                    // If code is not "0" but msg is missing, this line throws, the catch returns
                    // false and Error stays empty.
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Parse failures return false with Error still empty, which lets a caller tell
                // them apart from a refusal the server explained.
                return false;
            }
        }
        /// <summary>
        /// 创建群
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pic"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        internal GroupModel Create(string name, string pic, string description, ref string Error)
        {
            // Starts empty, with data, list, uids and state all null. This same object is returned
            // on every failure path, so callers must check Error or test data for null before use.
            GroupModel m_GroupModel = new GroupModel();
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.CreateGroup);
            // The free-text fields are URL-encoded, so a name such as "a&b c" is sent as
            // name=a%26b+c and cannot split the body into extra fields.
            string postData = string.Format("name={0}", System.Net.WebUtility.UrlEncode(name));
            postData += string.Format("&pic={0}", System.Net.WebUtility.UrlEncode(pic));
            // Field order is name, pic, description. A null argument encodes to null, and Format
            // writes it as an empty value, for example description=.
            postData += string.Format("&description={0}", System.Net.WebUtility.UrlEncode(description));
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // The reply is parsed a second time, now into GroupModel, whose data, list,
                    // uids and state properties take the top-level keys of the same names. A value
                    // that does not fit its property type throws, and the catch returns the empty
                    // model.
                    m_GroupModel = JsonConvert.DeserializeObject<GroupModel>(strresult);
                    return m_GroupModel;
                }
                else
                {
                    // The model returned here is still the empty one; only Error carries the
                    // server's explanation.
                    Error = tempJson["msg"].ToString();
                    return m_GroupModel;
                }
            }
            catch (Exception ex)
            {
                // Error stays empty on this path, so an empty model together with an empty Error
                // means the reply could not be parsed.
                return m_GroupModel;
            }
        }
        /// <summary>
        /// 搜索群
        /// </summary>
        /// <param name="search"></param>
        /// <returns></returns>
        internal bool Search(string search, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupSearch);
            // The search text is URL-encoded; for example "my group" is posted as search=my+group.
            string postData = string.Format("search={0}", System.Net.WebUtility.UrlEncode(search));
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // The matching groups in the reply are not passed back; the caller learns only
                    // whether the server accepted the search.
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取已加入或已创建的群列表
        /// </summary>
        /// <returns></returns>
        internal bool List(ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupList);
            string tempPoststring = "POST";
            // postData is null, so GetHtml skips writing a body and sends a POST with no form
            // fields.
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, null, null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取某群的用户信息
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool UserList(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupList);
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // As with Detail, the member details in the reply are not returned; true only
                    // means the server answered with code "0".
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 获取邀请用户列表
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool InviteUserList(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupInviteUserList);
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // True only tells the caller that the request succeeded; the invite list
                    // itself stays in the discarded reply.
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 申请加入群
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool Apply(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupApply);
            // Only the group id is posted; AgreeApply and DisagreeApply add a fuid field as well.
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 同意申请
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool AgreeApply(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupAgreeApply);
            string postData = string.Format("groupid={0}", groupid);
            // The second field is joined with &; for example groupid 15 and fuid 42 give
            // groupid=15&fuid=42. fuid is not encoded either, so it must be form-safe.
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 不同意申请
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool DisagreeApply(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            // The body has the same shape as AgreeApply's; only the looked-up path differs, so the
            // URL alone decides which action the server takes.
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupDisagreeApply);
            string postData = string.Format("groupid={0}", groupid);
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 邀请用户加入群
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool Invite(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupInvite);
            string postData = string.Format("groupid={0}", groupid);
            // fuid is the user being invited, sent in the same groupid=..&fuid=.. form as the
            // apply calls.
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 同意 邀请
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool AgreeInvite(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupAgreeInvite);
            // Only groupid is posted, matching the one-field shape of Apply and Quit.
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 拒绝 邀请
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool DisagreeInvite(string groupid, ref string Error)
        {
            Error = string.Empty;
            // Differs from AgreeInvite only in the path it looks up.
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupDisagreeInvite);
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 移除群组用户
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool RemoveUser(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupRemoveUser);
            string postData = string.Format("groupid={0}", groupid);
            // fuid is the member to remove from the group given by groupid.
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 静默移除群组用户（用于有用户加入群，将 显示加入消息的用户自动从群中移除）
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool RemoveWithoutNotice(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            // The body is the same as RemoveUser's; the separate GroupRemoveWithoutNotice path is
            // all that tells the two calls apart.
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupRemoveWithoutNotice);
            string postData = string.Format("groupid={0}", groupid);
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 静默添加群组用户（用于有用户加入群，将加入消息的用户将不会自动加入群成员）
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="fuid"></param>
        /// <returns></returns>
        internal bool AddUserWithoutNotice(string groupid, string fuid, ref string Error)
        {
            Error = string.Empty;
            // Posts the same two fields as RemoveWithoutNotice; only the GroupAddUserWithoutNotice
            // path differs.
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupAddUserWithoutNotice);
            string postData = string.Format("groupid={0}", groupid);
            postData += string.Format("&fuid={0}", fuid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 退出群
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool Quit(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.QuitGroup);
            // Quit and Delete post the same single field; which action happens is chosen by the
            // path alone.
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 删除群
        /// </summary>
        /// <param name="groupid"></param>
        /// <returns></returns>
        internal bool Delete(string groupid, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupDelete);
            // Body is groupid only, exactly as in Quit; see the path on the line above.
            string postData = string.Format("groupid={0}", groupid);
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 修改群信息
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="pic"></param>
        /// <param name="name"></param>
        /// <param name="description"></param>
        /// <returns></returns>
        internal bool Edit(string groupid, string pic, string name, string description, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupEdit);
            // groupid goes unencoded, while pic, name and description are URL-encoded. For example
            // groupid 15 and name "A B" give groupid=15&pic=...&name=A+B&description=...
            string postData = string.Format("groupid={0}", groupid);
            postData += string.Format("&pic={0}", System.Net.WebUtility.UrlEncode(pic));
            postData += string.Format("&name={0}", System.Net.WebUtility.UrlEncode(name));
            postData += string.Format("&description={0}", System.Net.WebUtility.UrlEncode(description));
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    // All three text fields are always sent, so a null or empty argument posts an
                    // empty value for that field rather than leaving the field out.
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// 设置群是否显示消息
        /// </summary>
        /// <param name="groupid"></param>
        /// <param name="getMessage"></param>
        /// <returns></returns>
        internal bool MessageSetting(string groupid, bool getMessage, ref string Error)
        {
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.GroupGetMessage);
            string postData = string.Format("groupid={0}", groupid);
            // The bool is sent as a digit: true posts getmsg=1 and false posts getmsg=0, the same
            // 0/1 scale as GroupDataModel.getmsg.
            postData += string.Format("&getmsg={0}", getMessage ? "1" : "0");
            string tempPoststring = "POST";
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, tempPoststring, string.Empty, Encoding.UTF8.GetBytes(postData), null);
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                string code = tempJson["code"].ToString();
                if (code == "0")
                {
                    return true;
                }
                else
                {
                    Error = tempJson["msg"].ToString();
                    return false;
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
