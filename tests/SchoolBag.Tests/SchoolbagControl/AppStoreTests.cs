/*
 * Checks AppStoreDownload's latest-app paging and its search against the server replacement, which
 * reading Servers.School starts first.
 */
using System.Linq;
using SchoolbagControl.Model.Impl;
using Xunit;

namespace SchoolBag.Tests.SchoolbagControlTests
{
    /// <summary>The app store's lists as AppStoreViewModel fetches them (AppStoreDownload over UserService).</summary>
    public class AppStoreTests
    {
        [Fact]
        public void LatestApps_PageNewestFirst_AndSearchLooksInThem()
        {
            _ = Servers.School;
            var store = new AppStoreDownload();
            // Space 1111 holds p201 (09-01), p202 (10-01), p203 (08-01), p204 (11-01).
            var page1 = store.GetLoastApp(null, "1111", "1111", 1, 3).AppsearchItemEntityList;
            var page2 = store.GetLoastApp(null, "1111", "1111", 2, 3).AppsearchItemEntityList;
            Assert.Equal(new[] { "p204", "p202", "p201" }, page1.Select(a => a.ID));
            Assert.Equal(new[] { "p203" }, page2.Select(a => a.ID));
            Assert.Equal("数学工具", page1[0].Name);
            Assert.Equal("1111", page1[0].SpaceID);

            int total;
            // Searching for 作业 is expected to match only p201, with total reporting that single
            // hit.
            var found = store.GetSeacherApp(null, "1111", "1111", 1, 12, "作业", false, out total).AppsearchItemEntityList;
            Assert.Equal(1, total);
            Assert.Equal("p201", found.Single().ID);
        }
    }
}
