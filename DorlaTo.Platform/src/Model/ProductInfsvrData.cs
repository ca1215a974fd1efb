/*
 * Wraps one app_product under result.data, following the nesting of the server reply for product
 * information.
 */
using DorlaTo.Model.Database;

namespace DorlaTo.Model
{
    /// <summary>
    /// 服务器返回的产品信息（product_getProductInfo）
    /// </summary>
    public class ProductInfsvrData
    {
        public ProductInfResult result { get; set; }

        public class ProductInfResult
        {
            public app_product data { get; set; }
        }
    }
}
