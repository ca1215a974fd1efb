namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 空间应用列表请求参数
    /// </summary>
    public class AppsBySpaceParam : Headers.Paramters
    {
        /// <summary>
        /// 所属空间ID
        /// </summary>
        public string spaceId { get; set; }
    }
}
