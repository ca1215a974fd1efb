/*
 * Extracts a zip archive into a folder with SharpZipLib, reading the entries one after another
 * from a single ZipInputStream. UnZip sends each entry's destination through GetEntryPath, which
 * refuses any path that resolves outside the folder taken from outPath. It then creates the
 * folders and copies the file data. Each instance carries its own GUID in ID, and FireEvent passes
 * ZipEventArgs on to UnZiping subscribers.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace SchoolbagControl.Common.Exc
{
    public class ZipUnHelper
    {
        #region 事件
        public event UnZipDelegate UnZiping;

        #endregion

        #region 属性

        /// <summary>
        /// Set once when the instance is created, so each helper keeps a distinct ID for its
        /// lifetime.
        /// </summary>
        string id = Guid.NewGuid().ToString();
        public string ID
        {
            get
            {
                return id;
            }
        }
        /// <summary>
        /// 执行解压
        /// </summary>
        /// <param name="zipPath"></param>
        /// <param name="outPath"></param>
        public void UnZip(String zipPath, String outPath)
        {
            try
            {
                ZipInputStream s = new ZipInputStream(File.OpenRead(zipPath));
                ZipEntry theEntry;
                // GetNextEntry moves the stream to the next entry and returns null after the last
                // one, which ends the loop.
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Throws IOException for an entry that resolves outside outPath, which stops
                    // the rest of the extraction; entries already written stay on disk.
                    string entryPath = GetEntryPath(outPath, theEntry.Name);
                    //获取目录名
                    string directoryName = System.IO.Path.GetDirectoryName(entryPath);
                    //获取文件名
                    string fileName = System.IO.Path.GetFileName(theEntry.Name);
                    System.IO.Directory.CreateDirectory(directoryName);
                    // Directory entries such as "docs/" have an empty file name, so only their
                    // folder is created.
                    if (fileName != String.Empty)
                    {
                        FileStream streamWriter = File.Create(entryPath);                               

                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Read returns only the current entry's bytes and 0 at its end, so
                            // this loop copies exactly one entry in chunks of up to 2048 bytes.
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);

                            }
                            else
                            {
                                break;
                            }
                        }

                        streamWriter.Close();
                    }
                }
                s.Close();
            }
            catch (System.Exception)
            {
                // Rethrows unchanged, so callers see the original exception and its stack.
                throw;
            }
        }


        #endregion


        #region 工具方法
        /// <summary>
        /// Entry names are appended to outPath with no separator in between, so outPath needs a
        /// trailing separator for entries to land inside it. Example: with outPath "C:\out\" the
        /// root is "C:\out\". Entry "a\b.txt" resolves to "C:\out\a\b.txt" and passes. Entry
        /// "..\x.txt" resolves to "C:\x.txt" and throws.
        /// </summary>
        private static string GetEntryPath(string outPath, string entryName)
        {
            // Appending "_" and taking the directory name gives outPath's folder even when outPath
            // ends in a separator. The prefix test below ignores case, matching Windows paths.
            string root = Path.GetDirectoryName(Path.GetFullPath(outPath + "_"));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(outPath + entryName);
            if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Zip entry is outside the target directory: " + entryName);
            }
            return target;
        }

        /// <summary>
        /// Raises UnZiping only when a handler is attached and e really is a ZipEventArgs; any
        /// other argument is dropped silently.
        /// </summary>
        private void FireEvent(EventArgs e)
        {
            if (UnZiping != null)
            {
                ZipEventArgs args = e as ZipEventArgs;
                if (args != null)
                    UnZiping(this, args);
            }
        }
        #endregion
    }
}
