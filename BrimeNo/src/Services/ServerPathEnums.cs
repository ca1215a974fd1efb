/*
 * Maps each server operation to the relative path of its platform endpoint. Callers build a full
 * URL by appending GetPath's result to the static BasePath, so BasePath must be set before any
 * request and must end with '/', because the two are joined with no separator. The path table is
 * static and shared, so a new ServerPathEnums made per call only gives access to it and holds no
 * state of its own.
 */
using System;
using System.Collections.Generic;

namespace BrimeNo.Services
{
    /// <summary>
    /// 平台接口地址：BasePath（setLogitiscServer 设置）加上各接口的相对路径
    /// </summary>
    public class ServerPathEnums
    {
        /// <summary>
        /// Each of the 20 members has exactly one entry in paths; a member added here without a
        /// matching entry makes GetPath throw KeyNotFoundException.
        /// </summary>
        public enum ServerPathEnum
        {
            SendMessage,
            SendNotify,
            CreateGroup,
            GroupAddUserWithoutNotice,
            GroupAgreeApply,
            GroupAgreeInvite,
            GroupApply,
            GroupDelete,
            GroupDetail,
            GroupDisagreeApply,
            GroupDisagreeInvite,
            GroupEdit,
            GroupGetMessage,
            GroupInvite,
            GroupInviteUserList,
            GroupList,
            GroupRemoveUser,
            GroupRemoveWithoutNotice,
            GroupSearch,
            QuitGroup
        }

        /// <summary>
        /// Starts empty, so until it is set every URL is just the bare relative path.
        /// </summary>
        private static string _BasePath = string.Empty;
        /// <summary>
        /// 接口根地址，以“/”结尾
        /// </summary>
        public static string BasePath
        {
            get { return _BasePath; }
            set { _BasePath = value; }
        }

        private static readonly Dictionary<ServerPathEnum, string> paths = new Dictionary<ServerPathEnum, string>
        {
            { ServerPathEnum.SendMessage, "im/message/send" },
            { ServerPathEnum.SendNotify, "im/notify/send" },
            { ServerPathEnum.CreateGroup, "im/group/create" },
            { ServerPathEnum.GroupAddUserWithoutNotice, "im/group/adduserwithoutnotice" },
            { ServerPathEnum.GroupAgreeApply, "im/group/agreeapply" },
            { ServerPathEnum.GroupAgreeInvite, "im/group/agreeinvite" },
            { ServerPathEnum.GroupApply, "im/group/apply" },
            { ServerPathEnum.GroupDelete, "im/group/delete" },
            { ServerPathEnum.GroupDetail, "im/group/detail" },
            { ServerPathEnum.GroupDisagreeApply, "im/group/disagreeapply" },
            { ServerPathEnum.GroupDisagreeInvite, "im/group/disagreeinvite" },
            { ServerPathEnum.GroupEdit, "im/group/edit" },
            { ServerPathEnum.GroupGetMessage, "im/group/getmessage" },
            { ServerPathEnum.GroupInvite, "im/group/invite" },
            { ServerPathEnum.GroupInviteUserList, "im/group/inviteuserlist" },
            { ServerPathEnum.GroupList, "im/group/list" },
            { ServerPathEnum.GroupRemoveUser, "im/group/removeuser" },
            { ServerPathEnum.GroupRemoveWithoutNotice, "im/group/removewithoutnotice" },
            { ServerPathEnum.GroupSearch, "im/group/search" },
            { ServerPathEnum.QuitGroup, "im/group/quit" },
        };

        /// <summary>
        /// 取接口的相对路径
        /// </summary>
        public string GetPath(ServerPathEnum path)
        {
            // Dictionary indexer lookup: an unmapped value throws KeyNotFoundException rather than
            // returning null.
            return paths[path];
        }
    }
}
