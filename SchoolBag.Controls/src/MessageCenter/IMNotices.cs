using System;
using System.Collections.Generic;
using System.Text;
using SchoolBag.Common;

namespace SchoolBag.Controls.MessageCenter
{
    /// <summary>
    /// 消息中心的服务器调用：群（创建、修改、解散、邀请、退出/踢出、管理员、群名片）和好友（分组、移动、删除、备注）。
    /// 每个调用 POST 到 UserService + "/im/{方法}.aspx"（Net.GetResponseEncryption：userID 为当前用户，
    /// args 为 URL 编码的参数），返回服务器的 Json：Flag "0" 成功，否则 Message 为原因；AddTeam 另有 GroupID。
    /// </summary>
    public static class IMNotices
    {
        private static Json Call(string method, params string[] nameValues)
        {
            StringBuilder args = new StringBuilder();
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                if (args.Length > 0) args.Append("&");
                args.Append(nameValues[i]).Append("=").Append(Uri.EscapeDataString(nameValues[i + 1] ?? ""));
            }
            string ret = Net.GetResponseEncryption(GlobalDataCache.UserService + "/im/" + method + ".aspx", GlobalDataCache.UserID, args.ToString(), 10);
            return new Json(ret);
        }

        #region 群
        /// <summary>创建群，当前用户为群主</summary>
        public static Json AddTeam(string groupName, string logo, string number)
        {
            return Call("addTeam", "groupName", groupName, "logo", logo, "number", number);
        }

        /// <summary>修改群名称和群大小（群主）</summary>
        public static Json UpdateTeam(string groupID, string groupName, string number, string type)
        {
            return Call("updateTeam", "groupID", groupID, "groupName", groupName, "number", number, "type", type);
        }

        /// <summary>设置（op "0"）或取消（op "1"）群管理员（群主）</summary>
        public static Json UpdateTeamAdmin(string groupID, string userID, string userName, string nickName, string remarkName, string op)
        {
            return Call("updateTeamAdmin", "groupID", groupID, "memberID", userID, "userName", userName, "nickName", nickName, "remarkName", remarkName, "op", op);
        }

        /// <summary>解散群（群主）</summary>
        public static Json DismissTeam(string groupID)
        {
            return Call("dismissTeam", "groupID", groupID);
        }

        /// <summary>邀请好友加入群</summary>
        public static Json batchInviteJoinTeam(List<string> userIDs, string groupID)
        {
            return Call("batchInviteJoinTeam", "groupID", groupID, "memberIDs", string.Join(",", userIDs));
        }

        /// <summary>
        /// 离开群：mode "2" 自己退出（memberID 为自己），mode "1" 由 actorID（群主或管理员）把 memberID 踢出
        /// </summary>
        public static Json OutOfTeam(string groupID, string groupName, string actorLoginName, string actorName, string actorID, string memberID, string mode)
        {
            return Call("outOfTeam", "groupID", groupID, "groupName", groupName, "actorLoginName", actorLoginName, "actorName", actorName, "actorID", actorID, "memberID", memberID, "mode", mode);
        }

        /// <summary>修改群成员备注（群名片）；memberID 为空即当前用户</summary>
        public static Json ChangeGroupRemark(string groupID, string memberID, string type, string remarkName)
        {
            return Call("changeGroupRemark", "groupID", groupID, "memberID", memberID, "type", type, "remarkName", remarkName);
        }
        #endregion

        #region 好友
        /// <summary>修改好友分组名称；groupID 为空则新建该分组</summary>
        public static Json UpdateGroup(string groupName, string groupID)
        {
            return Call("updateGroup", "groupName", groupName, "groupID", groupID);
        }

        /// <summary>删除好友分组（分组中不能还有好友）</summary>
        public static Json DeleteGroup(string groupName, string groupID)
        {
            return Call("deleteGroup", "groupName", groupName, "groupID", groupID);
        }

        /// <summary>把好友从 oldGroupID 移到 newGroupID</summary>
        public static Json ChangePersonGroup(string type, string oldGroupID, string friendID, string userName, string nickName, string newGroupName, string newGroupID)
        {
            return Call("changePersonGroup", "type", type, "oldGroupID", oldGroupID, "friendID", friendID, "userName", userName, "nickName", nickName, "newGroupName", newGroupName, "newGroupID", newGroupID);
        }

        /// <summary>修改好友备注姓名</summary>
        public static Json ChangeFriendGroup(string friendID, string userName, string nickName, string remarkName)
        {
            return Call("changeFriendGroup", "friendID", friendID, "userName", userName, "nickName", nickName, "remarkName", remarkName);
        }

        /// <summary>删除好友（双方的好友列表都去掉对方）</summary>
        public static Json RemoveAddFriend(string friendID, string userName, string nickName)
        {
            return Call("removeAddFriend", "friendID", friendID, "userName", userName, "nickName", nickName);
        }
        #endregion
    }
}
