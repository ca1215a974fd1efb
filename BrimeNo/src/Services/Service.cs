/*
 * Posts chat messages and notifications to the platform as URL-encoded form bodies. Each method
 * joins BasePath with its endpoint path, builds the body with Form, and sends it through
 * HtmlCommon.GetHtml as UTF-8 POST data. SendMessage parses the reply with Result and reports
 * failure through its ref Error argument, while SendNotify discards the reply.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrimeNo.Services
{
    /// <summary>
    /// 消息发送接口：消息和通知都以表单 POST 到平台，由平台经 IM 服务器转发给接收者。
    /// 平台返回 {"code","msg"}，code 为 "0" 表示成功，否则 msg 为错误信息。
    /// </summary>
    public class Service
    {
        /// <summary>
        /// 发送消息（文本、图片、语音、位置），typeChat：100联系人，200群聊；typeFile：1文本，2图片，3语音，4位置
        /// </summary>
        public bool SendMessage(string sendUName, string sendNickName, string sendUserName, string sendUserHead,
            string toUName, string toNickName, string toUserHead, ref string Error, string image, string voice,
            string voiceTime, string lat, string lng, string address, string content, string typeChat,
            string typeFile, string reserve1, string reserve2)
        {
            // Cleared first so a caller reusing the variable never sees a stale message; it stays
            // empty if Result cannot parse the reply.
            Error = string.Empty;
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.SendMessage);
            // Form takes alternating name/value arguments; the names are the platform's field
            // names, and media fields not used by this message type may be null, which Form sends
            // as empty values.
            string postData = Form("fromid", sendUName, "fromnick", sendNickName, "fromname", sendUserName,
                "fromhead", sendUserHead, "toid", toUName, "tonick", toNickName, "tohead", toUserHead,
                "image", image, "voice", voice, "voicetime", voiceTime, "lat", lat, "lng", lng,
                "address", address, "content", content, "typechat", typeChat, "typefile", typeFile,
                "reserve1", reserve1, "reserve2", reserve2);
            // The body is plain ASCII once Form has percent-escaped every value, so its UTF-8
            // bytes equal its characters.
            string strresult = HtmlCommon.GetHtml(baseurl, Encoding.UTF8, "POST", string.Empty, Encoding.UTF8.GetBytes(postData), null);
            return Result(strresult, ref Error);
        }

        /// <summary>
        /// 发送通知，typeChat：100发给联系人 toUid，200发给群 groupId 的成员；noticeSelf 为 true 时自己也收到
        /// </summary>
        public void SendNotify(string fromUser, string toUid, string groupId, string notify, int type, bool noticeSelf, int typeChat)
        {
            // noticeSelf true is sent as noticeself=0 and false as noticeself=1.
            int noticself = 1;
            if (noticeSelf)
            {
                noticself = 0;
            }
            string baseurl = ServerPathEnums.BasePath + new ServerPathEnums().GetPath(ServerPathEnums.ServerPathEnum.SendNotify);
            string postData = Form("fromid", fromUser, "toid", toUid, "groupid", groupId, "notify", notify,
                "type", type.ToString(), "noticeself", noticself.ToString(), "typechat", typeChat.ToString());
            // The reply is not inspected, so a failed notification is not reported to the caller.
            HtmlCommon.GetHtml(baseurl, Encoding.UTF8, "POST", string.Empty, Encoding.UTF8.GetBytes(postData), null);
        }

        /// <summary>
        /// Joins name=value pairs with '&amp;', escaping only the values and writing names as
        /// given; it needs an even number of arguments. Example: Form("a", "x y", "b", null) gives
        /// "a=x%20y&amp;b=".
        /// </summary>
        private static string Form(params string[] pairs)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(pairs[i]).Append('=').Append(Uri.EscapeDataString(pairs[i + 1] ?? string.Empty));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns true only when the reply parses as a JSON object whose code field reads "0"; any
        /// other code copies msg into Error and returns false.
        /// </summary>
        private static bool Result(string strresult, ref string Error)
        {
            try
            {
                JObject tempJson = (JObject)JsonConvert.DeserializeObject(strresult);
                if (tempJson["code"].ToString() == "0")
                {
                    return true;
                }
                Error = tempJson["msg"].ToString();
                return false;
            }
            catch (Exception ex)
            {
                // Unparsable text, a reply that is not a JSON object, or a missing code field all
                // end here, returning false without setting Error.
                return false;
            }
        }
    }
}
