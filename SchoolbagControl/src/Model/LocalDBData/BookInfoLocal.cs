using System;


namespace SchoolbagControl.Model.LocalDBData
{
    /// <summary>
    /// 设置资源为主键
    /// </summary>
   public class PramaryKey:Attribute
    {
       /// <summary>
       /// The attribute can be applied without setting this flag, which then stays false, so check
       /// the flag rather than the attribute's presence.
       /// </summary>
       public bool IsPramaryKey { get; set; }
    }

    /// <summary>
    /// 班级本地数据保存实体
    /// </summary>
    public class BookInfoLocal
    {
        /// <summary>
        /// 用户id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 应用id
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 应用资源id
        /// </summary>
        public string AppResourceID { get; set; }

        /// <summary>
        /// 应用资源名称
        /// </summary>
        public string AppResourceName { get; set; }

        /// <summary>
        /// 0:已添加 1：未添加(当文件被用户删除时标记)
        /// </summary>
        public int AppResourceState { get; set; }
    }
}
