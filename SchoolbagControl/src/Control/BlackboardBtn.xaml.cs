/*
 * Shows one shared blackboard entry and opens its pictures on double-click. Setting ShareID looks
 * the entry up in App.bblist.ShareList, shows its Title and stores the ID in bbimg.Tag. A
 * double-click reads the ID back from the Tag and builds two paths from the Title: an extract
 * folder (LocalPath) and an archive base (LocalBoardPath). It then opens the extracted folder,
 * unpacks a local .rar first, or downloads the .rar and lets mange_DownloadComplete unpack and
 * open it. That handler reads the two path properties set by the click that started the download.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using SchoolbagControl.Common;
using WPFSpark;
using SchoolbagControl.View;
using System.Windows.Threading;

using SchoolbagControl.SBService;
namespace SchoolbagControl.Control
{
    public partial class BlackboardBtn : UserControl
    {
        /// <summary>
        /// Backing field for ShareID; the setter also refreshes the visible text.
        /// </summary>
        private string m_ShareID;
        public BlackboardBtn()
        {
            InitializeComponent();          
        }

        public string LocalPath { get; set; }
        public string LocalBoardPath { get; set; }
        public string ShareID
        {
            get { return m_ShareID; }
            // Each assignment triggers a lookup, so it should happen only after
            // App.bblist.ShareList is loaded.
            set { m_ShareID = value; SetText(m_ShareID); }
        }
        /// <summary>
        /// 获取并设置文本
        /// </summary>
        /// <param name="ShareID"></param>
        private void SetText(string ShareID)
        {
            try
            {
                // The match ignores case because both sides are upper-cased. Single throws on zero
                // or several matches, and ToUpper throws on a null ID. Each case is caught below
                // and logged, and the text is left as it was.
                bttext.Text = App.bblist.ShareList.Single(f => f.ShareID.ToString().ToUpper() == ShareID.ToUpper()).Title;
                // The Tag is the only place the double-click handler reads the ID from.
                bbimg.Tag = ShareID;//存储ShareID
            }
            catch (Exception ex)
            {
                CommonHelp.Log("设置黑板显示的文本", ex);
            }
        }
        /// <summary>
        /// 鼠标点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click acts; single clicks fall through and do nothing.
                if (e.ClickCount == 2)//双击
                {   //获取ID
                    string ShareID = Convert.ToString(bbimg.Tag);
                    var sortedList = App.bblist.ShareList.OrderByDescending(bb => bb.SendTime).ToList();
                    // SingleOrDefault returns null when nothing matches, which ends the click
                    // quietly. Duplicates still throw, and the catch logs them.
                    var board = App.bblist.ShareList.SingleOrDefault(f => f.ShareID.ToString().ToUpper() == ShareID.ToUpper());
                    if (board == null)
                    {
                        return;
                    }
                    // With Title "Week1" this gives MyResousePath + "\Blackboard\" + "\" +
                    // "Week1", so the separator is doubled before the title.
                    LocalPath = string.Format("{0}\\{1}", CommonHelp.MyResousePath + "\\Blackboard\\", board.Title);
                    LocalBoardPath = string.Format("{0}\\{1}",CommonHelp.MyResouseBoardPath, board.Title);
                    // If a Title contains segments such as "..\" that resolve outside either
                    // resource root, the click stops before any directory, archive or download is
                    // touched.
                    if (!IsUnderFolder(CommonHelp.MyResousePath + "\\Blackboard\\", LocalPath)
                        || !IsUnderFolder(CommonHelp.MyResouseBoardPath, LocalBoardPath + ".rar"))
                    {
                        return;
                    }
                    //检测共享文件及zip文件是否存在,根据已下载的文件判断下
                    if (!Directory.Exists(CommonHelp.MyResousePath + "\\Blackboard\\" + board.Title))
                    {
                        //解压路径
                        if (File.Exists(LocalBoardPath+".rar"))
                        {
                            // This is the same file as LocalBoardPath + ".rar" tested just above.
                            string localFileName = string.Format("{0}\\{1}.rar", CommonHelp.MyResouseBoardPath, board.Title);
                            string localFolder = LocalPath;
                            // An empty or null result from unZipFile is treated as failure, and
                            // the viewer is not opened.
                            string result = ZipFloClass.unZipFile(localFileName, localFolder);
                            if (string.IsNullOrEmpty(result))
                            {
                                return;
                            }
                        }
                        else
                        {
                            // The server URL is keyed by ShareID, but the file is saved locally
                            // under the Title.
                            string fileServerUrl =string.Format("{0}/FileSave/{1}.rar", ConfigHelper.ManagerURL,ShareID); 
                         
                            //如果共享文件未下载则下载该文件
                            var mange = new UpDownManage();
                            // The file is stored as "<Title>.rar" in MyResouseBoardPath, the same
                            // path LocalBoardPath + ".rar" names.
                            mange.FileDownload(fileServerUrl,CommonHelp.MyResouseBoardPath, board.Title + ".rar");
                            mange.DownloadComplete += new EventHandler<UpDownManage.UpDownManageArgs>(mange_DownloadComplete);
                            // The click ends here; the completion handler does the unpacking and
                            // opening.
                            return;
                        }
                    }
                    // The folder must exist after extraction; if it does not, nothing is shown.
                    if (!Directory.Exists(LocalPath))
                    {
                        return;
                    }
                    // ShowDialog blocks until the picture viewer closes.
                    Picturebrow picform = new Picturebrow(LocalPath);
                    picform.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击黑板", ex);
            }
        }

        /// <summary>
        /// Checks whether the full path of path starts with folder as a root. An empty folder means
        /// the current directory. Trailing slashes are trimmed and exactly one backslash is
        /// appended, so "C:\Res" becomes "C:\Res\" and does not match "C:\Resources\a". The
        /// comparison ignores case.
        /// </summary>
        private static bool IsUnderFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('\\', '/') + "\\";
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// On success it repeats the click path's unpack, check and open steps with the stored
        /// paths. On error it shows a message box through MainPage's dispatcher.
        /// </summary>
        void mange_DownloadComplete(object sender, UpDownManage.UpDownManageArgs e)
        {
            if (e.Error == null)//下载完成后打开文件
            {
                string localFileName = LocalBoardPath + ".rar";
                string localFolder = LocalPath;
                string result = ZipFloClass.unZipFile(localFileName, localFolder);
                if (string.IsNullOrEmpty(result))
                {
                    return;
                }
                if (!Directory.Exists(LocalPath))
                {
                    return;
                }
                Picturebrow picform = new Picturebrow(LocalPath);
                picform.ShowDialog();
            }
            else
            {
                MainPage.CurrentPage.Dispatcher.BeginInvoke(new Action(() =>
                {
                  WinBox win= new WinBox("亲，下载出错了", "提示", WinBoxType.OkCancle, WinBoxIcon.Windows7);
                  win.Show();
                   
                }), DispatcherPriority.Normal, null);
            }
        }
    }
}
