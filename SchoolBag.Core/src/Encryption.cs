using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace SchoolBag.Core
{
    /// <summary>
    /// AES for texts, the time stamp, and the HTTP transport to the school platform, written from
    /// the callers in SchoolBag.Common (Net, Tools) and the program. The wire format is in the
    /// README ("005 SchoolBag.Common").
    /// </summary>
    public static class Encryption
    {
        /// <summary>
        /// AES-256-CBC (PKCS7) with key = SHA-256 of the UTF-8 key text; the result is Base64 of a
        /// random 16-byte IV followed by the cipher text of the UTF-8 text.
        /// </summary>
        public static string AESEncrypt(string str, string key)
        {
            using (Aes aes = NewAes(key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(str);
                using (ICryptoTransform t = aes.CreateEncryptor())
                {
                    byte[] cipher = t.TransformFinalBlock(plain, 0, plain.Length);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(all, 0);
                    cipher.CopyTo(all, aes.IV.Length);
                    return Convert.ToBase64String(all);
                }
            }
        }

        /// <summary>Undoes AESEncrypt; a wrong key or a damaged text throws.</summary>
        public static string AESDecrypt(string str, string key)
        {
            byte[] all = Convert.FromBase64String(str);
            using (Aes aes = NewAes(key))
            {
                byte[] iv = new byte[16];
                Array.Copy(all, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform t = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(t.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }

        static Aes NewAes(string key)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            using (SHA256 sha = SHA256.Create())
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            return aes;
        }

        /// <summary>Seconds since 1970-01-01 UTC, as text.</summary>
        public static string GetTimeStamp()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
        }

        /// <summary>GET url; returns the body (UTF-8). timeOut is in seconds.</summary>
        public static string GetResponse(string url, int timeOut)
        {
            return Send(url, null, null, timeOut);
        }

        /// <summary>POST json (UTF-8, application/json) to url; returns the body.</summary>
        public static string GetResponse(string url, string json, int timeOut)
        {
            return Send(url, json, "application/json; charset=utf-8", timeOut);
        }

        /// <summary>
        /// POST to method (a full URL) the form userID=...&amp;args=... (both URL-encoded); returns
        /// the body.
        /// </summary>
        public static string GetResponseEncryption(string method, string userID, string args, int timeOut)
        {
            string form = "userID=" + Uri.EscapeDataString(userID ?? "") + "&args=" + Uri.EscapeDataString(args ?? "");
            return Send(method, form, "application/x-www-form-urlencoded; charset=utf-8", timeOut);
        }

        /// <summary>
        /// POST the text as given (form fields or JSON, possibly empty; the url may carry a query)
        /// as application/x-www-form-urlencoded; returns the body.
        /// </summary>
        public static string GetResponseEncryption(string url, string json, int timeOut)
        {
            return Send(url, json ?? "", "application/x-www-form-urlencoded; charset=utf-8", timeOut);
        }

        /// <summary>
        /// One request: GET when body is null, else POST. An error status, a refused connection or
        /// no answer within timeOut seconds throws the WebException.
        /// </summary>
        static string Send(string url, string body, string contentType, int timeOut)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = timeOut * 1000;
            request.ReadWriteTimeout = timeOut * 1000;
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.Method = "POST";
                request.ContentType = contentType;
                request.ContentLength = data.Length;
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
