namespace DownAndUpload
{
    /// <summary>
    /// 下载状态, kept as its number under [SysSet] State in SysSet.ini beside the download
    /// (0 not started, 1 downloaded, 2 downloaded and unzipped).
    /// </summary>
    public enum DownloadState
    {
        DOWNORCOM = 1,
        COMP = 2
    }
}
