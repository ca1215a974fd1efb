/*
 * Carries the result of WebClient.Execute: the success flag, the entity read from body.content,
 * the error text, and the raw body for reading other properties.
 */
using Newtonsoft.Json.Linq;

namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 平台服务应答：是否成功、实体（body.content）、平台错误码和 body 的其他属性
    /// </summary>
    public class WebResponse<T>
    {
        public bool AccessSccuessed { get; set; }
        public T Entity { get; set; }
        /// <summary>平台返回的错误码，或连接失败的说明</summary>
        public string PlatformError { get; set; }
        /// <summary>应答的 body</summary>
        public JObject Body { get; set; }

        /// <summary>
        /// 读取 body 的属性；没有时为默认值
        /// </summary>
        public TT GetPropertieFromBody<TT>(string name)
        {
            JToken token = Body == null ? null : Body[name];
            // An absent property and a JSON null both give default(TT), so the caller cannot tell
            // either apart from a real default value such as 0.
            if (token == null || token.Type == JTokenType.Null)
                return default(TT);
            return token.ToObject<TT>();
        }
    }
}
