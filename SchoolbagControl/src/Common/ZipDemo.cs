/*
 * Unpacks app, resource and blackboard zip archives with SharpZipLib's FastZip. The four-argument
 * ExtractZip does the work and lets exceptions through. The two wrappers catch and log them: the
 * blackboard one records the exception on the parameter it returns, the resource one returns null.
 * DestDirectory reads the archive's top-level folder name through ZipHelper, so the resource
 * wrapper can fill an empty RootDic before extracting.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SchoolbagControl.ViewModel;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// 解压应用、资源和黑板的压缩包（SharpZipLib FastZip）
    /// </summary>
    public class ZipDemo
    {
        /// <summary>
        /// 压缩包中第一项的顶层文件夹名（解压后的目录名），读不出时为 null
        /// </summary>
        public string DestDirectory(string zipFilename)
        {
            if (!File.Exists(zipFilename)) return null;
            return new ZipHelper().DestDirectory(zipFilename);
        }

        /// <summary>
        /// 解压到 destFolder；pass 非空时为压缩包密码
        /// </summary>
        public void ExtractZip(string zipFilename, string destFolder, string user, string pass)
        {
            FastZip zip = new FastZip();
            // The password is set only when non-empty, so null and empty both mean an unprotected
            // archive.
            if (!string.IsNullOrEmpty(pass)) zip.Password = pass;
            zip.ExtractZip(zipFilename, destFolder, null);
        }

        /// <summary>
        /// 黑板包：失败时 param.Error 为异常
        /// </summary>
        public BoardUserViewModel.BoardDataPram ExtractZip(string zipFilename, string destFolder, BoardUserViewModel.BoardDataPram param)
        {
            try
            {
                ExtractZip(zipFilename, destFolder, "", "");
            }
            catch (Exception ex)
            {
                CommonHelp.Log("解压失败", ex);
                // The caller checks param.Error instead of catching; the same param object comes
                // back either way.
                param.Error = ex;
            }
            return param;
        }

        /// <summary>
        /// 资源应用包：p.RootDic 为空时取压缩包的顶层文件夹名；失败时返回 null
        /// </summary>
        public BookUserViewModel.DataP ExtractZip(string zipFilename, string destFolder, string user, string pass, BookUserViewModel.DataP p)
        {
            try
            {
                // RootDic is filled before extraction from the archive itself, so it names the
                // top-level folder that appears under destFolder.
                if (string.IsNullOrEmpty(p.RootDic)) p.RootDic = DestDirectory(zipFilename);
                ExtractZip(zipFilename, destFolder, user, pass);
                return p;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("解压失败", ex);
                return null;
            }
        }
    }
}
