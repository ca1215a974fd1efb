namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 单点登录请求参数
    /// </summary>
    public class SingleSignOnParam : Headers.Paramters
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string sybmol { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string account { get; set; }
        /// <summary>
        /// CAS中的ST
        /// </summary>
        public string CASTGC { get; set; }
    }
}
