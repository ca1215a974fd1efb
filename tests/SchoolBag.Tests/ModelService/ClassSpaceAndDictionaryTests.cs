/*
 * Tests two server data managers against the platform replacement. ClassSpaceSvrManager's
 * joined-class lookup answers only in the ClassRoom network state and keeps its last good result
 * in a cache. Dic_SvrManager syncs the dictionary into Sqlite, and GetUserType reads user type
 * names from it.
 */
using System.Linq;
using DorlaTo.DataAccess;
using DorlaTo.ModelService;
using DorlaTo.ModelService.ServerDataService;
using DorlaTo.Platform.Core.App;
using Xunit;

namespace SchoolBag.Tests.ModelService
{
    public class ClassSpaceAndDictionaryTests
    {
        public ClassSpaceAndDictionaryTests()
        {
            Platform.Start();
            Platform.LogIn("teacher1", "pass1", new long[] { 1, 11, 111, 1111 });
        }

        [Fact]
        public void JoinedClasses_OnlyInTheClassRoom_AndCached()
        {
            var manager = new ClassSpaceSvrManager();
            // Outside the ClassRoom network state the lookup returns null.
            Assert.Null(manager.GetJoinClassNameAndNumResult("9001"));

            MyApp.NetworkContext.CurrentNetworkState = NetworkStatFlag.ClassRoom;
            var classes = manager.GetJoinClassNameAndNumResult("9001").result;
            // Each joined class gives its name and member count, here two classes with 2 and 1.
            Assert.Equal(new[] { "三年级一班:2", "三年级二班:1" }, classes.Select(c => c.className + ":" + c.num));

            ClassSpaceSvrManager.UpdateCache();
            Assert.Equal(2, ClassSpaceSvrManager.GetJoinClassCached().result.Count);

            // A failed refresh keeps the cached classes.
            MyApp.HostUri = new System.Uri("http://127.0.0.1:" + Servers.FreePort() + "/ubook/");
            ClassSpaceSvrManager.UpdateCache();
            // The failed refresh leaves the two cached classes in place.
            Assert.Equal(2, ClassSpaceSvrManager.GetJoinClassCached().result.Count);
        }

        [Fact]
        public void Dictionary_IsStoredAndRead()
        {
            var list = new Dic_SvrManager().GetDic_SvrList();
            Assert.Equal(3, list.Count);
            // A second sync replaces the rows.
            new Dic_SvrManager().GetDic_SvrList();

            // Two syncs still leave 3 rows in Sqlite, so a sync replaces rows rather than
            // appending them.
            Assert.Equal(3, DaoFactory.CreateSysdicDao(RepositoryType.Sqlite).GetSysdicsByCriteria(d => true).Count());
            Assert.Equal("教师", new ClassSpaceSvrManager().GetUserType(27));
            // A type code missing from the dictionary gives "" rather than null or an exception.
            Assert.Equal("", new ClassSpaceSvrManager().GetUserType(999));
        }
    }
}
