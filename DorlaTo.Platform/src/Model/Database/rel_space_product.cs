/*
 * Links a space to a product: Space_id matches app_space and Pro_id matches app_product.
 */
namespace DorlaTo.Model.Database
{
    /// <summary>
    /// 空间-产品关系（表 rel_space_product）
    /// </summary>
    public partial class rel_space_product
    {
        public long Space_id { get; set; }
        public string Pro_id { get; set; }
    }
}
