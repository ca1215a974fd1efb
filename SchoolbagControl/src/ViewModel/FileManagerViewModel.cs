/*
 * Backs a file-manager view: it shows a few resource folders as categories, draws the selected
 * folder's contents as a grid of tiles built in code, and lets the user browse, rename, create,
 * import, export and delete entries. EventInit wires the commands, and Loaded builds the
 * categories and opens the first one. Each browse step calls BindFileRar, which replaces
 * PanlContent and uses BindApp to make one tile per entry, queuing a FileItem for it in
 * filedirectoryList. Tile checkboxes update that list. Delete and LeadingOut work in two clicks,
 * tracked by CurrentFileManageState. Many methods expect PanlContent.Children[0] to be a Border
 * wrapping the WrapPanel of tiles, with the back tile at index 0 and, in "end" state, the
 * select-all tile at index 1.
 */
using Microsoft.Win32;
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using SchoolbagControl.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// RaisePropertyChanged comes from the NotificationObject base, and every bindable property
    /// below calls it with its own name so bound controls refresh.
    /// </summary>
    public class FileManagerViewModel : NotificationObject
    {
        #region 属性
        /// <summary>
        /// Back history of visited folders; the last entry is the folder on screen. OpenFiles
        /// resets it to the category root, a double-click on a folder appends to it, and PreStep
        /// pops from it.
        /// </summary>
        List<string> DirectoryPath = new List<string>();
        /// <summary>
        /// Forward stack filled by PreStep and drained from its end by NextStep; any fresh
        /// navigation (OpenFiles or a folder double-click) clears it.
        /// </summary>
        List<string> NextPath = new List<string>();
        /// <summary>
        /// One FileItem per tile in the current view, with the tile's checkbox state. It is keyed
        /// by full path in FileName and refilled through AddData after each rebuild.
        /// </summary>
        List<FileItem> filedirectoryList = new List<FileItem>();
        /// <summary>
        /// Snapshot of the checked entries taken by GetLastData; Delete and LeadingOutCopy walk
        /// this copy, so rebuilding filedirectoryList mid-operation does not disturb them.
        /// </summary>
        List<FileItem> LastUpdateList = new List<FileItem>();
        /// <summary>
        /// Static tile counter that BindFileRar sets back to zero and BindApp increments once per
        /// tile.
        /// </summary>
        static int Index = 0;

        /// <summary>
        /// Brush loaded from imgs/filedel.png under the application base directory during Loaded;
        /// it is static, so all instances share it.
        /// </summary>
        private static ImageBrush BImg { get; set; }

        ObservableCollection<Item> items = new ObservableCollection<Item>();
        static Dictionary<string, string> ItemList = new Dictionary<string, string>();
        /// <summary>
        /// Holds the Tag of the category selected when OpenFiles last ran; being static, it is
        /// shared by all instances.
        /// </summary>
        static string DirID { get; set; }
        /// <summary>
        /// Folder whose contents are on screen; rename, new-folder, import, refresh and IsExists
        /// all work relative to it.
        /// </summary>
        string CurrentDir { get; set; }
        /// <summary>
        /// The view this model drives. It is static, so the most recently constructed view model
        /// decides which view all instances use for resources and dispatching.
        /// </summary>
        public static FileManagerView FileMg { get; set; }
        /// <summary>
        /// Either "check" (normal browsing, checkboxes hidden) or "end" (selection mode for Delete
        /// or LeadingOut, checkboxes and select-all tile shown); BindApp also treats null as
        /// "check".
        /// </summary>
        string CurrentFileManageState { get; set; }

        /// <summary>
        /// Shell folder icon fetched in Loaded through SystemIcon.GetDirectoryIcon.
        /// </summary>
        Icon DirIcon { get; set; }
        private Dictionary<string, Thread> table = new Dictionary<string, Thread>();
        private System.Windows.Visibility _PanlVisibility;
        public System.Windows.Visibility PanlVisibility
        {
            get { return _PanlVisibility; }
            set { _PanlVisibility = value; RaisePropertyChanged("PanlVisibility"); }
        }

        /// <summary>
        /// FoldHeight and TotalHeight move together: 0 and 29 while browsing, 29 and 58 after the
        /// manage button is pressed, so the second 29-unit row opens or closes.
        /// </summary>
        private double _FoldHeight;
        public double FoldHeight
        {
            get { return _FoldHeight; }
            set { _FoldHeight = value; RaisePropertyChanged("FoldHeight"); }
        }

        private double _TotalHeight;
        public double TotalHeight
        {
            get { return _TotalHeight; }
            set { _TotalHeight = value; RaisePropertyChanged("TotalHeight"); }
        }

        private string _FileTitle;
        public string FileTitle
        {
            get { return _FileTitle; }
            set { _FileTitle = value; RaisePropertyChanged("FileTitle"); }
        }
        private bool _Enbaled;
        public bool Enbaled
        {
            get { return _Enbaled; }
            set { _Enbaled = value; RaisePropertyChanged("Enbaled"); }
        }

        /// <summary>
        /// The StackPanel with the tile grid, rebuilt in code by BindFileRar or PreStep and shown
        /// through binding; code that reaches into Children[0] expects the Border-wrapped WrapPanel
        /// layout these methods create.
        /// </summary>
        private StackPanel _PanlContent;
        public StackPanel PanlContent
        {
            get { return _PanlContent; }
            set { _PanlContent = value; RaisePropertyChanged("PanlContent"); }
        }


        private string _TbTypeText;
        public string TbTypeText
        {
            get { return _TbTypeText; }
            set { _TbTypeText = value; RaisePropertyChanged("TbTypeText"); }
        }

        private object _SpTag;
        public object SpTag
        {
            get { return _SpTag; }
            set { _SpTag = value; RaisePropertyChanged("SpTag"); }
        }

        private Item _LvSelectedItem;
        public Item LvSelectedItem
        {
            get { return _LvSelectedItem; }
            set { _LvSelectedItem = value; RaisePropertyChanged("LvSelectedItem"); }
        }

        /// <summary>
        /// The progress bar shows only during import or export; UpdateCopyProgress hides it again
        /// when the value reaches 100.
        /// </summary>
        private System.Windows.Visibility _ProgressVisibility;
        public System.Windows.Visibility ProgressVisibility
        {
            get { return _ProgressVisibility; }
            set { _ProgressVisibility = value; RaisePropertyChanged("ProgressVisibility"); }
        }

        private double _ProgressMinimum;
        public double ProgressMinimum
        {
            get { return _ProgressMinimum; }
            set { _ProgressMinimum = value; RaisePropertyChanged("ProgressMinimum"); }
        }

        private double _ProgressMaximum;
        public double ProgressMaximum
        {
            get { return _ProgressMaximum; }
            set { _ProgressMaximum = value; RaisePropertyChanged("ProgressMaximum"); }
        }
        /// <summary>
        /// Progress bar passed as the command parameter to LeadingIn or LeadingOut; its Dispatcher
        /// carries progress updates from the copy threads back to the UI.
        /// </summary>
        public ProgressBar progress { get; set; }
        private double _ProgressValue;
        public double ProgressValue
        {
            get { return _ProgressValue; }
            set { _ProgressValue = value; RaisePropertyChanged("ProgressValue"); }
        }
        private System.Collections.IEnumerable _MenuItem;
        public System.Collections.IEnumerable MenuItem
        {
            get { return _MenuItem; }
            set { _MenuItem = value; RaisePropertyChanged("MenuItem"); }
        }
        #endregion


        #region 命令
        void EventInit()
        {
            #region
            // Loaded is posted to the dispatcher of DataCacheHelper.CurrentMainPage2, so it runs
            // after the current UI work finishes rather than inside the event that fired the
            // command.
            LoadedCommand = this.LoadedCommand ?? new RelayCommand(() =>
            { DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(Loaded)); });
            #endregion

            #region
            OpenFilesCommand = OpenFilesCommand ?? new RelayCommand(() =>
            {
                OpenFiles();
            });
            #endregion

            #region
            PreStepCommand = PreStepCommand ?? new RelayCommand(() =>
            {
                PreStep();
            });
            #endregion

            #region
            NextStepCommand = NextStepCommand ?? new RelayCommand(() =>
            {
                NextStep();
            });
            #endregion

            #region
            // The parameter-taking commands (import, export, manage, hover) receive a control from
            // the view: a ProgressBar for import and export, a Button for the others.
            LeadingInCommand = LeadingInCommand ?? new RelayCommand(obj =>
            {
                LeadingIn(obj);
            });
            #endregion

            #region
            LeadingOutCommand = LeadingOutCommand ?? new RelayCommand(obj =>
            {
                LeadingOut(obj);
            });
            #endregion

            #region
            // The parameter must be the manage Button, whose Tag switches between "manage" and
            // "managed" to choose the branch in FileManage.
            FileManageCommand = FileManageCommand ?? new RelayCommand(obj =>
            {
                FileManage(obj);
            });
            #endregion

            #region
            DeleteCommand = DeleteCommand ?? new RelayCommand(() =>
            {
                Delete();
            });
            #endregion

            #region
            BuildNewCommand = BuildNewCommand ?? new RelayCommand(() =>
            {
                BuildNew();
            });
            #endregion

            #region
            CancelCommand = CancelCommand ?? new RelayCommand(() =>
            {

                Cancel();
            });
            #endregion

            #region
            SaveCommand = SaveCommand ?? new RelayCommand(() =>
            {

                Save();
            });
            #endregion

            #region
            // MouseEnter and MouseLeave dim a hovered button to 0.8 opacity and restore it to 1.0.
            MouseEnterCommand = MouseEnterCommand ?? new RelayCommand(obj =>
            {
                MouseEnter(obj);
            });
            #endregion

            #region
            MouseLeaveCommand = MouseLeaveCommand ?? new RelayCommand(obj =>
            {
                MouseLeave(obj);
            }
            );
            #endregion
        }

        public RelayCommand MouseEnterCommand { get; set; }

        public RelayCommand MouseLeaveCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }

        public RelayCommand SaveCommand { get; set; }
        /// <summary>
        /// 新建资源文件命令
        /// </summary>
        public RelayCommand BuildNewCommand { get; set; }

        public RelayCommand CheckAllCommand { get; set; }

        /// <summary>
        /// 删除资源文件命令
        /// </summary>
        public RelayCommand DeleteCommand { get; set; }

        /// <summary>
        /// 后退命令
        /// </summary>
        public RelayCommand PreStepCommand { get; set; }

        /// <summary>
        /// 前进命令
        /// </summary>
        public RelayCommand NextStepCommand { get; set; }

        /// <summary>
        /// 管理命令
        /// </summary>
        public RelayCommand FileManageCommand { get; set; }

        /// <summary>
        /// 导入资源文件
        /// </summary>
        public RelayCommand LeadingInCommand { get; set; }

        /// <summary>
        /// 导出资源文件
        /// </summary>
        public RelayCommand LeadingOutCommand { get; set; }


        /// <summary>
        /// 加载界面
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }

        /// <summary>
        /// 打开资源文件
        /// </summary>
        public RelayCommand OpenFilesCommand { get; set; }
        #endregion


        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public FileManagerViewModel(FileManagerView uc)
        {
            // The view is stored before the commands and defaults are set, because later handlers
            // read its resources and its TitleCanvas through FileMg.
            FileMg = uc;
            EventInit();
            Init();
        }
        #endregion
        #region 数据初始化

        private void Init()
        {
            // Starting defaults: the progress bar and the running indicator are hidden, and the
            // heights match the closed manage row (FoldHeight 0, TotalHeight 29), the same values
            // manageDeleded restores.
            Enbaled = true;
            RuningView = System.Windows.Visibility.Collapsed;
            TbTypeText = "压缩文件";
            ProgressVisibility = System.Windows.Visibility.Collapsed;
            FoldHeight = 0;

            TotalHeight =29;

        }

        private void Loaded()
        {
            // Any exception while setting up categories or opening the first folder is logged with
            // CommonHelp.Log and leaves the view without content.
            try
            {
                #region 获取我的资源文件路径

                var userPath = CommonHelp.MyResousePath;
                // The teacher folder is built under the user's Documents folder; DoNotVerify
                // returns the path without checking that it exists.
                var teacherPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + @"\MyResouse\";
                CurrentFileManageState = "check";
                // The order of items matters: items[0] is the default category and items[1] is the
                // one where rename, import and new-folder are blocked. Positions after that depend
                // on whether the teacher entry was added.
                items.Add(new Item("我的课堂", "lessons", "/SchoolbagControl;component/Img/FileManage/all.png", CommonHelp.MyResousePath + "\\Lessones", 0));
                items.Add(new Item("我的黑板", "boader", "/SchoolbagControl;component/Img/FileManage/Director.png", CommonHelp.MyResousePath + "\\Blackboard", 0));
              

                // Only teachers get the extra category, so non-teachers have three entries and
                // teachers four.
                if (DataCacheHelper.UserInfo.UserType == UserType.Teacher)
                {
                    items.Add(new Item("备课宝", "preparation", "/SchoolbagControl;component/Img/FileManage/doc.png", teacherPath + @"Teacher\Teaching Assistant Library", 0));
                }

                items.Add(new Item("其他文件", "other", "/SchoolbagControl;component/Img/FileManage/other.png", CommonHelp.MyResousePath + "\\OthersFile", 0));
               
               

                // Each category folder is created if missing, and its badge count is set to the
                // number of files plus subfolders directly inside it. For example, 3 files and 2
                // folders give 5, hidden files included.
                foreach (var item in items)
                {
                                     
                    if (!Directory.Exists(item.Path))
                    {
                        Directory.CreateDirectory(item.Path);
                    }

                    string[] files =Directory.GetFiles(item.Path);
                    string[] files2 = Directory.GetDirectories(item.Path);

                    int count = files.Length + files2.Length;
                    item.Count = count;
                }

                // The categories are published to the menu only after every folder exists and
                // every count is filled.
                MenuItem = items;

                DirIcon = SystemIcon.GetDirectoryIcon(true);
                #endregion


                #region 打开我的课堂
                CurrentDir = userPath;
                // The image path is built from the application base directory, so the file must be
                // deployed next to the executable.
                BImg = new ImageBrush(new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "imgs/filedel.png")));
                DirectoryPath.Add(userPath + "\\Lessones");
                // Selecting items[0] before OpenFiles matters, because OpenFiles reads
                // LvSelectedItem's Tag and Path to decide which folder to open.
                LvSelectedItem = items[0];

                // OpenFiles replaces DirectoryPath with a fresh list, so the history starts with
                // just the selected category folder.
                OpenFiles();
                InitCheckAll();
                #endregion
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化资源文件", ex);
            }
        }
        #endregion

        private System.Windows.Visibility _RuningView;
        /// <summary>
        /// Shows or hides the busy indicator during deletes; it is made visible before deleting and
        /// collapsed after a file or folder removal finishes.
        /// </summary>
        public System.Windows.Visibility RuningView
        { get { return _RuningView; } set { _RuningView = value; RaisePropertyChanged("RuningView"); } }
        #region 前进后退


        //文件夹状态 前进
        private void NextStep()
        {
            // Without a forward entry (nothing was undone through PreStep since the last fresh
            // navigation), there is nowhere to go.
            if (NextPath.Count < 1)
            {
                return;
            }

            // Forward works from the end of NextPath: the last folder backed out of becomes
            // current again and is pushed back onto the history. For example, with NextPath [X,
            // Y], Y is shown and removed, leaving [X].
            var count = NextPath.Count - 1;
            CurrentDir = NextPath[count];
            DirectoryPath.Add(NextPath[count]);

            BindFileRar("all", NextPath[count]);
            // The entry is removed only after binding, so the path stays readable during
            // BindFileRar.
            NextPath.Remove(NextPath[count]);
        }

        //文件夹状态 后退
        private void PreStep()
        {

            // Going back needs at least the root plus one visited folder; with only the category
            // root in the history, nothing happens.
            if (DirectoryPath.Count < 2)
            {
                return;
            }

            // Trace: with DirectoryPath [A, A\B, A\B\C], count is 1, so A\B\C goes onto NextPath,
            // A\B becomes current, and after the removal below the history is [A, A\B].
            var count = DirectoryPath.Count - 2;
            NextPath.Add(DirectoryPath[count + 1]);
            CurrentDir = DirectoryPath[count];

            // When the selected category's Tag is "dir", the grid is rebuilt from subfolders only,
            // without the back tile or file tiles; otherwise BindFileRar draws the full view.
            if (LvSelectedItem.Tag.ToString() == "dir")
            {
                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Vertical;

                WrapPanel wp = new WrapPanel();

                Border bor = null;
                bor = new Border();
                bor.BorderThickness = new Thickness(0);
                bor.Margin = new Thickness(2);

                var dirs = Directory.GetDirectories(DirectoryPath[count]);//文件夹
                filedirectoryList = new List<FileItem>();
                BindDirectoryRar(dirs, wp);

                bor.Child = wp;
                sp.Children.Add(bor);
                PanlContent = sp;
            }
            else
            {
                BindFileRar("all", DirectoryPath[count]);
            }
            // The last history entry is dropped after the parent is drawn, so the history again
            // ends with the folder on screen.
            DirectoryPath.Remove(DirectoryPath[count + 1]);


        }
        #endregion

        #region 绑定资源文件夹
        /// <summary>
        /// 打开文件夹命令
        /// </summary>
        private void OpenFiles()
        {
            try
            {

                // Opening a category starts a new browse: the forward stack and the history are
                // replaced and the history holds only the category root.
                NextPath = new List<string>();
                var rootPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + @"\MyResouse\";

                // Everything is taken from the selected category, so LvSelectedItem must be set
                // before this runs; a null selection throws and the exception is logged.
                DirID = LvSelectedItem.Tag;

                CurrentDir = LvSelectedItem.Path;

                DirectoryPath = new List<string>();
                DirectoryPath.Add(CurrentDir);

                BindFileRar("all", CurrentDir);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("打开资源文件", ex);
            }


        }

        /// <summary>
        /// Adds one tile per folder path, in the order given, to the shared WrapPanel.
        /// </summary>
        private void BindDirectoryRar(string[] dirs, WrapPanel wp)
        {
            foreach (var item in dirs)
            {
               
                BindApp(wp, item);


            }
        }
        void BindFileRar(string tag, string path)
        {
            try
            {
                // A rebuild starts from an empty filedirectoryList; BindApp refills it through
                // queued AddData calls, so checkbox tracking only matches the new tiles after
                // those calls have run.
                Index = 0;
                filedirectoryList = new List<FileItem>();
                string[] files = Directory.GetFiles(path);//文件
                string[] dirs = Directory.GetDirectories(path);//文件夹

                // Both lists are sorted by last write time, oldest first; folders are added before
                // files, so every folder tile precedes every file tile.
                files = FileManagerViewModel.DirectoryOrderByNum(files, true);
                dirs = FileManagerViewModel.DirectoryOrderByNum(dirs, false);

                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Vertical;

                WrapPanel wp = new WrapPanel();

                Border bor = null;
                bor = new Border();
                bor.BorderThickness = new Thickness(0);
                bor.Margin = new Thickness(2);

                // Folder tiles go into the panel first; hidden folders are not filtered here.
                BindDirectoryRar(dirs, wp);

                foreach (var item in files)
                {
                    // Hidden files get no tile but still count toward the total set further down.
                    if ((File.GetAttributes(item) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        string extension = System.IO.Path.GetExtension(item);
                        BindApp(wp, item);
                    }
                }

                // The back tile is inserted at index 0 of the panel after all entry tiles are
                // added, and clicking it runs PreStep. CheckAll, ShowCheck and HiddenCheck skip it
                // by its "backItem" tag.
                Border backItem = new Border();
                backItem.Width = 95;
                backItem.Height = 80;
                backItem.Tag = "backItem";
                backItem.Margin = new Thickness(5);
                backItem.MouseLeftButtonDown += bor_MouseLeftButtonDown;
                backItem.MouseEnter += bor_MouseEnter;
                backItem.MouseLeave += bor_MouseLeave;

                backItem.Cursor = Cursors.Hand;
                backItem.HorizontalAlignment = HorizontalAlignment.Center;
                backItem.VerticalAlignment = VerticalAlignment.Center;
                backItem.CornerRadius = new CornerRadius(2);
                backItem.BorderBrush = new SolidColorBrush(Colors.Gray);

                Grid grid1 = new Grid();
                grid1.VerticalAlignment = VerticalAlignment.Top;

                StackPanel backSp = new StackPanel();
                backSp.Orientation = Orientation.Vertical;


                System.Windows.Controls.Image backImg = new System.Windows.Controls.Image();
                backImg.Width = 50;
                backImg.Height = 50;
                backImg.Margin = new Thickness(0, 0, 0, 5);
                backImg.VerticalAlignment = VerticalAlignment.Top;
                // The back icon comes from the view's "backBtn" resource; if that resource is
                // missing, the brush is null and the rebuild aborts into the catch.
                ImageBrush brush = FileMg.Resources["backBtn"] as ImageBrush;
                backImg.Source = brush.ImageSource;

                TextBlock backtbl = new TextBlock();
                backtbl.MaxWidth = 70;
                backtbl.HorizontalAlignment = HorizontalAlignment.Center;
                backtbl.TextTrimming = System.Windows.TextTrimming.WordEllipsis;
                backtbl.Text = "返回";
                backtbl.Foreground = new SolidColorBrush(Colors.White);
                backSp.VerticalAlignment = VerticalAlignment.Center;
                backSp.HorizontalAlignment = HorizontalAlignment.Center;
                backSp.Cursor = Cursors.Hand;
                backSp.Children.Add(backImg);
                backSp.Children.Add(backtbl);
                grid1.Children.Add(backSp);
                backItem.Child = grid1;
                wp.Children.Insert(0, backItem);
                
                bor.Child = wp;
                sp.Children.Add(bor);
                // Assigning PanlContent swaps in the whole new grid, and the change notification
                // makes the view show it.
                PanlContent = sp;
                // In selection mode a rebuild must bring back the select-all tile at index 1, but
                // only when the folder has entries, as IsExists reports.
                if (CurrentFileManageState == "end")
                {
                    if (IsExists())
                    {
                        InsertCheckAll(InitCheckAll());
                    }

                }
                // The badge count includes hidden files that got no tile; for 4 visible files, 1
                // hidden file and 2 folders the category shows 7.
                int count = files.Length + dirs.Length;

                
                LvSelectedItem.Count = count;



            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定应用", ex);
            }
        }
        /// <summary>
        /// 按修改时间对文件夹或文件进行排序
        /// </summary>
        /// <param name="dires"></param>
        /// <returns></returns>
       public static string[] DirectoryOrderByNum(string[] dires, bool IsFile)
        {
            try
            {
                // An empty input gives an empty array, so callers can loop without a null check.
                if (dires.Length == 0)
                {
                    return new string[0];
                }
                List<DirectoryDate> directoryDate = new List<DirectoryDate>();

                // Files and folders take their time from FileInfo or DirectoryInfo respectively,
                // so IsFile must match what the array actually holds.
                if (IsFile)
                {
                    for (int i = 0; i < dires.Length; i++)
                    {
                        DirectoryDate dirDate = new DirectoryDate();

                        FileInfo fi = new FileInfo(dires[i]);
                        dirDate.Path = dires[i];
                        dirDate.UpdateDate = fi.LastWriteTime;

                        directoryDate.Add(dirDate);
                    }

                }
                else
                {
                    for (int i = 0; i < dires.Length; i++)
                    {
                        DirectoryDate dirDate = new DirectoryDate();
                        DirectoryInfo di = new DirectoryInfo(dires[i]);

                        dirDate.Path = dires[i];
                        dirDate.UpdateDate = di.LastWriteTime;

                        directoryDate.Add(dirDate);
                    }
                }



                // OrderBy is stable: entries with equal write times keep the order
                // Directory.GetFiles or GetDirectories returned.
                directoryDate = directoryDate.OrderBy(d => d.UpdateDate).ToList();

                // The result has the same length as the input and holds the paths in ascending
                // date order.
                string[] filepath = new string[dires.Length];

                for (int i = 0; i < directoryDate.Count; i++)
                {
                    filepath[i] = directoryDate[i].Path;
                }
                return filepath;
            }
            catch (Exception pEx)
            {
                CommonHelp.Log("图片排序", pEx);
                // When reading a date fails, the failure is logged and null is returned instead of
                // an array.
                return null;
            }


        }

        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bor_MouseLeave(object sender, MouseEventArgs e)
        {
            // These two handlers give Border tiles (the back tile and the select-all tile) a hover
            // effect: 0.8 opacity inside, 1.0 outside.
            BorderChangeOpacity(sender, 1.0);

        }

        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void bor_MouseEnter(object sender, MouseEventArgs e)
        {

            BorderChangeOpacity(sender, 0.8);
        }

        /// <summary>
        /// 改变透明度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="val"></param>
        private void BorderChangeOpacity(object obj, double val)
        {
            try
            {
                // The sender must be a Border; anything else makes b null and the resulting
                // exception is only logged.
                Border b = obj as Border;

                b.Opacity = val;

            }
            catch (Exception ex)
            {
                CommonHelp.Log("Border透明度改变", ex);
            }
        }
        


        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="obj"></param>
        private void MouseEnter(object obj)
        {
            // Same hover effect for buttons bound to MouseEnterCommand and MouseLeaveCommand.
            BtnChangeOpacity(obj, 0.8);
        }

        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="obj"></param>
        private void MouseLeave(object obj)
        {
            BtnChangeOpacity(obj, 1.0);
        }


        /// <summary>
        /// 改变透明度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="val"></param>
        private void BtnChangeOpacity(object obj, double val)
        {
            try
            {
                // A parameter that is not a Button leaves b null, and the exception is caught and
                // logged.
                Button b = obj as Button;

                b.Opacity = val;

            }
            catch (Exception ex)
            {
                CommonHelp.Log("透明度改变", ex);
            }
        }

        void bor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The back tile and the select-all tile both use this handler, so a left click on
            // either runs PreStep.
            PreStep();
        }
        private void BindApp(System.Windows.Controls.WrapPanel wp, string item)
        {
            try
            {
                // Each tile is a fixed 95 by 80 Border holding a Grid, which holds a StackPanel
                // (icon, name, hidden rename box) and a checkbox. Every element's Tag carries the
                // entry's full path, which rename and checkbox handlers use to find the entry.
                Index += 1;
                Border bor = new Border();
                bor.Height = 80;
                bor.Width = 95;
                bor.Margin = new Thickness(5);
                bor.HorizontalAlignment = HorizontalAlignment.Center;
                bor.VerticalAlignment = VerticalAlignment.Center;
                bor.CornerRadius = new CornerRadius(2);
                bor.BorderBrush = new SolidColorBrush(Colors.Gray);
                // In either state the tile border thickness is 0.
                if (CurrentFileManageState == "check" || CurrentFileManageState == null)
                {
                    bor.BorderThickness = new Thickness(0);
                }
                else
                {
                    bor.BorderThickness = new Thickness(0);
                }
                Grid grid1 = new Grid();
                grid1.VerticalAlignment = VerticalAlignment.Top;
                StackPanel sp = new StackPanel();
                // The StackPanel's Tag holds the path that sp1_MouseLeftButtonDown opens on
                // double-click; tBox_LostFocus updates it after a rename.
                sp.MouseLeftButtonDown += sp1_MouseLeftButtonDown;
                sp.Tag = item;
                sp.Orientation = Orientation.Vertical;

                System.Windows.Controls.Image img = new System.Windows.Controls.Image();


                img.Width = 50;
                img.Height = 50;
                img.Margin = new Thickness(0, 0, 0, 5);

                Icon ico = null;
                Bitmap bitmap = null;
                ImageSource imgSource = null;

                // Folders get a fixed artwork brush from the view's resources; files get their
                // shell icon.
                if (Directory.Exists(item))
                {
                    ImageBrush brush = null;
                    // The folder brush is chosen by comparing the selected category with items by
                    // position, so it depends on the order Loaded added them in.
                    if (LvSelectedItem == items[0])
                    {
                        brush = FileMg.Resources["wdkt"] as ImageBrush;
                    }
                    else if (LvSelectedItem == items[1])
                    {
                        brush = FileMg.Resources["wdja"] as ImageBrush;
                    }
                    else if (LvSelectedItem == items[2])
                    {
                        brush = FileMg.Resources["bkb"] as ImageBrush;
                    }
                    else if (LvSelectedItem == items[3])
                    {
                        brush = FileMg.Resources["qt"] as ImageBrush;
                    }
                    imgSource = brush.ImageSource;
                }
                else
                {
                    // A file icon goes from Icon to Bitmap to a GDI HBITMAP, then to a WPF
                    // BitmapSource scaled to 200 by 200, which the 50 by 50 Image control shrinks.
                    ico = SystemIcon.GetIcon(item, true);


                    bitmap = ico.ToBitmap();//Icon转换为Bitmap
                    IntPtr hbitmap = bitmap.GetHbitmap();
                    imgSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromWidthAndHeight(200, 200));
                    // GetHbitmap creates a GDI object that the garbage collector does not free, so
                    // it is deleted here right after CreateBitmapSourceFromHBitmap has copied the
                    // pixels; the Bitmap and Icon are disposed for the same reason.
                    SystemIcon.DeleteObject(hbitmap);
                    bitmap.Dispose();
                    ico.Dispose();
                }

                img.Source = imgSource;

                TextBlock tbl = new TextBlock();
                tbl.MaxWidth = 60;
                tbl.HorizontalAlignment = HorizontalAlignment.Center;
                tbl.TextTrimming = System.Windows.TextTrimming.WordEllipsis;
                // The TextBlock's ToolTip keeps the last committed name; tBox_LostFocus compares
                // against it to decide whether a rename really happened.
                tbl.Text = GetDirectoryName(item);
                tbl.ToolTip = GetDirectoryName(item);
                tbl.Tag = item;
                tbl.Foreground = new SolidColorBrush(Colors.White);
                tbl.MouseLeftButtonDown += text_MouseLeftButtonDown;

                // The TextBox starts collapsed and is shown in place of the name by
                // text_MouseLeftButtonDown; losing focus commits or rolls back the rename.
                // MaxLength limits input to 100 characters.
                TextBox tBox = new TextBox();
                tBox.Width = 60;
                tBox.Tag = item;
                tBox.MaxLength = 100;
                tBox.HorizontalAlignment = HorizontalAlignment.Center;
                tBox.LostFocus += tBox_LostFocus;
                tBox.Visibility = System.Windows.Visibility.Collapsed;

                sp.VerticalAlignment = VerticalAlignment.Center;
                sp.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Cursor = Cursors.Hand;
                sp.ToolTip = "双击打开";

                sp.Children.Add(img);
                sp.Children.Add(tbl);
                sp.Children.Add(tBox);
                grid1.Children.Add(sp);


                CheckBox borderDel = new CheckBox();
                // Tiles built during selection mode ("end") show their checkbox right away;
                // otherwise ShowCheck reveals them later.
                if (CurrentFileManageState == "check" || CurrentFileManageState == null)
                {
                    borderDel.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    borderDel.Visibility = System.Windows.Visibility.Visible;
                }
                // Checkbox Tag is the path matched against FileItem.FileName when the box is
                // checked or unchecked.
                borderDel.Tag = item;
                borderDel.Checked += borderDel_Checked;
                borderDel.Unchecked += checkBox_Unchecked;
                borderDel.Height = 15;
                borderDel.Width = 15;
                borderDel.HorizontalAlignment = HorizontalAlignment.Left;
                borderDel.VerticalAlignment = VerticalAlignment.Bottom;
                borderDel.Margin = new Thickness(0, 0, 50, 0);
                borderDel.BorderBrush = new SolidColorBrush(Colors.White);
                borderDel.BorderThickness = new Thickness(0);


                grid1.Children.Add(borderDel);
                bor.Child = grid1;

                wp.Children.Add(bor);

                // The FileItem is added through the dispatcher instead of directly, so it goes
                // into whatever filedirectoryList holds when the queued call runs. AddData skips
                // duplicate paths.
                DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(() => { AddData(item); }));
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定应用", ex);
            }

        }

        private Bitmap GetBitmap(BitmapSource source)
        {
            // Converts a WPF BitmapSource into a System.Drawing Bitmap of the same pixel size with
            // 32-bit premultiplied ARGB pixels.
            Bitmap bmp = new Bitmap(
              source.PixelWidth,
              source.PixelHeight,
              System.Drawing.Imaging.PixelFormat.Format32bppPArgb
            );
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(
              new Rectangle(System.Drawing.Point.Empty, bmp.Size),
              System.Drawing.Imaging.ImageLockMode.WriteOnly,
              System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

            // CopyPixels writes the source pixels straight into the locked buffer, Height times
            // Stride bytes. The bytes only match the bitmap's layout when the source is 32 bits
            // per pixel in premultiplied BGRA order.
            source.CopyPixels(
              Int32Rect.Empty,
              data.Scan0,
              data.Height * data.Stride,
              data.Stride);

            // UnlockBits must follow the copy; the bitmap cannot be used while its bits are
            // locked.
            bmp.UnlockBits(data);

            return bmp;
        }

        /// <summary>
        /// 复选框值改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clears the checked flag of every FileItem whose path matches the checkbox Tag,
                // so GetLastData leaves that entry out.
                CheckBox checkbox = sender as CheckBox;

                foreach (var item in filedirectoryList)
                {
                    if (item.FileName == checkbox.Tag.ToString())
                    {
                        item.IsChecked = false;
                    }
                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("改变状态-False", ex);
            }
        }

        /// <summary>
        /// 复选框取消全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void All_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking select-all unchecks every tile, and each tile's own Unchecked handler
                // then updates filedirectoryList.
                CheckAll(false);

            }
            catch (Exception ex)
            {
                CommonHelp.Log("全选-False", ex);
            }
        }


        void text_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Renaming is refused in the items[1] category; clicks there do nothing.
                if (LvSelectedItem == items[1])
                {
                    return;
                }
                TextBlock tbk = sender as TextBlock;

                // The name label and the rename box share the same StackPanel, so hiding one and
                // showing the sibling TextBox swaps them in place.
                tbk.Visibility = System.Windows.Visibility.Collapsed;

                var tb_p = tbk.Parent;

                var tb_sp = tb_p as StackPanel;

                foreach (var item in tb_sp.Children)
                {
                    if (item.GetType() == typeof(TextBox))
                    {
                        var item1 = item as TextBox;
                        item1.Text = tbk.Text;
                        item1.Visibility = System.Windows.Visibility.Visible;

                        // Focus is posted at Render priority so it runs once the newly visible
                        // TextBox has been laid out; focusing a collapsed element right away would
                        // fail.
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke( DispatcherPriority.Render, new Action(() => { item1.Focus(); }));
                        item1.SelectAll();
                    }

                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("重命名", ex);
            }
        }

        void tBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Runs when the rename box loses focus. It checks the new name against the current
                // folder's names, may propose a numbered alternative, then renames on disk and
                // updates every Tag that holds the old path. Each early return restores the old
                // text and focuses the box again, so the user stays in edit mode.
                TextBox tBox = sender as TextBox;

                bool isfile = false;
                // Name lists for the folder on screen, built by HandlePath, used for the clash
                // checks below.
                var dirs = HandlePath(Directory.GetDirectories(CurrentDir));
                var filesPath = HandlePath(Directory.GetFiles(CurrentDir));
                // The Tag's path decides the rules: an existing file follows the file branch;
                // anything else, including a path that no longer exists, follows the folder
                // branch.
                if (File.Exists(tBox.Tag.ToString()))
                {
                    
                    isfile = true;
                }
                if (isfile)
                {
                   
                    // CheckName compares extensions case-sensitively, so changing "a.txt" to
                    // "a.TXT" also asks for confirmation; Cancel reverts the text.
                    if (!CheckName(GetName(tBox.Tag.ToString()), tBox.Text))
                    {
                        WinBox winbox1 = new WinBox("如果改变文件扩展名，可能会导致文件不可用。确实要更改吗？", "提示", WinBoxButtonType.OKCancel, WinBoxIcon.alertIcon);
                       
                        winbox1.msg.Width = 200;
                        winbox1.ShowDialog();
                        if (!winbox1.IsYes)
                        {
                            tBox.Text = GetName(tBox.Tag.ToString());
                            DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => { tBox.Focus(); }));
                            tBox.SelectAll();
                            return;
                        }
                    }

                    #region
                    // A file may not take the name of a folder in the same directory.
                    if (dirs.Contains(tBox.Text))
                    {
                        WinBox win = new WinBox("指定的文件和已有的某个文件夹重名。请指定其他名称。", "提示", WinBoxButtonType.OK, WinBoxIcon.alertIcon);
                        
                        win.msg.Width = 200;
                        win.ShowDialog();
                        tBox.Text = GetName(tBox.Tag.ToString());
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => { tBox.Focus(); }));
                        tBox.SelectAll();
                        return;
                    }
                    // A clash with another file (not the file's own unchanged name) leads to a
                    // numbered proposal. Validata drops a trailing positive "(n)" first, so
                    // "b(2).txt" gives base "b" and the first free candidate, such as "b(1).txt",
                    // is offered.
                    if (filesPath.Contains(tBox.Text))
                    {
                        if (GetName(tBox.Tag.ToString()) != tBox.Text)
                        {

                            string tempName = Validata(tBox.Text);

                            // Only the first free number is offered: accepting takes that name,
                            // and declining cancels the rename instead of trying the next number.
                            for (int i = 1; i < 1000000; i++)
                            {
                                if (!filesPath.Contains(tempName + "(" + i.ToString() + ")" + System.IO.Path.GetExtension(tBox.Text)))
                                {
                                    string newName = tempName + "(" + i.ToString() + ")" + System.IO.Path.GetExtension(tBox.Text);

                                    WinBox winbox = new WinBox("要将" + GetName(tBox.Tag.ToString()) + "重命名为" + newName + "吗？", "提示", WinBoxButtonType.OKCancel, WinBoxIcon.alertIcon);
                                    
                                    winbox.msg.Width = 200;
                                    winbox.ShowDialog();
                                    if (winbox.IsYes)
                                    {

                                        tBox.Text = newName;
                                        break;
                                    }
                                    else
                                    {
                                        tBox.Text = GetName(tBox.Tag.ToString());


                                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => { tBox.Focus(); }));
                                        tBox.SelectAll();
                                        return;
                                    }


                                }

                            }
                        }
                    }

                    #endregion
                }
                else
                {
                    #region
                    
                    // A folder may not take the name of a file in the same directory.
                    if (filesPath.Contains(tBox.Text))
                    {
                        WinBox win = new WinBox("指定的文件夹和已有的某个文件重名。请指定其他名称。", "提示", WinBoxButtonType.OK, WinBoxIcon.alertIcon);
                       
                        win.msg.Width = 200;
                        win.ShowDialog();
                        tBox.Text = GetName(tBox.Tag.ToString());
                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => { tBox.Focus(); }));
                        tBox.SelectAll();
                        return;
                    }
                    // A clash with another folder leads to a numbered proposal: renaming to "docs"
                    // when "docs" exists offers "docs(1)", or "docs(2)" if that is taken too;
                    // keeping the folder's own name raises nothing.
                    if (dirs.Contains(tBox.Text))
                    {
                        if (GetName(tBox.Tag.ToString()) != tBox.Text)
                        {

                            string tempName = Validata(tBox.Text);
                            for (int i = 1; i < 1000000; i++)
                            {
                                if (!dirs.Contains(tempName + "(" + i.ToString() + ")"))
                                {

                                    WinBox winbox = new WinBox("要将" + GetName(tBox.Tag.ToString()) + "重命名为" + tempName + "(" + i.ToString() + ")吗？", "提示", WinBoxButtonType.OKCancel, WinBoxIcon.alertIcon);
                                    
                                    winbox.msg.Width = 200;
                                    winbox.ShowDialog();
                                    if (winbox.IsYes)
                                    {

                                        tBox.Text = tempName + "(" + i.ToString() + ")";

                                        break;
                                    }
                                    else
                                    {
                                        tBox.Text = GetName(tBox.Tag.ToString());

                                        DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() => { tBox.Focus(); }));
                                        tBox.SelectAll();
                                        return;
                                    }


                                }

                            }
                        }

                    }
                    #endregion
                }


                var tem = tBox.Parent;
                var temp = tem as StackPanel;
                // An empty name leaves the entry as it was: the box is hidden, the label shown
                // again, and nothing on disk changes.
                if (string.IsNullOrEmpty(tBox.Text))
                {
                    tBox.Visibility = System.Windows.Visibility.Collapsed;

                    foreach (var item in temp.Children)
                    {
                        if (item.GetType() == typeof(TextBlock))
                        {
                            var item1 = item as TextBlock;
                            item1.Visibility = System.Windows.Visibility.Visible;
                        }

                    }
                    return;
                }
                // The new path keeps everything up to and including the last backslash of the old
                // path and appends the new name, so C:\a\old with "new" becomes C:\a\new.
                int index = tBox.Tag.ToString().LastIndexOf(@"\");
                string strPath = tBox.Tag.ToString().Substring(0, index + 1) + tBox.Text;

                tBox.Tag = strPath;

                tBox.Visibility = System.Windows.Visibility.Collapsed;
                // The StackPanel and checkbox Tags take the new path so that double-click and
                // selection follow the renamed entry.
                temp.Tag = tBox.Tag;

                var temp2 = temp.Parent;

                var temp3 = temp2 as Grid;

                foreach (var item in temp3.Children)
                {
                    if (item.GetType() == typeof(CheckBox))
                    {
                        var item1 = item as CheckBox;
                        item1.Tag = tBox.Tag;
                    }

                }



                foreach (var item in temp.Children)
                {
                    if (item.GetType() == typeof(TextBlock))
                    {
                        
                        var item1 = item as TextBlock;
                        item1.Text = tBox.Text;
                        item1.Visibility = System.Windows.Visibility.Visible;


                        // The label's ToolTip still holds the previous name, so the disk move runs
                        // only when the name changed. ResetName gets the label's old Tag as source
                        // before that Tag is updated.
                        if(item1.Text!=item1.ToolTip.ToString())
                        {
                            this.ResetName(item1.Tag.ToString(), tBox.Tag.ToString());
                            item1.ToolTip = tBox.Text;
                            item1.Tag = tBox.Tag;

                        }



                    }

                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("重命名完成", ex);
            }

        }

        private string Validata(string name)
        {
            try
            {
                // Returns the name unchanged unless it ends in a positive number in parentheses;
                // "report(12)" gives "report", while "x(0)" and "x(a)" stay as they are.
                if (!name.Contains("("))
                {
                    return name;
                }

                // Uses the last "(" and the last ")". If ")" comes before "(", the Substring
                // length is negative, the exception is logged and the name comes back unchanged.
                int index = name.LastIndexOf("(");
                int index2 = name.LastIndexOf(")");
                object obj = name.Substring(index + 1, (index2 - index - 1));

                int num = 0;
                try
                {
                    // A text that is not a number leaves num at 0, which keeps the name intact.
                    num = Convert.ToInt32(obj);
                }
                catch
                {
                }


                if (num == 0)
                {
                    return name;
                }
                else
                {
                    // Everything before the last "(" is returned, so "my(file)(3)" gives
                    // "my(file)".
                    return name.Substring(0, index);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("检查文件或文件夹名称序列", ex);
                return name;
            }

        }


        private void ResetName(string oldPath, string newPath)
        {
            try
            {
                // Directories are checked first; a path that is neither a folder nor a file is not
                // moved, but its FileItem entries are still renamed below.
                if (Directory.Exists(oldPath))
                {
                    DirectoryInfo d = new DirectoryInfo(oldPath);
                    d.MoveTo(newPath);
                }
                else if (File.Exists(oldPath))
                {
                    FileInfo f = new FileInfo(oldPath);
                    f.MoveTo(newPath);
                }
                try
                {
                    // SingleOrDefault throws if a path appears more than once; the inner catch
                    // ignores that and leaves both lists as they were.
                    var file = this.LastUpdateList.Where(f =>f.FileName == oldPath).SingleOrDefault();
                    var file2 = this.filedirectoryList.Where(f => f.FileName == oldPath).SingleOrDefault();

                    if (file != null)
                    {
                        file.FileName = newPath;
                    }
                    if(file2!=null)
                    {
                        file2.FileName = newPath;
                    }
                }
                catch
                {
                }
                
            }
            catch (Exception ex)
            {
                CommonHelp.Log("重命名操作", ex);
            }
        }
        /// <summary>
        /// 检查文件名
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        private bool CheckName(string oldName, string newName)
        {
            try
            {
                // Returns true only when both names have exactly the same extension, compared
                // case-sensitively; "a.txt" and "b.txt" match, "a.txt" and "a.doc" do not.
                string oldExtension = System.IO.Path.GetExtension(oldName);
                string newExtension = System.IO.Path.GetExtension(newName);

                if (oldExtension == newExtension)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("对比扩展名", ex);
                return false;
            }
        }

        /// <summary>
        /// 获取文件或文件夹名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GetName(string path)
        {
            try
            {
                // Returns the last path segment of an existing folder or file and null for a path
                // that exists as neither, so HandlePath lists can hold null.
                if (Directory.Exists(path))
                {
                    return GetDirectoryName(path);
                }
                else if (File.Exists(path))
                {
                    int index = path.LastIndexOf(@"\");
                    return path.Substring(index + 1);
                }
                return null;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取文件夹或文件名", ex);
                return null;
            }
        }


        /// <summary>
        /// 复选框选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void borderDel_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks every FileItem whose path matches the checkbox Tag as checked; tiles whose
                // FileItem has not been added yet are not found.
                CheckBox checkbox = sender as CheckBox;

                foreach (var item in filedirectoryList)
                {
                    if (item.FileName == checkbox.Tag.ToString())
                    {
                        item.IsChecked = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("改变状态", ex);
            }
        }

        void All_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckAll(true);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("全选-true", ex);
            }
        }

        /// <summary>
        /// 添加到资源路径列表
        /// </summary>
        /// <param name="path"></param>
        private void AddData(string path)
        {
            try
            {
                // Adds the path only if no FileItem already has it, so a tile bound twice during
                // one rebuild still gives one entry.
                bool isHave = false;

                foreach (var item in filedirectoryList)
                {
                    if (item.FileName == path)
                    {
                        isHave = true;
                    }
                }

                if (!isHave)
                {
                    filedirectoryList.Add(new FileItem() { FileName = path, IsChecked = false });
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("添加到列表", ex);
            }
        }




        void borderDel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Deletes one entry from a Border's Tag after confirmation through DeleteTip;
                // read-only files are refused with a message, and folders are removed through
                // DeleteFiles.
                DeleteTip del = new DeleteTip();
                del.ShowDialog();

                if (!del.IsYes)
                {
                    return;
                }
                RuningView = System.Windows.Visibility.Visible;
                Border border = sender as Border;


                // This local DirectoryPath holds one entry's path and hides the history field of
                // the same name inside this method.
                string DirectoryPath = Convert.ToString(border.Tag);

                if (File.Exists(DirectoryPath))
                {
                    FileInfo file = new FileInfo(DirectoryPath);

                    bool isRead = file.IsReadOnly;

                    if (isRead)
                    {
                        WinBox winbox = new WinBox("文件为只读格式,不能删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.alertIcon);
                       
                        winbox.ShowDialog();

                        return;
                    }


                    File.Delete(DirectoryPath);
                    RuningView = System.Windows.Visibility.Collapsed;
                    Ref();
                }
                else if (Directory.Exists(DirectoryPath))
                {
                    //如果是班级课堂备课夹，也要删除打包的文件
                    if (DataCacheHelper.UserInfo.UserType == UserType.Teacher && del.IsOk)
                    {
                        if (DirectoryPath == @CommonHelp.MyResousePath + "\\Blackboard")
                        {
                            DeleteFiles(@CommonHelp.MyResouseBoardPath);
                            return;
                        }
                        else
                        {
                            // The zip name is the last path segment plus ".zip", so deleting
                            // ...\Lesson1 also deletes MyResouseBoardPath\Lesson1.zip.
                            string FileName = DirectoryPath.Substring(DirectoryPath.LastIndexOf("\\") + 1);
                        string FilePath = CommonHelp.MyResouseBoardPath + "\\" + FileName + ".zip";
                        File.Delete(FilePath);
                        }
                    }
                    DeleteFiles(DirectoryPath);
                    Ref();



                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除文件", ex);
            }
        }
        public  void DeleteFiles(string str)
        {
            // Recursive delete. Before anything at this level is removed, every file here is
            // checked; one read-only or in-use file aborts this folder with a message and nothing
            // in it is deleted.
            DirectoryInfo dir = new DirectoryInfo(str);
            FileInfo[] fileinfo = dir.GetFiles(); //文件

            foreach (FileInfo file in fileinfo)
            {
                bool isRead = file.IsReadOnly;
                if (isRead)
                {
                    WinBox winbox = new WinBox("文件夹包含只读文件,不能删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.alertIcon);
                   
                    winbox.ShowDialog();
                    return;
                }

                if (IsFileInUse(file.FullName))
                {
                    WinBox winbox2 = new WinBox("文件" + file.Name + "正在使用,不能删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                    
                    winbox2.Show();
                    return;
                }
            }

            // Single file failures are ignored, so the loop continues with the remaining files.
            foreach (FileInfo file in fileinfo) //逐个删除文件
            {
                string filename = file.Name;
                try
                {
                    File.Delete(file.FullName);
                }
                catch (Exception)
                {
                }
            }
            // Each subfolder runs its own checks; an abort or failure inside one does not stop its
            // siblings, since the exception is swallowed here.
            foreach (DirectoryInfo subdir in dir.GetDirectories()) //逐个删除子目录
            {
                try
                {
                    DeleteFiles(subdir.FullName);
                }
                catch
                {
                }
            }

            // DirectoryInfo.Delete without the recursive flag removes only an empty folder, so it
            // succeeds only if everything inside was removed; otherwise it throws to the caller.
            dir.Delete();
            RuningView = System.Windows.Visibility.Collapsed;
        }

        private void Ref()
        {
            try
            {
                // Refresh rebuilds the grid for the current folder and keeps the history lists as
                // they are.
                BindFileRar("all", CurrentDir);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("刷新资源文件", ex);
            }
        }

        void sp1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click acts; single clicks on the tile body are ignored here.
                if (e.ClickCount == 2)
                {
                    StackPanel sp = sender as StackPanel;

                    string itemPath = Convert.ToString(sp.Tag);

                    // Opening a folder pushes it onto the history and clears the forward stack.
                    if (Directory.Exists(itemPath))
                    {
                        NextPath = new List<string>();
                        DirectoryPath.Add(itemPath);
                        CurrentDir = itemPath;
                        BindFileRar("all", itemPath);

                    }
                    else
                    {
                        // Any other path is started as a process with its own folder as working
                        // directory; Close releases the Process object without ending the program
                        // it started.
                        Process p = new Process();
                        FileInfo file = new FileInfo(itemPath);
                        p.StartInfo.WorkingDirectory = file.Directory.FullName;
                        p.StartInfo.FileName = itemPath;
                        p.StartInfo.CreateNoWindow = true;
                        p.Start();
                        p.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("启动我的资源文件", ex);
            }
        }

        //导出复制
        private delegate void CopyHandler(string path);
        //导入
        private delegate void LeadingInHandler(object obj);
        /// <summary>
        /// Delegates used to run the import and export copies asynchronously through BeginInvoke,
        /// off the UI thread.
        /// </summary>
        private CopyHandler FileDirectoryCopy;//导出
        private LeadingInHandler LeadingInFile;//导入
        /// <summary>
        /// 导入资源文件
        /// </summary>
        private void LeadingIn(object obj)
        {
            try
            {
                // Importing is refused in the items[1] category.
                if (LvSelectedItem == items[1])
                {
                    WinBox winbox = new WinBox("当前目录不能进行导入操作", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                    
                    winbox.Show();
                    return;
                }

                WinBox winbox2 = new WinBox("选择导入文件", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
               
                winbox2.Show();



                // The ProgressBar from the command parameter is kept only when one is given;
                // otherwise the previous one stays in use.
                if (obj != null)
                {
                    progress = obj as ProgressBar;
                }

                // OpenFileDialog needs a single-threaded apartment, so Leadin gets its own STA
                // thread; the UI thread keeps running while the dialog is open.
                Thread thread = new Thread(() => { try { Leadin(); } catch (Exception ex) { CommonHelp.Log("导入", ex); } });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
             
            }
            catch (Exception ex)
            {
                ProgressVisibility = System.Windows.Visibility.Collapsed;
                CommonHelp.Log("导入", ex);
            }
        }

        private void Leadin()
        {
            // Runs on the STA thread from LeadingIn. On OK, the progress bar is shown and
            // CopyFileA is queued asynchronously with the dialog and current folder packed into
            // Params.
            Microsoft.Win32.OpenFileDialog FileOperate = new Microsoft.Win32.OpenFileDialog();
            //选择要导入的文件
            FileOperate.Title = "打开文件";



            FileOperate.FileName = "请选择文件";
            FileOperate.DefaultExt = ".*";
            FileOperate.Filter = "所有文件|*.*";

            FileOperate.Multiselect = true;
            bool? active = FileOperate.ShowDialog();

            // Value is read first, so a null result would throw before the null check is reached.
            if (active.Value && active != null)
            {
                ProgressVisibility = System.Windows.Visibility.Visible;
                LeadingInFile = new LeadingInHandler(this.CopyFileA);
                LeadingInFile.BeginInvoke(new Params(FileOperate, CurrentDir), null, null);
            }
        }
        private bool IsFileInUse(string fileName)
        {
            bool inUse = true;

            if (File.Exists(fileName))
            {
                FileStream fs = null;
                try
                {
                    // A file counts as free only if it can be opened with FileShare.None; any
                    // failure to open, including access denied, reports it as in use.
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                    inUse = false;
                }
                catch
                { }
                finally
                {
                    if (fs != null)
                        fs.Close();
                }

                return inUse;//true表示正在使用,false没有使用  
            }

            // A path that does not exist as a file counts as not in use.
            return false;
        }
        private void CopyFileA(object obj)
        {
            try
            {
                // Listing the current folder first makes a missing folder throw before any copy
                // starts.
                System.IO.Directory.GetFiles(CurrentDir);
                
                Params p = obj as Params;
                string[] fileNames;
                fileNames = p.Dlg.FileNames;
                for (int i = 0; i < fileNames.Length; i++)
                {
                    // Files are copied into CurrentDir as read at copy time, not into the folder
                    // packed in Params.
                    CopyFile(fileNames[i], CurrentDir);

                    // Progress is posted back to the progress bar's dispatcher at SystemIdle
                    // priority with the total count and the number done.
                    progress.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<long, long>(UpdateCopyProgress), fileNames.Length, i + 1);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("复制资源文件", ex);
            }
        }

        private void CopyFile(string SourcePath, string TargetPath)
        {
            try
            {
                var files = Directory.GetFiles(TargetPath);
                // Shortcut files with the exact extension ".lnk" are skipped without a message.
                if (Path.GetExtension(SourcePath) == ".lnk")
                {
                    return;
                }

                if (IsFileInUse(SourcePath))
                {
                    WinBox winbox2 = new WinBox("文件" + System.IO.Path.GetFileName(SourcePath) + "正在使用，不能移动！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                   
                    winbox2.Show();
                    return;
                }
                bool yoAllow = true;
                // A same-named file already in the target is overwritten only if it is not in use;
                // an in-use one blocks the copy with a message.
                foreach (var item in files)
                {
                    if (System.IO.Path.GetFileName(item) == System.IO.Path.GetFileName(SourcePath))
                    {
                        if (!IsFileInUse(item))
                        { break; }
                        WinBox winbox2 = new WinBox("文件" + System.IO.Path.GetFileName(item) + "正在使用，不能覆盖！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                       
                        winbox2.Show();
                        yoAllow = false;
                        break;
                    }
                }

                if (!yoAllow)
                {
                    return;
                }
                // The third argument allows overwriting an existing file of the same name in the
                // target folder.
                File.Copy(SourcePath, TargetPath + "\\" + System.IO.Path.GetFileName(SourcePath), true);
                // After each copy the tracking list is cleared and a refresh of the current folder
                // is queued at idle priority. During an export this rebuilds the on-screen grid,
                // while the export itself walks LastUpdateList.
                filedirectoryList = new List<FileItem>();
                FileMg.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action(() => { Ref(); }));


            }
            catch (Exception ex)
            {
                CommonHelp.Log("复制文件", ex);
            }
        }

        private void UpdateCopyProgress(long fileLength, long currentLength)
        {
            // Turns the count of finished items into a percentage: 2 of 8 gives 25. When done
            // equals total the ratio is exactly 1.0, so the value is 100 and the bar is hidden.
            this.ProgressMinimum = 0;
            this.ProgressMaximum = 100;
            this.ProgressValue = currentLength * 1.0 / fileLength * 100;

            if (this.ProgressValue == 100)
            {
                this.ProgressVisibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        ///初始化文件管理时的全选按钮 
        /// </summary>
        private Border InitCheckAll()
        {
            try
            {
                Border border = new Border();
                border.Width = 95;
                border.Height = 80;
                // The Border's "checkAll" tag lets HiddenCheck skip this tile, while its checkbox
                // uses the separate tag "checkall".
                border.Tag = "checkAll";
                border.Margin = new Thickness(5);
                // It uses the same mouse handlers as the back tile, so hovering dims it and a left
                // click on it also runs PreStep.
                border.MouseLeftButtonDown += bor_MouseLeftButtonDown;
                border.MouseEnter += bor_MouseEnter;
                border.MouseLeave += bor_MouseLeave;

                border.Cursor = Cursors.Hand;
                border.HorizontalAlignment = HorizontalAlignment.Center;
                border.VerticalAlignment = VerticalAlignment.Center;
                border.CornerRadius = new CornerRadius(2);
                border.BorderBrush = new SolidColorBrush(Colors.Gray);

                Grid grid = new Grid();
                grid.VerticalAlignment = VerticalAlignment.Top;

                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Vertical;


                System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                img.Width = 50;
                img.Height = 50;
                img.Margin = new Thickness(0, 0, 0, 5);
                img.VerticalAlignment = VerticalAlignment.Top;
                // The icon comes from the view's "checkAll" resource; a missing resource or any
                // other failure gives null.
                ImageBrush brush = FileMg.Resources["checkAll"] as ImageBrush;
                img.Source = brush.ImageSource;

                TextBlock tbl = new TextBlock();
                tbl.MaxWidth = 60;
                tbl.HorizontalAlignment = HorizontalAlignment.Center;
                tbl.TextTrimming = System.Windows.TextTrimming.WordEllipsis;
                tbl.Text = "全选";
                tbl.Foreground = new SolidColorBrush(Colors.White);
                sp.VerticalAlignment = VerticalAlignment.Center;
                sp.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Cursor = Cursors.Hand;
                sp.Children.Add(img);
                sp.Children.Add(tbl);
                grid.Children.Add(sp);


                CheckBox checkbox = new CheckBox();
                checkbox.Visibility = System.Windows.Visibility.Visible;
                checkbox.Tag = "checkall";
                // Checking or unchecking this box calls CheckAll, which sets every tile's checkbox
                // and so updates each FileItem.
                checkbox.Checked += All_Checked;
                checkbox.Unchecked += All_Unchecked;
                checkbox.Height = 15;
                checkbox.Width = 15;
                checkbox.HorizontalAlignment = HorizontalAlignment.Left;
                checkbox.VerticalAlignment = VerticalAlignment.Bottom;
                checkbox.Margin = new Thickness(0, 0, 50, 0);
                checkbox.BorderBrush = new SolidColorBrush(Colors.White);
                checkbox.BorderThickness = new Thickness(0);

                grid.Children.Add(checkbox);
                border.Child = grid;
                return border;
            }
            catch
            {

                return null;
            }


        }

        /// <summary>
        /// 全选放到文件操作栏
        /// </summary>
        private void InsertCheckAll(Border bor)
        {

            try
            {
                // Puts the select-all tile at index 1, directly behind the back tile; failures,
                // including a null tile, are swallowed.
                Border b = PanlContent.Children[0] as Border;
                WrapPanel wb = b.Child as WrapPanel;
                wb.Children.Insert(1, bor);
            }
            catch (Exception ex)
            {
                ex.ToString();
            }

        }
        /// <summary>
        /// 移除全选
        /// </summary>
        private void RemoveCheckAll()
        {
            try
            {
                // Removes whatever is at index 1, which is the select-all tile only while it is
                // present; any failure is ignored.
                Border b = PanlContent.Children[0] as Border;
                WrapPanel wb = b.Child as WrapPanel;
                wb.Children.Remove(wb.Children[1]);
            }
            catch
            {
            }
        }


        /// <summary>
        /// 导出资源文件
        /// </summary>
        private void LeadingOut(object obj)
        {
            try
            {
                // Export works in two clicks. The first click in "check" state turns on selection
                // mode and returns. The next click exports the checked entries, or, if none are
                // checked, leaves selection mode.
                if (!IsExists())
                {
                    WinBox winbox = new WinBox("当前没有文件或文件夹可导出！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                   
                    winbox.Show();
                    return;
                }

                if (CurrentFileManageState == "check")
                {
                    CurrentFileManageState = "end";
                    ShowCheck();
                    InsertCheckAll(InitCheckAll());
                    return;
                }
                // The checked entries are copied out before anything else, so later grid rebuilds
                // do not change what gets exported.
                GetLastData();
                if (LastUpdateList.Count == 0)
                {
                    CurrentFileManageState = "check";
                    HiddenCheck();
                    RemoveCheckAll();
                    return;
                }

                if (obj != null)
                {
                    progress = obj as ProgressBar;
                }
                // Choosing a target folder happens on the UI thread; the copy itself runs
                // asynchronously through the CopyHandler delegate.
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                dialog.Description = "请选择导出路径";

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string path = dialog.SelectedPath;
                    ProgressVisibility = System.Windows.Visibility.Visible;
                    FileDirectoryCopy = new CopyHandler(this.LeadingOutCopy);
                    FileDirectoryCopy.BeginInvoke(path, null, null);

                }
            }
            catch (Exception ex)
            {
                ProgressVisibility = System.Windows.Visibility.Collapsed;
                CommonHelp.Log("导出", ex);
            }

        }

        /// <summary>
        /// 拷贝文件和文件夹
        /// </summary>
        /// <param name="TargetPath"></param>
        private void LeadingOutCopy(string TargetPath)
        {
            try
            {
                for (int i = 0; i < LastUpdateList.Count; i++)
                {
                    // Each folder is copied into a same-named folder under the target, created
                    // first if needed; each file is copied straight into the target.
                    if (Directory.Exists(LastUpdateList[i].FileName))
                    {
                        DirectoryInfo di = new DirectoryInfo(LastUpdateList[i].FileName);
                        if (!Directory.Exists(TargetPath + "/" + GetDirectoryName(LastUpdateList[i].FileName)))
                        {
                            Directory.CreateDirectory(TargetPath + "/" + GetDirectoryName(LastUpdateList[i].FileName));
                        }
                        DirectoryInfo di1 = new DirectoryInfo(TargetPath + "/" + GetDirectoryName(LastUpdateList[i].FileName));
                        Copy(di, di1);
                    }
                    else
                    {
                        CopyFile(LastUpdateList[i].FileName, TargetPath);
                    }
                    // Progress counts selected entries, not files inside folders: exporting 1
                    // folder and 3 files moves the bar in steps of 25.
                    progress.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new Action<long, long>(UpdateCopyProgress), LastUpdateList.Count, i + 1);
                }



            }
            catch (Exception ex)
            {
                CommonHelp.Log("导出复制", ex);
            }
        }

        private void Copy(DirectoryInfo p_Source, DirectoryInfo p_Target)
        {
            try
            {
                // Copies the source tree into the target, file by file through CopyFile, so the
                // in-use and overwrite rules apply to every file.
                if (!Directory.Exists(p_Target.FullName))
                {

                    Directory.CreateDirectory(p_Target.FullName);
                }
                foreach (FileInfo fileInfo in p_Source.GetFiles())
                {
                    CopyFile(fileInfo.FullName, p_Target.FullName);
                }
                foreach (DirectoryInfo sourceInfo in p_Source.GetDirectories())
                {
                    // CreateSubdirectory returns the existing subfolder if it is already there, so
                    // copying into an earlier export merges into it.
                    DirectoryInfo targetInfo = p_Target.CreateSubdirectory(sourceInfo.Name);
                    Copy(sourceInfo, targetInfo);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取文件夹名
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string GetDirectoryName(string path)
        {
            try
            {
                // Returns the text after the last backslash: C:\a\b gives b. A path without a
                // backslash comes back whole, and a trailing backslash gives an empty name.
                int index = path.LastIndexOf(@"\");
                return path.Substring(index + 1);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void Delete()
        {
            try
            {
                // Delete follows the same two-click pattern as LeadingOut: the first click enters
                // selection mode, the next deletes the checked entries or leaves selection mode if
                // none are checked.
                if (!IsExists())
                {
                    WinBox winbox = new WinBox("当前没有文件或文件夹可删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                   
                    winbox.Show();
                    return;
                }

                if (CurrentFileManageState == "check")
                {
                    CurrentFileManageState = "end";
                    ShowCheck();
                    InsertCheckAll(InitCheckAll());
                    return;
                }
                GetLastData();
                if (LastUpdateList.Count == 0)
                {
                    CurrentFileManageState = "check";
                    HiddenCheck();
                    RemoveCheckAll();
                    return;
                }

                // The whole batch runs only after a modal confirmation.
                WinBox winbox1 = new WinBox("确定删除选中的文件或文件夹？", "提示", WinBoxButtonType.OKCancel, WinBoxIcon.alertIcon);
              
                winbox1.ShowDialog();
                if (!winbox1.IsYes)
                {
                    return;
                }

                RuningView = System.Windows.Visibility.Visible;
                // Read-only or in-use files are skipped with a message and the rest go on; folders
                // go through DeleteFiles with its own checks.
                foreach (var item in LastUpdateList)
                {
                    string DirectoryPath = item.FileName;

                    if (File.Exists(DirectoryPath))
                    {
                        FileInfo file = new FileInfo(DirectoryPath);

                        bool isRead = file.IsReadOnly;

                        if (isRead)
                        {
                            WinBox winbox = new WinBox("文件" + file.Name + "为只读格式,不能删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                           
                            winbox.Show();
                            continue;
                        }

                        if (IsFileInUse(DirectoryPath))
                        {
                            WinBox winbox2 = new WinBox("文件" + file.Name + "正在使用,不能删除！", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                           
                            winbox2.Show();
                            continue;
                        }
                        File.Delete(DirectoryPath);
                        RuningView = System.Windows.Visibility.Collapsed;
                    }
                    else if (Directory.Exists(DirectoryPath))
                    {
                        DeleteFiles(DirectoryPath);
                    }
                    // The tracking list is cleared and the grid rebuilt after each entry. The loop
                    // is over the LastUpdateList snapshot, so the rebuild does not change what
                    // remains to delete.
                    filedirectoryList = new List<FileItem>();
                    Ref();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("删除", ex);
            }
        }

        /// <summary>
        /// 获取到需要操作的文件和文件夹
        /// </summary>
        private void GetLastData()
        {
            try
            {
                // A new list is filled with copies of only the checked FileItems; zero copies
                // tells Delete and LeadingOut to leave selection mode.
                LastUpdateList = new List<FileItem>();

                foreach (var item in filedirectoryList)
                {
                    if (item.IsChecked)
                    {
                        FileItem fitem = new FileItem();
                        fitem.FileName = item.FileName;
                        fitem.IsChecked = item.IsChecked;
                        LastUpdateList.Add(fitem);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("整理路径列表", ex);
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="ischeck"></param>
        private void CheckAll(bool ischeck)
        {
            try
            {
                // Walks every tile except the back tile and sets its checkbox to the given value;
                // the select-all tile's own box is set to the same value.
                var motherSp = PanlContent;

                foreach (var item in motherSp.Children)
                {
                    var tempBor = item as Border;



                    var tempBor1 = tempBor.Child as WrapPanel;



                    foreach (var item2 in tempBor1.Children)
                    {
                        var tempBor3 = item2 as Border;
                        // A child that is not a Border makes tempBor3 null; the exception ends the
                        // loop and is logged.
                        if (tempBor3.Tag != null && tempBor3.Tag.ToString() == "backItem")
                        {
                            continue;
                        }
                        tempBor3.BorderThickness = new Thickness(0);


                        var temp = tempBor3.Child as Grid;

                        foreach (var item3 in temp.Children)
                        {
                            if (item3.GetType() == typeof(CheckBox))
                            {
                                var checkbox = item3 as CheckBox;
                                checkbox.IsChecked = ischeck;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("全选", ex);
            }

        }

        /// <summary>
        /// 当前是否有数据
        /// </summary>
        /// <returns></returns>
        private bool IsExists()
        {
            try
            {
                // True when the current folder holds any file or subfolder, hidden ones included.
                // If the folder cannot be read, the error is logged and true is returned, so
                // callers go ahead.
                DirectoryInfo dir = new DirectoryInfo(CurrentDir);

                var files = dir.GetFiles();
                var fileDir = dir.GetDirectories();
                if ((files == null || files.Length == 0) && (fileDir == null || fileDir.Length == 0))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("当前是否存在文件或文件夹", ex);
                return true;
            }

        }

        /// <summary>
        /// 新建文件夹
        /// </summary>
        private void BuildNew()
        {
            try
            {
                // New folders are refused in the items[1] category.
                if (LvSelectedItem == items[1])
                {

                    WinBox winbox = new WinBox("当前目录不能新建文件夹", "提示", WinBoxButtonType.OK, WinBoxIcon.warningIcon);
                    
                    winbox.Show();
                    return;
                }
                // The default name is tried first, then numbered names from (1) upward; up to 999
                // numbers are tried, and if all of them are taken no folder is created.
                List<string> names = HandlePath(Directory.GetDirectories(CurrentDir));
                if (!names.Contains("新建文件夹"))
                {
                    CreateDirectory("新建文件夹");
                    return;
                }

                for (int i = 1; i < 1000; i++)
                {
                    if (!names.Contains("新建文件夹" + "(" + i.ToString() + ")"))
                    {
                        CreateDirectory("新建文件夹" + "(" + i.ToString() + ")");
                        break;
                    }
                }




            }
            catch (Exception ex)
            {
                CommonHelp.Log("新建", ex);
            }

        }


        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="name"></param>
        private void CreateDirectory(string name)
        {
            try
            {
                // Creates the folder and adds its tile at the end of the current grid without a
                // full rebuild, so it appears after the files until the next refresh sorts it.
                string path = CurrentDir + "\\" + name;



                Directory.CreateDirectory(path);


                // The existing WrapPanel is reached through the layout BindFileRar created,
                // PanlContent.Children[0].Child.
                Border bor = PanlContent.Children[0] as Border;
                WrapPanel wp = bor.Child as WrapPanel;
                BindApp(wp, path);
                // The badge count goes up by one so it stays in step with the new folder.
                this.LvSelectedItem.Count += 1;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("创建文件夹、更新", ex);
            }
        }

        /// <summary>
        /// 处理路径，获取路径名集合
        /// </summary>
        /// <param name="paths"></param>
        /// <returns></returns>
        private List<string> HandlePath(string[] paths)
        {
            try
            {
                // Maps each full path to its last segment through GetName; paths that no longer
                // exist become null, and any failure returns null for the whole list.
                List<string> li = new List<string>();
                for (int i = 0; i < paths.Length; i++)
                {
                    li.Add(GetName(paths[i]));
                }
                return li;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("处理路径，获取路径名集合", ex);
                return null;
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            try
            {
                // Creates a folder named from FileTitle in the current folder, refusing an
                // existing name; on success the title panel is hidden and the grid refreshed.
                string path = CurrentDir + "\\" + FileTitle;
                if (Directory.Exists(path))
                {
                    WinBox winbox = new WinBox("该文件夹已存在，请重新命名", "提示", WinBoxButtonType.OK, WinBoxIcon.alertIcon);
                   
                    winbox.ShowDialog();
                    return;
                }
                Directory.CreateDirectory(path);
                Cancel();
                Ref();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("确定新建", ex);
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
           
            try
            {
                // Hides the new-folder title panel on the view.
                FileMg.TitleCanvas.Visibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("取消新建", ex);
            }
        }

        /// <summary>
        /// 显示复选框
        /// </summary>
        private void ShowCheck()
        {
            try
            {



                // Makes every tile's checkbox visible, skipping the back tile; the select-all
                // tile's checkbox is already visible.
                var motherSp = PanlContent;

                foreach (var item in motherSp.Children)
                {
                    var tempBor = item as Border;




                    var tempBor1 = tempBor.Child as WrapPanel;



                    foreach (var item2 in tempBor1.Children)
                    {
                        Border tempBor3 = item2 as Border;

                        if (tempBor3.Tag != null && tempBor3.Tag.ToString() == "backItem")
                        {
                            continue;
                        }
                        tempBor3.BorderThickness = new Thickness(0);


                        Grid temp = tempBor3.Child as Grid;

                        foreach (var item3 in temp.Children)
                        {
                            if (item3.GetType() == typeof(CheckBox))
                            {
                                var checkbox = item3 as CheckBox;
                                checkbox.Visibility = System.Windows.Visibility.Visible;
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("显示复选框", ex);
            }
        }

        /// <summary>
        /// 隐藏复选框
        /// </summary>
        private void HiddenCheck()
        {
            try
            {
                // Unchecks and collapses each entry tile's checkbox. Unchecking fires
                // checkBox_Unchecked, so the matching FileItems are cleared too.
                var motherSp = PanlContent;

                foreach (var item in motherSp.Children)
                {
                    var tempBor = item as Border;


                    var tempBor1 = tempBor.Child as WrapPanel;



                    foreach (var item2 in tempBor1.Children)
                    {
                        Border tempBor3 = item2 as Border;
                        if (tempBor3.Tag != null && tempBor3.Tag.ToString() == "backItem")
                        {
                            continue;
                        }
                        // The select-all tile is skipped, so its checkbox keeps its state until
                        // RemoveCheckAll takes the tile away.
                        if (tempBor3.Tag != null && tempBor3.Tag.ToString() == "checkAll")
                        {
                            continue;
                        }
                        tempBor3.BorderThickness = new Thickness(0);

                        var temp = tempBor3.Child as Grid;

                        foreach (var item3 in temp.Children)
                        {
                            if (item3.GetType() == typeof(CheckBox))
                            {
                                var checkbox = item3 as CheckBox;
                                checkbox.IsChecked = false;
                                checkbox.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                CommonHelp.Log("隐藏复选框", ex);


            }
        }
        /// <summary>
        /// 文件管理
        /// </summary>
        private void FileManage(object obj)
        {
            try
            {


                // The button's Tag decides the direction: "manage" opens the manage row, any other
                // value closes it.
                Button btn = obj as Button;
                if (Convert.ToString(btn.Tag) == "manage")
                {
                    manageDelete(btn);
                }
                else
                {
                    manageDeleded(btn);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("管理文件", ex);
            }
        }

        /// <summary>
        ///管理完成
        /// </summary>
        /// <param name="btn"></param>
        private void manageDeleded(Button btn)
        {
            // Closing the manage row leaves selection mode completely: checkboxes are hidden and
            // cleared, the select-all tile is removed if it was shown, the state goes back to
            // "check", and the row heights return to 0 and 29.
            Enbaled = true;
            HiddenCheck();
            btn.Tag = "manage";
            // The select-all tile exists only in "end" state, so it is removed only then;
            // otherwise RemoveCheckAll would take out an entry tile at index 1.
            if(CurrentFileManageState=="end")
            {
                RemoveCheckAll();
            }
            CurrentFileManageState = "check";
            btn.Content = "管  理";
            RuningView = System.Windows.Visibility.Collapsed;
            FoldHeight = 0;

            TotalHeight =29;
        }

        /// <summary>
        /// 管理文件
        /// </summary>
        /// <param name="btn"></param>
        private void manageDelete(Button btn)
        {
            // The button's Tag and text switch to the done state, so the next press goes to
            // manageDeleded.
            btn.Tag = "managed";
            btn.Content = "完  成";

            // Opening the manage row sets its height to 29 and grows the whole area from 29 to 58
            // to make room.
            FoldHeight = 29;

            TotalHeight =58;
        }
        #endregion
    }
}
