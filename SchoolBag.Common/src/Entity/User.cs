namespace SchoolBag.Common.Entity
{
    /// <summary>
    /// 用户实体类.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 用户ID.
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 用户姓名.
        /// </summary>
        public string UserName { get; set; }
    }
}
