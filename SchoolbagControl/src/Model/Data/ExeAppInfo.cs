namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// EXE格式应用程序信息。
    /// </summary>
    public class ExeAppInfo : AppProduct
    {
        /// <summary>
        /// app软件完整绝对路径，如：C:\123.exe。
        /// </summary>
        public string AppFullFileName { set; get; }
    }
}
