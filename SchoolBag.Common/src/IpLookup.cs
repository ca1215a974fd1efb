/*
 * Finds the machine's public IP address, location and network operator by asking up to three web
 * lookup services in a fixed order. The first reply that matches its expected pattern is parsed
 * into one shared IpInfo and returned. Each attempt sits in its own empty catch, so any network or
 * parse error falls through to the next source. Null is returned only after all three fail.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace SchoolBag.Common
{
    public class IpLookup
    {
        public class IpInfo
        {
            public string Ip { get; set; }
            public string From { get; set; }
            public string Operator { get; set; }
            public string ToString()
            {
                return Ip + "-" + From + "-" + Operator;
            }
        }

        public static IpInfo GetIPProperty()
        {
            IpInfo ip = new IpInfo();
            string temp = "";
            try
            {
                temp = GetRequestPost("http://1111.ip138.com/ic.asp", System.Text.Encoding.Default);
                Regex reg = new Regex("(?<=\\[).+?(?=\\])");//匹配[]中的字符
                if (reg.IsMatch(temp))
                {
                    string p = reg.Match(temp).Value.Replace(" ", "-");
                    string[] ips = p.Split('-');
                    if (ips.Length == 3)
                    {
                        ip.Ip = ips[0];
                        ip.From = ips[1];
                        ip.Operator = ips[2];
                        return ip;
                    }
                }
            }
            catch { }
            try
            {
                //http://ip.taobao.com/service/getIpInfo.php?ip=myip
                temp = GetRequestPost("http://ip.taobao.com/service/getIpInfo.php?ip=myip", System.Text.Encoding.Default);
                Json json;

                // Captures from the first "{" up to "}}", the object whose nested data object
                // holds "ip" and "isp", read below by dotted key paths.
                Regex reg = new Regex("{.+}}");
                if (reg.IsMatch(temp))
                {
                    json = new Json("" + reg.Match(temp).Value + "");
                    ip.Ip = json.GetValue(Json.Param.Data.Key + "." + Json.Param.IP.Key).ToString();
                    string[] ips = json.GetValue(Json.Param.Data.Key + "." + Json.Param.Isp.Key).ToString().Split(' ');
                    // Two space-separated words give place and operator; any other count leaves
                    // both empty but still returns the address.
                    if (ips.Length == 2)
                    {
                        ip.From = ips[0];
                        ip.Operator = ips[1];
                    }
                    else
                    {
                        ip.From = "";
                        ip.Operator = "";
                    }
                    return ip;
                }
            }
            catch { }
            try
            {
                temp = GetRequestPost("http://www.ip138.com/ips138.asp", System.Text.Encoding.Default);

                // Captures the JSON that starts with {"ip and ends with ]}}]; the alternation lets
                // the match span newlines.
                Regex reg = new Regex("{\"ip(.|\n|\\s)*]}}]");
                if (reg.IsMatch(temp))
                {
                    Json json = new Json("" + reg.Match(temp).Value + "");

                    ip.Ip = json.GetValue(Json.Param.Ip.Key).ToString();
                    ip.From = json.GetValue(Json.Param.From.Key).ToString();
                    // A second request passes the address just found as a query value, to fetch
                    // its operator.
                    temp = GetRequestPost(string.Format("http://ipproxy.example/2016-08-15/proxy/FuWuQiPeiZhi/FuWuQiPeiZhi/?url=http://100000.ips138.com/index.asp?ipaddress={0}", json.GetValue(Json.Param.Ip.Key).ToString()), System.Text.Encoding.Default);
                    // The reply has numeric references replaced and is URL-decoded as GB2312
                    // before JSON parsing; the operator is read only when "code" is "1".
                    temp = DecodeUnicodeValues(temp.Replace("<graph_xml id=\"", "<graph_xml>\""));
                    temp = HttpUtility.UrlDecode(temp, System.Text.Encoding.GetEncoding("gb2312"));
                    json = new Json(temp);
                    if (json.GetValue("code").ToString() == "1")
                    {
                        NameArray jsonData = (NameArray)json.GetValue("data");
                        ip.Operator = jsonData["isp"].ToString();
                    }
                    else
                    {
                        ip.Operator = "";
                    }
                    return ip;
                }
            }
            catch { }
            return null;
        }

        static string DecodeUnicodeValues(string text)
        {
            // Matches only a single digit between "&#" and ";".
            Regex reg = new Regex(@"&#(\d);");
            return reg.Replace(text, ConvertUnicodeValueToIsoValue);
        }

        /// <summary>
        /// Sends WebRequest's default request and reads the whole body with the given encoding;
        /// errors propagate to the caller's catch.
        /// </summary>
        static string GetRequestPost(string url, System.Text.Encoding encode)
        {
            System.Net.WebRequest webRequest = System.Net.WebRequest.Create(url);
            webRequest.Timeout = 10000;   //（期待URL响应的时间限制）10秒

            using (System.IO.Stream s = webRequest.GetResponse().GetResponseStream())
            {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(s, encode))
                {
                    var strValue = sr.ReadToEnd();
                    sr.Close();
                    return strValue;
                }
            }
        }
        /// <summary>
        /// Parses the captured digit as base 16 and returns the char with that code.
        /// </summary>
        static string ConvertUnicodeValueToIsoValue(Match m)
        {
            char x = (char)Convert.ToInt32(m.Groups[1].Value, 16);
            return x.ToString();
        }
    }
}
