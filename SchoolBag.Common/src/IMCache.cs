/*
 * Keeps two per-user instant-messaging data sets, groups and friends, as raw JSON strings in
 * static fields, backed by one cache file per login name under the application's base directory.
 * The public Json properties read through private string properties, and those properties do the
 * loading. On the first read, the loader sends the cached file's timeStamp to the server. The
 * server's retVal then decides whether the new response replaces the file or the file's text is
 * kept. Once a field holds a value, later reads return it without touching disk or network.
 */
using System;
using System.IO;
using SchoolBag.Common;

namespace SchoolBag.Common
{
    public class IMCache
    {
        /// <summary>
        /// In-memory cache for the groups data; reads hit the network only while this is null, so
        /// setting it back to null makes the next read reload.
        /// </summary>
        public static string _UserGroupsData = null;
        public static Json UserGroupsDataJson
        {
            get
            {
                // This local shadows the static field and is filled through the private loader, so
                // the first access triggers the file and server round trip.
                string _UserGroupsData = UserGroupsData;
                // A new Json is parsed from the cached string on every read; an empty or failed
                // load yields null rather than an empty object.
                if (string.IsNullOrEmpty(_UserGroupsData)) return null;
                else return new Json(_UserGroupsData);
            }
        }

        /// <summary>
        /// In-memory cache for the friends data, loaded and reset the same way as the groups field.
        /// </summary>
        public static string _UserFriendsData = null;

        public static Json UserFriendsDataJson
        {
            get
            {
                // Same shadowing as the groups property; the read goes through the loader below.
                string _UserFriendsData = GetUserFriendsData;
                if (string.IsNullOrEmpty(_UserFriendsData)) return null;
                else return new Json(_UserFriendsData);
            }
        }

        /// <summary>
        /// 返回请求结果或返回空值
        /// </summary>
        private static string UserGroupsData {
            get {
                // Only a null field is loaded; an empty string stays cached and is returned as is.
                if (_UserGroupsData is null)
                {
                    try
                    {
                        // The cache file is named per login name, so different users on the same
                        // machine keep separate files.
                        string fileName = "/cache/" + GlobalDataCache.UserLoginName + "_imUserGroupsData.json";
                        string imFilePath = AppDomain.CurrentDomain.BaseDirectory + fileName;

                        if (File.Exists(imFilePath))
                        {
                            string jsonText = null;
                            using (StreamReader sr = new StreamReader(imFilePath)) { jsonText = sr.ReadToEnd().Trim(); }

                            // An empty cache file is removed and null is returned, so the next read
                            // fetches from the server.
                            if (string.IsNullOrEmpty(jsonText)) { File.Delete(imFilePath); return null; }

                            // The cached file is parsed only to pull out its timeStamp, which the
                            // request sends so the server can compare it with its own data.
                            Json _UserGroupsData2 = new Json(jsonText);

                            _UserGroupsData = Net.GetResponseEncryption(GlobalDataCache.UserService + "/common/imUserGroupsData.aspx", GlobalDataCache.UserID, _UserGroupsData2.GetValue("timeStamp").ToString(), 10);

                            if (string.IsNullOrEmpty(_UserGroupsData)) return null;

                            _UserGroupsData2 = new Json(_UserGroupsData);

                            // retVal "1" means the response carries newer data; it stays in memory
                            // and overwrites the file.
                            if (_UserGroupsData2.GetValue("retVal").ToString() == "1")
                            {
                                // A failed write is ignored; the fresh response still serves this
                                // session and the old file stays on disk.
                                try { WriteFile(imFilePath, _UserGroupsData); } catch { }
                            }
                            else if (_UserGroupsData2.GetValue("retVal").ToString() == "0")
                            {
                                _UserGroupsData = jsonText;
                            }
                        }
                        else
                        {
                            // With no cache file the current time is sent as the timeStamp; the
                            // response is written only when it is non-empty and carries a timeStamp.
                            _UserGroupsData = Net.GetResponseEncryption(GlobalDataCache.UserService + "/common/imUserGroupsData.aspx", GlobalDataCache.UserID, Tools.GetTimeStamp(), 10);

                            if (!string.IsNullOrEmpty(_UserGroupsData))
                            {
                                // The timeStamp read acts as a check: if it throws, the catch
                                // skips the write, so a reply without a timeStamp is never stored
                                // as the cache file.
                                try { new Json(_UserGroupsData).GetValue("timeStamp").ToString(); WriteFile(imFilePath, _UserGroupsData); } catch { }
                            }
                        }
                    }
                    catch
                    {
                        // Any failure in the file read, the JSON parse or the request clears the
                        // field, so the next access tries the whole load again.
                        _UserGroupsData = null;
                    }
                }

                return _UserGroupsData;
            }
        }

        /// <summary>
        /// 返回请求结果或返回空值
        /// </summary>
        private static string GetUserFriendsData {
            get {
                // Same flow as the groups loader, with the friends endpoint and its own cache
                // file.
                if (_UserFriendsData is null)
                {
                    try
                    {
                        string fileName = "/cache/" + GlobalDataCache.UserLoginName + "_imUserFriendsData.json";
                        string imFilePath = AppDomain.CurrentDomain.BaseDirectory + fileName;

                        if (File.Exists(imFilePath))
                        {
                            string jsonText = null;
                            using (StreamReader sr = new StreamReader(imFilePath)) { jsonText = sr.ReadToEnd().Trim(); }

                            // An empty friends file is deleted and null is returned, so the next
                            // read asks the server with the current time.
                            if (string.IsNullOrEmpty(jsonText)) { File.Delete(imFilePath); return null; }

                            Json _UserFriendsData2 = new Json(jsonText);

                            _UserFriendsData = Net.GetResponseEncryption(GlobalDataCache.UserService + "/common/imUserFriendsData.aspx", GlobalDataCache.UserID, _UserFriendsData2.GetValue("timeStamp").ToString(), 10);

                            if (string.IsNullOrEmpty(_UserFriendsData)) return null;

                            _UserFriendsData2 = new Json(_UserFriendsData);

                            if (_UserFriendsData2.GetValue("retVal").ToString() == "1")
                            {
                                try { WriteFile(imFilePath, _UserFriendsData); } catch { }
                            }
                            else if (_UserFriendsData2.GetValue("retVal").ToString() == "0")
                            {
                                // Unchanged data (retVal "0") keeps the file text as the cached
                                // value.
                                _UserFriendsData = jsonText;
                            }
                        }
                        else
                        {
                            _UserFriendsData = Net.GetResponseEncryption(GlobalDataCache.UserService + "/common/imUserFriendsData.aspx", GlobalDataCache.UserID, Tools.GetTimeStamp(), 10);

                            if (!string.IsNullOrEmpty(_UserFriendsData))
                            {
                                try { new Json(_UserFriendsData).GetValue("timeStamp").ToString(); WriteFile(imFilePath, _UserFriendsData); } catch { }
                            }
                        }
                    }
                    catch
                    {
                        // Errors clear the friends cache so a later read retries.
                        _UserFriendsData = null;
                    }
                }

                return _UserFriendsData;
            }
        }

        private static void WriteFile(string filePath, string text)
        {
            // The cache directory is created on first write when it does not exist yet.
            string fileDir = Path.GetDirectoryName(filePath);

            if (!Directory.Exists(fileDir)) Directory.CreateDirectory(fileDir);

            // StreamWriter on a path replaces any existing file; the text is trimmed, like the
            // trimmed text the loaders read back.
            using (StreamWriter sw = new StreamWriter(filePath)) { sw.Write(text.Trim()); sw.Flush(); }
        }

    }
}
