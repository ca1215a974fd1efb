/*
 * Keeps the signed-in user's installed-app list, encrypted, in a per-user file that is copied down
 * from a file service and stored locally. The list is read once into a static list and reused.
 * ChangeMyAppList edits that list, writes it back as JSON through the strMyAppCache setter, which
 * saves the local file and uploads it, and then raises MyAppChanged. CheckMyAppListHasUpdate asks
 * the app-center service for current versions and attaches newer ones to the cached entries as
 * newApp. GetPageMyAppList filters and pages those entries. Nothing here locks the shared static
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections;
using System.Threading;
namespace SchoolBag.Common
{
    /// <summary>
    /// 应用本地缓存
    /// </summary>
    public class MyAppCache
    {
        #region 【属性】
        /// <summary>
        /// Null means not loaded yet or could not be decrypted, and an empty string means no file
        /// existed, so while it stays null every read of strMyAppCache downloads and decrypts
        /// again.
        /// </summary>
        private static string _strMyAppCache = null;
        /// <summary>
        /// 我的应用列表缓存字符串
        /// </summary>
        private static string strMyAppCache
        {
            get
            {
                if (_strMyAppCache == null)
                {
                    // The relative path gets the Service value and a dot as a prefix when Service
                    // is set, and is keyed by login name; the same path is the download URL
                    // suffix, the local path under the app base directory, and the upload key.
                    string file = (string.IsNullOrEmpty(GlobalDataCache.Service) ? "" : GlobalDataCache.Service + ".") + "Log/version/myapp." + GlobalDataCache.UserLoginName + ".xml";
                    string localfile = AppDomain.CurrentDomain.BaseDirectory + file;
                    try
                    {
                        Net.DownloadFile(new Uri(System.Configuration.ConfigurationManager.AppSettings["fileserviceip"] + file), localfile, 10);
                    }
                    catch (Exception ex)
                    {
                        // Only a failure whose message contains this one disconnect text is
                        // ignored, so a stale local file can still be read; any other download
                        // error propagates out of the getter.
                        if (ex.Message.IndexOf("遭到远程服务器的断开连接") == -1)
                            throw ex;
                    }
                    if (File.Exists(localfile))
                    {
                        using (StreamReader sr = new StreamReader(localfile))
                        {
                            _strMyAppCache = new Func<string>(() =>
                            {
                                try
                                {
                                    // The file holds AES ciphertext keyed by the user ID, so a
                                    // file written under another user ID fails here and yields
                                    // null, not an exception.
                                    return Tools.AESDecrypt(sr.ReadToEnd().Trim(), GlobalDataCache.UserID);
                                }
                                catch
                                {
                                    return null;
                                }
                            }).Invoke();
                        }
                    }
                    else
                        _strMyAppCache = "";
                }
                return _strMyAppCache;
            }
            set
            {
                // The setter writes through: memory, then the local encrypted file, then the
                // upload, in that order, so a failed upload leaves the local file already changed.
                _strMyAppCache = value;
                string file = (string.IsNullOrEmpty(GlobalDataCache.Service) ? "" : GlobalDataCache.Service + ".") + "Log/version/myapp." + GlobalDataCache.UserLoginName + ".xml";
                string localfile = AppDomain.CurrentDomain.BaseDirectory + file;
                //确保目录存在
                string directory = Path.GetDirectoryName(localfile);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
                using (StreamWriter sw = new StreamWriter(localfile))
                {
                    sw.Write(Tools.AESEncrypt(_strMyAppCache.Trim(), GlobalDataCache.UserID));
                    sw.Flush();
                }
                S3Uploader oss = new S3Uploader();
                oss.PutObject(file, localfile);
            }
        }
        /// <summary>
        /// Shared parsed list that every method mutates and reads in place; it stays null while the
        /// cache string is null, so later calls try loading again.
        /// </summary>
        private static List<Entity.App> _MyAppList = null;
        /// <summary>
        /// 我的应用列表
        /// </summary>
        public static List<Entity.App> GetMyAppList()
        {
            if (_MyAppList == null)
            {
                // A null cache leaves the list null, which callers must treat as unreadable, while
                // an empty cache gives an empty list.
                if (strMyAppCache != null)
                {
                    _MyAppList = new List<Entity.App>();
                    if (strMyAppCache != "")
                    {
                        Json json = new Json(strMyAppCache);
                        // Expects a top-level "data" array whose items carry all eight fields; a
                        // missing field throws on ToString.
                        foreach (NameArray na in ((ArrayList)json.GetValue("data")))
                        {
                            _MyAppList.Add(new Entity.App
                            {
                                appid = na["appid"].ToString().Trim(),
                                applogo = na["applogo"].ToString().Trim(),
                                appname = na["appname"].ToString().Trim(),
                                content = na["content"].ToString().Trim(),
                                appversion = na["appversion"].ToString().Trim(),
                                updatetime = na["updatetime"].ToString().Trim(),
                                apptype = na["apptype"].ToString().Trim(),
                                downurl = na["downurl"].ToString().Trim()
                            });
                        }
                    }
                }
            }
            return _MyAppList;
        }
        /// <summary>
        /// 我的应用变化时触发的事件
        /// </summary>
        public static event Action<Entity.App, string> MyAppChanged;
        #endregion

        #region 【方法】

        /// <summary>
        /// 将xml写入文件
        /// </summary>
        private static void WriteXML_MyAppList()
        {
            // Despite the method name the output is JSON, for example two apps give {"data":[A,B]}
            // after the trailing comma is dropped, and none give {"data":[]}.
            StringBuilder sb = new StringBuilder("{\"data\":[");
            // Relies on the list already being non-null, which ChangeMyAppList ensures before
            // calling here.
            List<Entity.App> applist = GetMyAppList();
            foreach (Entity.App app in applist)
            {
                sb.Append(app.ToJson() + ",");
            }
            if (applist.Count > 0)
                sb.Remove(sb.Length - 1, 1);
            sb.Append("]}");

            // Assigning the property triggers the setter, so this one line encrypts, saves and
            // uploads the whole list.
            strMyAppCache = sb.ToString();
        }
        /// <summary>
        /// 改变我的应用列表
        /// </summary>
        /// <param name="app">应用</param>
        /// <param name="action">执行的动作（add,del）</param>
        public static void ChangeMyAppList(Entity.App app, string action)
        {
            // A list that could not be read starts again empty, so the change is saved over it.
            List<Entity.App> myAppList = GetMyAppList() ?? (_MyAppList = new List<Entity.App>());
            // Every entry with the same appid is removed first, so the list holds at most one
            // entry per appid after any change.
            if (myAppList.Count(a => a.appid == app.appid) > 0)
            {
                var apps = myAppList.Where(a => a.appid == app.appid).ToList();
                foreach (var a in apps)
                {
                    myAppList.Remove(a);
                }
            }
            // Any action other than "del" counts as an add or replace, and only then is the server
            // told about the app.
            if (action != "del")
            {
                myAppList.Add(app);
                DoUpdateAppInfo(app);
            }
            // The event fires only after the save returns, so a failed save or upload raises no
            // event.
            WriteXML_MyAppList();
            if (MyAppChanged != null)
                MyAppChanged(app, action);
        }
        /// <summary>
        /// 应用更新后，调用服务更新服务器端记录的应用信息。
        /// </summary>
        private static void DoUpdateAppInfo(Entity.App a)
        {
            // Runs on a background thread so the caller is not blocked and the process can exit
            // without waiting; errors are swallowed and the response is ignored.
            Thread thread = new Thread(new Action(() =>
            {
                try
                {
                    string httpUrl = GlobalDataCache.AppCenterService + "/App.ashx";
                    string httpArg = String.Format("Action=DoUpdateAppInfo&AppID={0}&UserID={1}", a.appid, GlobalDataCache.UserID);
                    var Response = Net.GetResponseEncryption(httpUrl, httpArg, 10);
                }
                catch
                {
                }
            }).Invoke);
            thread.IsBackground = true;
            thread.Start();
        }
        /// <summary>
        /// 比较两个时间字符串，前者早于后者时返回true，无法解析时返回false
        /// </summary>
        private static bool IsEarlier(string t1, string t2)
        {
            try
            {
                // Both strings go through Convert.ToDateTime, so an empty or unparsable value on
                // either side makes the result false, not an error.
                return Convert.ToDateTime(t1) < Convert.ToDateTime(t2);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 检查应用是否有更新
        /// </summary>
        /// <param name="app">应用</param>
        public static bool? HasUpdate(Entity.App app)
        {
            // Returns null when the app is not in the list, true when a stored entry's updatetime
            // is earlier than the given one, and false otherwise, including when either time
            // cannot be parsed.
            List<Entity.App> myAppList = GetMyAppList() ?? new List<Entity.App>();
            if (myAppList.Count(a => a.appid == app.appid) > 0)
            {
                var line = myAppList.Where(a => a.appid == app.appid && IsEarlier(a.updatetime, app.updatetime)).ToList();
                if (line.Count() > 0)
                    return true;
                else
                    return false;
            }
            else
                return null;
        }
        /// <summary>
        /// 检查我的应用列表是否有更新
        /// </summary>
        public static void CheckMyAppListHasUpdate()
        {
            List<Entity.App> myapp = GetMyAppList();
            if (myapp == null)
                return;
            string ids = "";
            foreach (Entity.App app in myapp)
            {
                // For ids a and b this builds ",a,b", and the leading comma is removed below to
                // give "a,b"; an empty list returns without a request.
                ids += "," + app.appid.Trim();
            }
            if (ids.Length > 0)
            {
                ids = ids.Remove(0, 1);
            }
            else
                return;

            string httpUrl = GlobalDataCache.AppCenterService + "/App.ashx";
            string httpArg = String.Format("Action=DoSavejson&ActionTC=GetAppVersionList&AppIdList={0}", ids);
            var Response = Net.GetResponseEncryption(httpUrl, httpArg, 10);
            // Newlines are stripped before parsing the response.
            Json json = new Json(Response.Replace("\n",""));
            string status = json.GetValue("status").ToString().Trim();
            if (status == "true")
            {
                ArrayList APPList = (ArrayList)json.GetValue("data");
                foreach (NameArray jb in APPList)
                {
                    string appid = jb["appid"].ToString().Trim();
                    Entity.App app = new Entity.App
                    {
                        appid = appid,
                        updatetime = jb["updatetime"].ToString().Trim()
                    };
                    bool? result = HasUpdate(app);
                    if (result == true)
                    {
                        // SingleOrDefault throws if two entries share the appid; ChangeMyAppList
                        // keeps appids unique.
                        Entity.App oldApp = myapp.SingleOrDefault(a => a.appid == appid);
                        if (oldApp != null)
                        {
                            // Only the in-memory entry is marked; nothing in this method writes
                            // the cache file.
                            oldApp.newApp = new Entity.App
                            {
                                appid = jb["appid"].ToString().Trim(),
                                applogo = jb["applogo"].ToString().Trim(),
                                appname = jb["appname"].ToString().Trim(),
                                updatetime = jb["updatetime"].ToString().Trim(),
                                content = jb["content"].ToString().Trim(),
                                appversion = jb["appversion"].ToString().Trim(),
                                apptype = jb["apptype"].ToString().Trim(),
                                downurl = jb["downurl"].ToString().Trim(),
                            };
                        }
                    }
                }
            }
            else
                throw new Exception(json.GetValue("error").ToString().Trim());
        }

        /// <summary>
        /// Holds the last filtered result; with no filter it is the cached list itself.
        /// </summary>
        private static List<Entity.App> _PageMyAppList;
        /// <summary>
        /// 获取我的应用列表分页
        /// </summary>
        /// <param name="appCount">应用总数</param>
        /// <param name="hasUpdate">是否有更新的应用</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="pageSize">每页记录数</param>
        public static List<Entity.App> GetPageMyAppList(out int appCount, bool? hasUpdate = null, int pageIndex = 1, int pageSize = 20)
        {
            _PageMyAppList = new List<Entity.App>();
            List<Entity.App> myAppList = GetMyAppList() ?? new List<Entity.App>();
            if (hasUpdate == null)
                _PageMyAppList = myAppList;
            else if (hasUpdate == true)
                _PageMyAppList = myAppList.Where(a => a.newApp != null).ToList();
            else
                _PageMyAppList = myAppList.Where(a => a.newApp == null).ToList();
            // The count is taken after filtering and before paging, so callers can compute the
            // page count.
            appCount = _PageMyAppList.Count();
            // pageIndex starts at 1, so page 3 with size 20 skips 40 entries; the order is by
            // appid string, descending.
            return _PageMyAppList.OrderByDescending(a => a.appid).Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }
        #endregion
    }
}
