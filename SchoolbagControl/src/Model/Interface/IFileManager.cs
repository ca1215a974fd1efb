namespace SchoolbagControl.Model.Interface
{
    /// <summary>
    /// 文件管理 (FileManagerService, which has no members yet).
    /// </summary>
    public interface IFileManager
    {
    }
}
