/*
 * Sends platform service calls over HTTP through RestSharp and turns the JSON reply into a
 * WebResponse. Every instance shares one static cookie container, so a session cookie received by
 * one client is visible to all. Execute reads the JSESSIONID cookie for its own base address and
 * sends it as the ticket. The static addresses for the application server and the resource
 * platform fall back to MyApp.HostUri when unset.
 */
using System;
using System.Net;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 平台服务客户端（RestSharp）。请求为 &lt;地址&gt;&lt;请求类型&gt;/?serviceId=&lt;服务号&gt;&amp;param=&lt;JSON&gt;，
    /// param 为 {"headers":{"Ticket":..,"paramters":{参数}}}；
    /// 应答为 {"headers":{"Status":0,"ErrorCode":..},"body":{"content":实体, 其他属性..}}，Status 为 0 表示成功。
    /// 所有客户端共用一个 Cookie 容器（Cas 集中登录）。
    /// </summary>
    public class WebClient
    {
        static readonly ILog _logger = LogManager.GetLogger("WebClient");
        static readonly CookieContainer cookies = new CookieContainer();

        /// <summary>Cas 集中登录地址（登录应答的 domain）</summary>
        public static Uri CasUri { get; set; }

        static Uri valtetroUri;
        /// <summary>平台应用服务器地址，默认为平台服务器</summary>
        public static Uri ValtetroUri
        {
            get { return valtetroUri ?? MyApp.HostUri; }
            set { valtetroUri = value; }
        }

        static Uri resPlatformUri;
        /// <summary>资源平台地址（应用与空间），默认为平台服务器</summary>
        public static Uri ResPlatformUri
        {
            get { return resPlatformUri ?? MyApp.HostUri; }
            set { resPlatformUri = value; }
        }

        public static CookieContainer Cookies
        {
            get { return cookies; }
        }

        public static string GetCasCook(Uri uri, string name)
        {
            // CookieContainer matches stored cookies by the domain and path of uri, so a cookie
            // stored for another host is not found here.
            Cookie cookie = cookies.GetCookies(uri)[name];
            return cookie == null ? null : cookie.Value;
        }

        readonly RestClient client;
        readonly Uri baseUri;

        public WebClient()
            : this(MyApp.HostUri.OriginalString)
        {
        }

        public WebClient(string baseUrl)
        {
            baseUri = new Uri(baseUrl);
            // Giving RestSharp the shared container makes cookies set by replies land in the same
            // store that GetCasCook reads.
            client = new RestClient(baseUri) { CookieContainer = cookies };
        }

        public CookieContainer CookieContainer
        {
            get { return cookies; }
        }

        public void SetCookie(Uri uri, string name, string value)
        {
            cookies.Add(uri, new Cookie(name, value, "/"));
        }

        public WebResponse<T> Execute<T>(WebRequest request)
        {
            var response = new WebResponse<T>();
            // A missing session cookie is sent as an empty ticket rather than being left out.
            var param = new JObject
            {
                ["headers"] = new JObject
                {
                    ["Ticket"] = GetCasCook(baseUri, "JSESSIONID") ?? "",
                    ["paramters"] = JObject.FromObject(request.Paramters),
                }
            };
            // For example, ServiceId "res_CheckResourceStatus" with type "appRequest" requests
            // <base>appRequest/?serviceId=res_CheckResourceStatus&param={...}, with the JSON
            // written on one line.
            var rest = new RestRequest(request.RequestType + "/", request.Method);
            rest.AddQueryParameter("serviceId", request.ServiceId);
            rest.AddQueryParameter("param", param.ToString(Formatting.None));

            IRestResponse reply = client.Execute(rest);
            // A transport failure or a non-200 reply returns with AccessSccuessed false.
            // PlatformError then holds RestSharp's error message or, for example, "500 Internal
            // Server Error".
            if (reply.ResponseStatus != ResponseStatus.Completed || reply.StatusCode != HttpStatusCode.OK)
            {
                response.PlatformError = reply.ErrorMessage ?? ((int)reply.StatusCode + " " + reply.StatusDescription);
                _logger.ErrorFormat("{0}: {1}", request.ServiceId, response.PlatformError);
                return response;
            }

            JObject answer;
            try
            {
                // A reply that is not a JSON object ends here with the parser message as
                // PlatformError and is not logged.
                answer = JObject.Parse(reply.Content);
            }
            catch (JsonException ex)
            {
                response.PlatformError = ex.Message;
                return response;
            }
            response.Body = answer["body"] as JObject;
            JToken headers = answer["headers"];
            // A missing headers block or a missing Status counts as -1, so the reply is treated as
            // a platform error whose ErrorCode may be empty or null.
            int status = headers == null || headers["Status"] == null ? -1 : (int)headers["Status"];
            if (status != 0)
            {
                response.PlatformError = headers == null ? "" : (string)headers["ErrorCode"];
                return response;
            }
            // A successful reply with no content, or with a JSON null, leaves Entity at default(T)
            // but is still marked successful. Body stays available for its other properties.
            JToken content = response.Body == null ? null : response.Body["content"];
            if (content != null && content.Type != JTokenType.Null)
                response.Entity = content.ToObject<T>();
            response.AccessSccuessed = true;
            return response;
        }
    }
}
