namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 空间列表请求参数
    /// </summary>
    public class SpaceListParam : Headers.Paramters
    {
        /// <summary>
        /// 政务机构
        /// </summary>
        public string orgs { get; set; }
    }
}
