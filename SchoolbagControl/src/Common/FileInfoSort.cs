/*
 * Lists the files directly in a folder, newest last-write time first; a missing folder gives an
 * empty array instead of an exception.
 */
using System.IO;
using System.Linq;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 文件排序：目录中的文件，最近修改的在前
    /// </summary>
    public static class FileInfoSort
    {
        public static FileInfo[] GetFiles(string path)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            if (!dir.Exists) return new FileInfo[0];
            return dir.GetFiles().OrderByDescending(f => f.LastWriteTime).ToArray();
        }
    }
}
