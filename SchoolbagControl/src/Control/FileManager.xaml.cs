/*
 * Shows the files under the resource folder as icon tiles grouped by category, and lets the user
 * open, copy in and delete them. The Loaded handler fills the category list and sets the start
 * folder, and Init must run after it to bind that list and draw the current category. Category
 * clicks, folder double-clicks, deletes and finished copies redraw the view, mostly through
 * BindFileRar, which replaces panl.Content with a StackPanel > Border > WrapPanel of tiles built
 * by BindApp. CurrentDir, DirID and CurrentFileManageState are shared by these paths: the folder
 * shown, the category last clicked, and whether delete badges show. Copies run on worker threads
 * tracked in table and reach the UI only through the Dispatcher.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;
using System.Threading;
using System.Windows.Interop;
using System.Collections;
using SchoolbagControl.Common;

namespace SchoolbagControl.Control
{
    public partial class FileManager
    {
        /// <summary>
        /// Image for the delete badge, loaded once in the Loaded handler and shared as the
        /// background of every badge DataManage builds.
        /// </summary>
        private ImageBrush BImg
        {
            get;
            set;
        }
        /// <summary>
        /// Tag of the category last clicked; Init and Ref treat null or empty as "all".
        /// </summary>
        private string DirID
        {
            get;
            set;
        }
        /// <summary>
        /// Folder whose contents are shown and into which dialog copies go; reset to the resource
        /// root on each category click and moved into a subfolder on double-click.
        /// </summary>
        private string CurrentDir
        {
            get;
            set;
        }
        /// <summary>
        /// 实力化对象
        /// </summary>
        public static FileManager FileMg
        {
            get;
            set;
        }
        /// <summary>
        /// 当前文件管理状态
        /// </summary>
        private string CurrentFileManageState
        {
            get;
            set;
        }
        /// <summary>
        /// 目录图标
        /// </summary>
        private System.Drawing.Icon DirIcon
        {
            get;
            set;
        }
        public FileManager()
        {
            InitializeComponent();
            // FileMg is pointed at the most recently constructed instance, so it reflects only the
            // last FileManager created.
            FileMg = this;
            // Resources are set up on Loaded rather than here; Init depends on them being ready.
            this.Loaded += new RoutedEventHandler(FileManager_Loaded);
        }

        void FileManager_Loaded(object sender, RoutedEventArgs e)
        {
            // Any exception here is logged and skips the remaining steps, leaving the later fields
            // at their defaults.
            try
            {
                string dir = CommonHelp.MyResousePath;
                // Entries appear in the list in this order; the second argument is the tag that
                // BindFileRar and the click handlers compare against.
                items.Add(new Item("全部文档", "all"));
                items.Add(new Item("文件夹", "dir"));
                items.Add(new Item("文档文件", "doc"));
                items.Add(new Item("图片文件", "pic"));
                items.Add(new Item("压缩文件", "rar"));
                items.Add(new Item("EXE文件", "exe"));
                // The folder icon is fetched once and reused by BindApp for every directory tile
                // instead of being looked up per folder.
                DirIcon = SystemIcon.GetDirectoryIcon(true);
                CurrentDir = dir;
                BImg = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "Img/filedel.png")));//管理图片
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化资源文件", ex);
            }
        }
        public void Init()
        {
            try
            {
                // Binding happens here rather than in Loaded, so Init must be called after Loaded
                // has filled items and CurrentDir; with CurrentDir still null, Directory.GetFiles
                // throws inside BindFileRar and only a log entry results.
                lv.ItemsSource = items;
                BindFileRar(string.IsNullOrEmpty(DirID) ? "all" : DirID, CurrentDir);
                // Highlights the list entry whose tag matches the active category, e.g. DirID
                // "pic" selects index 3; with no match the selection is left as it was.
                for (int i = 0, len = items.Count; i < len; i++)
                {
                    if (items[i].Tag == (string.IsNullOrEmpty(DirID) ? "all" : DirID))
                    {
                        lv.SelectedIndex = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化文件", ex);
            }
        }
        #region -- point --
        private void Border_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            // Toggles the content panel; any state other than Hidden, including Collapsed, becomes
            // Hidden.
            if (this.panl.Visibility == Visibility.Hidden)
            {
                this.panl.Visibility = Visibility.Visible;
            }
            else
            {
                this.panl.Visibility = Visibility.Hidden;
            }
        }
        private void StackPanel_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only StackPanel senders are handled; the category comes from its Tag, and a null
                // Tag throws on ToString and is logged.
                var element = sender as StackPanel;
                if (element == null)
                    return;
                object tags = element.Tag;
                DirID = tags.ToString();
                // Every category click starts again from the resource root, leaving any subfolder
                // opened by double-click.
                string dir = CommonHelp.MyResousePath;
                CurrentDir = dir;
                // The folder category shows only the root's subdirectories, built in the same
                // StackPanel > Border > WrapPanel shape that the manage handlers walk.
                if (DirID == "dir")
                {
                    tbType.Text = "文件夹";
                    StackPanel bodyPanel = new StackPanel();
                    bodyPanel.Orientation = Orientation.Vertical;
                    WrapPanel mainDrive = new WrapPanel();
                    Border bodyBorder = null;
                    bodyBorder = new Border();
                    bodyBorder.BorderThickness = new Thickness(0);
                    bodyBorder.Margin = new Thickness(2);
                    var dirs = Directory.GetDirectories(dir);
                    BindDirectoryRar(dirs, mainDrive);
                    bodyBorder.Child = mainDrive;
                    bodyPanel.Children.Add(bodyBorder);
                    this.panl.Content = bodyPanel;
                }
                else
                {
                    // Every other tag, including "all", goes through BindFileRar's filtering
                    // against the root.
                    BindFileRar(Convert.ToString(tags), dir);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("打开资源文件", ex);
            }
        }
        #endregion

        #region -- bind --

        /// <summary>
        /// 绑定目录列表
        /// </summary>
        /// <param name="dirs"></param>
        /// <param name="wp"></param>
        private void BindDirectoryRar(string[] dirs, WrapPanel wp)
        {
            // Each directory path becomes one tile in wp, in the order Directory.GetDirectories
            // returns them.
            foreach (var item in dirs)
            {
                BindApp(wp, item);
            }
        }

        /// <summary>
        /// 绑定文件列表
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="path"></param>
        private void BindFileRar(string tag, string path)
        {
            try
            {
                // Both lists are read before any UI is built, so a missing or null path throws
                // here and leaves the current panel unchanged.
                string[] files = Directory.GetFiles(path);
                string[] dirs = Directory.GetDirectories(path);
                // Files are shown oldest first by last write time, as ordered by MyDateSorter.
                Array.Sort(files, new MyDateSorter());
                StackPanel bodyPanel = new StackPanel();
                bodyPanel.Orientation = Orientation.Vertical;
                WrapPanel mainDrive = new WrapPanel();
                Border bodyBorder = null;
                bodyBorder = new Border();
                bodyBorder.BorderThickness = new Thickness(0);
                bodyBorder.Margin = new Thickness(2);
                // The tag sets the heading; only an unrecognised tag such as "all" also adds
                // folder tiles, which come ahead of all files.
                if (tag == "exe")
                {
                    tbType.Text = "我的EXE文件";
                }
                else if (tag == "rar")
                {
                    tbType.Text = "我的压缩文件";
                }
                else if (tag == "doc")
                {
                    tbType.Text = "我的文档";
                }
                else if (tag == "pic")
                {
                    tbType.Text = "图片文件";
                }
                else if (tag == "dir")
                {
                    tbType.Text = "文件夹";
                }
                else
                {
                    tbType.Text = "我的所有文件";
                   BindDirectoryRar(dirs, mainDrive);
                }
                foreach (var item in files)
                {
                    // Hidden files are skipped in every category.
                    if ((File.GetAttributes(item) & FileAttributes.Hidden) != FileAttributes.Hidden)//隐藏文件不用绑定
                    {
                        // Extensions are compared in lower case, so "Report.DOCX" counts as a
                        // document; a file with no extension matches none of the filtered
                        // categories.
                        var ext = Path.GetExtension(item);
                        if (tag == "rar")
                        {
                            if (ext.ToLower() == ".rar" || ext.ToLower() == ".zip"||ext.ToLower()==".iso")
                            {
                                BindApp(mainDrive, item);
                            }
                        }
                        else if (tag == "doc")
                        {
                            if (ext.ToLower() == ".doc" || ext.ToLower() == ".docx" || ext.ToLower() == ".xls" || ext.ToLower() == ".xlsx" || ext.ToLower() == ".ppt" || ext.ToLower() == ".pptx")
                            {
                                BindApp(mainDrive, item);
                            }
                        }
                        else if (tag == "exe")
                        {
                            if (ext.ToLower() == ".exe")
                            {
                                BindApp(mainDrive, item);
                            }
                        }
                        else if (tag == "pic")
                        {
                            if (ext.ToLower() == ".png" || ext.ToLower() == ".jpg" || ext.ToLower() == ".bmp" || ext.ToLower() == ".psd" || ext.ToLower() == ".git")
                            {
                                BindApp(mainDrive, item);
                            }
                        }
                        else
                        {
                            // Any tag without a filter, such as "all" or "dir", binds every
                            // non-hidden file.
                            BindApp(mainDrive, item);
                        }

                    }
                }
                bodyBorder.Child = mainDrive;
                bodyPanel.Children.Add(bodyBorder);
                // The whole panel content is replaced, so tiles from the previous view are dropped
                // rather than merged.
                this.panl.Content = bodyPanel;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定应用", ex);
            }
        }

        /// <summary>
        /// 删除管理
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Border DataManage(string path)
        {
            // Builds the small delete badge that sits in a tile's top-right corner; its Tag holds
            // the path that border_MouseLeftButtonDown deletes.
            Border bd = new Border();
            // The badge follows the current manage state so tiles redrawn after a copy or delete
            // match it: null (never toggled) or "manage" hides it, while "managed" shows it.
            if (CurrentFileManageState == "manage" || CurrentFileManageState == null)
            {
                bd.Visibility = Visibility.Collapsed;
            }
            else
            {
                bd.Visibility = Visibility.Visible;
            }
            bd.Tag = path;
            bd.MouseLeftButtonDown += new MouseButtonEventHandler(border_MouseLeftButtonDown);
            bd.Height = 23;
            bd.Width = 23;
            bd.HorizontalAlignment = HorizontalAlignment.Right;
            bd.VerticalAlignment = VerticalAlignment.Top;
            bd.CornerRadius = new CornerRadius(10);
            bd.BorderBrush = new SolidColorBrush(Colors.White);
            bd.BorderThickness = new Thickness(2.0);
            bd.Background = BImg;
            return bd;
        }

        /// <summary>
        /// 递归删除目录
        /// </summary>
        /// <param name="str"></param>
        public void DeleteFiles(string str)
        {
            // Deletes depth first: this folder's files, then each subfolder's contents and the
            // subfolder, then the folder itself.
            DirectoryInfo dir = new DirectoryInfo(str);
            FileInfo[] fileinfo = dir.GetFiles();
            foreach (FileInfo file in fileinfo)
            {
                string name = file.Name;
                // A file that can't be deleted is skipped silently, but it keeps its folder
                // non-empty, so the later non-recursive Delete of that folder throws an
                // IOException to the caller.
                try
                {
                    File.Delete(file.FullName);
                }
                catch
                {
                }
            }
            DirectoryInfo[] dirSub = dir.GetDirectories();
            foreach (DirectoryInfo d in dirSub)
            {
                DeleteFiles(d.FullName);
                // The recursive call already deletes d at its end, so this check keeps d.Delete
                // from throwing DirectoryNotFoundException.
                if (Directory.Exists(d.FullName))
                    d.Delete();//删除子目录

            }
            dir.Delete();//删除指定文件夹
        }

        /// <summary>
        /// 删除点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Border element = sender as Border;
                // The badge's Tag holds the full path that DataManage stored.
                string path = Convert.ToString(element.Tag);
                // Files and folders are removed differently; a path that no longer exists is
                // ignored and no refresh happens.
                if (File.Exists(path))
                {
                    File.Delete(path);
                    // After a delete the view is redrawn as "all" for the current folder.
                    this.Ref();
                }
                else if (Directory.Exists(path))
                {
                    this.DeleteFiles(path);
                    this.Ref();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除文件", ex);
            }
        }

        /// <summary>
        /// 绑定程序
        /// </summary>
        /// <param name="wp"></param>
        /// <param name="item"></param>
        private void BindApp(WrapPanel wp, string item)
        {
            try
            {
                // Each tile is a 70x70 Border whose Grid puts the clickable icon and label and the
                // delete badge from DataManage in the same cell, the badge aligned top-right over
                // the icon.
                Border bd = new Border();
                bd.Height = 70;
                bd.Width = 70;
                bd.Margin = new Thickness(15);
                bd.HorizontalAlignment = HorizontalAlignment.Center;
                bd.VerticalAlignment = VerticalAlignment.Center;
                bd.CornerRadius = new CornerRadius(2);
                bd.BorderBrush = new SolidColorBrush(Colors.Gray);
                if (CurrentFileManageState == "manage" || CurrentFileManageState == null)
                {
                    bd.BorderThickness = new Thickness(0);
                }
                else
                {
                    bd.BorderThickness = new Thickness(0);
                }
                Grid grd = new Grid();
                grd.VerticalAlignment = VerticalAlignment.Top;
                StackPanel sp1 = new StackPanel();
                sp1.MouseLeftButtonDown += new MouseButtonEventHandler(sp1_MouseLeftButtonDown);
                sp1.Tag = item;
                sp1.Orientation = Orientation.Vertical;
                Image image = new Image();
                image.Width = 50;
                image.Height = 50;
                System.Drawing.Icon ic = null;
                // Folders reuse the cached DirIcon; anything else gets its own icon from
                // SystemIcon.GetIcon.
                if (Directory.Exists(item))
                {
                    ic = DirIcon;//获取目录图标
                }
                else
                {
                    ic = SystemIcon.GetIcon(item, true);
                }
                var hIcon = ic.ToBitmap();
                // GetHbitmap creates a GDI bitmap that the garbage collector does not free, so it
                // is released with DeleteObject in finally once the BitmapSource is built, even if
                // the conversion throws; the intermediate Bitmap is disposed there too.
                IntPtr ptr = hIcon.GetHbitmap();
                ImageSource source;
                try
                {
                    source = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    SystemIcon.DeleteObject(ptr);
                    hIcon.Dispose();
                }
                image.Source = source;
                Label labelApp = new Label();
                labelApp.HorizontalContentAlignment = HorizontalAlignment.Center;
                labelApp.Width = 70;
                labelApp.HorizontalAlignment = HorizontalAlignment.Center;
                // The label drops the extension, so "a.doc" and "a.xls" both read "a".
                labelApp.Content = Path.GetFileNameWithoutExtension(item);
                sp1.VerticalAlignment = VerticalAlignment.Center;
                sp1.HorizontalAlignment = HorizontalAlignment.Center;
                sp1.Cursor = Cursors.Hand;
                sp1.ToolTip = "双击打开"; ;
                sp1.Children.Add(image);
                sp1.Children.Add(labelApp);
                grd.Children.Add(sp1);
                // Added after sp1 so the badge is drawn on top and gets the click where the two
                // overlap.
                grd.Children.Add(DataManage(item));

                bd.Child = grd;

                wp.Children.Add(bd);

            }
            catch (Exception ex)
            {
                // A failure for one item is logged and only that tile is missing; the caller goes
                // on with the rest.
                CommonHelp.Log("绑定应用", ex);
            }
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sp1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double click acts; single clicks do nothing.
                if (e.ClickCount == 2)
                {
                    StackPanel eles = sender as StackPanel;
                    string path = System.Convert.ToString(eles.Tag);
                    // A folder is entered: it becomes CurrentDir and is shown as "all", while
                    // DirID and the list selection stay as they were.
                    if (Directory.Exists(path))
                    {
                        CurrentDir = path;
                        BindFileRar("all", path);
                    }
                    else
                    {
                        // Anything else is launched with its own folder as the working directory;
                        // Close frees this Process object without ending the launched program.
                        Process PS = new Process();
                        FileInfo file = new FileInfo(path);
                        PS.StartInfo.WorkingDirectory = file.Directory.FullName;
                        PS.StartInfo.FileName = path;
                        PS.StartInfo.CreateNoWindow = true;
                        PS.Start();
                        PS.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("启动我的资源文件", ex);
            }
        }
        #endregion

        /// <summary>
        /// List entry for a category: Name is the label and Tag the key compared with DirID and
        /// passed to BindFileRar, both dependency properties so the list can bind to them.
        /// </summary>
        public class Item : DependencyObject
        {
            public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(Item));
            public string Name
            {
                get { return (string)GetValue(NameProperty); }
                set { SetValue(NameProperty, value); }
            }
            /// <summary>
            /// The field CountProperty backs the Tag property, registered under the name "Tag".
            /// </summary>
            public static readonly DependencyProperty CountProperty = DependencyProperty.Register("Tag", typeof(string), typeof(Item));
            public string Tag
            {
                get { return (string)GetValue(CountProperty); }
                set { SetValue(CountProperty, value); }
            }
            public Item(string name, string tag)
            {
                this.Name = name;
                this.Tag = tag;
            }
        }

        #region 添加文件功能
        /// <summary>
        /// 时间排序
        /// </summary>
        public class MyDateSorter : IComparer
        {
            /// <summary>
            /// Orders paths by last write time, oldest first, with nulls ahead of everything; e.g.
            /// a file written yesterday sorts before one written today.
            /// </summary>
            public int Compare(Object x, Object y)
            {
                if (x == null && y == null)
                    return 0;
                if (x == null)
                    return -1;
                if (y == null)
                    return 1;
                FileInfo f1 = new FileInfo(Convert.ToString(x));
                FileInfo f2 = new FileInfo(Convert.ToString(y));
                return f1.LastWriteTime.CompareTo(f2.LastWriteTime);
            }
        }

        private class Ff
        {
            public Ff(string str, FileManageItem item)
            {
                this.Str = str;
                this.Item = item;
            }
            public FileManageItem Item
            {
                get;
                set;
            }
            public string Str
            {
                get;
                set;
            }
        }
        /// <summary>
        /// Category list filled in Loaded and bound to lv by Init.
        /// </summary>
        private ObservableCollection<Item> items = new ObservableCollection<Item>();
        /// <summary>
        /// 启用线程
        /// </summary>
        private Dictionary<string, Thread> table = new Dictionary<string, Thread>();

        private void Button_MouseLeftButtonDown_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Copies the chosen files into the current folder on a background thread so the UI
            // stays responsive during the copy.
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Title = "打开文件";
            dlg.FileName = "请选择文件";
            dlg.DefaultExt = ".*";
            dlg.Filter = "所有文件|*.*";
            dlg.Multiselect = true;
            bool? result = dlg.ShowDialog();
            if (result == true)
            {
                progress.Visibility = Visibility.Visible;
                Thread thread;
                thread = new Thread(new ParameterizedThreadStart(CopyFileA));
                //启用线程
                lock (table)
                {
                    // Each copy thread is registered under a fresh Guid key before it starts,
                    // under lock because finished threads remove their own entries from worker
                    // threads.
                    table.Add(Guid.NewGuid().ToString(), thread);
                }
                // CurrentDir is captured now, so navigating elsewhere during the copy doesn't
                // change where the files land.
                thread.Start(new Params(dlg, CurrentDir));
            }
        }

        /// <summary>
        /// 更新拷贝进度
        /// </summary>
        /// <param name="fileLength"></param>
        /// <param name="currentLength"></param>
        private void UpdateCopyProgress(long fileLength, long currentLength)
        {
            // Runs on the UI thread via the Dispatcher; the value is the share of files reached,
            // not bytes, so with 4 files it steps 25, 50, 75, 100, and at 100 the bar is hidden.
            progress.Minimum = 0;  
            progress.Maximum = 100;
            progress.Value = ((currentLength * 1.0) / fileLength)*100;
            if (progress.Value == 100)
            {
                progress.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// 刷新
        /// </summary>
        private void Ref()
        {
            try
            {
                // Always redraws as "all" in the current folder, then re-selects the list entry of
                // the category last clicked.
                BindFileRar("all", CurrentDir);
                for (int i = 0, len = items.Count; i < len; i++)
                {
                    if (items[i].Tag == (string.IsNullOrEmpty(DirID) ? "all" : DirID))
                    {
                        lv.SelectedIndex = i;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("刷新资源文件", ex);
            }
        }

        /// <summary>
        /// Hands the dialog and the destination folder to the copy thread; FileName carries the
        /// folder passed in as path, not a file name.
        /// </summary>
        public class Params
        {
            public Microsoft.Win32.OpenFileDialog Dlg
            {
                get;
                set;
            }
            public string FileName
            {
                get;
                set;
            }
            public Params(Microsoft.Win32.OpenFileDialog dlg, string path)
            {
                this.Dlg = dlg;
                this.FileName = path;
            }
        }
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="obj"></param>
        private void CopyFileA(object obj)
        {
            try
            {
                // Runs on a worker thread, so every UI change is posted to the Dispatcher instead
                // of touching controls directly.
                var args = obj as Params;
                string[] files = args.Dlg.FileNames;
                for (int i = 0, len = files.Length; i < len; i++)
                {
                    // Progress is posted before each file is copied, at SystemIdle priority, so
                    // the bar shows the file being started rather than files finished.
                    this.progress.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action<long, long>(UpdateCopyProgress), files.Length, i + 1);
                    // A file of the same name in the destination is overwritten.
                    File.Copy(files[i], args.FileName + "\\" + Path.GetFileName(files[i]), true);
                }
                // The view is redrawn on the UI thread after all files are copied; a failed copy
                // jumps to catch, so neither this refresh nor the table cleanup below happens.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(Ref));
                Thread tt;
                //关闭线程
                lock (table)
                {
                    // Keys are copied to a list first because removing entries while enumerating
                    // the dictionary itself would throw; only this thread's own entry is removed.
                    foreach (var item in new List<string>(table.Keys))
                    {
                        tt = null;
                        if (table.TryGetValue(item, out tt))
                        {
                            if (tt == Thread.CurrentThread)
                            {
                                table.Remove(item);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("复制资源文件", ex);
            }
        }
        #endregion

        #region -- delete ---
        /// <summary>
        /// 管理文件点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_MouseLeftButtonDown_Manage(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Button btn = sender as Button;
                // The button's Tag is the mode to switch to: "manage" shows the delete badges,
                // anything else hides them.
                if (System.Convert.ToString(btn.Tag) == "manage")
                {
                    manageDelete(btn);
                }
                else
                {
                    manageDeleded(btn);
                }
                // Stored after the toggle, so CurrentFileManageState holds the new Tag ("managed"
                // while badges show), which DataManage reads for tiles drawn later.
                CurrentFileManageState = btn.Tag.ToString();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("管理文件", ex);
            }
        }


        /// <summary>
        /// Hides every delete badge and resets the button to "manage", walking panl.Content as
        /// StackPanel &gt; Border &gt; WrapPanel &gt; tile Border &gt; Grid; other content makes a
        /// cast return null, and the resulting exception is logged by the caller.
        /// </summary>
        private void manageDeleded(Button btn)
        {
            StackPanel panel = this.panl.Content as StackPanel;
            foreach (var item in panel.Children)
            {
                Border bd = item as Border;
                WrapPanel panel1 = bd.Child as WrapPanel;
                foreach (var item1 in panel1.Children)
                {

                    Border bd1 = item1 as Border;
                    bd1.BorderThickness = new Thickness(0);
                    Grid gr1 = bd1.Child as Grid;
                    foreach (var item2 in gr1.Children)
                    {

                        // The exact type match picks out the badge Border and leaves the
                        // StackPanel holding the icon and label untouched.
                        if (item2.GetType() == typeof(Border))
                        {
                            Border bd2 = item2 as Border;
                            bd2.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            btn.Tag = "manage";
            btn.Content = "管理";
        }
        /// <summary>
        /// Mirror of manageDeleded: shows every delete badge in the same tree and switches the
        /// button to "managed".
        /// </summary>
        private void manageDelete(Button btn)
        {
            StackPanel panel = this.panl.Content as StackPanel;
            foreach (var item in panel.Children)
            {
                Border bd = item as Border;
                WrapPanel panel1 = bd.Child as WrapPanel;
                foreach (var item1 in panel1.Children)
                {

                    Border bd1 = item1 as Border;
                    bd1.BorderThickness = new Thickness(0);
                    Grid gr1 = bd1.Child as Grid;
                    foreach (var item2 in gr1.Children)
                    {

                        if (item2.GetType() == typeof(Border))
                        {
                            Border bd2 = item2 as Border;
                            bd2.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            btn.Tag = "managed";
            btn.Content = "完成管理";
        }
        #endregion
    }
}
