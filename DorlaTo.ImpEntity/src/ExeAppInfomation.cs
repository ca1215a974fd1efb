namespace DorlaTo.ImpEntity
{
    /// <summary>
    /// 可以执行文件的应用程序
    /// </summary>
    public class ExeAppInfomation:AppProduct
    {
        /// <summary>
        /// Folder/xxx.exe 应用程序的完整路径名，默认情况下，从配置文件中获取路径，如果需要更换平台界面中的图片，修改配置文件中的目录
        /// </summary>

        public string AppFullFileName
        {
            // Path string only; nothing here checks that the executable exists.
            get;
            set;
        }
    }
}
