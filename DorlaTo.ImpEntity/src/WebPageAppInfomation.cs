namespace DorlaTo.ImpEntity
{
    /// <summary>
    /// 网页的应用
    /// </summary>
    public class WebPageAppInfomation:AppProduct
    {
        /// <summary>
        /// 默认为0，跟随界面大小
        /// </summary>

        public double Width
        {
            // Zero, the default for a double, means following the interface size.
            get;
            set;
        }

        /// <summary>
        /// 默认为0，跟随界面大小
        /// </summary>
        public double Hight
        {
            // Same zero default as Width.
            get;
            set;
        }

        /// <summary>
        /// 网址
        /// </summary>
        public string Url
        {
            // Kept as a plain string; no address checking happens in this class.
            get;
            set;
        }
    }
}
