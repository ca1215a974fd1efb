/*
 * Drives a paged drawing board for a WPF window: each page is an InkCanvas in
 * _Blackboard.NavigationPanel, and all pages share one TranslateTransform whose X, kept at
 * -(page-1) times the board width, is animated to turn pages. Page turns, the page picker, sharing
 * and the title dialog call NeedSave, which, when the static currentState flag says the page
 * changed, renders the board and stores it as a PNG named by page number in a folder named by the
 * static currentName. Pen, eraser, select and rectangle/line/circle tools set CurrentOperate and
 * each page's editing mode, and shapes are custom Stroke subclasses rebuilt on every mouse move. A
 * resource list asks a web service for shared boards, downloads missing zip files and lists them,
 * and a double click extracts one and opens it. Loaded must run before paging, since it creates
 * the first page and the shared transform.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls.Primitives;

using SchoolbagControl.Common;
using System.Collections.Generic;
using System.IO;
using System;
using System.Windows.Media.Animation;
using System.Windows.Interop;
using SchoolbagControl.View;
using SchoolbagControl.Control;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using System.Windows.Controls;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// Much of the board state lives in static fields (currentName, currentState, Attr, ImgIds, the
    /// lock, the service client), so every instance of this class shares one save name, one dirty
    /// flag and one set of pen attributes.
    /// </summary>
    public class BlackboardViewModel : NotificationObject
    {
        /// <summary>
        /// One web service client for all instances; BackBoradInit subscribes to its completion
        /// event and rs_GetShareBlackboardCompleted unsubscribes again when the reply arrives.
        /// </summary>
        public static SchoolbagControl.SBService.ResourceDic rs = new SchoolbagControl.SBService.ResourceDic();

        #region 属性
        /// <summary>
        /// 笔刷改变枚举
        /// </summary>
        private enum ChangeCursor:int
        {
            /// <summary>
            /// Argument to PenBrush: Pen selects ink drawing with the pen cursor, Brush selects
            /// point erasing with the brush cursor.
            /// </summary>
            Pen = 0,
            Brush=1
        }

        private static View.StylusSettings Stylus = new View.StylusSettings();
        /// <summary>
        /// Static, so one lock serves all instances; GotoPage, BackPage and NextPage take it and
        /// then call PageMove, which takes it again, and a Monitor allows that on the same thread.
        /// </summary>
        private static readonly object objLock = new object();
        /// <summary>
        /// The window whose named parts this class reads and changes; assigned in the constructor
        /// and used throughout.
        /// </summary>
        public View.Blackboard _Blackboard;

        /// <summary>
        /// 操作枚举
        /// </summary>
        public enum EnumOperate : int
        {

            /// <summary>
            /// Set by a mouse down while a shape tool waits; while it holds, mouse moves redraw the
            /// shape, and mouse up turns it back into IsFree.
            /// </summary>
            IsDrawing = 0,

            /// <summary>
            /// Ink drawing, set by PenBrush with ChangeCursor.Pen.
            /// </summary>
            IsPening = 1,

            /// <summary>
            /// Point erasing, set by PenBrush with ChangeCursor.Brush.
            /// </summary>
            IsBrushing = 2,

            /// <summary>
            /// Set by Selectstank; the mouse handlers do nothing shape-related in this state, so no
            /// shape starts.
            /// </summary>
            IsSelect = 3,
            /// <summary>
            /// Held by Blackboardclear and ToolsClose; the next mouse up on a page restores
            /// OldOperate.
            /// </summary>
            IsClearAll = 4,
            /// <summary>
            /// A shape tool is chosen and waits for a mouse down to start a new shape.
            /// </summary>
            IsFree = 5
        }

        /// <summary>
        /// 黑板枚举类型
        /// </summary>
        private enum RangeType
        {
            /// <summary>
            /// Picks which Stroke subclass BdCanvas_PreviewMouseMove builds: Rectangle uses
            /// customStrokef, Line uses customStroke, Circle uses cicleStroke.
            /// </summary>
            Rectangle,
            Circle,
            Line
        };

        /// <summary>
        /// 当前操作枚举
        /// </summary>
        public EnumOperate CurrentOperate
        {
            get;
            set;
        }
        /// <summary>
        /// The operation in force before Blackboardclear switched to IsClearAll; ink_PreviewMouseUp
        /// puts it back.
        /// </summary>
        private EnumOperate OldOperate
        {
            get;
            set;
        }

        /// <summary>
        /// One transform set as RenderTransform on every page, so animating its X moves all pages
        /// together; CreateBoard(true) replaces it and later pages reuse it.
        /// </summary>
        private TranslateTransform NavigationPanelTranslateTransform;
        private string _Title;
        private bool _IsChangePage = false;
        private bool _IsStylusCheck = false;
        private bool _IsChecked = false;
        private string _FileTitle;
        private Visibility _CheckedVisibility;

        private InkCanvasEditingMode _Ink;
        public List<string> _List = new List<string>();

        public List<string> List
        {
            get { return _List; }
            set { _List = value; RaisePropertyChanged("List"); }
        }
        /// <summary>
        /// SaveCurrent sets "1" when it hides the tools panel before a render; SaveImage then shows
        /// the panel again and resets this to "-1".
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; RaisePropertyChanged("Tag"); }
        }


        private string _Tag = "-1";
        /// <summary>
        /// Returns the page at the 1-based CurrentPageIndex, e.g. index 3 reads Children[2]; an
        /// index of 0 or less is first raised to 1, and the cast gives null if that child is not an
        /// InkCanvas.
        /// </summary>
        public InkCanvas CurrentInk
        {
            get
            {
                if (CurrentPageIndex <= 0)
                {
                    CurrentPageIndex = 1;
                }
                return _Blackboard.NavigationPanel.Children[CurrentPageIndex - 1] as InkCanvas;
            }
        }
        public string Title
        {
            get { return _Title; }
            set { _Title = value; RaisePropertyChanged("Title"); }
        }

        /// <summary>
        /// Any assignment also runs ClosePageSelect, shrinking the page picker if it is visible.
        /// </summary>
        public bool IsChangePage
        {
            get { return _IsChangePage; }
            set { _IsChangePage = value; RaisePropertyChanged("IsChangePage"); ClosePageSelect(); }
        }

        /// <summary>
        /// Any assignment, true or false, collapses the StylusSetting panel.
        /// </summary>
        public bool IsStylusCheck
        {
            get { return _IsStylusCheck; }
            set { _IsStylusCheck = value; RaisePropertyChanged("IsStylusCheck"); _Blackboard.StylusSetting.Visibility = Visibility.Collapsed; }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        public string FileTitle
        {
            get { return _FileTitle; }
            set { _FileTitle = value; RaisePropertyChanged("FileTitle"); }
        }

        public Visibility CheckedVisibility
        {
            get { return _CheckedVisibility; }
            set { _CheckedVisibility = value; RaisePropertyChanged("CheckedVisibility"); }
        }

        public InkCanvasEditingMode Ink
        {
            get { return _Ink; }
            set { _Ink = value; RaisePropertyChanged("Ink"); }
        }
        private Cursor _Cursors;
        public Cursor Curso
        {
            get { return _Cursors; }
            set { _Cursors = value; RaisePropertyChanged("Curso"); }
        }
        private int _MaxPageIndex;
        /// <summary>
        /// Number of pages; CreateBoard sets it to the NavigationPanel child count after adding a
        /// page, so adding to three pages makes it 4.
        /// </summary>
        public int MaxPageIndex
        {
            get { return _MaxPageIndex; }
            set { _MaxPageIndex = value; RaisePropertyChanged("MaxPageIndex"); }
        }

        private int _CurrentPageIndex;
        /// <summary>
        /// PageMove changes this only when its slide animation completes, so during the 300 ms
        /// slide it still names the page being left.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return _CurrentPageIndex; }
            set { _CurrentPageIndex = value; RaisePropertyChanged("CurrentPageIndex"); }
        }

        /// <summary>
        /// 文件图标
        /// </summary>
        private static System.Drawing.Icon DirIcon { get; set; }
        /// <summary>
        /// 打开黑板路径方式
        /// </summary>
        public static int OpenWay { get; set; }

        /// <summary>
        /// Count of files found by the last BlackTestBind; imag_MouseLeftButtonDown never raises
        /// DataCacheHelper.RarNum above it.
        /// </summary>
        public static int Number { get; set; }
        #endregion
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="win"></param>
        public BlackboardViewModel(View.Blackboard win)
        {
            // The commands only capture this, so they can be built before _Blackboard is set; they
            // must not run before Loaded, which creates the first page.
            EventInit();
            _Blackboard = win;
        }
        #region 命令初始化
        private void EventInit()
        {
            // Each command is built only while its property is still null, so a second run keeps
            // the existing instances; PenBrushCommand and the three mouse commands are not set
            // here.
            SaveCommand = SaveCommand != null ? SaveCommand : new RelayCommand(() => { Save(); });
            CancelCommand = CancelCommand != null ? CancelCommand : new RelayCommand(() => { Cancel(); });
            ChalkCommand = ChalkCommand != null ? ChalkCommand : new RelayCommand(() => { Chalk(); });
            //黑板擦
            BoardbrushCommand = BoardbrushCommand != null ? BoardbrushCommand : new RelayCommand(() => { Blackboardbrush(); });
            BoardclearCommand = BoardclearCommand != null ? BoardclearCommand : new RelayCommand(() => { Blackboardclear(); });



            SaveshowCommand = SaveshowCommand != null ? SaveshowCommand : new RelayCommand(() => { Saveshow(); });
            ToolsCommand = ToolsCommand != null ? ToolsCommand : new RelayCommand(() => { Tools(); });
            ToolsCloseCommand = ToolsCloseCommand != null ? ToolsCloseCommand : new RelayCommand(() => { ToolsClose(); });
            ColorsetingCommand = ColorsetingCommand != null ? ColorsetingCommand : new RelayCommand(() => { Colorseting(); });
            RangestankCommand = RangestankCommand != null ? RangestankCommand : new RelayCommand(() => { Rangestank(); });
            LinestankCommand = LinestankCommand != null ? LinestankCommand : new RelayCommand(() => { Linestank(); });
            CirclestankCommand = CirclestankCommand != null ? CirclestankCommand : new RelayCommand(() => { Circlestank(); });
            SelectstankCommand = SelectstankCommand != null ? SelectstankCommand : new RelayCommand(() => { Selectstank(); });
            ShowResoureCommand = ShowResoureCommand != null ? ShowResoureCommand : new RelayCommand(() => { ShowResoureList(); });
            HideResoureCommand = HideResoureCommand != null ? HideResoureCommand : new RelayCommand(() => { HideResourceList(); });
            ShowShareCommand = ShowShareCommand != null ? ShowShareCommand : new RelayCommand(() => { ShowShare(); });

            ReturnCommand = ReturnCommand != null ? ReturnCommand : new RelayCommand(() => { Return(); });
            LoadedCommand = LoadedCommand != null ? LoadedCommand : new RelayCommand(() => { Loaded(); });

            BackPageCommand =BackPageCommand != null ? BackPageCommand : new RelayCommand (() => { BackPage(); });
            NextPageCommand = NextPageCommand != null ? NextPageCommand : new RelayCommand(() => { NextPage(); });
            SelectPageCommand = SelectPageCommand != null ? SelectPageCommand : new RelayCommand(() => { SelectPage(); });
            ClosePageSelectCommand = ClosePageSelectCommand != null ? ClosePageSelectCommand : new RelayCommand(() => { ClosePageSelect(); });

            StartNewGroupCommand = StartNewGroupCommand != null ? StartNewGroupCommand : new RelayCommand(() => { StartNewGroup(); });
            CancelStrokeCommand = CancelStrokeCommand != null ? CancelStrokeCommand : new RelayCommand(() => { CancelStroke(); });
            InkSizeChangedCommand = InkSizeChangedCommand != null ? InkSizeChangedCommand : new RelayCommand(() => { InkSizeChanged(); });
            // The only command that takes a parameter: the Slider is passed through to ChangeSize.
            ChangeSizeCommand = ChangeSizeCommand != null ? ChangeSizeCommand : new RelayCommand((obj) => { ChangeSize(obj); });
        }
        #endregion
        #region 命令
        public RelayCommand ChangeSizeCommand { get; set; }
        public RelayCommand InkSizeChangedCommand { get; set; }
        public RelayCommand StartNewGroupCommand { get; set; }
        public RelayCommand CancelStrokeCommand { get; set; }
        public RelayCommand ClosePageSelectCommand { get; set; }
        public RelayCommand SelectPageCommand { get; set; }
        public RelayCommand BackPageCommand { get; set; }
        public RelayCommand NextPageCommand { get; set; }
        public RelayCommand SaveCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand ChalkCommand { get; set; }
        /// <summary>
        /// 黑板擦
        /// </summary>
        public RelayCommand BoardbrushCommand { get; set; }
        /// <summary>
        /// 清除所有
        /// </summary>
        public RelayCommand BoardclearCommand { get; set; }
        public RelayCommand PenBrushCommand { get; set; }
        public RelayCommand SaveshowCommand { get; set; }
        public RelayCommand ToolsCommand { get; set; }
        public RelayCommand ToolsCloseCommand { get; set; }
        public RelayCommand ColorsetingCommand { get; set; }
        /// <summary>
        /// 矩形
        /// </summary>
        public RelayCommand RangestankCommand { get; set; }
        /// <summary>
        /// 直线
        /// </summary>
        public RelayCommand LinestankCommand { get; set; }
        /// <summary>
        /// 圆形
        /// </summary>
        public RelayCommand CirclestankCommand { get; set; }
        /// <summary>
        /// 选择
        /// </summary>
        public RelayCommand SelectstankCommand { get; set; }
        public RelayCommand MouseMoveCommand { get; set; }
        public RelayCommand MouseUpCommand { get; set; }
        public RelayCommand MouseDownCommand { get; set; }
        /// <summary>
        /// 显示资源列表
        /// </summary>
        public RelayCommand ShowResoureCommand { get; set; }
        /// <summary>
        /// 关闭资源列表
        /// </summary>
        public RelayCommand HideResoureCommand { get; set; }
        /// <summary>
        /// 分享
        /// </summary>
        public RelayCommand ShowShareCommand { get; set; }
        public RelayCommand ReturnCommand { get; set; }
        public RelayCommand LoadedCommand { get; set; }
        #endregion

        /// <summary>
        /// Order matters: PenBrush sets Curso before CreateBoard(true) copies it into the first
        /// page, and CreateBoard sizes that page from the board's ActualWidth and ActualHeight,
        /// which are 0 until the window has been laid out.
        /// </summary>
        private void Loaded()
        {
            try
            {
                CurrentOperate = EnumOperate.IsPening;
                CurrentPageIndex = 1;
                Ink = InkCanvasEditingMode.Ink;
                // Starting pen size 5, which InkSizeChanged shows as slider value 12.5.
                Attr.Width = 5;
                Attr.Height = 5;
                PenBrush(ChangeCursor.Pen);
                InitStylus();
                CreateBoard(true);
                foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                {
                    ink.UseCustomCursor = true;
                }
                _Blackboard.MouseWheel += LayoutRoot_MouseWheel;
                // A resize gives every page the new board size and puts the current page back in
                // view, so X is again a multiple of the board width and page turns go on.
                _Blackboard.SizeChanged += (s, e) =>
                {
                    foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                    {
                        ink.Width = _Blackboard.ActualWidth;
                        ink.Height = _Blackboard.ActualHeight;
                    }
                    // Clearing the running animation first lets the direct X assignment take
                    // effect, since an animated value would otherwise override it.
                    NavigationPanelTranslateTransform.BeginAnimation(TranslateTransform.XProperty, null);
                    NavigationPanelTranslateTransform.X = -(CurrentPageIndex - 1) * _Blackboard.ActualWidth;
                };

                // Students get no share button and no resource list.
                if (DataCacheHelper.UserInfo.UserType == UserType.Student)
                {
                    _Blackboard.Share.Visibility = Visibility.Collapsed;
                    _Blackboard.GridResourceList.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception e)
            {
                CommonHelp.Log("黑板初始化", e);
            }
        }

        /// <summary>
        /// Scrolling up, or a Delta of 0, goes back a page; scrolling down goes forward.
        /// </summary>
        void LayoutRoot_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (e.Delta >= 0)
            {
                BackPage();
            }
            else
            {
                NextPage();
            }
        }

        /// <summary>
        /// Appends a blank page sized to the board and returns true. With IsInit false it first
        /// checks the last page and returns false without adding one when that page has no strokes,
        /// so NextPage never stacks a second empty page. IsInit true also replaces the shared
        /// transform, which CLearItems relies on after it empties the panel.
        /// </summary>
        bool CreateBoard(bool IsInit)
        {
            bool Result = false;
            if (!IsInit)
            {
                InkCanvas oldinkcanvas = _Blackboard.NavigationPanel.Children[_Blackboard.NavigationPanel.Children.Count - 1] as InkCanvas;
                if (oldinkcanvas.Strokes.Count == 0)
                {
                    return Result;
                }
            }
            InkCanvas ink = new InkCanvas();
            ink.Cursor = Curso;
            ink.Background = new SolidColorBrush(Colors.Transparent);
            ink.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            ink.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            // A page takes the board size when it is created, and again on each resize.
            ink.Width = _Blackboard.ActualWidth;
            ink.UseCustomCursor = true;
            ink.Height = _Blackboard.ActualHeight;
            // A new page copies the current editing mode, the shared eraser shape and the shared
            // Attr, so it matches the tool already chosen.
            ink.EditingMode = Ink;
            ink.EraserShape = sharp;
            ink.DefaultDrawingAttributes = Attr;
            // Every page sends its mouse events to the shape-drawing handlers below.
            ink.PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(ink_PreviewMouseUp);
            ink.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(BdCanvas_PreviewMouseDown);
            ink.PreviewMouseMove += new System.Windows.Input.MouseEventHandler(BdCanvas_PreviewMouseMove);
            _Blackboard.NavigationPanel.Children.Add(ink);
            MaxPageIndex = _Blackboard.NavigationPanel.Children.Count;
            NavigationPanelTranslateTransform = IsInit == true ? new TranslateTransform() : NavigationPanelTranslateTransform == null ? new TranslateTransform() : NavigationPanelTranslateTransform;
            ink.RenderTransform = NavigationPanelTranslateTransform;
            Result = true;
            return Result;
        }

        /// <summary>
        /// Slides the pages by animating the shared X over 300 ms. i == 1 goes toward lower pages
        /// (X grows), i == 2 toward higher pages (X shrinks), by the board width times the page
        /// gap. Example: width 800, on page 3, target 1: X goes from -1600 to 0 and on completion
        /// CurrentPageIndex drops by 2 to 1. Any other i leaves newX at 0.
        /// </summary>
        private void PageMove(int i, int page)
        {
            lock (objLock)
            {
                // An X that is not a whole multiple of the width means a slide is still running,
                // so this request is dropped.
                if(NavigationPanelTranslateTransform.X %_Blackboard.ActualWidth !=0){
                    return;
                }
                double OldX = NavigationPanelTranslateTransform.X;
                double newX = 0d;
                if (i == 1)
                {
                    newX = OldX + (_Blackboard.ActualWidth * (Math.Abs(page - CurrentPageIndex)));
                }
                else if (i == 2)
                {
                    newX = OldX - (_Blackboard.ActualWidth * (Math.Abs(page - CurrentPageIndex)));
                }
                DoubleAnimation fromAni = new DoubleAnimation(OldX, newX, TimeSpan.FromMilliseconds(300));
                // The index is updated only after the slide ends; until then CurrentInk still
                // returns the old page.
                fromAni.Completed += (o1, e1) =>
                {
                    if (i == 1)
                    {
                        CurrentPageIndex -= Math.Abs(page - CurrentPageIndex);
                    }
                    else if (i == 2)
                    {
                        CurrentPageIndex += Math.Abs(page - CurrentPageIndex);
                    }
                };
                NavigationPanelTranslateTransform.BeginAnimation(TranslateTransform.XProperty, fromAni);
            }
        }

        #region 清空黑板
        /// <summary>
        /// Starts a fresh board: currentName becomes null so the next save picks a new folder name,
        /// every page is removed, CreateBoard(true) builds page 1 with a new transform, and
        /// PenBrush then applies the pen to it. Attr is reset to white but keeps its width.
        /// </summary>
        public void CLearItems()
        {
            try
            {
                CurrentOperate = EnumOperate.IsPening;
                CurrentPageIndex = 1;
                Ink = InkCanvasEditingMode.Ink;
                Curso = Cursors.Pen;
                currentName = null;
                Attr.Color = Colors.White;
                _Blackboard.NavigationPanel.Children.Clear();
                CreateBoard(true);
                PenBrush(ChangeCursor.Pen);
            }
            catch (Exception e)
            {
                CommonHelp.Log("清理黑板", e);
            }
        }
        #endregion
        #region 四个功能
        /// <summary>
        /// 撤销操作
        /// </summary>
        private void CancelStroke()
        {
            try
            {
                CurrentInk.Strokes.Remove(CurrentInk.Strokes[CurrentInk.Strokes.Count - 1]);//这个理解是移除最后一项
                // Marks the page changed so the next NeedSave writes it again; on an empty page
                // Strokes[-1] throws before this line and the catch only logs.
                currentState = true;
            }
            catch (Exception e)
            {
                CommonHelp.Log("撤销", e);
            }
        }
        /// <summary>
        /// 新建分组
        /// </summary>
        private void StartNewGroup()
        {

            try
            {
                // Clears the whole board and hides the page picker if it is showing.
                CLearItems();
                if (_Blackboard.BlackBoardPage.Visibility == Visibility.Visible)
                {
                    _Blackboard.BlackBoardPage.Visibility = Visibility.Collapsed;
                }
            }
            catch { }

        }
        /// <summary>
        /// 保存时存储数据
        /// </summary>
        private void Save()
        {
            // Runs from the title panel opened by Saveshow. An empty or whitespace name, or one
            // holding characters invalid in file names, shows a message and keeps the panel open.
            // A new name that already exists as a folder is refused; otherwise the page is saved
            // under the old name first and the folder is then moved, so that page ends up in the
            // renamed folder.
            try
            {
                if (string.IsNullOrWhiteSpace(FileTitle))
                {
                    WinBox win = new WinBox("请输入文件夹名", "提示", 1);
                    win.ShowDialog();
                    return;
                }
                else
                {
                    if (FileTitle.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        WinBox win = new WinBox("输入文件夹名存在非法字符", "提示", 1);
                        win.ShowDialog();
                        return;
                    }
                    // currentName was filled in by Saveshow before the panel opened; both names
                    // are trimmed, so "a " and "a" compare equal and only save in place.
                    string oldPath = CommonHelp.MyResousePath + "\\Blackboard\\" + currentName.Trim();
                    string newPath = CommonHelp.MyResousePath + "\\Blackboard\\" + FileTitle.Trim();
                    if (oldPath != newPath)
                    {
                        if (Directory.Exists(newPath))
                        {
                            WinBox win = new WinBox("该文件夹已存在,请重新命名", "提示", 1);
                            win.msg.Width = 200;
                            win.ShowDialog();
                            return;
                        }
                        else
                        {
                            NeedSave();
                            DirectoryInfo s = new DirectoryInfo(oldPath);
                            s.MoveTo(newPath);
                            // Later page saves go to the renamed folder.
                            currentName = FileTitle.Trim();
                        }
                    }
                    else
                    {
                        NeedSave();
                    }
                }
                // Closes the title panel and re-enables every other MainGrid child, clearing its
                // Effect.
                _Blackboard.TitleCanvas.Visibility = Visibility.Collapsed;
                foreach (UIElement item in _Blackboard.MainGrid.Children)
                {
                    if (item != _Blackboard.TitleCanvas)
                    {
                        item.IsEnabled = true;
                        item.Effect = null;
                    }
                }
                _Blackboard.gd.Visibility = Visibility.Visible;
                // Hidden here and tagged "1"; the next SaveImage reads the tag, shows the canvas
                // again and resets it to "-1".
                if (_Blackboard.ResourceCanvas.Visibility == Visibility.Visible)
                {
                    _Blackboard.ResourceCanvas.Visibility = Visibility.Hidden;
                    _Blackboard.ResourceCanvas.Tag = "1";
                }

                // The confirmation text depends on the user type; other user types get none.
                if (DataCacheHelper.UserInfo.UserType == UserType.Teacher)
                {
                    WinBox win = new WinBox("成功保存到我的教案", "提示", 1,3);
                    win.Show();
                }
                else if (DataCacheHelper.UserInfo.UserType == UserType.Student)
                {
                    WinBox win = new WinBox("成功保存到我的电脑", "提示", 1,3);
                    win.Show();
                }
            }
            catch (Exception e)
            {
                CommonHelp.Log("保存黑板", e);
            }
        }

        /// <summary>
        /// path is the page's final file, pathcu a temporary PNG and pathtc the temporary folder.
        /// The whole board is rendered at its actual size and 96 DPI into pathcu, which is then
        /// handed with path to CommonHelp.GetPicThumbnail, whose result picks the branch. Both
        /// branches show again the controls SaveCurrent hid and clear Title; success deletes the
        /// temporary file, failure tells the user.
        /// </summary>
        private void SaveImage(string path, string pathcu, string pathtc)
        {
            FileStream fileStream = null;
            try
            {
                fileStream = new FileStream(pathcu, FileMode.Create);
                // Width and height are cut to whole pixels, e.g. 1023.6 becomes 1023.
                RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)_Blackboard.ActualWidth, (int)_Blackboard.ActualHeight, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);
                renderBitmap.Render(_Blackboard);
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                encoder.Save(fileStream);
                fileStream.Flush();
                // The stream is closed before GetPicThumbnail reads pathcu.
                fileStream.Close();
                fileStream.Dispose();
                //生成缩略图可能存在失败
                var flag = CommonHelp.GetPicThumbnail(pathcu, path, 70);
                if (flag)
                {
                    _Blackboard.gd.Visibility = Visibility.Visible;
                    _Blackboard.leftPre.Visibility = Visibility.Visible;
                    _Blackboard.rightNext.Visibility = Visibility.Visible;
                    if (Tag == "1")
                    {
                        _Blackboard.tools.Visibility = Visibility.Visible;
                        Tag = "-1";
                    }
                    if (ResourceCanvasTag == "1")
                    {
                        _Blackboard.ResourceCanvas.Visibility = Visibility.Visible;
                        ResourceCanvasTag = "-1";
                    }
                    if (_Blackboard.ResourceCanvas.Tag as string == "1")
                    {
                        _Blackboard.ResourceCanvas.Visibility = Visibility.Visible;
                        _Blackboard.ResourceCanvas.Tag = "-1";
                    }

                    Title = null;
                    try
                    {
                        File.Delete(pathcu);
                        // Directory.Delete without recursion throws if the folder still holds
                        // files; the empty catch ignores that and any failed file delete.
                        if (Directory.Exists(pathtc))//如果有临时文件夹，则删除
                        {
                            Directory.Delete(pathtc);
                        }
                    }
                    catch
                    {

                    }

                }
                else
                {
                    _Blackboard.gd.Visibility = Visibility.Visible;
                    _Blackboard.leftPre.Visibility = Visibility.Visible;
                    _Blackboard.rightNext.Visibility = Visibility.Visible;
                    if (Tag == "1")
                    {
                        _Blackboard.tools.Visibility = Visibility.Visible;
                        Tag = "-1";
                    }

                    if (_Blackboard.ResourceCanvas.Tag as string == "1")
                    {
                        _Blackboard.ResourceCanvas.Visibility = Visibility.Visible;
                        _Blackboard.ResourceCanvas.Tag = "-1";
                    }
                    Title = null;
                    if (DataCacheHelper.UserInfo.UserType == UserType.Student)
                    {
                        WinBox win = new WinBox("保存到我的电脑失败", "提示", 1,3);
                        win.Show();
                    }
                    else
                    {
                        WinBox win = new WinBox("保存到我的教案失败", "提示", 1,3);
                        win.Show();
                    }
                }
            }
            catch (Exception)
            {
                // On any exception the stream is closed and the exception is rethrown unchanged to
                // the caller.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                throw;
            }
        }
        private void Cancel()
        {
            try
            {
                // Closes the title panel without saving and re-enables the controls it disabled;
                // errors are ignored.
                foreach (UIElement item in _Blackboard.MainGrid.Children)
                {
                    if (item != _Blackboard.TitleCanvas)
                    {
                        item.IsEnabled = true;
                        item.Effect = null;
                    }
                }
                _Blackboard.TitleCanvas.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 跳转到第几页
        /// </summary>
        /// <param name="pageIndex"></param>
        private void GotoPage(int pageIndex)
        {
            // Chooses the slide direction from the target; a target equal to CurrentPageIndex does
            // nothing, and the bounds are not checked here.
            try
            {
                lock (objLock)
                {
                    if (pageIndex > CurrentPageIndex)
                    {
                        PageMove(2, pageIndex);
                    }
                    else if (pageIndex < CurrentPageIndex)
                    {
                        PageMove(1, pageIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上一页", ex);
            }
        }
        /// <summary>
        /// 上一页
        /// </summary>
        private void BackPage()
        {
            // A running slide blocks the request. Otherwise the page being left is saved if
            // changed, even on page 1 where no move follows.
            try
            {
                lock (objLock)
                {
                    double OldX = NavigationPanelTranslateTransform.X;
                    if (OldX % _Blackboard.ActualWidth != 0)
                    {
                        return;
                    }
                    NeedSave();
                    if (CurrentPageIndex == 1)
                    {
                        return;
                    }
                    PageMove(1, CurrentPageIndex - 1);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上一页", ex);
            }
        }

        /// <summary>
        /// 保存当面背景图
        /// </summary>
        private void SaveCurrent()
        {
            // Hides navigation and panels before SaveImage renders, noting in Tag and
            // ResourceCanvasTag which were visible so SaveImage can show them again. currentName
            // must already be set; NeedSave assigns it before calling here.
            _Blackboard.gd.Visibility = Visibility.Collapsed;
            _Blackboard.leftPre.Visibility = Visibility.Collapsed;
            _Blackboard.rightNext.Visibility = Visibility.Collapsed;
            if (_Blackboard.tools.Visibility == Visibility.Visible)
            {
                _Blackboard.tools.Visibility = Visibility.Hidden;
                Tag = "1";
            }
            if (_Blackboard.TitleCanvas.Visibility == Visibility.Visible)
            {
                _Blackboard.TitleCanvas.Visibility = Visibility.Collapsed;
            }
            if (_Blackboard.ResourceCanvas.Visibility == Visibility.Visible)
            {
                _Blackboard.ResourceCanvas.Visibility = Visibility.Collapsed;
                ResourceCanvasTag = "1";
            }
            string path = CommonHelp.MyResousePath + "\\Blackboard\\" + currentName.Trim();
            string pathTimecurso = CommonHelp.MyResouseTemporaryPath + "\\picwith";
            if (!Directory.Exists(pathTimecurso))
            {
                Directory.CreateDirectory(pathTimecurso);
            }
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            string pathtemporary = pathTimecurso;
            // Example: page 2 of board "x" gives ...\Blackboard\x\2.png, which lets SelectPage
            // sort the files by number.
            path = path + "\\" + CurrentPageIndex.ToString() + ".png";
            pathTimecurso = pathTimecurso + "\\" + CurrentPageIndex.ToString() + ".png";
            SaveImage(path, pathTimecurso, pathtemporary);
            // Starts as null, so saving page 1 and then page 3 gives "1;3;"; saving a page twice
            // lists it twice.
            ImgIds = ImgIds + CurrentPageIndex.ToString() + ";";
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void NextPage()
        {
            // NeedSave runs first so the page being left is on disk. On the last page a blank page
            // is appended, but CreateBoard(false) refuses when the last page is empty, and then no
            // slide happens.
            try
            {
                lock (objLock)
                {
                    double OldX = NavigationPanelTranslateTransform.X;
                    if (OldX % _Blackboard.ActualWidth != 0)
                    {
                        return;
                    }
                    NeedSave();
                    if (CurrentPageIndex == MaxPageIndex)
                    {
                        if (!CreateBoard(false))
                        {
                            return;
                        }
                    }
                    PageMove(2, CurrentPageIndex + 1);
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("下一页", ex);
            }
        }
        /// <summary>
        /// Saves the current page only when currentState says it changed, then clears the flag. The
        /// first save of a board names it after the user plus the time to the second in
        /// yyyyMMddHHmmss form, and every later page of that board goes to the same folder.
        /// </summary>
        public void NeedSave()
        {
            if (currentState)
            {
                if (currentName == null)
                {
                    currentName = DataCacheHelper.UserInfo.Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                SaveCurrent();
                currentState = false;
            }
        }
        /// <summary>
        /// 调出页面选择按钮
        /// </summary>
        private void SelectPage()
        {
            // Saves first so the current page's image is in the folder. With one page only a
            // message appears. Otherwise each .png in the board folder becomes a 220×124 image
            // tagged with its page number, in numeric order, and the picker pops open. Each file's
            // bytes are read and the file closed before the bitmap is decoded from memory.
            try
            {
                _Blackboard.MainSp.Items.Clear();
                NeedSave();
                if (MaxPageIndex == 1)
                {
                    WinBox win = new WinBox("当前没有其他黑板分屏可选","提示",1,2);
                    win.Show();
                    return;
                }
                string path = CommonHelp.MyResousePath + "\\Blackboard\\" + currentName.Trim();
                // Only pages that were saved have files, so a page that was never changed does not
                // appear.
                string[] files = Directory.GetFiles(path);
                string[] fileSort=OrderByNum(files);
                foreach (var item in fileSort)
                {
                    FileInfo finfo = new FileInfo(item);
                    if (finfo.Extension != ".png")
                    {
                        continue;
                    }
                    BinaryReader binReader = new BinaryReader(File.Open(item,FileMode.Open));
                    byte[] bytes = binReader.ReadBytes((int)finfo.Length);
                    binReader.Close();
                    BitmapImage bitmapImg = new BitmapImage();
                    bitmapImg.BeginInit();
                    bitmapImg.StreamSource = new MemoryStream(bytes);
                    bitmapImg.EndInit();
                    System.Windows.Controls.Image img = new System.Windows.Controls.Image();
                    img.Source = bitmapImg;
                    img.Tag = System.IO.Path.GetFileNameWithoutExtension(item);
                    img.Height = 124;
                    img.Width = 220;
                    img.MouseLeftButtonDown += img_MouseLeftButtonDown;
                    _Blackboard.MainSp.Items.Add(img);
                }
                // Row height follows the count of all files, not only PNGs: up to 3 gives 148, 4
                // to 6 gives 275, 7 or more gives 402. Example: 5 files pass only the second test,
                // giving 275.
                if (files.Length < 4)
                {
                    _Blackboard.BlackBoardPageRow.Height = new GridLength(148);
                }
                if (files.Length > 3)
                {
                    _Blackboard.BlackBoardPageRow.Height = new GridLength(275);
                }
                if (files.Length > 6)
                {
                    _Blackboard.BlackBoardPageRow.Height = new GridLength(402);
                }
                Point m = Mouse.GetPosition(_Blackboard);
                _Blackboard.BlackBoardPage.Visibility = Visibility.Visible;
                ScaleEasingAnimation(_Blackboard.BlackBoardPage);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择页面", ex);
            }
        }
        private void img_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Tag holds the page number taken from the file name; a tag that does not convert, or
            // 0, is ignored. After the slide starts the picker shrinks to scale 0 while its
            // Visibility stays Visible.
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                int pageIndex = 0;
                try
                {
                    pageIndex = Convert.ToInt32(img.Tag);
                }
                catch { }
                if (pageIndex == 0)
                {
                    return;
                }
                GotoPage(pageIndex);
                ScaleEasingAnimationCancel(_Blackboard.BlackBoardPage);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择页面完成", ex);
            }
        }

        /// <summary>
        /// 这种排序方式速度快
        /// </summary>
        public static string[] OrderByNum(string[]files)
        {
            // Sorts paths by file name read as an integer: 10.png, 2.png, 1.png give 1, 2, 10,
            // where string order would give 1, 10, 2. An empty input gives an empty array. A name
            // that is not an integer, or repeats a number, leaves 0 in its slot; unless a file
            // named 0 exists, the dic[0] lookup then throws and the method logs and returns null.
            try
            {
                if (files.Length == 0)
                {
                    return new string[]{};
                }
                Dictionary<int, string>dic=new Dictionary<int, string>();
                int[] array = new int[files.Length];
                for(int i=0;i< files.Length;i++){
                    try
                    {
                        int nameKey = Convert.ToInt32(Path.GetFileNameWithoutExtension(files[i]));
                        dic.Add(nameKey, files[i]);
                        array[i] = nameKey;
                    }
                    catch { }
                }
                QuickSort(array, 0, array.Length - 1);
                string[] outFiles = new string[array.Length];
                for(int k=0;k<array.Length;k++){
                    outFiles[k] = dic[array[k]];
                }
                return outFiles;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("图片排序", ex);
                return null;
            }
        }
        /// <summary>
        /// 快速排序
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public static void QuickSort<T>(T[] array, int left, int right) where T : IComparable
        {
            // Sorts array[left..right] in place by recursion on both sides of the pivot's final
            // position; a range of one element or none ends it.
            if (left < right)
            {
                //得到基准元素位置。  
                int pivotPosition = GetMiddleFroQuickSort<T>(array, left, right);
                //根据基准元素，分成两部分进行递归排序。  
                QuickSort<T>(array, left, pivotPosition - 1);
                QuickSort<T>(array, pivotPosition + 1, right);
            }
        }
        //正确的写法  分而治之
        private static int GetMiddleFroQuickSort<T>(T[] array, int left, int right) where T : IComparable
        {
            // Partitions with the first element as pivot by filling an open slot at either end:
            // from the right it finds a value not above the pivot and moves it into the left slot,
            // from the left a value not below it into the right slot, until the ends meet and the
            // pivot fills the last slot. Example [3,1,2]: 2 moves to index 0, the left scan
            // reaches index 2, and 3 lands there, giving [2,1,3] and returning 2.
            int low = left;
            int high = right;
            T tempVal = array[left];
            while (left < right)
            {
                while (left < right && tempVal.CompareTo(array[right]) < 0)
                {
                    right--;
                }
                if (left < right)
                {
                    T t = array[left];
                    array[left] = array[right];
                    left++;
                }
                while (left < right && tempVal.CompareTo(array[left]) > 0)
                {
                    left++;
                }
                if (left < right)
                {
                    T t = array[right];
                    array[right] = array[left];
                    right--;
                }
            }
            array[left] = tempVal;
            return left;//返回tmp所在的位置（索引）  
        }
        /// <summary>
        /// 页面选择
        /// </summary>
        private void ChangePage()
        {
            // Same as a thumbnail click, but the page number comes from the ChangePage element's
            // Tag, and IsSelectPage is cleared afterwards.
            try
            {
                int pageIndex = 0;
                try
                {
                    pageIndex = Convert.ToInt32(_Blackboard.ChangePage.Tag);
                }
                catch { }
                if (pageIndex == 0)
                {
                    return;
                }
                GotoPage(pageIndex);
                ScaleEasingAnimationCancel(_Blackboard.BlackBoardPage);
                IsSelectPage = false;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择页面完成", ex);
            }
        }
        /// <summary>
        /// 页面选择弹出放大的动画
        /// </summary>
        /// <param name="element"></param>
        private void ScaleEasingAnimation(FrameworkElement element)
        {
            //弹出的动画  
            ScaleTransform xform = new ScaleTransform();
            // A fresh ScaleTransform replaces any earlier one, scaling about the element's centre.
            element.RenderTransform = xform;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            EasingFunctionBase easingFunc = new ElasticEase()
            {
                EasingMode = EasingMode.EaseOut,
                Oscillations = 1,
                Springiness = 20
            };
            // One second from scale 0 to 1, eased with a single elastic overshoot.
            DoubleAnimation animation = new DoubleAnimation()
            {
                From = 0,
                To = 1,
                EasingFunction = easingFunc,
                Duration = new TimeSpan(0, 0, 0, 1)
            };
            AnimationClock clockX = animation.CreateClock();
            // The same clock drives both axes, so width and height grow in step.
            AnimationClock clockY = clockX;
            xform.ApplyAnimationClock(ScaleTransform.ScaleXProperty, clockX);
            xform.ApplyAnimationClock(ScaleTransform.ScaleYProperty, clockY);
        }
        /// <summary>
        /// 页面选择收回动画
        /// </summary>
        /// <param name="element"></param>
        private void ScaleEasingAnimationCancel(FrameworkElement element)
        {
            //收回的动画  
            ScaleTransform xform = new ScaleTransform();
            // Mirror of the pop-up: scale 1 to 0 over one second. Only the scale changes; the
            // element keeps its Visibility.
            element.RenderTransform = xform;
            element.RenderTransformOrigin = new Point(0.5, 0.5);
            EasingFunctionBase easingFunc = new ElasticEase()
            {
                EasingMode = EasingMode.EaseOut,
                Oscillations = 1,
                Springiness = 20
            };
            DoubleAnimation animation = new DoubleAnimation()
            {
                From = 1,
                To = 0,
                EasingFunction = easingFunc,
                Duration = new TimeSpan(0, 0, 0, 1)
            };
            AnimationClock clockX = animation.CreateClock();
            AnimationClock clockY = clockX;
            xform.ApplyAnimationClock(ScaleTransform.ScaleXProperty, clockX);
            xform.ApplyAnimationClock(ScaleTransform.ScaleYProperty, clockY);
        }
        /// <summary>
        /// 关闭页面选择框
        /// </summary>
        private void ClosePageSelect()
        {
            try
            {
                // Does nothing when the picker is not Visible.
                if (_Blackboard.BlackBoardPage.Visibility != Visibility.Visible)
                {
                    return;
                }
                ScaleEasingAnimationCancel(_Blackboard.BlackBoardPage);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("关闭选择页面", ex);
            }
        }
        /// <summary>
        /// 改变笔的粗细
        /// </summary>
        /// <param name="obj"></param>
        private void ChangeSize(object obj)
        {
            try
            {
                // Maps the slider to a pen size of Value / 100 × 40, at least 1: 50 gives 20, 1
                // gives 0.4 raised to 1. Attr becomes the current page's attributes and is then
                // handed to every page, so the size holds on all of them.
                Slider slider = obj as Slider;
                double value = (slider.Value / 100) * 40;
                if (value < 1)
                {
                    value = 1;
                }
                Attr = CurrentInk.DefaultDrawingAttributes;
                Attr.Width = value;
                Attr.Height = value;
                //强调同步
                foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                {
                    ink.DefaultDrawingAttributes = Attr;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("改变笔粗", ex);
            }

        }
        /// <summary>
        /// 显示工具
        /// </summary>
        private void InkSizeChanged()
        {
            try
            {
                // Toggles the size panel 80 px up and left of the pointer and sets its slider by
                // the inverse of ChangeSize, Width / 40 × 100; width 5 gives 12.5.
                Point m = Mouse.GetPosition(_Blackboard);
                _Blackboard.InkSize.Value = ((Attr.Width) / 40) * 100;
                _Blackboard.InkSizeGrid.Margin = new Thickness(m.X - 80, m.Y - 80, 0, 0);
                if (_Blackboard.InkSizeGrid.Visibility != Visibility.Visible)
                {
                    _Blackboard.InkSizeGrid.Visibility = Visibility.Visible;
                }
                else
                {
                    _Blackboard.InkSizeGrid.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("显示笔粗改变工具", ex);
            }
        }
        /// <summary>
        /// 笔
        /// </summary>
        private void Chalk()
        {
            try
            {
                PenBrush(ChangeCursor.Pen);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 黑板擦笔刷
        /// </summary>
        private void Blackboardbrush()
        {
            try
            {
                PenBrush(ChangeCursor.Brush);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 清除所有
        /// </summary>
        private void Blackboardclear()
        {
            try
            {
                // While CurrentOperate is IsClearAll no mouse down starts a shape, and the next
                // mouse up on a page restores OldOperate whether Yes or No was chosen. On Yes only
                // the current page's strokes are removed, and the page is marked changed so the
                // next NeedSave writes the emptied page.
                OldOperate = CurrentOperate;
                CurrentOperate = EnumOperate.IsClearAll;
                WinBox box = new WinBox("确定要清除当前黑板的所有内容？", "提示", 3, 1);
                box.msg.Width = 200;
                box.ShowDialog();
                if (!box.IsYes)
                {
                    return;
                }
                CurrentInk.Strokes.Clear();
                currentState = false;
                currentState = true;//未保存过的黑板也可以被清除
            }
            catch { };
        }
        /// <summary>
        /// 选择笔刷
        /// </summary>
        /// <param name="p"></param>
        private void PenBrush(ChangeCursor p)
        {
            // Applies the tool to every page, not only the current one. Pen sets Ink mode and the
            // pen cursor; Brush sets point erasing with the shared 23×45 rectangle eraser and a
            // cursor loaded from Img\BlackBoard\brush.cur under the application folder. If that
            // cursor file cannot be loaded, the constructor throws before any page changes and the
            // catch logs it.
            try
            {
                if ((int)p == (int)ChangeCursor.Pen)
                {
                    CurrentOperate = EnumOperate.IsPening;
                    Ink = InkCanvasEditingMode.Ink;
                    Curso = Cursors.Pen;

                    foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                    {
                        ink.UseCustomCursor = true;
                        ink.Cursor = Curso;
                        ink.EditingMode = Ink;
                    }
                    return;
                }
                if (p == ChangeCursor.Brush)
                {
                    CurrentOperate = EnumOperate.IsBrushing;
                    Ink = InkCanvasEditingMode.EraseByPoint;
                    Curso = new System.Windows.Input.Cursor(AppDomain.CurrentDomain.BaseDirectory + "Img\\BlackBoard\\brush.cur");
                    foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                    {
                        ink.UseCustomCursor = true;
                        ink.EraserShape = sharp;
                        ink.Cursor = Curso;
                        ink.EditingMode = Ink;
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("黑板擦", ex);
            }
        }
        /// <summary>
        /// 保存当前背景图片(当前设计为功能状态设计)
        /// </summary>
        private void Saveshow()
        {
            try
            {

                // Opens the title panel for Save: centres it, names the board if it has no name,
                // and puts that name in FileTitle so that keeping it saves in place. The
                // Blackboard folder is created if missing, then the ShowTitle storyboard plays.
                SetToCenter();
                Title = "";
                if (string.IsNullOrEmpty(currentName))
                {
                    currentName = DataCacheHelper.UserInfo.Name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                }
                FileTitle = currentName;
                _Blackboard.TitleCanvas.Visibility = Visibility.Visible;
                string path = CommonHelp.MyResousePath + "\\Blackboard\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                var win = (Storyboard)_Blackboard.Resources["ShowTitle"];
                win.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("保存黑板界面", ex);
            }

        }
        /// <summary>
        /// 已最大化时无效
        /// </summary>
        void SetToCenter()
        {
            try
            {
                // Example: a 1200×800 board and a 400×200 title control give Left 400 and Top 300.
                _Blackboard.TitleControl.SetValue(Canvas.LeftProperty, (_Blackboard.ActualWidth - this._Blackboard.TitleControl.Width) / 2);
                _Blackboard.TitleControl.SetValue(Canvas.TopProperty, (_Blackboard.ActualHeight - this._Blackboard.TitleControl.Height) / 2);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 点击工具区域
        /// </summary>
        private void Tools()
        {
            // Attaches Tools_MouseLeftButtonDown to the Tools element; opening and closing the
            // panel happen in that handler.
            _Blackboard.Tools.MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(Tools_MouseLeftButtonDown);
        }
        private void Tools_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Grid gd = sender as Grid;
                Thickness th = gd.Margin;
                // Top margin is page height minus panel height plus 15, e.g. 700 and 120 give 595,
                // so the panel's bottom sits 15 px below the page's; the clicked Grid supplies the
                // right and bottom margins.
                _Blackboard.tools.SetValue(FrameworkElement.MarginProperty, new Thickness(325, CurrentInk.ActualHeight - _Blackboard.tools.ActualHeight + 15, th.Right, th.Bottom));
                if (_Blackboard.tools.Visibility == Visibility.Visible)
                {
                    _Blackboard.tools.Visibility = Visibility.Hidden;
                }
                else
                {
                    _Blackboard.tools.Visibility = Visibility.Visible;
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 工具隐藏
        /// </summary>
        private void ToolsClose()
        {

            try
            {
                // Hides the tools and size panels. CurrentOperate becomes IsClearAll, so the next
                // mouse up on a page sets it to OldOperate, the value Blackboardclear last stored.
                CurrentOperate = EnumOperate.IsClearAll;
                _Blackboard.tools.Visibility = Visibility.Hidden;
                if (_Blackboard.InkSizeGrid.Visibility == Visibility.Visible)
                {
                    _Blackboard.InkSizeGrid.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception)
            {

            }
        }



        /// <summary>
        /// Shape drag state: the press point, the latest pointer point, the preview stroke now on
        /// the page (null until the first move of a drag), and the shape kind chosen by Rangestank,
        /// Linestank or Circlestank.
        /// </summary>
        private System.Windows.Point mouseLeftDownPoint;
        private System.Windows.Point currentPoint;
        private System.Windows.Ink.Stroke st;
        private RangeType type;
        /// <summary>
        /// INK 画矩形 直线 圆形
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BdCanvas_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Acts only during a drag. Each move builds a new stroke from the press point to
                // the pointer, removes the previous preview from the current page and adds the new
                // one, so one stroke per drag is left when the button is released.
                if (((EnumOperate)CurrentOperate) != EnumOperate.IsDrawing)
                {
                    return;
                }
                if ((int)type == (int)RangeType.Rectangle)
                {
                    currentPoint = e.GetPosition(sender as InkCanvas);
                    // Five points walk the corners and close back to the start; customStrokef
                    // draws from their extreme corners only.
                    StylusPointCollection pts = new StylusPointCollection();
                    pts.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    pts.Add(new StylusPoint(mouseLeftDownPoint.X, currentPoint.Y));
                    pts.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
                    pts.Add(new StylusPoint(currentPoint.X, mouseLeftDownPoint.Y));
                    pts.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));

                    if (st != null)
                    {
                        CurrentInk.Strokes.Remove(st);
                    }
                    st = new customStrokef(pts);
                    st.DrawingAttributes = CurrentInk.DefaultDrawingAttributes;
                    CurrentInk.Strokes.Add(st);
                }
                else if (type == RangeType.Line)
                {
                    currentPoint = e.GetPosition(sender as InkCanvas);
                    StylusPointCollection pts = new StylusPointCollection();
                    pts.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    pts.Add(new StylusPoint(currentPoint.X, currentPoint.Y));

                    if (st != null)
                    {
                        CurrentInk.Strokes.Remove(st);
                    }
                    st = new customStroke(pts);
                    st.DrawingAttributes = CurrentInk.DefaultDrawingAttributes;
                    CurrentInk.Strokes.Add(st);
                }
                else if (type == RangeType.Circle)
                {
                    currentPoint = e.GetPosition(sender as InkCanvas);
                    StylusPointCollection pts = new StylusPointCollection();
                    pts.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    pts.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
                    if (st != null)
                    {
                        CurrentInk.Strokes.Remove(st);
                    }
                    st = new cicleStroke(pts);
                    st.DrawingAttributes = CurrentInk.DefaultDrawingAttributes;
                    CurrentInk.Strokes.Add(st);
                }
            }
            catch (Exception)
            {

            }
        }

        private void ink_PreviewMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Ends a shape drag by returning to IsFree, so the next drag starts a new shape of
                // the same kind; it also ends the IsClearAll state.
                if (CurrentOperate == EnumOperate.IsDrawing)
                {
                    CurrentOperate = EnumOperate.IsFree;
                }
                if (CurrentOperate == EnumOperate.IsClearAll)
                {
                    CurrentOperate = OldOperate;
                }

            }
            catch (Exception)
            {

            }
        }

        private void BdCanvas_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Any press on a page marks it changed, whatever the tool. With a shape tool
                // waiting, it records the press point, drops the reference to the last finished
                // shape so the next move does not remove it, and starts the drag.
                currentState = true;
                if (CurrentOperate == EnumOperate.IsFree)
                {
                    mouseLeftDownPoint = e.GetPosition(sender as InkCanvas);
                    st = null;
                    CurrentOperate = EnumOperate.IsDrawing;
                }

            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// 矩形区域
        /// </summary>
        public class customStrokef : System.Windows.Ink.Stroke
        {

            /// <summary>
            /// Rectangle outline stroke; the base constructor receives the points and the
            /// assignment sets them once more.
            /// </summary>
            public customStrokef(System.Windows.Input.StylusPointCollection pts) :
            base(pts)
            {
                this.StylusPoints = pts;
            }
            /// <summary>
            /// Draws an unfilled rectangle between the extreme corners in the stroke's colour with
            /// a default Pen of thickness 1, so the ink width does not affect shapes.
            /// </summary>
            protected override void DrawCore(
            System.Windows.Media.DrawingContext drawingContext,
            System.Windows.Ink.DrawingAttributes drawingAttributes)
            {

                if (null == drawingContext) { throw new
                 System.ArgumentNullException("drawingContext"); }

                if (null == drawingAttributes) { throw new
                 System.ArgumentNullException("drawingAttributes"); }
                System.Windows.Ink.DrawingAttributes drawAtt = drawingAttributes.Clone();

                SolidColorBrush brush = new SolidColorBrush(drawingAttributes.Color);
                brush.Freeze();
                System.Windows.Media.Pen pen = new System.Windows.Media.Pen();
                pen.Brush = brush;



                drawingContext.DrawRectangle(null, pen, new System.Windows.Rect(GetTheLeftTopPoint(), GetTheRightBottomPoint()));
            }





            //获取左上角的定点坐标
            private System.Windows.Point GetTheLeftTopPoint()
            {
                // Takes a point whenever either coordinate is below the current pick. For the five
                // points built from a press at (10,10) dragged to (50,30), this picks (10,10) and
                // GetTheRightBottomPoint picks (50,30), giving that rectangle.
                if (null == this.StylusPoints) { throw new
                                    System.ArgumentNullException("StylusPoints"); }

                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(Double.MaxValue, Double.MaxValue);
                foreach (System.Windows.Input.StylusPoint p in this.StylusPoints)
                {
                    if (p.X < pt.X || p.Y < pt.Y)
                    {
                        pt = p;
                    }
                }

                return pt.ToPoint();
            }

            private System.Windows.Point GetTheRightBottomPoint()//获取右下角的定点坐标
            {
                if (null == this.StylusPoints) { throw new
                    System.ArgumentNullException("StylusPoints"); }

                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(0, 0);
                foreach (System.Windows.Input.StylusPoint p in this.StylusPoints)
                {
                    if (p.X > pt.X || p.Y > pt.Y)
                    {
                        pt = p;
                    }
                }

                return pt.ToPoint();
            }
        }
        public class customStroke : System.Windows.Ink.Stroke
        {

            /// <summary>
            /// Straight-line stroke between its first two stylus points.
            /// </summary>
            public customStroke(System.Windows.Input.StylusPointCollection pts) :
            base(pts)
            {
                this.StylusPoints = pts;
            }
            protected override void DrawCore(
            System.Windows.Media.DrawingContext drawingContext,
            System.Windows.Ink.DrawingAttributes drawingAttributes)
            {

                if (null == drawingContext) { throw new
                 System.ArgumentNullException("drawingContext"); }

                if (null == drawingAttributes) { throw new
                 System.ArgumentNullException("drawingAttributes"); }
                System.Windows.Ink.DrawingAttributes drawAtt = drawingAttributes.Clone();
                SolidColorBrush brush = new SolidColorBrush(drawingAttributes.Color);
                brush.Freeze();
                // Line from the first to the second point with a 1-pixel pen in the stroke's
                // colour.
                drawingContext.DrawLine(new System.Windows.Media.Pen(brush, 1), GetTheLeftTopPoint(), GetTheRightBottomPoint());
            }

            //获取左上角的定点坐标
            private System.Windows.Point GetTheLeftTopPoint()
            {
                if (null == this.StylusPoints) { throw new
                    System.ArgumentNullException("StylusPoints"); }

                // Any finite point lies below Double.MaxValue, so this returns StylusPoints[0];
                // the right-bottom helper likewise returns StylusPoints[1], whatever their order.
                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(Double.MaxValue, Double.MaxValue);
                var p = this.StylusPoints[0];
                if (p.X < pt.X || p.Y < pt.Y)
                {
                    pt = p;
                }
                return pt.ToPoint();
            }

            private System.Windows.Point GetTheRightBottomPoint()//获取右下角的定点坐标
            {
                if (null == this.StylusPoints) { throw new
                    System.ArgumentNullException("StylusPoints"); }

                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(Double.MaxValue, Double.MaxValue);
                var p = this.StylusPoints[1];
                if (p.X < pt.X || p.Y < pt.Y)
                {
                    pt = p;
                }
                return pt.ToPoint();
            }
        }
        public class cicleStroke : System.Windows.Ink.Stroke
        {

            /// <summary>
            /// Circle stroke centred on the press point and passing through the pointer point.
            /// </summary>
            public cicleStroke(System.Windows.Input.StylusPointCollection pts) :
            base(pts)
            {
                this.StylusPoints = pts;
            }
            protected override void DrawCore(
            System.Windows.Media.DrawingContext drawingContext,
            System.Windows.Ink.DrawingAttributes drawingAttributes)
            {

                if (null == drawingContext) { throw new
                 System.ArgumentNullException("drawingContext"); }

                if (null == drawingAttributes) { throw new
                 System.ArgumentNullException("drawingAttributes"); }
                System.Windows.Ink.DrawingAttributes drawAtt = drawingAttributes.Clone();
                SolidColorBrush brush = new SolidColorBrush(drawingAttributes.Color);
                brush.Freeze();
                // The radius is passed for both axes, so the ellipse is a circle.
                drawingContext.DrawEllipse(null, new System.Windows.Media.Pen(brush, 1), GetTheLeftTopPoint(), GetTheRightBottomPoint(), GetTheRightBottomPoint());
            }

            //获取左上角的定点坐标
            private System.Windows.Point GetTheLeftTopPoint()
            {
                if (null == this.StylusPoints) { throw new
                    System.ArgumentNullException("StylusPoints"); }

                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(Double.MaxValue, Double.MaxValue);
                var p = this.StylusPoints[0];
                if (p.X < pt.X || p.Y < pt.Y)
                {
                    pt = p;
                }

                return pt.ToPoint();
            }

            private double GetTheRightBottomPoint()//获取半径
            {
                if (null == this.StylusPoints) { throw new
                    System.ArgumentNullException("StylusPoints"); }

                System.Windows.Input.StylusPoint pt = new System.Windows.Input.StylusPoint(0, 0);
                double Radius;
                //半径的计算公式
                var p = this.StylusPoints[0];
                // Distance between the two points: a press at (0,0) and pointer at (3,4) give √25
                // = 5.
                Radius =Math.Pow(p.X - this.StylusPoints[1].X, 2) + Math.Pow(this.StylusPoints[0].Y - this.StylusPoints[1].Y, 2);
                return Math.Sqrt(Radius);

            }


        }


        private void Colorseting()
        {
            try
            {
                // Toggles the colour panel.
                if (_Blackboard.StylusSetting.Visibility != Visibility.Visible)
                {
                    _Blackboard.StylusSetting.Visibility = Visibility.Visible;
                }
                else
                {
                    _Blackboard.StylusSetting.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)

            { CommonHelp.Log("颜色", ex); }
        }
        private void InitStylus()
        {
            try
            {
                // Adds one button per colour, seven in all, to ugColors; a click sets that colour
                // and closes the panel.
                List<SolidColorBrush> clArry = new List<SolidColorBrush>()
                {
                    new SolidColorBrush(){Color=Colors.Blue },
                    new SolidColorBrush(){Color=Colors.Yellow },
                    new SolidColorBrush(){Color=Colors.Red },
                    new SolidColorBrush(){Color=Colors.Green },
                    new SolidColorBrush(){Color=Colors.White },
                    new SolidColorBrush(){Color=Colors.Gray },
                    new SolidColorBrush(){Color=Colors.Black }
                };
                foreach (SolidColorBrush scb in clArry)
                {
                    Button btn = new Button();
                    btn.Background = scb;
                    btn.Foreground = System.Windows.Media.Brushes.Transparent;
                    btn.BorderBrush = System.Windows.Media.Brushes.Transparent;
                    btn.BorderThickness = new Thickness(0);
                    btn.Click += new System.Windows.RoutedEventHandler(b_Click);
                    this._Blackboard.ugColors.Children.Add(btn);
                }

            }
            catch
            { }
        }
        private void bor_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                SolidColorBrush scb;
                // Same as b_Click, for a Border whose Background holds the colour.
                scb = (sender as System.Windows.Controls.Border).Background as SolidColorBrush;

                this.DrawColor(scb.Color);
                _Blackboard.StylusSetting.Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        private void b_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SolidColorBrush scb;
                scb = (sender as System.Windows.Controls.Button).Background as SolidColorBrush;

                this.DrawColor(scb.Color);
                _Blackboard.StylusSetting.Visibility = Visibility.Collapsed;
            }
            catch { }
        }
        private void DrawColor(System.Windows.Media.Color color)
        {
            try
            {
                // Sets the colour on Attr and hands Attr to the current page; CreateBoard and
                // ChangeSize hand it to other pages.
                Attr.Color = color;
                CurrentInk.DefaultDrawingAttributes = Attr;
            }
            catch (Exception)
            {

            }
        }
        private void drawingimg()
        {
            try
            {
                // Prepares a shape tool: editing mode None on every page, so the InkCanvas
                // collects no ink of its own, and IsFree so the next mouse down starts a shape.
                // Curso changes but no page's Cursor is set here.
                CurrentOperate = EnumOperate.IsFree;
                Ink = InkCanvasEditingMode.None;
                foreach (InkCanvas ink in _Blackboard.NavigationPanel.Children)
                {
                    ink.UseCustomCursor = true;
                    ink.EditingMode = Ink;
                }
                Curso = Cursors.Pen;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 矩形
        /// </summary>
        private void Rangestank()
        {
            // The kind is set before drawingimg, which only changes the mode; the next drag uses
            // it.
            type = RangeType.Rectangle;
            drawingimg();
        }
        /// <summary>
        /// 直线
        /// </summary>
        private void Linestank()
        {
            type = RangeType.Line;
            drawingimg();
        }
        /// <summary>
        /// 圆形
        /// </summary>
        private void Circlestank()
        {
            type = RangeType.Circle;
            drawingimg();
        }
        /// <summary>
        /// 选择模式
        /// </summary>
        private void Selectstank()
        {
            try
            {
                // Only the current page switches to selection with the system cursor; other pages
                // keep their mode until PenBrush or drawingimg sets them all.
                CurrentOperate = EnumOperate.IsSelect;
                CurrentInk.UseCustomCursor = false;
                Ink = InkCanvasEditingMode.Select;
                CurrentInk.EditingMode = Ink;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The board's folder name under MyResousePath\Blackboard; null until the first save or
        /// Saveshow, and reset to null by CLearItems.
        /// </summary>
        public static string currentName = null;
        public static bool IsSelectPage = false;
        /// <summary>
        /// Set to "1" by SaveCurrent when it hides the resource canvas; the success branch of
        /// SaveImage shows the canvas again.
        /// </summary>
        private static string ResourceCanvasTag = "-1";
        #endregion

        //初始化新的DrawingAttributes对象并设定特性
        //格式支行：Color、Width、Height、FitToCurve、IgnorePressure、IsHighlighter、StylusTip ...   
        private static DrawingAttributes Attr = new System.Windows.Ink.DrawingAttributes
        {
            Color = Colors.White
        };

        #region 存储信息
        /// <summary>
        /// 图片id
        /// </summary>
        private static string ImgIds = null;
        #endregion
        /// <summary>
        /// 存储当前页面状态(是否存储)
        /// </summary>
        private static bool currentState = false;

        //注意橡皮擦形状      
        private static System.Windows.Ink.StylusShape sharp = new System.Windows.Ink.RectangleStylusShape(23, 45);

        #region 读取黑板
        /// <summary>
        /// 绑定黑板资源列表
        /// </summary>
        void BlackTestBind()
        {
            // Rebuilds the resource list from scratch: a new StackPanel holding a WrapPanel
            // replaces panl's content, then the first DataCacheHelper.RarNum files of the board
            // folder are walked, skipping hidden ones and adding a tile for each .zip. The walk
            // stops after the last file or index 99, and after index RarNum-1 a More image is
            // added to load more.
            try
            {

                // Kept in a static for BindApp, which uses it for directory entries and does not
                // dispose it.
                DirIcon = SystemIcon.GetDirectoryIcon(true);
                StackPanel spa = new StackPanel();
                spa.Orientation = System.Windows.Controls.Orientation.Vertical;
                WrapPanel wp = new WrapPanel();
                Border bd = null;
                bd = new Border();
                bd.BorderThickness = new Thickness(0);
                bd.Margin = new Thickness(2);
                bd.Child=wp;
                spa.Children.Add(bd);

                _Blackboard.panl.Content = spa;//添加到滚动条控件中
                FileInfo[] files = FileInfoSort.GetFiles(CommonHelp.MyResouseBoardPath);
                Number = files.Length;
                // Example: 12 files and RarNum 5 walk indexes 0 to 4 and add More after 4; RarNum
                // 12 returns at index 11 before the More check. Both checks sit inside the
                // hidden-file test, so a hidden file skips them.
                for (int i = 0; i < DataCacheHelper.RarNum; i++)
                {
                    //绘制图标
                    if ((File.GetAttributes(files[i].FullName) & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        string ab = Path.GetExtension(files[i].FullName);
                        if (ab.ToLower() == ".zip")
                        {
                            _Blackboard.test.Visibility = Visibility.Collapsed;
                            BindApp(wp, files[i].FullName);//绑定
                        }
                        if (i == Number - 1 || i == 99) { return; }
                        if (i == DataCacheHelper.RarNum - 1)
                        {
                            #region 添加一个更多小控件
                            Image imag = new Image();
                            imag.Source = new BitmapImage(new Uri("../Img/More.png", UriKind.Relative));
                            imag.Width = 70;
                            imag.Height = 70;
                            imag.Margin = new Thickness(15);
                            wp.Children.Add(imag);
                            imag.MouseLeftButtonDown += new MouseButtonEventHandler(imag_MouseLeftButtonDown);
                            #endregion

                        }

                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定资源列表", ex);
            }

        }
        private void imag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Shows five more entries, capped at the file count and at 100, then rebuilds the
                // list on the dispatcher. Example: RarNum 10 with 12 files becomes 15, then 12.
                DataCacheHelper.RarNum = DataCacheHelper.RarNum + 5;
                if (DataCacheHelper.RarNum > Number)
                {
                    DataCacheHelper.RarNum = Number;
                }
                if (DataCacheHelper.RarNum >= 100)
                {
                    DataCacheHelper.RarNum = 100;
                }
                _Blackboard.Dispatcher.BeginInvoke(new Action(BlackTestBind));
            }
            catch (Exception ex)
            {
                CommonHelp.Log("资源列表加载更多", ex);
            }
        }


        /// <summary>
        /// 分享
        /// </summary>
        private void ShowShare()
        {
            try
            {
                // Saves the current page, then refuses when no board has a name yet. The share
                // window gets this view model and the window through static properties set before
                // it opens as a modal dialog.
                NeedSave();
                if (currentName == null)
                {
                    WinBox win = new WinBox("当前没有黑板可供分享","提示",1);
                    win.ShowDialog();
                    return;
                }
                var sharewin = new SharePageBBord();
                SharePageViewModel.BoardviewModel = this;
                SharePageViewModel.BlackboardState = this._Blackboard;
                sharewin.ShowDialog();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传黑板", ex);
            }
        }

        /// <summary>
        /// 显示资源列表
        /// </summary>
        private void ShowResoureList()
        {
            try
            {
                // Hides the main page's mask, shows and animates the resource canvas, then asks
                // the service for shared boards; the list is built when the reply arrives.
                DataCacheHelper.CurrentMainPage2.MaskbdBordImg.Visibility = Visibility.Collapsed;
                _Blackboard.ResourceCanvas.Visibility = Visibility.Visible;
                Storyboard story = (Storyboard)_Blackboard.Resources["ShowResoureList"];
                story.Begin();
                BackBoradInit();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("显示资源列表", ex);
            }
        }
        /// <summary>
        /// 关闭资源列表
        /// </summary>
        public void HideResourceList()
        {
            try
            {
                // The storyboard comes from the window resources; its Completed handler restores
                // the mask and collapses the canvas once the hide animation ends.
                Storyboard story = (Storyboard)_Blackboard.Resources["HideResoureList"];
                story.Completed += new EventHandler(HideResoureList_Completed);
                story.Begin();
            }
            catch (Exception ex)
            {

                CommonHelp.Log("关闭资源列表", ex);
            }

        }
        void HideResoureList_Completed(object sender, EventArgs e)
        {
            DataCacheHelper.CurrentMainPage2.MaskbdBordImg.Visibility = Visibility.Visible;
            _Blackboard.ResourceCanvas.Visibility = Visibility.Collapsed;
        }

        public void BackBoradInit()
        {
            // Removing before adding keeps exactly one subscription on the shared client however
            // often this runs; the request carries the user's ticket.
            rs.GetShareBlackboardCompleted -= new SchoolbagControl.SBService.GetShareBlackboardCompletedEventHandler(rs_GetShareBlackboardCompleted);
            rs.GetShareBlackboardCompleted += new SchoolbagControl.SBService.GetShareBlackboardCompletedEventHandler(rs_GetShareBlackboardCompleted);
            rs.GetShareBlackboardAsync(DataCacheHelper.UserInfo.UserTicket);
        }
        void rs_GetShareBlackboardCompleted(object sender, SchoolbagControl.SBService.GetShareBlackboardCompletedEventArgs e)
        {
            // Unsubscribes first so the handler runs once per request; a failed call is ignored.
            rs.GetShareBlackboardCompleted -= new SchoolbagControl.SBService.GetShareBlackboardCompletedEventHandler(rs_GetShareBlackboardCompleted);
            try
            {
                if (e.Error != null)
                {
                    return;
                }
                else
                {
                    var result = e.Result;
                    SchoolbagControl.View.UpDownManageView mange = new SchoolbagControl.View.UpDownManageView();
                    if (result.ShareList.Length > 0)
                    {
                        int n = 0;
                        // Looks at no more than the first ten entries: 25 entries give n = 10, 4
                        // entries give 4.
                        if (result.ShareList.Length >= 10)
                        {
                            n = 10;
                        }
                        else
                        {
                            n = result.ShareList.Length;
                        }
                        for (int i = 0; i < n; i++)
                        {
                            // A title that would put the file outside the board folder, such as
                            // one containing "..\", is skipped before any path is built from it.
                            if (!IsInsideFolder(CommonHelp.MyResouseBoardPath, result.ShareList[i].Title + ".zip"))
                            {
                                continue;
                            }
                            if (!File.Exists(CommonHelp.MyResouseBoardPath + "\\" + result.ShareList[i].Title + ".zip"))
                            {
                                // A missing file is fetched as <ShareID>.zip from
                                // DataCacheHelper.HomeWorkSource under blackboard/ and stored as
                                // <Title>.zip, so ShareID 42 titled "math" becomes math.zip. A new
                                // DownloadComplete handler is attached to the same view for each
                                // download.
                                var url = String.Format("{0}blackboard/{1}.zip", DataCacheHelper.HomeWorkSource, result.ShareList[i].ShareID);
                                mange.DownloadComplete += new EventHandler<View.UpDownManageView.UpDownManageArgs>(mange_DownloadComplete);
                                mange.DownloadHttp(CommonHelp.MyResouseBoardPath, url, result.ShareList[i].Title + ".zip");
                            }
                        }
                        // The list is rebuilt after the loop, from whatever zip files are in the
                        // folder at that moment.
                        _Blackboard.Dispatcher.BeginInvoke(new Action(BlackTestBind));
                    }
                }

            }
            catch (Exception ex)
            {
                CommonHelp.Log("加载资源", ex);
            }
        }


        private static bool IsInsideFolder(string baseDir, string fileName)
        {
            // Resolves both to full paths and checks, ignoring case, that the file path starts
            // with the base folder plus a separator. With base C:\b, "x.zip" gives C:\b\x.zip and
            // passes while "..\x.zip" gives C:\x.zip and fails; the added separator stops
            // C:\bb\x.zip from matching C:\b. An empty base means the current directory, and a
            // path that cannot be resolved gives false.
            try
            {
                string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
                return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        void mange_DownloadComplete(object sender, View.UpDownManageView.UpDownManageArgs e)
        {
            // Only returns on error; nothing further is done after a download.
            if (e.Error != null)
            {
                return;
            }
        }


        /// <summary>
        /// /绑定压缩文件
        /// </summary>
        /// <param name="wp"></param>
        /// <param name="item"></param>
        static void BindApp(WrapPanel wp, string item)
        {
            // Builds a 70×70 tile holding a 50×50 icon and the name without extension, cut with an
            // ellipsis beyond 70 px and shown in full as the tooltip. The StackPanel's Tag keeps
            // the full path for the double-click handler.
            try
            {
                Border bd = new Border();
                bd.Height = 70;
                bd.Width = 70;
                bd.Margin = new Thickness(15);
                bd.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                bd.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                bd.CornerRadius = new CornerRadius(2);
                bd.BorderBrush = new SolidColorBrush(Colors.Gray);
                Grid gd = new Grid();
                gd.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                StackPanel sp = new StackPanel();
                sp.MouseLeftButtonDown += new MouseButtonEventHandler(sp1_MouseLeftButtonDown);
                sp.Tag = item;
                sp.Orientation = System.Windows.Controls.Orientation.Vertical;
                Image img = new Image();
                img.Width = 50;
                img.Height = 50;
                System.Drawing.Icon icon = null;
                if (Directory.Exists(item))
                {
                    icon = DirIcon;
                }
                else
                {
                    icon = SystemIcon.GetIcon(item, true);
                }
                // The icon goes through a GDI bitmap into a WPF image; the GetHbitmap handle is
                // released with DeleteObject once the WPF image exists, and only icons other than
                // the shared folder icon are disposed.
                System.Drawing.Bitmap bitmap = icon.ToBitmap();
                IntPtr hBitmap = bitmap.GetHbitmap();
                System.Windows.Media.ImageSource wpfBitmap = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
             hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty,
             System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                img.Source = wpfBitmap;
                SystemIcon.DeleteObject(hBitmap);
                bitmap.Dispose();
                if (icon != DirIcon)
                {
                    icon.Dispose();
                }
                TextBlock txtblock = new TextBlock();
                txtblock.MaxWidth = 70;
                txtblock.TextTrimming = TextTrimming.WordEllipsis;
                txtblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                txtblock.Text = Path.GetFileNameWithoutExtension(item);
                sp.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                sp.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                sp.Cursor = System.Windows.Input.Cursors.Hand;
                sp.ToolTip = txtblock.Text;
                sp.Children.Add(img);
                sp.Children.Add(txtblock);
                gd.Children.Add(sp);
                bd.Child = gd;
                wp.Children.Add(bd);
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定压缩文件", ex);
            }


        }

        #endregion

        /// <summary>
        /// /双击打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void sp1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Acts on a double click only. The zip at the tile's path is extracted into
                // MyResousePath\Blackboard\<name>, the folder boards are saved in, after deleting
                // any folder already there, so a saved board of the same name is removed. On
                // success the result opens in a Picturebrow dialog on the main page's dispatcher.
                if (e.ClickCount == 2)
                {
                    StackPanel sp1 = sender as StackPanel;
                    string path = System.Convert.ToString(sp1.Tag);//完整路径
                    // Example: D:\r\math.zip gives patht D:\r\math and zName math.
                    string patht = path.Substring(0, path.LastIndexOf("."));
                    string zName = patht.Substring(patht.LastIndexOf("\\") + 1);
                    string outpath = CommonHelp.MyResousePath + "\\Blackboard\\" + zName;
                    if (Directory.Exists(outpath))
                    {
                        DeleteFolder(outpath);
                    }
                    #region 处理以前的解压逻辑(module)
                    if (Directory.Exists(outpath + "\\" + zName))
                    {
                        DeleteFolder(outpath + "\\" + zName);
                    }
                    #endregion
                    ZipDemo zp = new ZipDemo();
                    BoardUserViewModel.BoardDataPram config = zp.ExtractZip(path, outpath + "\\", new BoardUserViewModel.BoardDataPram()
                        {
                            FileName = path,
                            LocalPath = outpath
                        });
                    // ExtractZip returns null on failure, which shows a message and stops.
                    if (config == null)
                    {
                        new WinBox("解压失败", "提示", 2, 2).Show();
                        return;
                    }
                    SchoolbagControl.Common.DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke(new Action(
                     () =>
                     {
                         Picturebrow viewDialog=new Picturebrow(outpath);
                         viewDialog.ShowDialog();
                     }));
                }       
            }
            catch (Exception ex)
            {
                CommonHelp.Log("点击资源响应事件", ex);
            }
        }

        private void ZipComp(IAsyncResult async)
        {
            try
            {
                bool result=async.IsCompleted;               
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="dir"></param>
        public static void DeleteFolder(string dir)
        {
            // Depth-first: files are deleted, subfolders recursed into, and the emptied folder
            // removed last, since Directory.Delete without recursion needs it empty. A missing
            // folder does nothing; a file that cannot be deleted throws to the caller.
            if (Directory.Exists(dir))
            {
                foreach (string f in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(f))
                    {
                        File.Delete(f);
                    }
                    else
                    {
                        DeleteFolder(f);
                    }
                }
                Directory.Delete(dir);
            }
        }


        private void Return()
        {
            try
            {
                // OpenWay picks which host hides the board: 1 uses ViewMainPage, 2 the current
                // main page; any other value does nothing.
                if (OpenWay == 1)
                {
                    ViewMainPage.HideBlackBorad();
                }
                else if (OpenWay == 2)
                {
                    DataCacheHelper.CurrentMainPage2.HieBlackBorad1();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("黑板返回事件", ex);
            }
        }

        public delegate string ZipHadeler(string fileName, string outpath);
    }
}
