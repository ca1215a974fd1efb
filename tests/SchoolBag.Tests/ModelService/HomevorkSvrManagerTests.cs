/*
 * Runs HomevorkSvrManager against the server replacement as a teacher signed in online. The first
 * test follows one homework all the way through: it is published to two classes with an
 * attachment, listed, queried and downloaded, edited, done by a student, marked, and read back in
 * the class statistics. The second test checks the calls that are refused or made outside the
 * school network. xUnit makes a new instance for each test, so each test gets a fresh manager and
 * a new Start and LogIn. The course list needs the internal-access network state, which the first
 * test sets before it asks for the list.
 */
using System.Collections.Generic;
using System.Linq;
using DorlaTo.Model.ServerModel;
using DorlaTo.ModelService;
using DorlaTo.Platform.Core.App;
using Xunit;

namespace SchoolBag.Tests.ModelService
{
    public class HomevorkSvrManagerTests
    {
        readonly HomevorkSvrManager manager = new HomevorkSvrManager();

        public HomevorkSvrManagerTests()
        {
            // Start resets the host address, program folder, network state and both global users.
            // LogIn then fills the province, city, district and school organisation ids from the
            // array, in that order.
            Platform.Start();
            Platform.LogIn("teacher1", "pass1", new long[] { 1, 11, 111, 1111 });
        }

        /// <summary>
        /// The homework targets two classes through a semicolon-separated id list with a trailing
        /// separator. Publishing it is expected to list the homework once for c1 and once for c2.
        /// </summary>
        static HomeWork NewHomework(string title) => new HomeWork
        {
            title = title, deadLine = "2026-12-31", memo = "第1-3题", owner = "王老师", ownerId = "9001", sState = "1",
            subject = "数学", subjectId = "s1", targetClasses = "三年级一班;三年级二班;", targetClassIds = "c1;c2;",
        };

        [Fact]
        public void PublishDoMarkAndStatistics_RoundTrip()
        {
            // hw_Range gives the teacher's class range. It is checked in c1, c2 order before
            // anything is published.
            Assert.Equal(new[] { "c1", "c2" }, manager.hw_Range("9001").Select(r => r.classId));
            var att = new HomeWorkDisAtt { filename = "a.doc", title = "题目", relativeUrl = "att/1/a.doc", size = "10" };
            Assert.True(manager.Publish(NewHomework("口算"), new List<HomeWorkDisAtt> { att }, "dev1"));

            // LogIn leaves the state at Connected_Passport, in which GetCourseHomeworkList returns
            // null, as the second test shows.
            MyApp.NetworkContext.CurrentNetworkState = NetworkStatFlag.NetworkInternalAccessFlag;
            // Student 9102 is in both classes: the homework is listed for each of them.
            List<HomeWorkCourse> courses = manager.GetCourseHomeworkList("9001", 1, 10).Where(c => c.title == "口算").ToList();
            Assert.Equal(new[] { "c1", "c2" }, courses.Select(c => c.classId));
            // The c1 entry is used from here on. Its homeworkId keys the query, the attachment
            // download, the edit and the member calls.
            HomeWorkCourse course = courses[0];
            GetComHomeWorkInfoByUserResult info = manager.hw_QueryHomeWorkById(course.homeworkId);
            Assert.Equal("第1-3题", info.result.memo);
            Assert.Equal("a.doc", info.atts.Single().filename);
            Assert.Equal("a.doc", manager.att_Down(course.homeworkId, "hw", "9001", "1111").result.Single().filename);

            HomeWork edited = NewHomework("口算（改）");
            edited.homeworkId = course.homeworkId;
            // The edit passes an empty attachment list, and afterwards the published attachment is
            // gone.
            Assert.True(manager.hw_Edit(edited, new List<HomeWorkDisAtt>(), "dev1"));
            Assert.Empty(manager.hw_QueryHomeWorkById(course.homeworkId).atts);

            List<RelClassUser> members = manager.hw_GetMemInfoList(course.homeworkId, "c1");
            // Each member carries a distributeId. The first member, 9101, is the student who does
            // the homework below.
            Assert.Equal(new[] { "9101", "9102" }, members.Select(m => m.userId));
            HomeWorkDistribute dis = manager.hw_QueryHomeWorkDisById(members[0].distributeId).result.Single();
            Assert.Equal("口算（改）", dis.title);
            dis.memo = "做完了";
            // DoHomework submits the distribution with its memo changed. After it, the completion
            // record holds that memo and completeStatus reads "1".
            Assert.True(manager.DoHomework(dis, new List<HomeWorkDisAtt> { att }, "dev2"));

            CheckHomeWork check = manager.hw_GetComHomeWorkInfoByUser(course.homeworkId, "c1", "9101");
            Assert.Equal("做完了", check.complete.memo);
            Assert.Equal("1", manager.hw_QueryHomeWorkDisById(dis.distributeId).result.Single().completeStatus);
            Assert.True(manager.hw_Mark("A", "很好", check.complete));
            Assert.Equal("A", manager.hw_QueryHomeWorkComById(check.complete.completeId).result.Single().rank);

            HomeWorkStaClass sta = manager.hw_GetClassStaInfo(course.homeworkId, "c1");
            // Worked numbers: two members. One is completed and one is marked, and both are 9101;
            // 9102 has done neither.
            Assert.Equal(new[] { 2, 1, 1 }, new[] { sta.total, sta.completed, sta.marked });
            // markStatus "0": only the members not yet marked.
            Assert.Equal(new[] { "9102" }, manager.hw_GetMemInfoList(course.homeworkId, "c1").Select(m => m.userId));
        }

        [Fact]
        public void RefusedOrOutOfNetworkCalls_GiveFalseOrNull()
        {
            HomeWork unknown = NewHomework("x");
            unknown.homeworkId = "no-such";
            // An unknown homework id makes hw_Edit and hw_Mark return false and the query return
            // null, with no exception.
            Assert.False(manager.hw_Edit(unknown, new List<HomeWorkDisAtt>(), "dev1"));
            Assert.False(manager.hw_Mark("A", "", new HomeWorkComplete { completeId = "no-such", homeworkId = "x", studentId = "9101" }));
            Assert.Null(manager.hw_QueryHomeWorkById("no-such"));

            // The teacher's list is only asked for inside the school network.
            Assert.Null(manager.GetCourseHomeworkList("9001", 1, 10));
            // att_Upload still answers outside the school network. Its upload address starts with
            // Servers.School plus "ubook/".
            Assert.StartsWith(Platform.Base, manager.att_Upload("9001", "27", "1111").result.Single().uploadUrl);
        }
    }
}
