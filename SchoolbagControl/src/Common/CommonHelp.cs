/*
 * Static helpers for the schoolbag client. They build per-user folders under the application
 * directory and the Documents folder, cache remote images on disk, build LINQ filters, format byte
 * sizes, hash and DES-encrypt strings, zip and unzip files, re-save pictures as JPEG and write
 * logs. The per-user paths and the app and space image lookups read the signed-in user, the
 * current space and the app lists from DataCacheHelper, so that cache must be filled before they
 * are called. The app, store and space image getters follow one pattern: return a cached file if
 * there is one, otherwise download it, and fall back to a bundled default image if any step
 * throws. Both unzip routines pass each entry name through GetEntryPath and skip entries it
 * rejects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Drawing;
using SchoolBag.Common;
using System.IO.Compression;
using System.IO.Packaging;
using System.Linq.Expressions;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using System.Windows.Media;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SQLite;
using System.Data;
using System.Windows.Threading;
using log4net;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.LocalDBData;

namespace SchoolbagControl.Common
{
    public static class CommonHelp
    {
        /// <summary>
        /// Named log4net logger used only by Log, which writes to it only in debug mode.
        /// </summary>
        private static ILog logger = LogManager.GetLogger("LogFile"); 
        /// <summary>
        /// The serializer is built from the runtime type of t, not from T, so a derived instance is
        /// written with its own element names. A null t throws at t.GetType().
        /// </summary>
        public static string Serialize<T>(T t)
        {
            using (StringWriter sw = new StringWriter())
            {
                XmlSerializer s = new XmlSerializer(t.GetType());
                s.Serialize(sw, t);
                return sw.ToString();
            }
        }
        /// <summary>
        /// The t argument is only used for its runtime type, so a throwaway instance of the target
        /// type must be passed, and null throws. The result is a new object and t itself is not
        /// filled in.
        /// </summary>
        public static T Deserialize<T>(T t, string s)
        {
            using (StringReader sr = new StringReader(s))
            {
                XmlSerializer xz = new XmlSerializer(t.GetType());
                return (T)xz.Deserialize(sr);
            }
        }

        /// <summary>
        /// 应用下载的本地路径.
        /// </summary>
        public static string LocalAppPath
        {
            get
            {
                // BaseDirectory already ends with a separator, so appending "DownApps" gives a
                // folder beside the executable, for example <base>\DownApps\42 for user ID 42.
                string path = AppDomain.CurrentDomain.BaseDirectory + "DownApps";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // Each read creates the per-user subfolder if it is missing, so the getter has a
                // side effect on disk and throws if UserInfo is not set yet.
                if (!Directory.Exists(path + "\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + "\\" + DataCacheHelper.UserInfo.ID);
                }
                return path + "\\" + DataCacheHelper.UserInfo.ID;
            }
        }

        /// <summary>
        /// 应用下载的本地路径.
        /// </summary>
        public static string LocalAppMarkPath
        {
            get
            {
                // Same folder chain as LocalAppPath, with an APPMark subfolder added at the end,
                // for example <base>\DownApps\42\APPMark.
                string path = AppDomain.CurrentDomain.BaseDirectory + "DownApps";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + "\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + "\\" + DataCacheHelper.UserInfo.ID);
                }
                if (!Directory.Exists(path + "\\" + DataCacheHelper.UserInfo.ID + "\\APPMark"))
                {
                    Directory.CreateDirectory(path + "\\" + DataCacheHelper.UserInfo.ID + "\\APPMark");
                }
                return path + "\\" + DataCacheHelper.UserInfo.ID + "\\APPMark";
            }
        }

        /// <summary>
        /// Downloads an image once into the Imgs folder beside the executable and returns its local
        /// path. A null or empty URL and any exception both yield the bundled bg.jpg. Existence of
        /// that fallback file is not checked.
        /// </summary>
        public static string GetAppImageByResURL(string imgPath)
        {
            string filePath = null;
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\Imgs";
                if (string.IsNullOrEmpty(imgPath))
                {
                    path += "\\bg.jpg";
                    return path;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                // The cache key is only the file name of the URL, so two URLs that end in the same
                // name share one local file. Whichever is downloaded first is the one returned for
                // both.
                filePath = string.Format(@"{0}\{1}", path, Path.GetFileName(imgPath));
                // Unlike the app and space lookups, a cached file of zero length is returned as-is
                // and not downloaded again.
                if (File.Exists(filePath))
                {
                    return filePath;
                }
                // Download failures and a malformed URI throw into the catch below, so the caller
                // gets the default image path instead of filePath.
                SchoolBag.Common.Net.DownloadFile(new Uri(imgPath), filePath, 10);
                return filePath;
            }
            catch
            {
                // Fallback path. It is returned even when the download wrote a partial file, so
                // the next call will find that file and return it.
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\Imgs";
                path += "\\bg.jpg";
                return path;
            }
        }

        /// <summary>
        /// Same caching scheme as GetAppImageByResURL, but it uses the imgs folder and falls back
        /// to defaultappimg.png for an empty URL or any error.
        /// </summary>
        public static string GetAppStroeImageURL(string imgPath)
        {
            string filePath = null;
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\imgs";
                if (string.IsNullOrEmpty(imgPath))
                {
                    path += "\\defaultappimg.png";
                    return path;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                filePath = string.Format(@"{0}\{1}", path, Path.GetFileName(imgPath));
                if (File.Exists(filePath))
                {
                    return filePath;
                }
                SchoolBag.Common.Net.DownloadFile(new Uri(imgPath), filePath, 10);
                return filePath;
            }
            catch
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\imgs";
                path += "\\defaultappimg.png";
                return path;
            }
        }
        /// <summary>
        /// 通过AppID获取应用的图片路径
        /// </summary>
        /// <param name="appID"></param>
        /// <returns></returns>
        public static string GetAppImageByAppID(string appID)
        {
            // Looks up the app in the current space first and then in RegularApps. It caches the
            // icon under Img\Main and returns the local path. Any failure, including an unknown
            // space or app or a failed download, yields Img\Main\defaultappimg.png.
            string filePath = null;
            try
            {
                // SingleOrDefault throws if two apps in the space share this ID. The catch below
                // turns that into the default image.
                AppProduct app = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.SingleOrDefault(t => t.ID == appID);
                if (app == null)
                    app = DataCacheHelper.RegularApps[appID];
                string path = AppDomain.CurrentDomain.BaseDirectory + "Img\\Main";
                // If app is still null here, reading ImgURI throws and the default image is
                // returned.
                if (string.IsNullOrEmpty(app.ImgURI))
                {
                    path += "\\defaultappimg.png";
                    return path;
                }
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // The file name is the app ID followed by the image file name, so icons with the
                // same name in different apps do not overwrite each other. For example, app "7"
                // with ".../icon.png" becomes Img\Main\7icon.png.
                filePath = string.Format(@"{0}\{1}{2}", path, appID, Path.GetFileName(app.ImgURI));
                if (File.Exists(filePath))
                {
                    var imgFile = new FileInfo(filePath);
                    // A zero-length file, for example one left by an interrupted download, is
                    // treated as missing and fetched again over the same path.
                    if (imgFile != null && imgFile.Length > 0)
                    {
                        return filePath;
                    }
                    else
                    {
                        SchoolBag.Common.Net.DownloadFile(new Uri(app.ImgURI), filePath, 10);
                        return filePath;
                    }
                }
                SchoolBag.Common.Net.DownloadFile(new Uri(app.ImgURI), filePath, 10);
                return filePath;
            }
            catch
            {
                filePath = AppDomain.CurrentDomain.BaseDirectory + "Img\\Main\\defaultappimg.png";
                return filePath;
            }
        }

        /// <summary>
        /// Same two-step lookup as GetAppImageByAppID: first the current space's apps, then
        /// RegularApps. Any exception, including a duplicate ID in the space, yields null.
        /// </summary>
        public static AppProduct GetAppInfoByAppID(string appID)
        {
            try
            {
                AppProduct app = DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.SingleOrDefault(t => t.ID == appID);
                if (app == null)
                    app = DataCacheHelper.RegularApps[appID];
                return app;
            }
            catch
            {
                return null;
            }
        }
        private delegate void ServiceHandler(String id, String pid, int val);
        private static ServiceHandler UpdateAppLocal;
        private static ServiceHandler UpdateSpaceLocal;

        /// <summary>
        /// 更新应用数据
        /// </summary>
        /// <param name="id">应用ID</param>
        /// <param name="val">下载状态</param>
        private static void SaveAppInfo(string id, int val)
        {
            // Reads the local rows for this app, restricted to the current space, organisation and
            // user.
            List<AppInfoLocal> list = LocalDB.Select<AppInfoLocal>(new LocalDB.Params { Field = "AppID", Value = id },
                                                                   new LocalDB.Params { Field = "SpaceID", Value = DataCacheHelper.SpaceID },
                                                                   new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID },
                                                                   new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID }).ToList();

            // No matching row means there is nothing to mark, and nothing is inserted.
            if (list == null || list.Count == 0)
                return;
            // Only the first matching row's ImgDownloadState is changed. The update is then
            // written back with the same four key fields as the select.
            list[0].ImgDownloadState = val;
            LocalDB.Update<AppInfoLocal>(list[0], new LocalDB.Params { Field = "AppID", Value = id }, new LocalDB.Params { Field = "SpaceID", Value = DataCacheHelper.SpaceID },
                                                         new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID },
                                                         new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
        }

        /// <summary>
        /// 更新空间数据
        /// </summary>
        /// <param name="id">空间ID</param>
        /// <param name="val">下载状态</param>
        private static void SaveSpaceInfo(string id, int val)
        {
            // Space-level version of SaveAppInfo. The row is keyed by space, organisation and
            // user, without an app ID.
            List<SpaceInfoLocal> list = LocalDB.Select<SpaceInfoLocal>(new LocalDB.Params { Field = "SpaceID", Value = id },
                                                                   new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID },
                                                                   new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID }).ToList();

            // If no local row exists for this space, the state change is silently dropped.
            if (list == null || list.Count == 0)
                return;
            list[0].ImgDownloadState = val;
            LocalDB.Update<SpaceInfoLocal>(list[0], new LocalDB.Params { Field = "SpaceID", Value = id },
                                                         new LocalDB.Params { Field = "OrganID", Value = DataCacheHelper.OgranID },
                                                         new LocalDB.Params { Field = "UserID", Value = DataCacheHelper.UserInfo.ID });
        }

        /// <summary>
        /// Caches the space image as imgs\&lt;spaceID&gt;&lt;extension of ImgURI&gt; and returns
        /// that path, for example imgs\s1.png for space "s1" with ".../cover.png". An unknown space
        /// ID, or a URI that cannot be parsed or downloaded, yields imgs\bigicon.png.
        /// </summary>
        public static string GetAppImageBySpaceID(string spaceID)
        {
            string filePath = null;
            try
            {
                Space app = DataCacheHelper.AllSpaces[spaceID];
                string path = AppDomain.CurrentDomain.BaseDirectory + "\\imgs";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // Only the extension is taken from the URL, so a new image URL for the same space
                // keeps the same local name. As long as a non-empty file exists, it is reused.
                filePath = string.Format(@"{0}\{1}{2}", path, spaceID, Path.GetExtension(app.ImgURI));

                if (File.Exists(filePath))
                {
                    var imgFile = new FileInfo(filePath);
                    // A zero-length cached file is downloaded again instead of being returned.
                    if (imgFile != null && imgFile.Length > 0)
                    {
                        return filePath;
                    }
                    else
                    {
                        SchoolBag.Common.Net.DownloadFile(new Uri(app.ImgURI), filePath, 10);
                        return filePath;
                    }
                }
                SchoolBag.Common.Net.DownloadFile(new Uri(app.ImgURI), filePath, 10);
                return filePath;
            }
            catch
            {
                filePath = AppDomain.CurrentDomain.BaseDirectory + "\\imgs\\bigicon.png";
                return filePath;
            }
        }

        /// <summary>
        /// Builds a filter that is true when the selected property equals any of the values. For
        /// example, x =&gt; x.Id with [1, 2] gives x =&gt; (x.Id == 1) | (x.Id == 2). values is
        /// enumerated by Any and again by Select.
        /// </summary>
        public static Expression<Func<TElement, bool>> BuildWhereInExpression<TElement, TValue>(Expression<Func<TElement, TValue>> propertySelector, IEnumerable<TValue> values)
        {
            ParameterExpression p = propertySelector.Parameters.Single();
            // With no values the filter matches nothing. A constant-false lambda is returned so
            // callers can still pass it to Where.
            if (!values.Any())
            {
                ParameterExpression e = System.Linq.Expressions.Expression.Parameter(typeof(TElement), "e");
                return System.Linq.Expressions.Expression.Lambda<Func<TElement, bool>>(System.Linq.Expressions.Expression.Constant(false, typeof(bool)), new ParameterExpression[] { e });
            }
            // Each comparison reuses the selector's body, so the combined body refers to the
            // selector's own parameter p. That is why p, and not a new parameter, is used when
            // building the final lambda.
            var equals = values.Select(value => (System.Linq.Expressions.Expression)System.Linq.Expressions.Expression.Equal(propertySelector.Body, System.Linq.Expressions.Expression.Constant(value, typeof(TValue))));
            // Expression.Or on bools is a non-short-circuit logical OR. Aggregate folds the list
            // left to right, so three values give ((a | b) | c).
            var body = equals.Aggregate<System.Linq.Expressions.Expression>((accumulate, equal) => System.Linq.Expressions.Expression.Or(accumulate, equal));
            return System.Linq.Expressions.Expression.Lambda<Func<TElement, bool>>(body, p);
        }

        /// <summary>
        /// 我的资源oss地址
        /// </summary>
        public static string oosUploadPath
        {
            get
            {
                // A relative key prefix made of the user ID and a backslash, for example "42\".
                // Nothing is created on disk.
                string urlPath = DataCacheHelper.UserInfo.ID + "\\";
                return urlPath;
            }
        }

        public static string MyResousePath
        {
            get
            {
                // Resources are kept under Documents\MyResouse\<UserType>\<UserID>. DoNotVerify
                // returns the Documents path without checking that it exists.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "\\MyResouse\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID);
                }
                return path + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID;
            }
        }

        public static string MyResouseTemporaryPath
        {
            get
            {
                // Temporary resources use a separate tree,
                // Documents\MyResouse\MyResouseTemporaryPath\<UserType>\<UserID>, so they can be
                // cleared apart from saved ones.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "\\MyResouse\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + "MyResouseTemporaryPath\\"))
                {
                    Directory.CreateDirectory(path + "MyResouseTemporaryPath\\");
                }
                if (!Directory.Exists(path + "MyResouseTemporaryPath\\" + DataCacheHelper.UserInfo.UserType))
                {
                    Directory.CreateDirectory(path + "MyResouseTemporaryPath\\" + DataCacheHelper.UserInfo.UserType);
                }
                if (!Directory.Exists(path + "MyResouseTemporaryPath\\" + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + "MyResouseTemporaryPath\\" + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID);
                }
                return path + "MyResouseTemporaryPath\\" + DataCacheHelper.UserInfo.UserType + "\\" + DataCacheHelper.UserInfo.ID;
            }
        }

        public static string MyResouseBoardPath
        {
            get
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "\\MyResouse\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType);
                }
                // Directory.CreateDirectory also creates the intermediate Blackboard folder, which
                // has no check of its own here.
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID);
                }
                return path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID;
            }
        }

        public static string MyResouseBoardTempPath
        {
            get
            {
                // Same chain as MyResouseBoardPath, plus a Temp subfolder. Reading either property
                // creates the whole chain.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + "\\MyResouse\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID);
                }
                if (!Directory.Exists(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID + "\\Temp"))
                {
                    Directory.CreateDirectory(path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID + "\\Temp");
                }
                return path + DataCacheHelper.UserInfo.UserType + "\\Blackboard\\" + DataCacheHelper.UserInfo.ID + "\\Temp";
            }
        }
         
        /// <summary>
        /// 1024^3 is 1,073,741,824, which still fits in an int.
        /// </summary>
        const int GB = 1024 * 1024 * 1024;//定义GB的计算常量
        const int MB = 1024 * 1024;//定义MB的计算常量
        const int KB = 1024;//定义KB的计算常量
        /// <summary>
        /// 字节数转换成GB或MB或KB
        /// </summary>
        /// <param name="KSize">字节数</param>
        /// <returns></returns>
        public static string ByteConversionGBMBKB(long KSize)
        {
            // KSize / GB is long integer division, so the test is true only from exactly 1 GB up.
            // For example, 1536 bytes fails the GB and MB tests, passes the KB test and gives
            // 1536/1024 = 1.5, so "1.5KB". Negative sizes fail every test and print as plain
            // bytes.
            if (KSize / GB >= 1) //如果当前Byte的值大于等于1GB
                return (Math.Round(KSize / (float)GB, 2)).ToString() + "GB";//将其转换成GB
            else if (KSize / MB >= 1)//如果当前Byte的值大于等于1MB
                return (Math.Round(KSize / (float)MB, 2)).ToString() + "MB";//将其转换成M
            else if (KSize / KB >= 1)//如果当前Byte的值大于等于1KB
                return (Math.Round(KSize / (float)KB, 2)).ToString() + "KB";//将其转换成KB
            else
                return KSize.ToString() + "B";//显示Byte值
        }
        /// <summary>
        /// Hashes the UTF-8 bytes of str. BitConverter gives "AB-CD-..." and removing the dashes
        /// leaves 32 uppercase hex characters.
        /// </summary>
        public static string GetMd5(string str)
        {
            byte[] data = Encoding.UTF8.GetBytes(str);

            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] mdStr = md5.ComputeHash(data);

            return BitConverter.ToString(mdStr).Replace("-", "");
        }


        /// <summary>
        /// DES-encrypts text and returns uppercase hex, two characters per byte. sKey supplies both
        /// the key and the IV as ASCII bytes, and DES requires exactly 8 bytes, so any other key
        /// length makes the Key setter throw.
        /// </summary>
        public static string Encrypt(string pToEncrypt, string sKey)
        {
            string encryptString = null;
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
                des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
                // Encoding.Default is the machine's ANSI code page, so Decrypt must run with the
                // same code page to get the same text back.
                byte[] inputByteArray = Encoding.Default.GetBytes(pToEncrypt);
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, des.CreateEncryptor(), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock adds the default PKCS7 padding, so the output is a whole number
                // of 8-byte blocks. A 5-byte input gives 16 hex characters, and an 8-byte input
                // gives 32.
                cStream.FlushFinalBlock();
                StringBuilder ret = new StringBuilder();
                foreach (byte b in mStream.ToArray())
                    ret.AppendFormat("{0:X2}", b);
                encryptString = ret.ToString();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return encryptString;
        }

        /// <summary>
        /// Reverses Encrypt. Each pair of hex characters is parsed into one byte, an odd trailing
        /// character is ignored, and a non-hex pair throws FormatException.
        /// </summary>
        public static string Decrypt(string pToDecrypt, string sKey)
        {
            string decryptString = null;
            try
            {
                DESCryptoServiceProvider des = new DESCryptoServiceProvider();
                byte[] inputByteArray = new byte[pToDecrypt.Length / 2];
                for (int x = 0; x < pToDecrypt.Length / 2; x++)
                {
                    int i = (Convert.ToInt32(pToDecrypt.Substring(x * 2, 2), 16));
                    inputByteArray[x] = (byte)i;
                }
                des.Key = System.Text.Encoding.ASCII.GetBytes(sKey);
                des.IV = System.Text.Encoding.ASCII.GetBytes(sKey);
                MemoryStream ms = new MemoryStream();
                // A wrong key or altered cipher text normally fails at FlushFinalBlock with a
                // padding error. That error is rethrown to the caller.
                CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                cs.FlushFinalBlock();
                decryptString = Encoding.Default.GetString(ms.ToArray());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return decryptString;
        }
        public static string GetAppImageAddr(string appid)
        {
            return null;
        }

        /// <summary>
        /// Returns the local path if imgs/&lt;shareid&gt;.png exists. Otherwise it downloads the
        /// file there and returns the remote FileSave address, so the first call yields a URL and
        /// later calls yield the local file.
        /// </summary>
        public static string GetBoradImageAddr(string shareid)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "imgs/" + shareid + ".png";
            if (File.Exists(path))
            {
                return path;
            }
            // ManagerURL is joined directly with "FileSave/", so it must already end with a slash.
            string addr = ConfigHelper.ManagerURL + "FileSave/" + shareid + ".png";

            SchoolBag.Common.Net.DownloadFile(new Uri(addr), AppDomain.CurrentDomain.BaseDirectory + "imgs/" + shareid + ".png", 10);
            return addr;
        }

        /// <summary>
        /// Like GetBoradImageAddr, but the download runs asynchronously through WebClient and the
        /// remote address is returned at once. The local path is returned only once a later call
        /// finds the finished file.
        /// </summary>
        public static string GetBBImageAddr(string shareid)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "/imgs/" + shareid + ".png";
            if (File.Exists(path))
            {
                return path;
            }
            string addr = ConfigHelper.ManagerURL + "FileSave/" + shareid + ".png";
            WebClient wc = new WebClient();
            wc.DownloadFileAsync(new Uri(addr), AppDomain.CurrentDomain.BaseDirectory + "/imgs/" + shareid + ".png");
            return addr;
        }

        /// <summary>
        /// Upper bound of the copy buffer used by CopyStream.
        /// </summary>
        const long BUFFER_SIZE = 4096;
        /// <summary>
        /// Adds one file to an OPC package, such as a zip with [Content_Types].xml, creating the
        /// package if needed. Entries are stored at the root under the file's name only, so adding
        /// a file with the same name replaces the earlier entry.
        /// </summary>
        public static void CompressFile(String zipFilename, String fileToAdd)
        {
            using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.OpenOrCreate))
            {
                String destFilename = ".\\" + Path.GetFileName(fileToAdd);
                Uri uri = PackUriHelper.CreatePartUri(new Uri(destFilename, UriKind.Relative));
                if (zip.PartExists(uri))
                {
                    zip.DeletePart(uri);
                }
                // The part is created with an empty content type and normal compression.
                PackagePart part = zip.CreatePart(uri, "", CompressionOption.Normal);//压缩方式
                using (FileStream fileStream = new FileStream(fileToAdd, FileMode.Open, FileAccess.Read))
                {
                    using (Stream dest = part.GetStream())
                    {
                        CopyStream(fileStream, dest);
                    }
                }
            }
        }
        /// <summary>
        /// Extracts every part of the package into outPath. Part URIs start with "/", so the first
        /// character is removed before the name is resolved against the output folder.
        /// </summary>
        public static void DecompressFile(String zipFilename, String outPath)
        {
            using (Package zip = System.IO.Packaging.Package.Open(zipFilename, FileMode.Open))
            {
                foreach (PackagePart part in zip.GetParts())
                {
                    String destFileName = GetEntryPath(outPath, part.Uri.OriginalString.Substring(1));
                    // Parts whose resolved path would fall outside outPath are skipped instead of
                    // written.
                    if (destFileName == null) continue;
                    // FileMode.Create overwrites existing files, and the entry name must not
                    // contain folders that do not exist yet.
                    using (FileStream fileStream = new FileStream(destFileName, FileMode.Create))
                    {
                        using (Stream source = part.GetStream())
                        {
                            CopyStream(source, fileStream);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves an entry name under outPath, using the current directory when outPath is empty.
        /// It returns null when the full path does not start with the root, so that callers skip
        /// the entry. For example, root C:\out with "../x.txt" resolves to C:\x.txt and is
        /// rejected.
        /// </summary>
        private static string GetEntryPath(string outPath, string entryName)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(outPath) ? "." : outPath);
            // The trailing separator stops a sibling such as C:\output from passing the prefix
            // test for root C:\out.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(root, entryName.TrimStart('/', '\\')));
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return null;
            return fullPath;
        }
        private static void CopyStream(Stream inputStream, Stream outputStream)
        {
            // The buffer is the smaller of the input length and 4096 bytes, so the input stream
            // must support Length. An empty input gives a zero-length buffer, the first Read
            // returns 0 and nothing is written.
            long bufferSize = inputStream.Length < BUFFER_SIZE ? inputStream.Length : BUFFER_SIZE;
            byte[] buffer = new byte[bufferSize];
            int bytesRead = 0;
            long bytesWritten = 0;
            while ((bytesRead = inputStream.Read(buffer, 0, buffer.Length)) != 0)
            {
                outputStream.Write(buffer, 0, bytesRead);
                bytesWritten += bufferSize;
            }
        }


        /// <summary>
        /// Extracts a standard zip with SharpZipLib. The folders of each entry are created first,
        /// then files are written in 2048-byte chunks read from the current entry.
        /// </summary>
        public static void UnZipFile(string zipFilename, String outPath)
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(zipFilename));

            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                // For "a/b/c.txt" the folder "a/b" is created under outPath.
                // Directory.CreateDirectory builds any missing parents.
                if (theEntry.Name.IndexOf("/") >= 0)
                {
                    int index = theEntry.Name.LastIndexOf("/");
                    string folderName = theEntry.Name.Substring(0, index);
                    string folderPath = GetEntryPath(outPath, folderName);
                    if (folderPath == null) continue;
                    Directory.CreateDirectory(folderPath);
                }
                // Directory entries, and entries whose CRC reads as 0, get no file. Only their
                // folder, if any, was created above.
                if (theEntry.IsDirectory || theEntry.Crc == 0) continue;

                string entryPath = GetEntryPath(outPath, theEntry.Name);
                if (entryPath == null) continue;


                int size = 2048;
                byte[] data = new byte[size];

                // File.Create overwrites an existing file. Its parent folder already exists from
                // the step above.
                FileStream streamWriter = File.Create(entryPath);

                while (true)
                {
                    // s.Read returns only the current entry's data and 0 at its end, which ends
                    // this loop before the next GetNextEntry.
                    size = s.Read(data, 0, data.Length);
                    if (size <= 0)
                        break;
                    streamWriter.Write(data, 0, size);
                }

                streamWriter.Close();
            }
            s.Close();
        }

        /// <summary>
        /// Re-saves an image with JPEG quality flag (1-100) when a JPEG encoder is found, whatever
        /// the source format. Otherwise it saves in the source format. It returns false if saving
        /// throws. A failure in Image.FromFile happens before the try and propagates.
        /// </summary>
        public static bool GetPicThumbnail(string sFile, string outPath, int flag)
        {
            // Image.FromFile keeps sFile open until the Dispose in finally, so outPath must name a
            // different file or the save fails and false is returned.
            System.Drawing.Image image = System.Drawing.Image.FromFile(sFile);
            System.Drawing.Imaging.ImageFormat format = image.RawFormat;
            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            long[] qy = new long[1];
            qy[0] = flag;//设置压缩的比例1-100
            System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;
            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    // The encoder is matched by its FormatDescription text, "JPEG".
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    image.Save(outPath, jpegICIinfo, ep);//outPath是压缩后的新路径
                }
                else
                {
                    image.Save(outPath, format);
                }
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                image.Dispose();
            }
        }

        /// <summary>
        /// 记录log
        /// </summary>
        /// <param name="msg">String</param>
        /// <param name="ex">Exception</param>
        public static void Log(string msg, Exception ex)
        {
            // Writes only when DataCacheHelper.Debug is exactly "debug". Any error while logging
            // is swallowed, so logging never breaks the caller.
            try
            {
                if (DataCacheHelper.Debug == "debug")
                {
                   logger.Info(msg, ex);
                }
            }
            catch { }
        }
        /// <summary>
        /// 记录log
        /// </summary>
        /// <param name="msg"></param>
        public static void Log(string msg)
        {
            // Passes a null exception, so only the message is logged.
            Log(msg, null);
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="fileName">日志文件路径</param>
        /// <param name="text">日志内容</param>
        public static void Write(string fileName, string text)
        {
            try
            {
                // OpenOrCreate starts at the beginning without truncating. The text overwrites the
                // file from its first byte, and any longer earlier content remains after it.
                // Errors are swallowed.
                FileStream aFile = new FileStream(fileName, FileMode.OpenOrCreate);
                // The text is written in the machine's ANSI code page, the same encoding Encrypt
                // and Decrypt use.
                StreamWriter sw = new StreamWriter(aFile, System.Text.Encoding.Default);
                sw.Write(text);
                sw.Close();
                aFile.Close();
            }
            catch
            {
 
            }
        }

    }
}
