namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 应用类型 (AppProduct.AppType, the platform's Pro_type): 2 is a resource folder (opened on
    /// the bookshelf).
    /// </summary>
    public enum AppType
    {
        Dir = 2
    }

    /// <summary>
    /// 应用下载状态 (AppProduct.AppDownloadState, AppInfoLocal): 0 not downloaded, 1 downloaded,
    /// 2 unpacked and installed.
    /// </summary>
    public static class APPDownloadState
    {
        public const int APPInit = 0;
        public const int APPDownloadOK = 1;
        public const int APPInstallOK = 2;
    }
}
