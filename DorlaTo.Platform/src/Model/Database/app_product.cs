/*
 * One locally stored application product, with its launch address, an optional window size, and
 * the space, organization and platform it belongs to. ProductInfsvrData carries one of these, and
 * rel_space_product links it to spaces by Pro_id.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 本地应用产品（表 app_product）
    /// </summary>
    public partial class app_product
    {
        /// <summary>本地ID：用户_机构_空间_平台ID</summary>
        public string Pro_id { get; set; }
        public string Pro_name { get; set; }
        /// <summary>0 exe，1 网页，2 dll</summary>
        public int Pro_type { get; set; }
        public string Pro_link_address { get; set; }
        public double? win_width { get; set; }
        public double? Win_height { get; set; }
        public string org_id { get; set; }
        public long space_id { get; set; }
        public string platform_id { get; set; }
        public string user_platform_id { get; set; }
        public string downloadtime { get; set; }
    }
}
