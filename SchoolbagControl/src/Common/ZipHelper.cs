/*
 * Compresses and extracts files by launching the bundled 7z.exe with hidden windows and waiting
 * for it to exit. The exit code is never read. SharpZipLib is used to read the first entry name of
 * a zip and to un-gzip single files. DecompressFileToDestDirectory first finds the archive's
 * top-level folder through DestDirectory, deletes any existing copy under the output path, then
 * extracts. It does this under a static lock, so extractions through that method run one at a
 * time.
 */
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;


namespace SchoolbagControl.Common
{
    public class ZipHelper
    {
        /// <summary>
        /// The path is resolved against the application folder, so dll\7z\7z.exe has to ship beside
        /// the executable.
        /// </summary>
        private string _7zInstallPath = AppDomain.CurrentDomain.BaseDirectory + "dll\\7z\\7z.exe";  

        /// <summary>
        /// 为命令行参数加引号
        /// </summary>
        /// <param name="value">参数值</param>
        /// <returns>加引号后的参数</returns>
        private static string QuoteArg(string value)
        {
            // Embedded quotes are removed, and trailing backslashes are doubled, so the closing
            // quote is not read as escaped. For example, C:\out\ has n = 1 and becomes "C:\out\\".
            string v = (value ?? string.Empty).Replace("\"", string.Empty);
            int n = v.Length - v.TrimEnd('\\').Length;
            v += new string('\\', n);
            return "\"" + v + "\"";
        }
                
        /// <summary>
        /// 压缩文件夹下所有文件
        /// </summary>
        /// <param name="strInDirectoryPath">待压缩文件目录</param>
        /// <param name="strOutFilePath">压缩包路径</param>
        /// <returns>返回压缩包路径，不成功返回null</returns>
        public string CompressDirectory(string strInDirectoryPath, string strOutFilePath)
        {
            string retPath = strInDirectoryPath;
            try
            {
                Process cmdProcess = new Process();
                cmdProcess.StartInfo.FileName = _7zInstallPath;
                // The "a" command adds to a 7z-format archive, and -r recurses into subfolders.
                cmdProcess.StartInfo.Arguments = " a -t7z " + QuoteArg(strOutFilePath) + " " + QuoteArg(strInDirectoryPath) + " -r";
                cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cmdProcess.Start();
                cmdProcess.WaitForExit();
                cmdProcess.Close();
                
                // On success this returns the input folder path, not the archive path.
                return retPath;
            }
            catch
            {
                // Null comes only from an exception, for example when 7z.exe cannot be started. A
                // failed compression that still exits normally returns the path.
                return null;
            }
        }

        /// <summary>
        /// 压缩单个文件
        /// </summary>
        /// <param name="strInFilePath">待压缩文件</param>
        /// <param name="strOutFilePath">压缩包路径</param>
        public void CompressFile(string strInFilePath, string strOutFilePath)
        {
            // This has no try block, so a failure to start 7z.exe propagates to the caller.
            Process cmdProcess = new Process();
            cmdProcess.StartInfo.FileName = _7zInstallPath;
            cmdProcess.StartInfo.Arguments = " a -t7z " + QuoteArg(strOutFilePath) + " " + QuoteArg(strInFilePath);
            cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            cmdProcess.Start();
            cmdProcess.WaitForExit();
            cmdProcess.Close();
        }

