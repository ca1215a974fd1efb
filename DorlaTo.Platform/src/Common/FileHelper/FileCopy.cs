using System;
using System.IO;

namespace DorlaTo.Common.FileHelper
{
    /// <summary>
    /// 带进度的文件复制
    /// </summary>
    public static class FileCopy
    {
        /// <summary>
        /// 按 bufferSize 分块复制；每块后调用 progress(已复制字节, 总字节)，返回 false 时停止复制并删除目标文件。
        /// 复制完成时返回 true
        /// </summary>
        public static bool CopyFile(string source, string dest, int bufferSize, Func<long, long, bool> progress)
        {
            FileHelper.CreateDirectoy(Path.GetDirectoryName(Path.GetFullPath(dest)));
            bool completed = true;
            using (Stream input = File.OpenRead(source))
            using (Stream output = File.Create(dest))
            {
                var buffer = new byte[bufferSize];
                long total = input.Length, copied = 0;
                int n;
                while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, n);
                    copied += n;
                    if (progress != null && !progress(copied, total))
                    {
                        completed = false;
                        break;
                    }
                }
            }
            if (!completed)
                File.Delete(dest);
            return completed;
        }
    }
}
