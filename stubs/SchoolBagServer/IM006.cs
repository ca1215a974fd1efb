// Server replacement, the IM services 006 (SchoolBag.Controls, IMNotices) calls: teams (create,
// edit, dismiss, invite, leave or kick, admins, member remarks) and the caller's friend groups
// (add, rename, delete, move a friend, remark, remove a friend). Each is a POST to
// /im/{name}.aspx with userID (the caller) and args (URL-encoded fields), as
// SchoolBag.Core.Encryption.GetResponseEncryption sends it; the answer is {"Flag","Message"}
// with Flag "0" for success ("1" and the reason otherwise). The state is Common005.cs's: ImGroups
// (teams) and ImFriends (friend groups), and every change marks the lists of the users it
// touches with ImTouch, so the lists IMCache reads show it.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        // TeamType of a team member: owner, admin, member.
        const string TeamOwner = "2", TeamAdmin = "3", TeamMember = "4";
        static int imSeq;

        static JObject ImOk(string message = "") { return new JObject { ["Flag"] = "0", ["Message"] = message }; }
        static JObject ImError(string message) { return new JObject { ["Flag"] = "1", ["Message"] = message }; }

        static NameValueCollection ImArgs(Request r) { return HttpUtility.ParseQueryString(r["args"] ?? ""); }

        /// <summary>A user's name in the catalogue's classes ("" for an unknown user).</summary>
        static string ImNameOf(string userID)
        {
            JToken u = (Catalog["classes"] ?? new JArray()).SelectMany(c => c["teachers"].Concat(c["students"]))
                .FirstOrDefault(x => (string)x["uid"] == userID);
            return u == null ? "" : (string)u["name"];
        }

        static JObject Team(string groupID) { return ImGroups.Cast<JObject>().FirstOrDefault(g => (string)g["GroupID"] == groupID); }
        static JObject Member(JObject team, string userID) { return team["Person"].Cast<JObject>().FirstOrDefault(p => (string)p["UserID"] == userID); }
        static string[] MemberIDs(JObject team) { return team["Person"].Select(p => (string)p["UserID"]).ToArray(); }

        /// <summary>The team as a user sees it: Type is the user's own TeamType in it.</summary>
        public static JObject TeamFor(JObject team, string userID)
        {
            JObject t = (JObject)team.DeepClone();
            t["Type"] = (string)Member(team, userID)["TeamType"];
            return t;
        }

        static JObject NewPerson(string userID, string userName, string nickName, string teamType)
        {
            return new JObject { ["UserType"] = "2", ["Logo"] = "", ["NickName"] = nickName ?? "", ["UserID"] = userID, ["UserName"] = userName ?? "", ["RemarkName"] = "", ["TeamType"] = teamType };
        }

        /// <summary>
        /// Finds the team and the caller in it; answer is the error to send back when either is
        /// missing or the caller's TeamType is not among allowed.
        /// </summary>
        static JObject TeamOf(Request r, string groupID, out JObject answer, params string[] allowed)
        {
            JObject team = Team(groupID);
            answer = null;
            if (team == null) { answer = ImError("群不存在：" + groupID); return null; }
            JObject me = Member(team, r["userID"] ?? "");
            if (me == null) { answer = ImError("您不是该群成员。"); return null; }
            if (allowed.Length > 0 && !allowed.Contains((string)me["TeamType"])) { answer = ImError("您没有该群的管理权限。"); return null; }
            return team;
        }

        static bool ImNumber(string text, out int number) { return int.TryParse((text ?? "").Trim(), out number) && number > 0; }

        #region 群

        [Route("/im/addTeam.aspx")]
        static object ImAddTeam(Request r)
        {
            NameValueCollection a = ImArgs(r);
            string user = r["userID"] ?? "", name = (a["groupName"] ?? "").Trim();
            int number;
            if (user == "" || name == "") return ImError("请填写群名称。");
            if (!ImNumber(a["number"], out number)) return ImError("群大小不正确：" + a["number"]);
            string id = "team" + (++imSeq);
            ImGroups.Add(new JObject
            {
                ["GroupID"] = id, ["GroupName"] = name, ["Logo"] = a["logo"] ?? "", ["Number"] = number.ToString(),
                ["Person"] = new JArray(NewPerson(user, ImNameOf(user), "", TeamOwner)),
            });
            ImTouch(user);
            JObject ok = ImOk();
            ok["GroupID"] = id;
            return ok;
        }

        [Route("/im/updateTeam.aspx")]
        static object ImUpdateTeam(Request r)
        {
            NameValueCollection a = ImArgs(r);
            JObject answer, team = TeamOf(r, a["groupID"], out answer, TeamOwner);
            if (team == null) return answer;
            string name = (a["groupName"] ?? "").Trim();
            int number;
            if (name == "") return ImError("请填写群名称。");
            if (!ImNumber(a["number"], out number)) return ImError("群大小不正确：" + a["number"]);
            if (number < team["Person"].Count()) return ImError("群大小不能小于现有人数。");
            team["GroupName"] = name;
            team["Number"] = number.ToString();
            ImTouch(MemberIDs(team));
            return ImOk();
        }

        [Route("/im/updateTeamAdmin.aspx")]
        static object ImUpdateTeamAdmin(Request r)
        {
            NameValueCollection a = ImArgs(r);
            JObject answer, team = TeamOf(r, a["groupID"], out answer, TeamOwner);
            if (team == null) return answer;
            JObject member = Member(team, a["memberID"]);
            if (member == null) return ImError("该用户不是群成员。");
            string from = a["op"] == "0" ? TeamMember : TeamAdmin, to = a["op"] == "0" ? TeamAdmin : TeamMember;
            if ((string)member["TeamType"] != from) return ImError(a["op"] == "0" ? "该成员不能设为管理员。" : "该成员不是管理员。");
            member["TeamType"] = to;
            ImTouch(MemberIDs(team));
            return ImOk();
        }

        [Route("/im/dismissTeam.aspx")]
        static object ImDismissTeam(Request r)
        {
            JObject answer, team = TeamOf(r, ImArgs(r)["groupID"], out answer, TeamOwner);
            if (team == null) return answer;
            ImGroups.Remove(team);
            ImTouch(MemberIDs(team));
            return ImOk();
        }

        [Route("/im/batchInviteJoinTeam.aspx")]
        static object ImBatchInviteJoinTeam(Request r)
        {
            NameValueCollection a = ImArgs(r);
            JObject answer, team = TeamOf(r, a["groupID"], out answer);
            if (team == null) return answer;
            string[] ids = (a["memberIDs"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Where(id => Member(team, id) == null).Distinct().ToArray();
            if (ids.Length == 0) return ImError("请选择邀请人");
            if (team["Person"].Count() + ids.Length > (int)team["Number"]) return ImError("群人数已满。");
            // Names as the inviter's friend list has them, else as the catalogue has them.
            List<JToken> friends = FriendsOf(r["userID"]).SelectMany(g => g["Friends"]).ToList();
            foreach (string id in ids)
            {
                JToken f = friends.FirstOrDefault(x => (string)x["UserID"] == id);
                ((JArray)team["Person"]).Add(NewPerson(id, f == null ? ImNameOf(id) : (string)f["UserName"], f == null ? "" : (string)f["NickName"], TeamMember));
            }
            ImTouch(MemberIDs(team));
            return ImOk();
        }

        /// <summary>mode "2": the caller leaves (the owner can't); mode "1": the caller (owner or admin) removes memberID.</summary>
        [Route("/im/outOfTeam.aspx")]
        static object ImOutOfTeam(Request r)
        {
            NameValueCollection a = ImArgs(r);
            JObject answer, team = TeamOf(r, a["groupID"], out answer);
            if (team == null) return answer;
            JObject me = Member(team, r["userID"]), member = Member(team, a["memberID"]);
            if (member == null) return ImError("该用户不是群成员。");
            if ((string)member["TeamType"] == TeamOwner) return ImError(a["mode"] == "2" ? "群主不能退出群，请解散群。" : "不能踢出群主。");
            if (a["mode"] == "2")
            {
                if (member != me) return ImError("只能自己退出群。");
            }
            else if (a["mode"] == "1")
            {
                string mine = (string)me["TeamType"];
                if (!(mine == TeamOwner || (mine == TeamAdmin && (string)member["TeamType"] == TeamMember)))
                    return ImError("您没有权限踢出该成员。");
            }
            else return ImError("未知操作：" + a["mode"]);
            string[] touched = MemberIDs(team);
            member.Remove();
            ImTouch(touched);
            return ImOk();
        }

        [Route("/im/changeGroupRemark.aspx")]
        static object ImChangeGroupRemark(Request r)
        {
            NameValueCollection a = ImArgs(r);
            JObject answer, team = TeamOf(r, a["groupID"], out answer);
            if (team == null) return answer;
            string id = string.IsNullOrEmpty(a["memberID"]) ? r["userID"] : a["memberID"];
            if (id != r["userID"]) return ImError("只能修改自己的群名片。");
            Member(team, id)["RemarkName"] = (a["remarkName"] ?? "").Trim();
            ImTouch(MemberIDs(team));
            return ImOk();
        }

        #endregion

        #region 好友分组

        static JObject FriendGroup(string userID, string groupID)
        {
            return FriendsOf(userID).Cast<JObject>().FirstOrDefault(g => (string)g["GroupID"] == groupID);
        }

        /// <summary>groupID "": a new group of that name; else renames the group.</summary>
        [Route("/im/updateGroup.aspx")]
        static object ImUpdateGroup(Request r)
        {
            NameValueCollection a = ImArgs(r);
            string user = r["userID"] ?? "", name = (a["groupName"] ?? "").Trim();
            if (name == "") return ImError("请填写分组名称。");
            if (string.IsNullOrEmpty(a["groupID"]))
                FriendsOf(user).Add(new JObject { ["GroupID"] = "fg" + (++imSeq), ["GroupName"] = name, ["Type"] = "1", ["Friends"] = new JArray() });
            else
            {
                JObject g = FriendGroup(user, a["groupID"]);
                if (g == null) return ImError("分组不存在：" + a["groupID"]);
                g["GroupName"] = name;
            }
            ImTouch(user);
            return ImOk();
        }

        [Route("/im/deleteGroup.aspx")]
        static object ImDeleteGroup(Request r)
        {
            string user = r["userID"] ?? "";
            JObject g = FriendGroup(user, ImArgs(r)["groupID"]);
            if (g == null) return ImError("分组不存在：" + ImArgs(r)["groupID"]);
            if (g["Friends"].Any()) return ImError("请先移出该分组中的好友。");
            g.Remove();
            ImTouch(user);
            return ImOk();
        }

        [Route("/im/changePersonGroup.aspx")]
        static object ImChangePersonGroup(Request r)
        {
            NameValueCollection a = ImArgs(r);
            string user = r["userID"] ?? "";
            JObject from = FriendGroup(user, a["oldGroupID"]), to = FriendGroup(user, a["newGroupID"]);
            if (from == null || to == null) return ImError("分组不存在：" + (from == null ? a["oldGroupID"] : a["newGroupID"]));
            JToken f = from["Friends"].FirstOrDefault(x => (string)x["UserID"] == a["friendID"]);
            if (f == null) return ImError("该好友不在分组中。");
            if (to["Friends"].Any(x => (string)x["UserID"] == a["friendID"])) return ImError("该好友已在分组中。");
            f.Remove();
            f["GroupID"] = to["GroupID"];
            ((JArray)to["Friends"]).Add(f);
            ImTouch(user);
            return ImOk();
        }

        /// <summary>The friend's remark name, in every group of the caller that holds the friend.</summary>
        [Route("/im/changeFriendGroup.aspx")]
        static object ImChangeFriendGroup(Request r)
        {
            NameValueCollection a = ImArgs(r);
            string user = r["userID"] ?? "";
            List<JToken> found = FriendsOf(user).SelectMany(g => g["Friends"]).Where(x => (string)x["UserID"] == a["friendID"]).ToList();
            if (found.Count == 0) return ImError("该用户不是您的好友。");
            foreach (JToken f in found) f["RemarkName"] = (a["remarkName"] ?? "").Trim();
            ImTouch(user);
            return ImOk();
        }

        /// <summary>Removes the friendship on both sides.</summary>
        [Route("/im/removeAddFriend.aspx")]
        static object ImRemoveAddFriend(Request r)
        {
            NameValueCollection a = ImArgs(r);
            string user = r["userID"] ?? "", friend = a["friendID"] ?? "";
            List<JToken> mine = FriendsOf(user).SelectMany(g => g["Friends"]).Where(x => (string)x["UserID"] == friend).ToList();
            if (mine.Count == 0) return ImError("该用户不是您的好友。");
            foreach (JToken f in mine.Concat(FriendsOf(friend).SelectMany(g => g["Friends"]).Where(x => (string)x["UserID"] == user).ToList()))
                f.Remove();
            ImTouch(user, friend);
            return ImOk();
        }

        #endregion
    }
}