        /// <summary>
        /// 删除文件夹及其内容
        /// </summary>
        /// <param name="dir"></param>
        public void DeleteFolder(string dir)
        {
            // The walk is depth-first: files are deleted and subfolders recursed, so the folder is
            // empty before the non-recursive Directory.Delete. A missing folder is a silent no-op.
            if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
            {
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        //如果 有子文件删除文件 
                        File.Delete(d);
                    }
                    else
                    {
                        DeleteFolder(d);
                    }
                }
                // Any file that could not be deleted, such as a read-only one, has already thrown,
                // so the method never gets this far.
                Directory.Delete(dir); 
            }
        }

        /// <summary>
        /// Deletes a directory tree, but leaves a folder's files untouched if any of them is
        /// read-only. Failures to delete individual files are swallowed.
        /// </summary>
        public void DeleteFiles(string str)
        {
            DirectoryInfo pdire = new DirectoryInfo(str);
            //获取文件夹中的所有文件
            System.IO.FileInfo[] allfiles = pdire.GetFiles();
            foreach (System.IO.FileInfo fi in allfiles)
            {
                //判定文件夹下的文件是否被设置为只读属性
                bool fileattribute = fi.IsReadOnly;
                if (fileattribute == true)
                {
                    // A single read-only file stops this folder's work before anything is deleted,
                    // including its subfolders.
                    return;
                }
            }
            foreach (System.IO.FileInfo fi in allfiles)
            {
                string fi_name = fi.Name;
                try
                {
                    System.IO.File.Delete(fi.FullName);
                }
                catch (Exception ex)
                {
                }
            }
            //获取子文件夹中的所有目录
            DirectoryInfo[] dires = pdire.GetDirectories();
            // If a subfolder kept a read-only file, the recursive call returns early and that
            // subfolder is left non-empty. Because of this, dire.Delete, and later pdire.Delete,
            // throw an IOException.
            foreach (DirectoryInfo dire in dires)
            {
                //递归调用删除文件夹中的所有文件
                DeleteFiles(dire.FullName);
                //删除文件夹
                if (Directory.Exists(dire.FullName))
                    dire.Delete();
            }
            //删除文件
            pdire.Delete();
        }


        /// <summary>
        /// Un-gzips one file into outstr, naming the output after the input minus its last
        /// extension; for example, data.tar.gz becomes outstr\data.tar.
        /// </summary>
        public void ss(string start, string outstr)
        {
            Stream inStream = new GZipInputStream(File.OpenRead(start));
            FileStream fs2 = File.Create(Path.Combine(outstr, Path.GetFileNameWithoutExtension(start)));
            // size serves as both the request length and the count read, so a short read lowers
            // later requests. The loop still copies until Read returns 0.
            int size = 2048;
            byte[] writeData = new byte[size];
            while (true)
            {
                size = inStream.Read(writeData, 0, size);
                if (size > 0)
                {
                    fs2.Write(writeData, 0, size);
                }
                else
                {
                    break;
                }
            }
            inStream.Close();
            fs2.Close();
        }


        /// <summary>
        /// The lock is static, so DecompressFileToDestDirectory calls on different ZipHelper
        /// instances also run one at a time.
        /// </summary>
        private static object objlock = new object();

        /// <summary>
        /// 解压压缩包
        /// </summary>
        /// <param name="strInFilePath"></param>
        /// <param name="strOutDirectoryPath"></param>
        /// <returns></returns>
        public string DecompressFileToDestDirectory(string strInFilePath, string strOutDirectoryPath)
        {
            lock (objlock)
            {
                try
                {
                    string destDir = null;

                    // A null result means the file could not be read as a zip or has no entries,
                    // and in that case nothing is extracted.
                    destDir = DestDirectory(strInFilePath);
                    if (destDir == null)
                    {
                        return destDir;

                    }
                    //如果文件先前存在，则删除

                    if (Directory.Exists(strOutDirectoryPath + destDir))
                    {

                        // The output path and folder name are joined directly, so
                        // strOutDirectoryPath has to end with a separator; for example, "D:\apps\"
                        // + "Game" gives "D:\apps\Game".
                        DeleteFolder(strOutDirectoryPath + destDir);

                    }

                    Process cmdProcess = new Process();
                    cmdProcess.StartInfo.FileName = _7zInstallPath;
                    // "x" extracts with full paths. The quoted output path follows -o with no
                    // space.
                    cmdProcess.StartInfo.Arguments = " x " + QuoteArg(strInFilePath) + " -o" + QuoteArg(strOutDirectoryPath) + " -r ";
                    cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                    cmdProcess.Start();
                    cmdProcess.WaitForExit();
                    cmdProcess.Close();

                    // The caller receives the top-level folder name, not the full extracted path.
                    return destDir;
                }
                catch (Exception ex)
                {
                    // Exceptions from DestDirectory's callers, DeleteFolder or the process launch
                    // are all logged here, and the method returns null.
                    CommonHelp.Log("解压失败", ex);
                    return null;
                }
            }
        }


        /// <summary>
        /// 解压压缩包
        /// </summary>
        /// <param name="strInFilePath"></param>
        /// <param name="strOutDirectoryPath"></param>
        /// <returns></returns>
        public string DecompressFileToDestDirectory1(string strInFilePath, string strOutDirectoryPath)
        {
            try
            {
                // This runs the same extraction without the folder lookup, the pre-delete or the
                // lock. It returns null only when an exception is thrown.
                Process cmdProcess = new Process();
                cmdProcess.StartInfo.FileName = _7zInstallPath;
                cmdProcess.StartInfo.Arguments = " x " + QuoteArg(strInFilePath) + " -o" + QuoteArg(strOutDirectoryPath) + " -r ";
                cmdProcess.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                cmdProcess.Start();
                cmdProcess.WaitForExit();
                cmdProcess.Close();

                return "123";
            }
            catch
            {
                return null;
            }
        }

        private void cmdProcess_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            
        }



        /// <summary>
        /// 得到压缩包相对路径文件夹名
        /// </summary>
        /// <param name="strInFilePath">压缩包路径</param>
        /// <returns></returns>
        public string DestDirectory(string strInFilePath)
        {
            try
            {
                string destDir = null;
                // The path is trimmed before opening, so stray spaces around it do not make the
                // open fail.
                using (ZipInputStream s = new ZipInputStream(File.OpenRead(strInFilePath.Trim())))
                {
                    if (!s.CanRead)
                    {
                        return null;
                    }
                    ZipEntry theEntry;
                    // Only the first entry is inspected, and the archive is assumed to hold
                    // everything under that entry's leading folder.
                    if ((theEntry = s.GetNextEntry()) != null)
                    {
                        // "Game/bin/a.dll" gives "Game", "readme.txt" gives the file name itself,
                        // and a name containing both '/' and '\' matches no branch and returns
                        // null.
                        if (theEntry.Name.IndexOf("\\") == -1 && theEntry.Name.IndexOf("/") == -1)
                        {
                            destDir = theEntry.Name;
                        }
                        else if (theEntry.Name.IndexOf("\\") == -1)
                        {
                            destDir = theEntry.Name.Substring(0, theEntry.Name.IndexOf("/"));
                        }
                        else if (theEntry.Name.IndexOf("/") == -1)
                        {
                            destDir = theEntry.Name.Substring(0, theEntry.Name.IndexOf("\\"));
                        }
                    }
                    return destDir;
                }
            }
            catch (Exception e)
            {
                
                // A missing file or unreadable archive ends here and returns null, as does any
                // other exception, with nothing logged.
                return null;
            }
            
        } 
    }
}
