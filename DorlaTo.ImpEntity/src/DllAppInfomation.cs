namespace DorlaTo.ImpEntity {
    /// <summary>
    /// Dll应用
    /// </summary>
    public class DllAppInfomation : AppProduct{
        /// <summary>
        /// Folder/xxx.dll Dll，默认情况下，从配置文件中获取路径，如果需要更换平台界面中的图片，修改配置文件中的目录
        /// </summary>

        public string DllFullName
        {
            // Path string only; nothing here checks that the dll exists or loads it.
            get;
            set;
        }
    }
}
