using System.IO;
using System.Text;

namespace DorlaTo.Common.FileHelper
{
    /// <summary>
    /// 文件和目录操作
    /// </summary>
    public static class FileHelper
    {
        /// <summary>清空目录；不存在时创建</summary>
        public static void ClearOrCreatePath(string path)
        {
            if (Directory.Exists(path))
                ClearPath(path);
            else
                Directory.CreateDirectory(path);
        }

        /// <summary>删除目录下的所有文件和子目录，目录本身保留</summary>
        public static void ClearPath(string path)
        {
            if (!Directory.Exists(path))
                return;
            foreach (string file in Directory.GetFiles(path))
                DeleteFile(file);
            foreach (string dir in Directory.GetDirectories(path))
                Directory.Delete(dir, true);
        }

        public static void CopyFile(string source, string dest)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(dest));
            CreateDirectoy(dir);
            File.Copy(source, dest, true);
        }

        public static void CreateDirectoy(string path)
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        public static void DeleteFile(string file)
        {
            if (File.Exists(file))
            {
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
            }
        }

        public static void DeletePath(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }

        public static long GetFileSize(string file)
        {
            return File.Exists(file) ? new FileInfo(file).Length : 0;
        }

        public static bool IsFileExist(string file)
        {
            return File.Exists(file);
        }

        public static string LoadStringFromFile(string file)
        {
            return File.ReadAllText(file, Encoding.UTF8);
        }

        /// <summary>移动文件，目标已有时覆盖</summary>
        public static void MoveFile(string source, string dest)
        {
            CreateDirectoy(Path.GetDirectoryName(Path.GetFullPath(dest)));
            DeleteFile(dest);
            File.Move(source, dest);
        }

        /// <summary>把目录复制到目标（合并、覆盖）后删除源目录，可跨卷</summary>
        public static void MovePath_copy_delete(string source, string dest)
        {
            CreateDirectoy(dest);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(dest, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                MovePath_copy_delete(dir, Path.Combine(dest, Path.GetFileName(dir)));
            Directory.Delete(source, true);
        }

        public static void SaveString2File(string content, string file)
        {
            CreateDirectoy(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllText(file, content, Encoding.UTF8);
        }
    }
}
