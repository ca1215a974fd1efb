/*
 * Custom setup step that runs after the base installer. Install replaces the configuration file in
 * the install directory with the shipped one, then removes an LBox desktop shortcut and an LBox
 * Start Menu folder with its two shortcuts. Uninstall only reads the setup parameters. Any
 * exception ends the rest of that step, and its message is appended through WriteLog to a text
 * file in a LOG folder under the install directory instead of being rethrown.
 */
using Microsoft.VisualBasic.Devices;
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;

namespace SchoolBag.Installer
{
    [RunInstaller(true)]
    public class Installer : System.Configuration.Install.Installer
    {

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), not from a finalizer,
        /// then lets the base installer release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if ((disposing && (components != null)))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        private IContainer components = null;

        public Installer()
        {

            //该调用是设计器安装程序所必需的
            InitializeComponent();

        }
        public override void Install(IDictionary savedState)
        {
            base.Install(savedState);

            string targetdir = "";
            string productCode = "";

            try
            {
                targetdir = this.Context.Parameters["targetdir"];
                productCode = this.Context.Parameters["productcode"];

                // targetdir is joined with no separator, so it must already end with one. The old
                // config is deleted first because RenameFile throws if the new name already
                // exists.
                string file = targetdir + "SchoolbagControl.exe.config";
                if (File.Exists(file)) File.Delete(file);
                file = targetdir + "app.config.new";
                Computer PC = new Microsoft.VisualBasic.Devices.Computer();
                PC.FileSystem.RenameFile(file, "SchoolbagControl.exe.config");

                string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "//LBox.lnk";
                if (File.Exists(path)) File.Delete(path);

                string programMenuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "//LBox";
                if (!Directory.Exists(programMenuPath)) Directory.CreateDirectory(programMenuPath);

                string link = programMenuPath + "//启动LBox.lnk";
                if (File.Exists(link)) File.Delete(link);
                link = programMenuPath + "//卸载LBox.lnk";
                if (File.Exists(link)) File.Delete(link);
                // This delete is not recursive, so if the folder still holds other items it throws
                // and the error is logged.
                Directory.Delete(programMenuPath);

            }
            catch (Exception ex)
            {
                WriteLog(targetdir + "LOG", "Install.txt", ex.Message);
            }
        }
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);

            string targetdir = "";
            string productCode = "";

            try
            {
                targetdir = this.Context.Parameters["targetdir"];
                productCode = this.Context.Parameters["productcode"];
                   
            }
            catch (Exception ex)
            {
                WriteLog(targetdir + "LOG", "Uninstall.txt", ex.Message);
            }
 
        }
        /// <summary>
        /// Appends msg as one line to directory\file, creating the folder if needed. Every error is
        /// swallowed, so logging never throws out of the catch blocks that call it.
        /// </summary>
        private void WriteLog(string directory, string file, string msg)
        {
            try
            {

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                FileStream fs = new FileStream(directory + "\\" + file, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);
                sw.WriteLine(msg);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

    }
}
