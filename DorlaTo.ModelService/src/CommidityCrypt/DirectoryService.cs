/*
 * Resolves a temporary root folder for commodity files from the comidityTempPath app setting,
 * filling in the $(SystemDir) and $(StartupPath) placeholders, and creates that folder when a
 * DirectoryService is built. The two path methods then place per-item "pages" and "entity" folders
 * under that root, keyed by the model's platform_id, and create each folder before returning its
 * path.
 */
using System;
using System.IO;
using System.Configuration;
using System.Windows.Forms;
using DorlaTo.Model.CommidityModel;
using DorlaTo.Common.FileHelper ;

namespace DorlaTo.ModelService.CommidityCrypt
{
    public class DirectoryService
    {
        /// <summary>
        /// Root folder with the placeholders already substituted; set once by either constructor
        /// and read by both path methods.
        /// </summary>
        string comidityTempPathRoot;

        public DirectoryService()
        {

            // A missing comidityTempPath key makes ToString throw here, so construction fails
            // before any folder exists.
            comidityTempPathRoot = System.Configuration.ConfigurationManager.AppSettings["comidityTempPath"].ToString();
          

            //得到Windows目录
            string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            //得到盘符
            string drive = dir.Length > 0 ? Path.GetDirectoryName(dir) : dir; // Linux 上的 Mono 没有系统目录（空串）
            //替换$(SystemDir)
            comidityTempPathRoot = comidityTempPathRoot.Replace("$(SystemDir)", drive);

            //得到应用程序目录
            dir = Application.StartupPath;
            // $(StartupPath) becomes the text before the first backslash, e.g. D:\App\bin gives
            // D:; with no backslash, or one at position 0, the placeholder stays in the path
            // unchanged.
            int index = dir.IndexOf('\\');
            if (index > 0)
            {
                drive = dir.Substring(0, index);
                comidityTempPathRoot = comidityTempPathRoot.Replace("$(StartupPath)", drive);
            }





            FileHelper.CreateDirectoy(comidityTempPathRoot);
        }
        /// <summary>
        /// Same substitution as the parameterless constructor, but $(StartupPath) is taken from the
        /// caller's apppath instead of Application.StartupPath.
        /// </summary>
        public DirectoryService(string apppath)
        {

            comidityTempPathRoot = System.Configuration.ConfigurationManager.AppSettings["comidityTempPath"].ToString();


            //得到Windows目录
            string dir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
            //得到盘符
            string drive = dir.Length > 0 ? Path.GetDirectoryName(dir) : dir; // Linux 上的 Mono 没有系统目录（空串）
            //替换$(SystemDir)
            comidityTempPathRoot = comidityTempPathRoot.Replace("$(SystemDir)", drive);

            //得到应用程序目录
            dir = apppath;
            int index = dir.IndexOf('\\');
            if (index > 0)
            {
                drive = dir.Substring(0, index);
                comidityTempPathRoot = comidityTempPathRoot.Replace("$(StartupPath)", drive);
            }





            FileHelper.CreateDirectoy(comidityTempPathRoot);
        }


        public string GetCommidityPageTempPath(BookModel model)
        {
            // For root C:\Temp and platform_id p1 this yields C:\Temp\p1\pages; the folder is
            // created on every call so callers can write into it at once.
            string path = Path.Combine(comidityTempPathRoot, model.commidity.platform_id, "pages");

            FileHelper.CreateDirectoy(path);
            return path;
        }

        public string GetCommidityEntityTempPath(BookModel model)
        {
            string path = Path.Combine(comidityTempPathRoot, model.commidity.platform_id, "entity");
            FileHelper.CreateDirectoy(path);
            return path;
        }

    }
}
