/*
 * Drives a picture viewer window over the PNG files of one folder: a large image of the selected
 * file above a strip of thumbnails paged sideways. The constructor wires the window commands and
 * defers work to the window's Loaded event. That event shows the file at index num, then queues
 * building of the thumbnails. Thumbnails are grouped into window-wide pages inside MainSp, all
 * sharing one TranslateTransform, so paging animates that transform by whole page widths and
 * tracks the page in CurrentPageIndex. Clicking a thumbnail sets num from its Tag and reloads the
 * large image. The folder path and window are static, so every instance shares them.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using SchoolbagControl.Common;
using SchoolbagControl.View;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    /// 图片浏览的VM
    /// </summary>
    public class PicturebrowViewModel : NotificationObject
    {
        /// <summary>
        /// 当前展示的ID
        /// </summary>
        private int num = 0;
        /// <summary>
        /// 传过来的路径
        /// </summary>
        private static string dicpath;
        /// <summary>
        /// 文件个数
        /// </summary>
        private static int length;
        /// <summary>
        /// 外部引用个实例
        /// </summary>
        public static Picturebrow _Picturebrow;

        /// <summary>
        /// 当前页
        /// </summary>
        private int CurrentPageIndex { get; set; }
        /// <summary>
        /// 最大页
        /// </summary>
        private int MaxPageIndex { get; set; }
        /// <summary>
        /// 缩略图每页的宽
        /// </summary>
        private double PageWidth;

        /// <summary>
        /// Shared by every page panel, so changing its X moves the whole strip. It is created at
        /// the end of SetImgUrl and is null before then.
        /// </summary>
        private TranslateTransform NavigationPanelTranslateTransform;

        /// <summary>
        /// Holds the last page panel built; each page gets a new instance.
        /// </summary>
        StackPanel sp;

        public PicturebrowViewModel(Picturebrow pic,string path)
        {
            CommonHelp.Log("黑板查看初始化：查看路径为：" + path);
            EventInit();
            _Picturebrow = pic;
            dicpath = path;
            // Nothing is read from the folder until the window has loaded.
            pic.Loaded += new RoutedEventHandler(pic_Loaded);
        }

        /// <summary>
        /// 页面加载后执行的方法
        /// </summary>
        void pic_Loaded(object sender, RoutedEventArgs e)
        {
            Picturebrow_Loaded();
        }

        /// <summary>
        /// 事件初始化
        /// </summary>
        private void EventInit()
        {
            #region 初始化事件
            // The ?? creates a command only if none is set; on a new instance all are null, so
            // every one is created here.
            CloseCommand = CloseCommand ?? new RelayCommand(() => { Colse(); });                //关闭图片浏览事件
            WindpressCommand = WindpressCommand ?? new RelayCommand(() => { Windpress(); });    //拖拽窗口事件
            ReductionCommand = ReductionCommand ?? new RelayCommand(() => { Border_Reduction(); });     //还原窗口事件
            MaxClickCommand = MaxClickCommand ?? new RelayCommand(() => { MaxClick(); });       //最大化窗口事件
            PreviouscCommand = PreviouscCommand ?? new RelayCommand(() => { Previousclick(); });//前一页命令
            NextCommand = NextCommand ?? new RelayCommand(() => { Nextclick(); });              //后一页命令
            PreviousMouseCommand = PreviousMouseCommand ?? new RelayCommand(() => { PreviousMouse(); });//向前按钮鼠标经过效果
            PreviousLeaveCommand = PreviousLeaveCommand ?? new RelayCommand(() => { PreviousLeave(); });//向前按钮鼠标离开效果
            NextMouseCommand = NextMouseCommand ?? new RelayCommand(() => { NextMouse(); });            //向后按钮鼠标经过效果
            NextLeaveCommand = NextLeaveCommand ?? new RelayCommand(() => { NextLeave(); });            //向后按钮鼠标离开效果
            #endregion
        }

        /// <summary>
        /// 查看图片的内容的页面加载器
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 关闭黑板查看图片的页面
        /// </summary>
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// 按住红色圈图片事件
        /// </summary>
        public RelayCommand WindpressCommand { get; set; }
        /// <summary>
        /// 按住缩小图片事件
        /// </summary>
        public RelayCommand ReductionCommand { get; set; }
        /// <summary>
        /// 按住最大化图片事件
        /// </summary>
        public RelayCommand MaxClickCommand { get; set; }
        /// <summary>
        /// 上一页
        /// </summary>
        public RelayCommand PreviouscCommand { get; set; }
        /// <summary>
        /// 下一页
        /// </summary>
        public RelayCommand NextCommand { get; set; }
        /// <summary>
        /// 鼠标经过向前翻的按钮效果事件
        /// </summary>
        public RelayCommand PreviousMouseCommand { get; set; }
        /// <summary>
        /// 鼠标离开向前翻的按钮效果事件
        /// </summary>
        public RelayCommand PreviousLeaveCommand { get; set; }
        /// <summary>
        /// 鼠标经过向后翻的按钮效果事件
        /// </summary>
        public RelayCommand NextMouseCommand { get; set; }
        /// <summary>
        /// 鼠标离开向后翻的按钮效果事件
        /// </summary>
        public RelayCommand NextLeaveCommand { get; set; }

        /// <summary>
        /// 关闭
        /// </summary>
        private void Colse()
        {
            _Picturebrow.Close();
        }

        /// <summary>
        /// 打开一个图片的查看全界面
        /// </summary>
        private void Picturebrow_Loaded()
        {
            try
            {
                CommonHelp.Log("Picturebrow_Loaded");
                // Shows the file at num, which is 0 at start. An empty folder or an unreadable
                // file is logged inside GetImgUrl.
                GetImgUrl();
                // BeginInvoke queues the thumbnail building on the window's dispatcher, to run
                // after this Loaded handler returns; that building reads ActualWidth.
                _Picturebrow.Dispatcher.BeginInvoke(new Action(SetImgUrl));
            }
            catch
            {
            }
        }

        /// <summary>
        /// 设置缩略图下边的图片
        /// </summary>
        private void SetImgUrl()
        {
            try
            {
                // Listed and sorted exactly as in GetImgUrl, so the thumbnail index n and the
                // field num refer to the same file.
                string[] str = Directory.GetFiles(dicpath, "*.png");
                str = BlackboardViewModel.OrderByNum(str);
                CommonHelp.Log("获取文件个数SetImgUrl：" + str.Length);
                //设置每个图片的宽
                int imgwidth = 100;
                //计算一共有多少分（每一份有多少张小图）
                int num = (int)_Picturebrow.ActualWidth / (imgwidth + 10);
                // The local num declared above shadows the field and means thumbnails per page,
                // each taking 100 plus 10 pixels. For an 800-wide window that is 800 / 110 = 7.
                // With 23 files, 23 % 7 = 2, so there are 3 + 1 = 4 pages. A window under 110 wide
                // gives 0, and the modulo then throws DivideByZeroException, which the catch below
                // logs.
                PageWidth = _Picturebrow.ActualWidth;

                //总数除以每份个数，计算总页数
                //(文件个数除以每页显示个数)如果没有余数则直接除，如果有余数则+1
                MaxPageIndex = str.Length % num == 0
                    ? str.Length / num : (str.Length / num) + 1;
                // An empty folder gives 0 pages and no panels, while paging still starts at 1.
                CurrentPageIndex = 1;
                #region 数据初始化

                // n is the global file index and carries on across pages; it grows only when a
                // thumbnail is added.
                int n = 0;
                for (int i = 1; i <= MaxPageIndex; i++)
                {
                    sp = new StackPanel();                                              // 一个StackPanel
                    sp.Orientation = Orientation.Horizontal;     // 水平方向为Horizontal.默认为vertical(垂直方向).
                    sp.VerticalAlignment = VerticalAlignment.Center;                       // Sp居中显示
                    sp.Name = "warpPanel" + i.ToString();
                    // Each page is exactly one window wide, so one page step in PageMove is
                    // PageWidth.
                    sp.Width = _Picturebrow.ActualWidth;                                   //设置容器的宽
                    // 样式初始化

                    int num1 = i * num;
                    // Page i holds indexes num2 up to num1 - 1; with 7 per page, page 2 takes 7 to
                    // 13.
                    int num2 = (i - 1) * num;
                    // j only bounds the loop, while n does the indexing. The loop stops at num1
                    // through the break or, on the last page, once n reaches str.Length.
                    for (int j = 0; j < str.Length; j++)
                    {
                        if (n == num1)
                            break;
                        if (n >= num2 && n < num1 && n < str.Length)
                        {
                            Border border = new Border();
                            border.MouseEnter += new MouseEventHandler(border_MouseEnter);
                            border.MouseLeave += new MouseEventHandler(border_MouseLeave);

                            Image I = new Image();

                            I.Width = imgwidth;
                            I.Height = imgwidth;
                            I.Margin = new Thickness(5);
                            I.Source = GetImgObj(str[n]);
                            // The tooltip is the file name between the last backslash and the last
                            // dot; a file named 3.png shows 3.
                            string filename1 = str[n].Substring((str[n].LastIndexOf("\\")) + 1);
                            string filename = filename1.Substring(0, filename1.LastIndexOf("."));
                            I.ToolTip = filename;
                            // The global index, read back by image_MouseLeftButtonDown to choose
                            // the large image.
                            I.Tag = n;
                            I.MouseLeftButtonDown += new MouseButtonEventHandler(image_MouseLeftButtonDown);
                            border.Child = I;
                            sp.Children.Add(border);
                            n++;
                        }
                        else
                        {
                            continue;
                        }
                    }

                    _Picturebrow.MainSp.Children.Add(sp);
                }

                NavigationPanelTranslateTransform = new TranslateTransform();
                foreach (FrameworkElement fe in _Picturebrow.MainSp.Children)
                {
                    fe.RenderTransform = NavigationPanelTranslateTransform;                     //设置初始样式
                }
                #endregion
            }
            catch (Exception ex)
            {
                CommonHelp.Log("黑板设置图片", ex);
            }
        }

        #region 事件

        /// <summary>
        /// Monitor locks are re-entrant, so PageMove locking again inside Previousclick or
        /// Nextclick on the same thread does not block.
        /// </summary>
        static object objLock = new object();

        private void border_MouseLeave(object sender, MouseEventArgs e)
        {
            Border bd = sender as Border;
            // Clears the hover glow that border_MouseEnter set.
            bd.Effect = null;
        }

        private void border_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Border bd = sender as Border;
                DropShadowEffect myDropShadowEffect = ImgEffect();
                bd.Effect = myDropShadowEffect;                       //设置阴影效果
            }
            catch
            {
            }
        }

        private void image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            // Stores the clicked thumbnail's index in num, which GetImgUrl uses to pick
            // the file.
            num = Convert.ToInt32(img.Tag);
            // GetImgUrl lists the folder again. If files changed since the thumbnails were built,
            // the index may name another file or fall out of range, which is logged.
            GetImgUrl();
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        private BitmapImage GetImgObj(string fileName)
        {
            BitmapImage imgBitmap = null;
            try
            {
                // The whole file is read into memory and its stream closed before decoding, so the
                // file handle is released at once.
                FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(fileStream);
                FileInfo fileInfo = new FileInfo(fileName);
                byte[] bytes = binaryReader.ReadBytes((int)fileInfo.Length);
                binaryReader.Close();
                binaryReader = null;
                fileStream.Close();
                fileStream = null;
                imgBitmap = new BitmapImage();
                imgBitmap.BeginInit();
                imgBitmap.StreamSource = new MemoryStream(bytes);
                imgBitmap.EndInit();
                return imgBitmap;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取图片", ex);
                // Returns whatever was built so far: null if reading failed, or the unfinished
                // bitmap if decoding failed.
                return imgBitmap;
            }
        }

        /// <summary>
        /// 获取图片地址
        /// </summary>
        private void GetImgUrl()
        {
            try
            {
                // Re-lists and re-sorts the folder on every call rather than caching, then picks
                // the file at the field num.
                string[] str = Directory.GetFiles(dicpath, "*.png");
                str = BlackboardViewModel.OrderByNum(str);
                CommonHelp.Log("获取文件个数：" + str.Length);
                length = str.Length;
                // A num past the end, or an empty folder, throws here and is logged by the catch,
                // leaving the current image in place.
                FileStream fileStream = new FileStream(str[num], FileMode.Open, FileAccess.Read);
                BinaryReader binaryReader = new BinaryReader(fileStream);
                FileInfo fileInfo = new FileInfo(str[num]);
                byte[] bytes = binaryReader.ReadBytes((int)fileInfo.Length);
                binaryReader.Close();
                binaryReader = null;
                fileStream.Close();
                fileStream = null;
                BitmapImage imgBitmap = new BitmapImage();
                imgBitmap.BeginInit();
                imgBitmap.StreamSource = new MemoryStream(bytes);
                imgBitmap.EndInit();
                _Picturebrow.img.Source = imgBitmap;
            }
            catch (Exception ex)
            {
                CommonHelp.Log("获取图片", ex);
            }
        }

        private void PreviousMouse()
        {
            // The arrow hover handlers only add or clear the same glow on the arrow images; any
            // exception is swallowed.
            try
            {
                DropShadowEffect myDropShadowEffect = ImgEffect();
                _Picturebrow.imgprev.Effect = myDropShadowEffect;
            }
            catch
            {
            }
        }

        private void PreviousLeave()
        {
            try
            {
                _Picturebrow.imgprev.Effect = null;
            }
            catch
            {
            }
        }

        private void NextMouse()
        {
            try
            {
                DropShadowEffect myDropShadowEffect = ImgEffect();
                _Picturebrow.imgNex.Effect = myDropShadowEffect;
            }
            catch
            {
            }
        }

        private void NextLeave()
        {
            try
            {
                _Picturebrow.imgNex.Effect = null;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 图片效果
        /// </summary>
        private static DropShadowEffect ImgEffect()
        {
            DropShadowEffect myDropShadowEffect = new DropShadowEffect();
            // ShadowDepth 0 puts the shadow straight behind the element, so it shows as an even
            // black halo of blur radius 6 rather than an offset shadow, and Direction has no
            // visible effect.
            myDropShadowEffect.ShadowDepth = 0;
            myDropShadowEffect.RenderingBias = RenderingBias.Performance;
            myDropShadowEffect.Color = Colors.Black;
            myDropShadowEffect.Direction = 0;
            myDropShadowEffect.Opacity = 1;
            myDropShadowEffect.BlurRadius = 6.0;
            return myDropShadowEffect;
        }

        /// <summary>
        /// 上一张图的事件
        /// </summary>
        private void Previousclick()
        {
            lock (objLock)
            {
                // On the first page the arrow only gets an end-of-list tooltip and nothing moves.
                if (CurrentPageIndex == 1)
                {
                    _Picturebrow.imgprev.ToolTip = "已是首页";
                    return;
                }
                PageMove(1, CurrentPageIndex - 1);
            }
            
        }

        /// <summary>
        /// 图片的切换动画效果
        /// </summary>
        /// <param name="i">切换方向 1上一个，2下一个</param>
        /// <param name="page">切换动作</param>
        private void PageMove(int i, int page)
        {
            // Direction 1 moves back and 2 moves forward, each by PageWidth times the page gap.
            // With PageWidth 800 on page 3, X is -1600. Going back to page 2 gives toX = -1600 +
            // 800 = -800, and going forward to page 4 gives -2400.
            lock (objLock)
            {
                #region 方法体
                // X is a whole multiple of PageWidth only when the strip is at rest, so clicks
                // during the 300 ms animation are dropped. A positive X shift moves the strip
                // right, bringing the earlier page into view.
                double X = NavigationPanelTranslateTransform.X;
                //获取滚动条当前的位置
                if (X % PageWidth != 0)
                    return; double toX = 0; if (i == 1)
                {
                    //假设移动距离为图片占整个容器的宽+间隔
                    //做加法，让图片往左边滚动
                    //page为点击的页数-当前页数
                    toX = X + PageWidth * Math.Abs(page - CurrentPageIndex);
                }
                else if (i == 2)
                {
                    //做减法，让图片往右边滚动
                    toX = X - PageWidth * Math.Abs(page - CurrentPageIndex);
                }
                // 移动的时长为300毫秒
                var offsetAnimation = new DoubleAnimation(X, toX, TimeSpan.FromMilliseconds(300));
                // CurrentPageIndex changes only when the animation ends. The gap is worked out
                // then from the unchanged index, so for these callers it moves by exactly one
                // page.
                offsetAnimation.Completed += (o1, e1) =>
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

                //动画开始执行
                NavigationPanelTranslateTransform.BeginAnimation(TranslateTransform.XProperty, offsetAnimation);
                #endregion
            }
            
            
        }

        /// <summary>
        /// 下一张图片
        /// </summary>
        private void Nextclick()
        {
            lock (objLock)
            {
                // On the last page the arrow only gets an end-of-list tooltip and nothing moves.
                if (CurrentPageIndex == MaxPageIndex)
                {
                    _Picturebrow.imgNex.ToolTip = "已是尾页";
                    return;
                }
                PageMove(2, CurrentPageIndex + 1);
            }
        }

        /// <summary>
        /// 按住红色圈图片，进行窗口拖拽移动
        /// </summary>
        private void Windpress()
        {
            // Dragging works only after this command has run once. Each further run subscribes the
            // same handler again, so the handler is then called once per run.
            _Picturebrow.MouseLeftButtonDown += new MouseButtonEventHandler(_Picturebrow_MouseLeftButtonDown);
        }

        /// <summary>
        /// Window窗体按下左键移动功能
        /// </summary>
        private void _Picturebrow_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //按下左键窗口可移动
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                // DragMove needs the left button held down, which the check above makes sure of;
                // otherwise it throws InvalidOperationException.
                _Picturebrow.DragMove();
            }
        }

        /// <summary>
        /// 最大化窗口
        /// </summary>
        private void MaxClick()
        {
            // Maximizing does not rebuild the thumbnails, so PageWidth and the page sizes stay at
            // the width measured when they were built.
            _Picturebrow.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// 缩小窗口
        /// </summary>
        private void Border_Reduction()
        {
            _Picturebrow.WindowState = WindowState.Normal;
        }

        #endregion
    }
}
