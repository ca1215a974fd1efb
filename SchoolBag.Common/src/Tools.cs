/*
 * Static helpers that turn an ArrayList into a typed List, join strings into a bracketed list,
 * pass AES and timestamp calls on to Core.Encryption, measure and cut text where non-ASCII
 * characters count as two, hash files and strings with MD5, and escape text for JSON. The methods
 * share no state, so each result depends only on its arguments.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Security.Cryptography;
using SchoolBag.Core;
using System.IO;
namespace SchoolBag.Common
{
    public class Tools
    {
        #region "ArrayList运算"
        /// <summary> 
        /// 函数功能：List转换为LIST类型
        /// </summary> 
        /// <returns>返回LIST类型数据.</returns>
        public static List<T> ToList<T>(ArrayList al)
        {
            List<T> lt = new List<T>();
            // The foreach casts each element to T, so an element of another type throws
            // InvalidCastException.
            foreach (T t in al)
            {
                lt.Add(t);
            }
            return lt;
        }
        #endregion

        public static string ToJsonStrList(List<string> lt)
        {
            StringBuilder sbret = new StringBuilder();
            foreach (string s in lt)
                sbret.Append("," + s.Trim() + "");
            // Drops the first comma; an empty list gives "[]".
            if (sbret.Length > 0)
                sbret.Remove(0, 1);

            return "["+ sbret.ToString() + "]";
        }

        /// <summary> 
        /// 函数功能：字符串 AES 加密
        /// </summary> 
        public static string AESEncrypt(string str, string key)
        {
            return Core.Encryption.AESEncrypt(str, key);
        }
        /// <summary> 
        /// 函数功能：字符串 AES 解密
        /// </summary> 
        public static string AESDecrypt(string str, string key)
        {
            return Core.Encryption.AESDecrypt(str, key);
        }
        /// <summary> 
        /// 函数功能：取得时间戳
        /// </summary> 
        public static string GetTimeStamp()
        {
            return Encryption.GetTimeStamp();
        }
        /// <summary> 
        /// 函数功能：取得字符长度，用于处理英文和中文混杂的情况
        /// </summary> 
        public static int GetStrLength(string str)
        {
            if (str.Equals(string.Empty)) return 0;

            int k = 0;
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] by1 = encoding.GetBytes(str);
            for (int i = 0; i <= by1.Length - 1; i++)
            {
                // ASCIIEncoding writes each non-ASCII character as '?' (63), so it counts two; a
                // literal '?' also counts two. For example, "a中" gives bytes 97,63 and a length of
                // 1+2=3.
                if (by1[i] == 63) k = k + 1;
                k = k + 1;
            }
            return k;
        }
        /// <summary> 
        /// 函数功能：取得指定长度的字符串，用于处理带有英文和中文的情况
        /// </summary> 
        public static string GetStrWithLen(string str, int len)
        {
            if (str.Equals(string.Empty)) return "";
            StringBuilder sbret = new StringBuilder();

            int k = 0;
            ASCIIEncoding encoding = new ASCIIEncoding();
            byte[] by1 = encoding.GetBytes(str);
            char[] chs=str.ToCharArray();
            // k already includes the current character when it is tested, so the result's width
            // always stays below len: "ab中" with len 3 gives a (1) and b (2), then 中 brings k to 4
            // and "ab" is returned.
            for (int i = 0; i <= by1.Length - 1 && k<len; i++)
            {
                if (by1[i] == 63) k = k + 1;
                k = k + 1;
                if(k<len)
                {
                    sbret.Append(chs[i]);
                }
                else
                {
                    return sbret.ToString();
                }
            }
            return sbret.ToString();
        }

        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                // The stream is opened read-only and lets other readers share the file while it is
                // hashed.
                FileStream file = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                file.Close();

                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving 32
                    // characters.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString().ToLower();
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }

        /// <summary>
        /// Escapes text for a JSON string value: quotes, backslashes and control characters.
        /// </summary>
        public static string EscapeJson(string s)
        {
            // A null input returns null instead of an empty string.
            if (s == null) return null;
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ')
                        {
                            sb.AppendFormat("\\u{0:x4}", (int)c);
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        public static string GetStrMD5(string str)
        {
            try
            {
                // Encoding.Default is the platform's default encoding, so the hash of non-ASCII
                // text depends on that encoding.
                byte[]b=Encoding.Default.GetBytes(str);
                MD5 md5 = new MD5CryptoServiceProvider();

                byte[] retVal=md5.ComputeHash(b);
                // BitConverter writes uppercase pairs joined by dashes; removing the dashes leaves
                // 32 uppercase hex digits, unlike the lowercase result of GetMD5HashFromFile.
                return BitConverter.ToString(retVal).Replace("-", "");
            }
            catch (Exception ex)
            {
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
    }
}
