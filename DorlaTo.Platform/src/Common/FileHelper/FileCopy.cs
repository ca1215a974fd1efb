/*
 * Copies a file in fixed-size blocks so a caller can show progress after each block and cancel
 * partway.
 */
using System;
using System.IO;

namespace DorlaTo.Common.FileHelper
{
    /// <summary>分块复制文件，每块之后报告进度（总字节数, 已复制字节数）；回调返回 false 时停止。</summary>
    public static class FileCopy
    {
        public static bool CopyFile(string source, string dest, int bufferSize, Func<long, long, bool> progress)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(dest)));
            // The destination is opened with FileMode.Create, so an existing file is truncated
            // before copying starts.
            using (var input = new FileStream(source, FileMode.Open, FileAccess.Read))
            using (var output = new FileStream(dest, FileMode.Create, FileAccess.Write))
            {
                long total = input.Length, done = 0;
                var buffer = new byte[bufferSize];
                int n;
                while ((n = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    output.Write(buffer, 0, n);
                    done += n;
                    // With a 10000-byte source and a 4096-byte buffer, progress is called with
                    // (10000, 4096), (10000, 8192) and (10000, 10000). A false return stops the
                    // copy, leaves the partly written destination, and makes the method return
                    // false. An empty source never calls progress and returns true.
                    if (progress != null && !progress(total, done)) return false;
                }
            }
            return true;
        }
    }
}
