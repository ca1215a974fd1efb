/*
 * Code-behind for a homework detail panel shown on MainPage. Cancel_Click hides the panel through
 * MainPage storyboards and re-enables the page's other elements. Clicking the attachment downloads
 * it with UpDownManage into an Attr folder under My Documents, and man_DownloadComplete then opens
 * it with its associated program. The two handlers share the filepath field, which carries the
 * full local file name from one to the other.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Diagnostics;
using System.IO;

namespace SchoolbagControl.Control
{
    public partial class HomeworkDetail : UserControl
    {

        /// <summary> 
        /// 删除文件 和下载文件的完整路径及文件名  
        /// </summary> 
        string filepath = string.Empty;
        //服务器上的文件 
        string fileRemotePath = string.Empty;

        public HomeworkDetail()
        {
            InitializeComponent();
        }


        /// <summary>
        /// 绑定数据
        /// </summary>
        public void HwDataBind()
        {
            
        }

        /// <summary>
        /// Starts HideHwd and ShowHwl2, both taken from MainPage's resources.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            MainPage mainPage = MainPage.CurrentPage;
            Storyboard storyboard = (Storyboard)mainPage.Resources["HideHwd"];
            Storyboard showstoryboard = (Storyboard)mainPage.Resources["ShowHwl2"];
            storyboard.Begin();
            showstoryboard.Begin();

            //恢复不可用元素
            foreach (UIElement item in mainPage.MainGrid.Children)
            {
                // Every MainGrid child except wfhost gets IsEnabled back and its Effect cleared;
                // wfhost is left as it is.
                if(item != mainPage.wfhost)
                {
                    item.IsEnabled = true;
                    item.Effect = null;
                }
                
            }
        }

        private void WAttachment_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            try
            {
                //获取默认的"我的文档"的文件夹路径
                filepath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify) + " \\Attr";

                // CreateDirectory also builds any missing parent folders.
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }
                if (!File.Exists(filepath))       //要异步下载到指定目录下
                {
                    UpDownManage man = new UpDownManage();
                    man.DownloadComplete += new EventHandler<UpDownManage.UpDownManageArgs>(man_DownloadComplete);

                    // The saved name is the attachment label plus the remote file's extension. For
                    // example, label "Task1" with remote path "files/a.docx" gives "Task1.docx".
                    string FileName = WAttachment.Content.ToString() + System.IO.Path.GetExtension(fileRemotePath);
                    man.FileDownload(fileRemotePath, filepath, FileName);
                    // Shows the progress bar; man_DownloadComplete collapses it again.
                    pro.Visibility = Visibility.Visible;

                    // Extended after the download starts, because man_DownloadComplete reads this
                    // field to open or delete the file itself rather than the folder. Each click
                    // first resets filepath to the folder.
                    filepath = filepath + "\\" + FileName;


                }
                else
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo()
                        {
                            FileName = filepath
                        });
                    }
                    catch (Exception ex)
                    {
                        SchoolbagControl.Common.CommonHelp.Log("启动作业附件", ex);
                    }
                }
            }
            catch (Exception ex)
            {


                SchoolbagControl.Common.CommonHelp.Log("异步下载作业附件", ex);
            }
        }
        private void man_DownloadComplete(object sender, UpDownManage.UpDownManageArgs e)
        {

            try
            {
                pro.Visibility = Visibility.Collapsed;
                if (e.Error == null)
                {
                    // With a document path as FileName, the shell opens it in the program
                    // registered for its extension.
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = filepath
                    });
                }
                else
                {
                    // On error the partly written file is removed.
                    if (File.Exists(filepath))
                    {
                        File.Delete(filepath);
                    }
                }
            }
            catch (Exception ex)
            {


                SchoolbagControl.Common.CommonHelp.Log("启动作业附件", ex);
            }
        }

        /// <summary>
        /// Copies the percentage, 0 to 100, into the progress bar.
        /// </summary>
        private void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            pro.Value = e.ProgressPercentage;
        }
    }
}
