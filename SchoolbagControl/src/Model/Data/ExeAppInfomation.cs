namespace SchoolbagControl.Model.Data
{
    using System;

    /// <summary>
    /// EXE应用数据。
    /// </summary>
    public class ExeAppInfomation : AppProduct
    {
        /// <summary>
        /// app软件完整文件名。
        /// </summary>
        public String AppFullFileName { set; get; }
    }
}
