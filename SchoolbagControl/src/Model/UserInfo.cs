using DorlaTo.ImpEntity;

namespace SchoolbagControl.Model
{
    /// <summary>
    /// 存储验证用户信息实体，学校，用户组均为可用状态
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 用户信息实体
        /// </summary>
        public UserEntity User { set; get; }
        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolID { set; get; }
        /// <summary>
        /// 学校名称
        /// </summary>
        public string SchoolName { set; get; }

    }
}
