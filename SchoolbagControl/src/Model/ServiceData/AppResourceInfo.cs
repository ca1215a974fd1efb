using System;
namespace SchoolbagControl.Model.ServiceData
{
    /// <summary>
    /// 应用信息
    /// </summary>
    public class AppResourceInfo
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Held as a string, so sorting by it compares text, e.g. "10" comes before "9".
        /// </summary>
        public string SortID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 浏览量
        /// </summary>
        public int Views { get; set; }

        /// <summary>
        /// 获取onds时间
        /// </summary>
        public double Date { get; set; }

        /// <summary>
        /// 获取onds时间Datetime类型
        /// </summary>
        public DateTime CumDate { get; set; }

        /// <summary>
        /// 图片地址
        /// </summary>
        public string Image { get; set; }
        /// <summary>
        /// 参数
        /// </summary>
        public string Attach { get; set; }
        /// <summary>
        ///  应用状态，1为审核通过，0为待审核，-1未通过,2上架，3下架
        /// </summary>
        public string IfPassed { get; set; }

    }

}
