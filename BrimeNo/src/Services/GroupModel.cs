/*
 * Data classes shaped like the group JSON replies and filled by Json.NET through their public
 * get/set properties. GroupModel bundles one group's details in data, its members in list, a uids
 * string and a state block. Property names are lowercase to match the JSON keys, and each property
 * only reads or writes its private backing field, with no checks. Group.Create fills a GroupModel
 * from its reply.
 */
using System.Collections.Generic;

namespace BrimeNo.Services
{
    /// <summary>
    /// One group's fields. Every field except isjoin is a string, so counts and times arrive as
    /// text and callers must parse them.
    /// </summary>
    public class GroupDataModel
    {
        private string _id;
        /// <summary>
        /// 主键id
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _uid;
        /// <summary>
        /// 群主UID
        /// </summary>
        public string uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        private string _creator;
        /// <summary>
        /// 群主昵称
        /// </summary>
        public string creator
        {
            get { return _creator; }
            set { _creator = value; }
        }
        private string _name;
        /// <summary>
        /// 群名
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _logosmall;
        /// <summary>
        /// 群头像图片30*30.
        /// </summary>
        public string logosmall
        {
            get { return _logosmall; }
            set { _logosmall = value; }
        }
        private string _logolarge;
        /// <summary>
        /// 群头像图片100*100
        /// </summary>
        public string logolarge
        {
            get { return _logolarge; }
            set { _logolarge = value; }
        }
        private string _description;
        /// <summary>
        /// 群简介
        /// </summary>
        public string description
        {
            get { return _description; }
            set { _description = value; }
        }
        /// <summary>
        /// Kept as text; numeric use needs int.Parse or TryParse by the caller, for example "12"
        /// becomes 12.
        /// </summary>
        private string _count;
        /// <summary>
        /// 群成员个数。
        /// </summary>
        public string count
        {
            get { return _count; }
            set { _count = value; }
        }
        /// <summary>
        /// The only int field. Json.NET accepts 1 or "1" here, but a non-numeric value makes
        /// deserialization throw, which Group.Create turns into an empty model.
        /// </summary>
        private int _isjoin;
        /// <summary>
        /// 当前用户是否加入此群，0:表示否；1:表示是
        /// </summary>
        public int isjoin
        {
            get { return _isjoin; }
            set { _isjoin = value; }
        }
        private string _role;
        /// <summary>
        /// 若isjoin为1时，此值存在，is :负责人，normal:普通成员
        /// </summary>
        public string role
        {
            get { return _role; }
            set { _role = value; }
        }
        /// <summary>
        /// Stored as the text "0" or "1", while Group.MessageSetting takes a bool and posts the
        /// same digits.
        /// </summary>
        private string _getmsg;
        /// <summary>
        /// 是否显示群消息 0，不显示，1显示
        /// </summary>
        public string getmsg
        {
            get { return _getmsg; }
            set { _getmsg = value; }
        }
        /// <summary>
        /// Raw text; no date format is applied or checked here.
        /// </summary>
        private string _createtime;
        /// <summary>
        /// 群创建时间
        /// </summary>
        public string createtime
        {
            get { return _createtime; }
            set { _createtime = value; }
        }
    }

    /// <summary>
    /// One entry of GroupModel.list, with all four fields kept as text.
    /// </summary>
    public class GroupUserModel
    {
        private string _uid;
        /// <summary>
        /// 成员用户UID
        /// </summary>
        public string uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        private string _name;
        /// <summary>
        /// 成员用户昵称
        /// </summary>
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        private string _head;
        /// <summary>
        /// 成员用户头像
        /// </summary>
        public string head
        {
            get { return _head; }
            set { _head = value; }
        }
        private string _extend;
        /// <summary>
        /// 成员标志，is:管理员，normal:一般成员，invity:受邀加入 退出人群需要公钥加密群主密钥重新生成新的群品并上传服务器
        /// </summary>
        public string extend
        {
            get { return _extend; }
            set { _extend = value; }
        }
    }

    /// <summary>
    /// Status block with its own code and msg. Group.Create decides success from the reply's
    /// top-level code, not from this state.code.
    /// </summary>
    public class GroupStateModel
    {
        private string _code;
        /// <summary>
        /// 错误代码： 0：成功  1：参数未知错误2：正在消耗流量请稍后 3：已更新过了，不能重复更新 4：群不存在  5：对不起，操作失败。 6：你不是群成员。7：你已经是改群成员。。。6：你已经用过此APP更多免费服务，不能再领取了。8 对不起，该群成员已满。 9账户余额不足，领取失败。 10 该账户不存在 11你无此权限操作！ 22已经是好友 -1 提示退出重新登录 13用户已经存在
        /// </summary>
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        private string _msg;
        /// <summary>
        /// 错误提示
        /// </summary>
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
        private string _debugMsg;
        /// <summary>
        /// debug
        /// </summary>
        public string debugMsg
        {
            get { return _debugMsg; }
            set { _debugMsg = value; }
        }
        private string _url;
        /// <summary>
        /// 链接，如有则跳转直接充值页面
        /// </summary>
        public string url
        {
            get { return _url; }
            set { _url = value; }
        }
    }

    /// <summary>
    /// Top-level reply shape. Any key missing from the JSON leaves its property null, so list may
    /// be null rather than empty.
    /// </summary>
    public class GroupModel
    {
        private GroupDataModel _data;
        /// <summary>
        /// 群信息
        /// </summary>
        public GroupDataModel data
        {
            get { return _data; }
            set { _data = value; }
        }
        private List<GroupUserModel> _list;
        /// <summary>
        /// 群详情用户信息
        /// </summary>
        public List<GroupUserModel> list
        {
            get { return _list; }
            set { _list = value; }
        }
        /// <summary>
        /// A single string, not a list; this class does not define how the UIDs inside it are
        /// separated.
        /// </summary>
        private string _uids;
        /// <summary>
        /// 群成员UID
        /// </summary>
        public string uids
        {
            get { return _uids; }
            set { _uids = value; }
        }
        private GroupStateModel _state;
        /// <summary>
        /// 状态
        /// </summary>
        public GroupStateModel state
        {
            get { return _state; }
            set { _state = value; }
        }
    }
}
