/*
 * Tests MyAppCache against the S3 storage and the server replacement that Settings005 starts. Each
 * test sets the login name and user id, stores an encrypted list through Store, then calls Reload
 * so the next read downloads it again. MyAppCache and GlobalDataCache are static, so the tests
 * share their state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using SchoolBag.Common;
using SchoolBag.Common.Entity;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    public class MyAppCacheTests
    {
        /// <summary>
        /// Runs once before any test, so the servers and the lbox bucket exist before MyAppCache is
        /// first touched.
        /// </summary>
        static MyAppCacheTests() { Settings005.Apply(); }

        /// <summary>Forgets the loaded list and the local copy, so the next read downloads it.</summary>
        static void Reload()
        {
            // Both fields are private and static, so reflection is the only way to clear them;
            // null on a static field needs no instance.
            foreach (string f in new[] { "_MyAppList", "_strMyAppCache" })
                typeof(MyAppCache).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The local copy is named after the current login, so set UserLoginName before calling
            // Reload.
            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "Log/version/myapp." + GlobalDataCache.UserLoginName + ".xml");
        }

        /// <summary>The user's list as stored on the platform, encrypted with the given key.</summary>
        static void Store(string login, string text, string key)
        {
            string file = Path.Combine(Servers.TempDir(), "myapp.xml");
            File.WriteAllText(file, Tools.AESEncrypt(text, key));
            // PutObject returns a dictionary, and its "Success" entry is compared as a boxed bool.
            Assert.Equal(true, new S3Uploader().PutObject("Log/version/myapp." + login + ".xml", file)["Success"]);
        }

        static App NewApp(string id, string time)
        {
            return new App { appid = id, appname = id, applogo = "", content = "", appversion = "1.0", updatetime = time, apptype = "1", downurl = "" };
        }

        [Fact]
        public void AddAndDelete_RoundTripThroughStorage_UpdatesFromTheAppCentre()
        {
            GlobalDataCache.UserLoginName = "app005";
            GlobalDataCache.UserID = "s1";
            // The list is encrypted with the user id ("s1") as key, which is what this user can
            // read.
            Store("app005", "{\"data\":[]}", "s1");
            Reload();
            Assert.Empty(MyAppCache.GetMyAppList());

            var changes = new List<string>();
            MyAppCache.MyAppChanged += (a, action) => changes.Add(a.appid + " " + action);
            MyAppCache.ChangeMyAppList(NewApp("app1", "2026-01-01 08:00:00"), "add");
            MyAppCache.ChangeMyAppList(NewApp("app3", "2026-06-01 08:00:00"), "add");
            Reload();
            List<App> apps = MyAppCache.GetMyAppList();
            Assert.Equal(new[] { "app1", "app3" }, apps.Select(a => a.appid));
            Assert.Equal("2026-01-01 08:00:00", apps[0].updatetime);

            // The app centre has a later app1 and the same app3.
            MyAppCache.CheckMyAppListHasUpdate();
            // app1 was stored at 2026-01-01 and the app centre's copy is later, so newApp is
            // filled; app3 matches, so it stays null.
            Assert.Equal("1.2", apps[0].newApp.appversion);
            Assert.Null(apps[1].newApp);
            int count;
            // The true flag limits the page to apps that have an update, leaving only app1.
            Assert.Equal("app1", MyAppCache.GetPageMyAppList(out count, true).Single().appid);
            Assert.True(MyAppCache.HasUpdate(apps[0].newApp));
            Assert.False(MyAppCache.HasUpdate(apps[1]));
            // An app that is not in the list gives null rather than false.
            Assert.Null(MyAppCache.HasUpdate(NewApp("app2", "2026-01-01")));

            MyAppCache.ChangeMyAppList(apps[0], "del");
            Reload();
            Assert.Equal(new[] { "app3" }, MyAppCache.GetMyAppList().Select(a => a.appid));
            Assert.Equal(new[] { "app1 add", "app3 add", "app1 del" }, changes);
        }

        [Fact]
        public void ListOfAnotherUserIsNull_MissingListThrows()
        {
            GlobalDataCache.UserLoginName = "app005x";
            GlobalDataCache.UserID = "s2";
            // The list is encrypted with another id ("s1" while the user is "s2"), so GetMyAppList
            // reads it as null.
            Store("app005x", "{\"data\":[]}", "s1");
            Reload();
            Assert.Null(MyAppCache.GetMyAppList());
            int count;
            Assert.Empty(MyAppCache.GetPageMyAppList(out count));
            Assert.Empty(MyAppCache.GetPageMyAppList(out count, true));
            Assert.Null(MyAppCache.HasUpdate(NewApp("app1", "2026-01-01")));
            MyAppCache.CheckMyAppListHasUpdate();
            // Adding an app saves a new list, readable by this user, over the unreadable one.
            MyAppCache.ChangeMyAppList(NewApp("app1", "2026-01-01 08:00:00"), "add");
            Reload();
            Assert.Equal("app1", MyAppCache.GetMyAppList().Single().appid);

            GlobalDataCache.UserLoginName = "app005none";
            Reload();
            // No list is stored under this login, so the download fails with the server's 404.
            Assert.Contains("404", Assert.Throws<WebException>(() => MyAppCache.GetMyAppList()).Message);
        }
    }
}
