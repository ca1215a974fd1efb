namespace SchoolbagControl.Common.Exc
{
    /// <summary>
    /// 解压进度 (ZipUnHelper.UnZiping).
    /// </summary>
    public delegate void UnZipDelegate(object sender, ZipEventArgs e);
}
