/*
 * Tests IMCache, UserListCache and GlobalDataCache.MyResousePath once Settings005.Apply has
 * started the servers. The IMCache tests prepare a per-user cache file, set the static backing
 * field to null so the next read cannot return the text held in memory, then read the Json
 * property and check both its value and what the file now holds. Each test first sets
 * GlobalDataCache's static user fields, because both the cache file name and the server query
 * depend on them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SchoolBag.Common;
using SchoolBag.Common.Entity;
using Xunit;

namespace SchoolBag.Tests.CommonTests
{
    /// <summary>IMCache, UserListCache and GlobalDataCache against the server replacement.</summary>
    public class CacheTests
    {
        static CacheTests() { Settings005.Apply(); }

        static string CacheFile(string kind)
        {
            // For example, login "im005" with kind "Friends" gives
            // cache/im005_imUserFriendsData.json under the base directory.
            string file = AppDomain.CurrentDomain.BaseDirectory + "/cache/" + GlobalDataCache.UserLoginName + "_imUser" + kind + "Data.json";
            // Creating the folder first lets File.WriteAllText run on a fresh output directory
            // without a missing-directory error.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            return file;
        }

        [Fact]
        public void IMCache_RetVal1RewritesTheCache_RetVal0KeepsIt()
        {
            GlobalDataCache.UserLoginName = "im005";
            GlobalDataCache.UserID = "s1";
            string file = CacheFile("Friends");
            // A cache with time stamp "0" is older than the server's list. After the read, the
            // file must equal the newly loaded text.
            File.WriteAllText(file, "{\"Flag\":\"0\",\"retVal\":\"1\",\"timeStamp\":\"0\",\"data\":[]}");
            IMCache._UserFriendsData = null;
            Assert.Equal("1", IMCache.UserFriendsDataJson.GetValue("retVal"));
            // The file is compared with the trimmed field, so the cache holds the server's answer
            // without surrounding whitespace.
            Assert.Equal(IMCache._UserFriendsData.Trim(), File.ReadAllText(file));

            // A cache newer than the server's list is kept as it is.
            string current = "{\"Flag\":\"0\",\"retVal\":\"1\",\"timeStamp\":\"9999999999\",\"data\":[{\"GroupID\":\"kept\",\"GroupName\":\"\",\"Friends\":[]}]}";
            File.WriteAllText(file, current);
            IMCache._UserFriendsData = null;
            Assert.Equal("kept", IMCache.UserFriendsDataJson.GetValue("data[0]/GroupID"));
            // The newer cache is left byte for byte as written, and its data is what the read
            // returns.
            Assert.Equal(current, File.ReadAllText(file));
        }

        [Fact]
        public void IMCache_WithoutCacheFile_WritesTheAnswer()
        {
            GlobalDataCache.UserLoginName = "im005g";
            GlobalDataCache.UserID = "s1";
            string file = CacheFile("Groups");
            // With no cache file, the read has to go to the server and then write what it got.
            File.Delete(file);
            IMCache._UserGroupsData = null;
            Assert.Equal("0", IMCache.UserGroupsDataJson.GetValue("Flag"));
            Assert.Equal(IMCache._UserGroupsData.Trim(), File.ReadAllText(file));

            // An empty cache file is dropped, so the next read asks the server again.
            File.WriteAllText(file, "");
            IMCache._UserGroupsData = null;
            // The first read after emptying the file yields null rather than an empty Json. Only
            // the next read returns the server's answer.
            Assert.Null(IMCache.UserGroupsDataJson);
            Assert.Equal("0", IMCache.UserGroupsDataJson.GetValue("Flag"));
        }

        [Fact]
        public void UserListCache_GroupsTeachersAndStudentsByClass()
        {
            GlobalDataCache.UserID = "t1";
            GlobalDataCache.UserType = "T";
            List<Class> classes = UserListCache.UserList;
            // For teacher t1 the classes come back in the order c1 then c2. Students and teachers
            // are split into separate lists within each class.
            Assert.Equal(new[] { "c1", "c2" }, classes.Select(c => c.ClassID));
            Assert.Equal(new[] { "s1", "s2" }, classes[0].StudentList.Select(u => u.UserID));
            Assert.Equal(new[] { "t1", "t2" }, classes[1].TeacherList.Select(u => u.UserID));
            // Class c2 has exactly one student; Single fails if there are none or several.
            Assert.Equal("陈静", classes[1].StudentList.Single().UserName);
        }

        [Fact]
        public void MyResousePath_CreatesTheUsersFolder()
        {
            GlobalDataCache.UserType = "T";
            // A fresh user ID each run means the user folder cannot exist yet, so the test really
            // checks that it gets created.
            GlobalDataCache.UserID = "rp" + Guid.NewGuid().ToString("N");
            // With the string-table stand-in the folders are home+"718", +"750", +"540"+UserID.
            string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Only the parent folders that are missing now are recorded, so cleanup removes just
            // what this read created.
            List<string> made = new[] { home + "718750", home + "718" }.Where(d => !Directory.Exists(d)).ToList();
            string path = GlobalDataCache.MyResousePath;
            try
            {
                Assert.True(Directory.Exists(path));
                Assert.Equal(home + "718750540" + GlobalDataCache.UserID, path);
            }
            finally { foreach (string d in made.Prepend(path)) Directory.Delete(d); }
        }
    }
}
