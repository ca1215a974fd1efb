/*
 * Drives IMNotices team and friend-group operations for several users and checks each reply with
 * Ok or Refused. Each change is then reread through Teams, FriendGroups or Team. Those helpers
 * call As, so they switch the current user. Any step that acts as someone else must call As again
 * first. Login names carry a per-run tag so the cache files of earlier runs are never read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SchoolBag.Common;
using SchoolBag.Controls.MessageCenter;
using SchoolBag.Tests.CommonTests;
using Xunit;

namespace SchoolBag.Tests.ControlsTests
{
    /// <summary>
    /// IMNotices against the server replacement, each change read back as MessagesPage reads it:
    /// through IMCache (cache file plus time stamp), after ReLoad has emptied IMCache's fields.
    /// Users come from the catalogue: t1 (classes c1, c2), t2 (c2), s1, s2 (c1), s3 (c2).
    /// </summary>
    public class IMNoticesTests
    {
        /// <summary>
        /// Eight hex characters from a new GUID, added to every login name and so to every cache
        /// file name.
        /// </summary>
        static readonly string run = Guid.NewGuid().ToString("N").Substring(0, 8);

        public IMNoticesTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test. Apply
            // returns at once after its first call.
            Settings005.Apply();
            // GlobalDataCache reads its settings once, maybe before Apply ran.
            GlobalDataCache.UserService = Servers.School;
        }

        static void As(string userID)
        {
            GlobalDataCache.UserID = userID;
            // For example, run "1a2b3c4d" and user "t1" give the login "im0061a2b3c4dt1".
            GlobalDataCache.UserLoginName = "im006" + run + userID;
        }

        static List<NameArray> Data(Json json)
        {
            // The reply must carry Flag "0". Each data item is cast to NameArray, so a non-object
            // item fails the cast.
            Assert.Equal("0", json.GetValue("Flag"));
            return ((ArrayList)json.GetValue("data")).Cast<NameArray>().ToList();
        }

        static List<NameArray> Teams(string userID)
        {
            As(userID);
            IMCache._UserGroupsData = null;
            return Data(IMCache.UserGroupsDataJson);
        }

        static List<NameArray> FriendGroups(string userID)
        {
            As(userID);
            IMCache._UserFriendsData = null;
            return Data(IMCache.UserFriendsDataJson);
        }

        static NameArray Team(string userID, string groupID)
        {
            // Returns null when the user is not in the group. The leave and dismiss checks rely on
            // this.
            return Teams(userID).FirstOrDefault(t => t["GroupID"].ToString() == groupID);
        }

        static List<NameArray> Persons(NameArray team)
        {
            return ((ArrayList)team["Person"]).Cast<NameArray>().ToList();
        }

        static void Ok(Json json)
        {
            // Flag and Message are joined so a failure shows the server's message. A missing
            // Message is null and adds nothing, so "0 " also passes.
            Assert.Equal("0 ", json.GetValue("Flag") + " " + json.GetValue("Message"));
        }

        static void Refused(Json json, string message)
        {
            Assert.Equal("1", json.GetValue("Flag"));
            // The Flag must be "1" and the Message must contain the given reason.
            Assert.Contains(message, json.GetValue("Message").ToString());
        }

        [Fact]
        public void Team_CreateInviteAdminRenameLeaveDismiss_EachShowsInTheLists()
        {
            As("t1");
            // With "3" as the third argument, the owner plus two invitees still fit. The rights
            // test below shows the limit with "2".
            Json created = IMNotices.AddTeam("数学兴趣组", "", "3");
            Ok(created);
            string id = created.GetValue("GroupID").ToString();
            NameArray team = Team("t1", id);
            // The Type values pinned here: "2" for the creator, "4" for an invited member, and "3"
            // after UpdateTeamAdmin.
            Assert.Equal("2", team["Type"]);
            Assert.Equal("数学兴趣组", team["GroupName"]);
            Assert.Equal("王芳", Persons(team).Single()["UserName"]);

            As("t1");
            Ok(IMNotices.batchInviteJoinTeam(new List<string> { "s1", "s2" }, id));
            // Members are listed with the owner first, then the invitees in the order they were
            // invited.
            Assert.Equal(new[] { "t1", "s1", "s2" }, Persons(Team("t1", id)).Select(p => p["UserID"].ToString()));
            Assert.Equal("4", Team("s1", id)["Type"]);

            // Team("s1", id) left s1 as the current user, so t1 has to be restored before acting
            // as owner.
            As("t1");
            Ok(IMNotices.UpdateTeamAdmin(id, "s1", "李明", "", "", "0"));
            Assert.Equal("3", Team("s1", id)["Type"]);

            As("t1");
            Ok(IMNotices.UpdateTeam(id, "数学小组", "3", "1"));
            // The new name shows in s2's list too, so it was stored on the server and not only in
            // t1's cache.
            Assert.Equal("数学小组", Team("s2", id)["GroupName"]);

            As("s2");
            // Here the sixth argument is the user who leaves, paired with a final "2". Removing
            // another member later uses "1".
            Ok(IMNotices.OutOfTeam(id, "数学小组", "", "", "", "s2", "2"));
            Assert.Null(Team("s2", id));
            // Three members minus s2 leaves 2.
            Assert.Equal(2, Persons(Team("t1", id)).Count);

            As("t1");
            Ok(IMNotices.DismissTeam(id));
            Assert.Null(Team("t1", id));
            Assert.Null(Team("s1", id));
        }

        [Fact]
        public void Team_RightsAndLimits_AreRefusedWithTheReason()
        {
            As("t1");
            Refused(IMNotices.DismissTeam("nosuch"), "群不存在");
            Refused(IMNotices.UpdateTeam("nosuch", "x", "10", "1"), "群不存在");
            string id = IMNotices.AddTeam("小组", "", "2").GetValue("GroupID").ToString();
            // With a limit of 2, the owner plus s1 and s2 would make 3, so the invite is refused.
            // The owner plus s1 alone makes 2 and is accepted.
            Refused(IMNotices.batchInviteJoinTeam(new List<string> { "s1", "s2" }, id), "群人数已满");
            Ok(IMNotices.batchInviteJoinTeam(new List<string> { "s1" }, id));
            Refused(IMNotices.OutOfTeam(id, "小组", "", "", "", "t1", "2"), "群主不能退出");

            As("s1");
            // s1 is an ordinary member here, so dismissing the group and changing admins are both
            // refused for lack of rights.
            Refused(IMNotices.DismissTeam(id), "没有该群的管理权限");
            Refused(IMNotices.UpdateTeamAdmin(id, "s1", "", "", "", "0"), "没有该群的管理权限");
            // With a final "1", the fifth argument is the remover and the sixth the removed user,
            // so s1 tries to remove the owner t1.
            Refused(IMNotices.OutOfTeam(id, "", "", "", "s1", "t1", "1"), "不能踢出群主");
            Ok(IMNotices.ChangeGroupRemark(id, "", "1", "小明"));
            // A remark set by s1 for itself shows up in the owner's member list.
            Assert.Equal("小明", Persons(Team("t1", id)).Single(p => p["UserID"].ToString() == "s1")["RemarkName"]);

            As("t1");
            Ok(IMNotices.OutOfTeam(id, "", "", "", "t1", "s1", "1"));
            Assert.Null(Team("s1", id));
        }

        [Fact]
        public void FriendGroups_AddMoveRemarkRenameDelete_AndRemoveFriend()
        {
            As("t2");
            Ok(IMNotices.UpdateGroup("家长", ""));
            NameArray added = FriendGroups("t2").Single(g => g["GroupName"].ToString() == "家长");
            string id = added["GroupID"].ToString();

            As("t2");
            Ok(IMNotices.ChangePersonGroup("222", "c2", "s3", "陈静", "", "家长", id));
            List<NameArray> groups = FriendGroups("t2");
            NameArray moved = ((ArrayList)groups.Single(g => g["GroupID"].ToString() == id)["Friends"]).Cast<NameArray>().Single();
            Assert.Equal("s3", moved["UserID"]);
            Assert.Equal(id, moved["GroupID"]);
            // After the move, s3 is gone from class group c2's friends, so a friend sits in only
            // one group.
            Assert.DoesNotContain(((ArrayList)groups.Single(g => g["GroupID"].ToString() == "c2")["Friends"]).Cast<NameArray>(), f => f["UserID"].ToString() == "s3");

            As("t2");
            Ok(IMNotices.ChangeFriendGroup("s3", "陈静", "", "小陈"));
            Ok(IMNotices.UpdateGroup("家长们", id));
            // A group that still holds friends cannot be deleted. The friend is removed at 564
            // before the delete at 565 succeeds.
            Refused(IMNotices.DeleteGroup("家长们", id), "请先移出");
            NameArray renamed = FriendGroups("t2").Single(g => g["GroupID"].ToString() == id);
            Assert.Equal("家长们", renamed["GroupName"]);
            Assert.Equal("小陈", ((NameArray)((ArrayList)renamed["Friends"])[0])["RemarkName"]);

            As("t2");
            Ok(IMNotices.RemoveAddFriend("s3", "陈静", ""));
            Ok(IMNotices.DeleteGroup("家长们", id));
            Assert.DoesNotContain(FriendGroups("t2"), g => g["GroupID"].ToString() == id);
            // Removal works both ways: s3's friend groups no longer list t2.
            Assert.DoesNotContain(FriendGroups("s3").SelectMany(g => ((ArrayList)g["Friends"]).Cast<NameArray>()), f => f["UserID"].ToString() == "t2");
            // FriendGroups("s3") switched the current user, so t2 is restored before repeating the
            // removal, which is now refused.
            As("t2");
            Refused(IMNotices.RemoveAddFriend("s3", "陈静", ""), "不是您的好友");
        }
    }
}
