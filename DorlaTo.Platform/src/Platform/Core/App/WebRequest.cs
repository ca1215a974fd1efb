/*
 * Describes one platform call: a service id, the request type used as the URL path, the HTTP
 * method, and named parameters that WebClient.Execute wraps into the param JSON. The enum overload
 * uses the member name, so WebRequestType.appRequest gives the path "appRequest".
 */
using System.Collections.Generic;
using RestSharp;

namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 平台服务请求：服务号、请求类型（地址）和参数
    /// </summary>
    public class WebRequest
    {
        public enum WebRequestType
        {
            appRequest
        }

        /// <summary>服务号（serviceId）</summary>
        public string ServiceId { get; private set; }
        /// <summary>请求类型，即服务地址的路径，例如 appRequest</summary>
        public string RequestType { get; private set; }
        public Method Method { get; private set; }
        /// <summary>参数，按加入的次序</summary>
        public IDictionary<string, object> Paramters { get; } = new Dictionary<string, object>();

        public static WebRequest Create(string serviceId, string requestType, Method method)
        {
            return new WebRequest { ServiceId = serviceId, RequestType = requestType, Method = method };
        }

        public static WebRequest Create(string serviceId, WebRequestType requestType, Method method)
        {
            return Create(serviceId, requestType.ToString(), method);
        }

        public void AddWebParam(string name, object value)
        {
            // Assignment through the indexer means that adding the same name twice keeps only the
            // last value.
            Paramters[name] = value;
        }
    }
}
