/*
 * Sends blocking HTTP requests and returns the response body as a string. The public methods only
 * choose arguments for two private senders. SendRequest appends para to the query string, while
 * SendRequestInBody writes it as a UTF-8 body. The login variants add a userType=teacher cookie
 * scoped to the request host. Both senders use a 30-second timeout, decode with the response's
 * ContentEncoding or UTF-8, and return null instead of throwing.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using SchoolbagControl.Common;
namespace WPFSparkClient
{
    /**
    * 作用：HttpWebUtils 正常版。
    */
    public abstract class HttpUtils
    {
        /**
         * Login:GET
         */
        public static string SendGetLoginRequest(String url, String para)
        {
            // Same request as SendGetRequest, plus the userType cookie.
            return SendRequest(url, para, "GET", true);
        }
        /**
         * Login:POST
         */
        public static string SendPostLoginRequest(String url, String para)
        {
            return SendRequest(url, para, "POST",true);
        }
        /**
         * 
         * GET
         */
        public static string SendGetRequest(String url, String para)
        {
            return SendRequest(url, para, "GET",false);
        }
        /**
         * 
         * POST
         */
        public static string SendPostRequest(String url, String para)
        {
            return SendRequest(url, para, "POST",false);
        }
        /**
         * 
         * POST
         */
        public static string SendPostRequestInBody(String url, String para)
        {
            // Unlike the other public methods, para travels as the POST body rather than in the
            // URL.
            return SendRequestInBody(url, para, "POST", false, "application/json");
        }
        /**
         * 发送请求
         */
        private static string SendRequest(String url, String para, String method,bool isLogin)
        {
            // Returns null for an empty URL or on any failure (the exception message is logged),
            // and the response body otherwise. Callers therefore never get error text as a body.
            string s = "";
            if (url == null || url == "")
            {
                return null;
            }
            if (method == null || method == "")
            {
                method = "GET";
            }
            //创建请求  
            try
            {
                url = (url.IndexOf('?') == -1) ? (string.IsNullOrEmpty(para)? url: url + "?" + para) : (string.IsNullOrEmpty(para) ? url : url + "&" + para);              

                // This extra request object is read only for its RequestUri.Host, which becomes
                // the cookie domain.
                WebRequest myRequest = WebRequest.Create(url);                

                HttpWebRequest Request = (HttpWebRequest)HttpWebRequest.Create(url); 
                // The timeout is in milliseconds, so GetResponse throws after 30 seconds and the
                // catch returns null.
                Request.Timeout = 30000;
                if (isLogin){
                    CookieContainer myContainer = new CookieContainer();
                    Cookie myCookie = new Cookie("userType", "teacher");
                    myCookie.Domain = myRequest.RequestUri.Host;
                    myContainer.Add(myCookie);    
                    Request.CookieContainer = myContainer;
                }

                Request.Method = method;
                Request.ContentType = "application/json";
                // GetResponse throws a WebException for error status codes as well as network
                // failures, and both end in the catch. The two timestamps bracket that call for
                // the log line, which prints only the URL part before '?'.
                DateTime startTime = DateTime.Now;

                //获取响应
                HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();

                DateTime endTime = DateTime.Now;

                double spendTime=endTime.Subtract(startTime).TotalMilliseconds;
                //输出log
                CommonHelp.Log("Request to:"+url.Split('?')[0]+",Start Time:"+startTime.ToString()+",End Time:"+endTime.ToString()+"Spend Time:"+spendTime);               
                
                //设置编码
                string enco = Response.ContentEncoding;
                // ContentEncoding is passed to Encoding.GetEncoding as an encoding name. An empty
                // value falls back to UTF-8, and a name GetEncoding does not recognise throws into
                // the catch.
                if (enco == null || enco.Length < 1)
                {
                    enco = "UTF-8"; //默认编码  
                }
               
                //读取返回内容 
                StreamReader Reader = new StreamReader(Response.GetResponseStream(), Encoding.GetEncoding(enco));
                s = Reader.ReadToEnd();               

                // Closing the response also closes its stream, so the reader needs no separate
                // close.
                Response.Close();
            }
            catch (Exception e)
            {
                CommonHelp.Log("Request failed:" + e.Message);
                return null;
            }
            return s;
        }

        /**
         * 发送请求
         */
        private static string SendRequestInBody(String url, String para, String method, bool isLogin,String contentType)
        {
            string s = "";
            if (url == null || url == "")
            {
                return null;
            }
            if (method == null || method == "")
            {
                method = "GET";
            }
            //创建请求  
            try
            {                
                // Same setup as SendRequest, except the URL is used unchanged and the content type
                // comes from the caller.
                WebRequest myRequest = WebRequest.Create(url); ;
              
                HttpWebRequest Request = (HttpWebRequest)HttpWebRequest.Create(url); 
                Request.Timeout = 30000;
                if (isLogin)
                {
                    CookieContainer myContainer = new CookieContainer();
                    Cookie myCookie = new Cookie("userType", "teacher");
                    myCookie.Domain = myRequest.RequestUri.Host;
                    myContainer.Add(myCookie);
                    Request.CookieContainer = myContainer;
                }

                Request.Method = method;
                // The content type must be set before GetRequestStream opens the body, because
                // headers can no longer change after that.
                Request.ContentType = contentType;
                //
                // 数据传输：BODY 
                // 
                using (Stream dataStream = Request.GetRequestStream())
                {
                    // A null para makes GetBytes throw, and the catch then returns null.
                    byte[] buffer = Encoding.GetEncoding("UTF-8").GetBytes(para);
                    dataStream.Write(buffer, 0, buffer.Length);
                }               

                //获取响应
                HttpWebResponse Response = (HttpWebResponse)Request.GetResponse();
                //设置编码
                string enco = Response.ContentEncoding;
                if (enco == null || enco.Length < 1)
                {
                    enco = "UTF-8"; //默认编码  
                }

                //读取返回内容 
                StreamReader Reader = new StreamReader(Response.GetResponseStream(), Encoding.GetEncoding(enco));
                // Unlike SendRequest, this path logs no timing line.
                s = Reader.ReadToEnd();

                Response.Close();
            }
            catch (Exception e)
            {
                CommonHelp.Log("Request failed:" + e.Message);
                return null;
            }
            return s;
        }        
    }

}
