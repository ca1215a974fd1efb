/*
 * Packs a folder into a zip and unpacks zips with SharpZipLib. ZipFile opens the output and hands
 * it to the recursive zip method, which adds each file under a name relative to the starting
 * folder. unZipFile and UnZip both read entries one at a time from a ZipInputStream and copy each
 * entry's bytes in 2048-byte chunks. Both ask IsInsideFolder first, so entries whose names lead
 * outside the target folder are skipped. unZipFile reports a root-level file name, while UnZip
 * accepts a password and reports success as a bool.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 压缩、解压缩文件类
    /// </summary>
    public class ZipFloClass
    {
        /// <summary>
        /// 同文件夹压缩
        /// </summary>
        /// <param name="strFile">要压缩的文件夹路径</param>
        /// <param name="strZip">压缩文件路径</param>
        public static void ZipFile(string strFile, string strZip)
        {
            // zip derives entry names from the last backslash in this root, so 'C:\data' and
            // 'C:\data\' give the same names.
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
            {
                strFile += Path.DirectorySeparatorChar;
            }

            // FileMode.Create overwrites any existing archive at strZip.
            using (FileStream fs = new FileStream(strZip, FileMode.Create))
            {
                using (ZipOutputStream zipoutputstream = new ZipOutputStream(fs))
                {
                    // The level runs from 0 (store only) to 9 (best). Finish writes the zip
                    // central directory, without which the archive cannot be opened.
                    zipoutputstream.SetLevel(6);
                    zip(strFile, zipoutputstream, strFile);
                    zipoutputstream.Finish();
                    zipoutputstream.Close();
                }
                fs.Close();
            }
        }
        /// <summary>
        /// 同文件夹压缩 private ZipFile类
        /// </summary>
        /// <param name="strFile">要压缩的文件夹路径</param>
        /// <param name="s">ZipOutputStream类</param>
        /// <param name="staticFile">文件夹路径</param>
        private static void zip(string strFile, ZipOutputStream s, string staticFile)
        {
            if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
            {
                strFile += Path.DirectorySeparatorChar;
            }

            Crc32 crc = new Crc32();
            // Files and subfolders are both listed. Subfolders recurse with the same staticFile,
            // so names stay relative to the outer root, and an empty subfolder adds no entry.
            string[] filenames = Directory.GetFileSystemEntries(strFile);

            foreach (string file in filenames)
            {
                if (Directory.Exists(file))//递归压缩文件夹   
                {
                    zip(file, s, staticFile);
                }

                else // 压缩文件   
                {
                    using (FileStream fs = File.OpenRead(file))
                    {
                        // The whole file is read into memory so its CRC and size can be set on the
                        // entry before PutNextEntry.
                        byte[] data = new byte[fs.Length];
                        fs.Read(data, 0, data.Length);

                        // staticFile ends in a separator, so its last backslash marks the root's
                        // end. With root 'C:\data\' and file 'C:\data\sub\a.txt', the index is 7
                        // and the name is 'sub\a.txt'.
                        string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        ZipEntry entry = new ZipEntry(tempfile);

                        // The entry time is the moment of zipping, not the file's own timestamp.
                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;
                        fs.Close();
                        crc.Reset();
                        crc.Update(data);
                        entry.Crc = crc.Value;
                        s.PutNextEntry(entry);

                        s.Write(data, 0, data.Length);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the last entry that sits at the archive root with no folder part. It
        /// returns a single space if there is none, and null if the stream cannot be read or
        /// anything throws.
        /// </summary>
        public static string unZipFile(string TargetFile, string fileDir)
        {
            string rootFile = " "; //直接文件目录
            try
            {
                //读取压缩文件(zip文件)，准备解压缩  
                ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
                if (!s.CanRead)
                {
                    return null;
                }
                //解压出来的文件保存的路径  
                string rootDir = fileDir;
                //根目录下的第一个子文件夹的名称  
                string rootFolder = " ";
                ZipEntry theEntry;
                //解第一层结构
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    //先处理目录文件 

                    rootFolder = Path.GetDirectoryName(theEntry.Name);//分解一个文件的结构只返回二级目录结构如“ewg/fgq”，一级根目录只有文件名，获取不到上级直接目录


                    // Only the top-level folder is kept: 'a\b\c.txt' has directory 'a\b', which
                    // becomes 'a\'. A one-level directory 'a' stays 'a'.
                    if (rootFolder.IndexOf("\\") >= 0)
                    {
                        rootFolder = rootFolder.Substring(0, rootFolder.IndexOf("\\") + 1);
                    }
                    //是目录文件时
                    string fileDirectory = Path.GetDirectoryName(theEntry.Name);
                    string dirName = Path.GetFileName(theEntry.Name);

                    // Entries whose name climbs out of fileDir, such as '..\x.txt', are skipped
                    // entirely.
                    if (!IsInsideFolder(fileDir + "\\", fileDir + "\\" + theEntry.Name))
                    {
                        continue;
                    }

                    if (fileDirectory != "") //如果是目录文件夹，则创建它  
                    {
                        if (!Directory.Exists(fileDir + "\\" + fileDirectory))
                        {
                            rootDir = fileDir + "\\" + fileDirectory;
                            Directory.CreateDirectory(rootDir);
                        }

                    }
                    else if (fileDirectory.Equals("") && dirName != "")
                    {
                        // A root-level file is written straight into fileDir and becomes the
                        // return value, so each later root-level file replaces it.
                        rootDir = fileDir;
                        rootFile = dirName;
                        Directory.CreateDirectory(fileDir);


                    }
                    else if (fileDirectory != " " && dirName != "" && fileDirectory.IndexOf("\\") > 0)
                    {
                        rootDir = fileDir + "\\" + fileDirectory;
                    }

                    // For a one-level folder 'a' this matches and the file goes to fileDir\a. For
                    // 'a\b' rootFolder is 'a\', so there is no match.
                    if (fileDirectory == rootFolder) //判断是否相等
                    {
                        rootDir = fileDir + "\\" + rootFolder;
                    }


                    //以下为解压缩zip文件的基本步骤
                    //基本思路就是遍历压缩文件里的所有文件，创建一个相同的文件。
                    if (dirName != String.Empty && IsInsideFolder(fileDir + "\\", rootDir + "\\" + dirName))
                    {
                        // Directory entries have an empty file name and produce no file. The
                        // second containment check covers the final path built from rootDir.
                        FileStream fw = File.Create(rootDir + "\\" + dirName);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Read returns bytes of the current entry only and 0 at its end, which
                            // stops the copy.
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                fw.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }

                        fw.Close();
                    }
                }
                s.Close();

                return rootFile;
            }

            catch (Exception)
            {
                // A missing TargetFile or a corrupt archive also lands here and yields null.
                return null;
            }
        }

        /// <summary>
        /// 解压 zip 文件
        /// </summary>
        /// <param name="fileToUnZip"></param>     
        /// <param name="zipedFolder">解压到路径</param>
        /// <param name="password">密码</param>
        /// <returns></returns>
        public static bool UnZip(string fileToUnZip, string zipedFolder, string password)
        {
            // Only a missing source file or an exception makes the result false; skipped
            // out-of-folder entries do not.
            bool result = true;
            FileStream fileStream = null;
            ZipInputStream zipInputStream = null;
            ZipEntry zipEntry = null;
            if (!File.Exists(fileToUnZip))
            {
                return false;
            }

            if (!Directory.Exists(zipedFolder))
            {
                Directory.CreateDirectory(zipedFolder);
            }

            try
            {
                zipInputStream = new ZipInputStream(File.OpenRead(fileToUnZip));
                if (!string.IsNullOrEmpty(password))
                {
                    zipInputStream.Password = password;
                }
                while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                {
                    if (!string.IsNullOrEmpty(zipEntry.Name))
                    {
                        //生成解压目录
                        string fileName = Path.Combine(zipedFolder, zipEntry.Name);
                        //解压文件到指定的目录
                        fileName = fileName.Replace('/', '\\');
                        // Names use backslashes by this point, so a directory entry ending in '/'
                        // now ends in '\' for the EndsWith test below.
                        if (!IsInsideFolder(zipedFolder, fileName))
                        {
                            continue;
                        }
                        if (fileName.EndsWith("\\"))
                        {
                            Directory.CreateDirectory(fileName);
                        }
                        else
                        {
                            // The parent folder is created even when no directory entry for it
                            // came earlier.
                            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                            fileStream = File.Create(fileName);
                            int size = 2048;
                            byte[] data = new byte[size];
                            while (true)
                            {
                                size = zipInputStream.Read(data, 0, data.Length);
                                if (size <= 0)
                                {
                                    break;
                                }
                                fileStream.Write(data, 0, size);
                            }
                            fileStream.Close();
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }
            finally
            {
                // On the normal path fileStream is already closed; this covers a stream left open
                // when a copy throws.
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
                if (zipInputStream != null)
                {
                    zipInputStream.Close();
                    zipInputStream.Dispose();
                }
                if (zipEntry != null)
                {
                    zipEntry = null;
                }
                GC.Collect();
                GC.Collect(1);
            }
            return result;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // GetFullPath collapses '..' before comparing. Base 'C:\out' with path
            // 'C:\out\..\x.txt' resolves to 'C:\x.txt', which fails.
            string root = Path.GetFullPath(baseFolder);
            // The added separator keeps 'C:\output\x' from passing as inside 'C:\out'. The prefix
            // test ignores case.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
