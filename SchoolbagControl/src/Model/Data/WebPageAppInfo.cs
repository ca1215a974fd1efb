/*
 * Describes an app shown as a web page, adding its address and display width and height to the
 * shared app product data.
 */
using SchoolbagControl.Common;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 网页应用
    /// </summary>
    public class WebPageAppInfo : AppProduct
    {
        public double Height { get; set; }
        /// <summary>
        /// 应用的地址
        /// </summary>
        public string Url { get; set; }
        public double Width { get; set; }
    }
}
