/*
 * HTTP helpers built on HttpWebRequest. GetHtml sends one synchronous request with browser-like
 * headers, an optional form body and an optional proxy. It returns the body as text after undoing
 * gzip or deflate, or an empty string for a non-200 reply or one declared at 1 MiB or more.
 * HttpUploadFile builds a multipart/form-data POST by hand, writing the name/value fields first
 * and then one file's bytes, and returns the reply text. SetHeaderValue writes headers that
 * WebHeaderCollection normally refuses; GetHtml uses it for Connection.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Compression;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Collections.Specialized;
using Newtonsoft.Json;
using BrimeNo.Services;
using System.Data;

namespace BrimeNo.Services
{
    public class HtmlCommon
    {
        public static void SetHeaderValue(WebHeaderCollection header, string name, string value)
        {
            // Reads the non-public InnerCollection property so a header can be set without the
            // framework's restricted-header check. If the running framework has no such property,
            // the call does nothing.
            var property = typeof(WebHeaderCollection).GetProperty("InnerCollection", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (property != null)
            {
                var collection = property.GetValue(header, null) as NameValueCollection;
                // Assigning through the NameValueCollection replaces any existing value for that
                // name rather than adding a second one.
                collection[name] = value;
            }
        }

        //文件上传
        public string HttpUploadFile(string url, string file, string paramName, string contentType, NameValueCollection nvc)
        {
            string responseStr = string.Empty;
            // The boundary is a run of dashes plus the current tick count in hex, so it changes
            // from call to call; it only has to differ from the content being sent.
            string boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x");

            // Each part is introduced by CRLF, --, the boundary and CRLF. The CRLF before the
            // first boundary falls in the multipart preamble, which parsers skip.
            byte[] boundarybBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.ContentType = "multipart/form-data; boundary=" + boundary;
            request.Method = "POST";
            request.KeepAlive = true;
            request.Credentials = System.Net.CredentialCache.DefaultCredentials;

            // Opening the request stream commits the headers, so ContentType and Method must be
            // set before this line.
            Stream stream = request.GetRequestStream();

            string formdataTemplate = "Content-Disposition: form-data; name=\"{0}\"\r\n\r\n{1}";
            // nvc must not be null. Each key becomes one text part; for example key uid with value
            // 7 gives Content-Disposition: form-data; name="uid", a blank line, then 7.
            foreach (string key in nvc.Keys)
            {
                stream.Write(boundarybBytes, 0, boundarybBytes.Length);
                string formitem = string.Format(formdataTemplate, key, nvc[key]);
                byte[] formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);
                stream.Write(formitembytes, 0, formitembytes.Length);
            }
            // This boundary opens the file part that follows the text fields.
            stream.Write(boundarybBytes, 0, boundarybBytes.Length);

            string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\nContent-Type: {2}\r\n\r\n";
            // filename is the file argument exactly as passed, so a full path is sent as the file
            // name.
            string header = string.Format(headerTemplate, paramName, file, contentType);
            byte[] headerbytes = System.Text.Encoding.UTF8.GetBytes(header);
            stream.Write(headerbytes, 0, headerbytes.Length);

            FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
            byte[] buffer = new byte[4096];
            int bytesRead = 0;
            // Copies in 4096-byte chunks until Read returns 0 at end of file; for example a
            // 10000-byte file goes out as 4096, 4096 and 1808 bytes.
            while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                stream.Write(buffer, 0, bytesRead);
            }
            fileStream.Close();

            // The closing boundary adds -- after the boundary to mark the last part.
            byte[] trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
            stream.Write(trailer, 0, trailer.Length);
            // The body must be fully written and the stream closed before GetResponse is called
            // below.
            stream.Close();

            WebResponse response = null;
            Stream stream2;
            StreamReader loResponseStream;
            try
            {
                // If getting or reading the response throws, the catch closes the response and the
                // method returns the empty string set at the start.
                response = request.GetResponse();
                stream2 = response.GetResponseStream();
                loResponseStream = new StreamReader(stream2);

                responseStr = loResponseStream.ReadToEnd();
            }
            catch (Exception ex)
            {
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
            }
            finally
            {
                request = null;
            }

            return responseStr;
        }

        /// <summary>
        /// 请求链接，获取HTML
        /// </summary>
        /// <param name="url"></param>
        /// <param name="encoding">编码</param>
        /// <param name="method">GET POST</param>
        /// <param name="cookie"></param>
        /// <param name="postData"></param>
        /// <param name="webprox">代理</param>
        /// <returns></returns>
        public static string GetHtml(string url, Encoding encoding, string method, string cookie, byte[] postData, System.Net.WebProxy webprox)
        {
            HttpWebRequest resquest = null;
            HttpWebResponse response = null;
            StreamReader read = null;
            try
            {
                resquest = (HttpWebRequest)WebRequest.Create(url);
                // 20000 ms is 20 seconds; a timeout throws a WebException to the caller.
                resquest.Timeout = 20000;
                resquest.Method = method;
                // Redirects are not followed, so a 3xx reply reaches the status check below and
                // yields an empty string.
                resquest.AllowAutoRedirect = false;
                // Because Accept-Encoding is set by hand, the response is not decompressed
                // automatically; the branch below unwraps gzip and deflate itself.
                resquest.Headers["Accept-Encoding"] = "gzip, deflate";
                resquest.Headers["Pragma"] = "no-cache";
                resquest.Headers["Accept-Language"] = "zh-cn";
                resquest.Headers["UA-CPU"] = "x86";
                resquest.ContentType = "application/x-www-form-urlencoded";
                resquest.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 5.2; .NET CLR 1.1.4322; InfoPath.2; .NET CLR 2.0.50727; .NET CLR 3.0.04506.648; .NET CLR 3.5.21022; .NET CLR 3.0.4506.2152; .NET CLR 3.5.30729)";
                resquest.Referer = "";
                resquest.Accept = "*/*";
                // Connection is a restricted header for WebHeaderCollection, so it goes through
                // the reflection helper instead of the indexer.
                SetHeaderValue(resquest.Headers, "Connection", "Keep-Alive");
                if (webprox != null)
                    resquest.Proxy = webprox;
                // With no CookieContainer, cookies come only from the cookie argument; Group
                // passes an empty string, so its requests carry no cookie value.
                resquest.CookieContainer = null;
                resquest.Headers.Remove("Cookie");
                resquest.Headers.Add("Cookie", cookie);
                //POST
                if (postData != null && postData.Length > 0)
                {
                    // A body is written only when postData is non-empty; null or zero-length data
                    // sends no body, which is how Group.List posts with no fields.
                    using (Stream postStream = resquest.GetRequestStream())
                        postStream.Write(postData, 0, postData.Length);
                }
                //得到网页响应
                response = (HttpWebResponse)resquest.GetResponse();
                if (response == null)
                {
                    return "";
                }
                // ContentLength is -1 when the server declares no length, which passes this test.
                // A declared length of 1048576 bytes (1 MiB) or more returns an empty string
                // without reading the body.
                if (response.StatusCode == HttpStatusCode.OK && response.ContentLength < 1048576)
                {
                    // Gzip and deflate are unwrapped here. Decoding with the given encoding happens after
                    // decompression.
                    if (response.ContentEncoding != null && response.ContentEncoding.Equals("gzip", StringComparison.InvariantCultureIgnoreCase))
                        read = new StreamReader(new GZipStream(response.GetResponseStream(), CompressionMode.Decompress), encoding);
                    else if (response.ContentEncoding != null && response.ContentEncoding.Equals("deflate", StringComparison.InvariantCultureIgnoreCase))
                        read = new StreamReader(new DeflateStream(response.GetResponseStream(), CompressionMode.Decompress), encoding);
                    else
                        read = new StreamReader(response.GetResponseStream(), encoding);
                    // Reads the whole decoded body into one string in memory.
                    var returnHtml = read.ReadToEnd();
                    return returnHtml;
                }
                else
                {
                    return "";
                }
            }
            catch
            {
                // Rethrows unchanged, so a WebException for a 4xx/5xx status or a timeout reaches
                // callers after the finally block has run.
                throw;
            }
            finally
            {
                // Cleanup runs on every path, including the early returns above.
                if (response != null)
                {
                    response.Close();
                    response = null;
                }
                if (read != null)
                    read.Close();

                if (resquest != null)
                    resquest = null;
            }
        }
    }
}
