/*
 * One space row, received in SapceInfosvrData.spaceData and linked through Space_id to
 * organizations by rel_space_org and to products by rel_space_product.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 空间（表 app_space）；标志位为 "true"/"false" 文本
    /// </summary>
    public partial class app_space
    {
        public long Space_id { get; set; }
        public string Logo_address { get; set; }
        public string LocalLogoFile { get; set; }
        public string del { get; set; }
        public string Issued { get; set; }
        public string user_type_s { get; set; }
        public string user_type_t { get; set; }
    }
}
