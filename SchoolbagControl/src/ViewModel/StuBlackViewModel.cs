/*
 * Drives a student blackboard view. Command properties bound from the view run private handlers
 * that change the InkCanvas editing mode and cursor through the Ink and Curso properties, draw
 * rectangles, lines and circles, clear the board, toggle a tool panel and save a PNG snapshot. The
 * tool handlers and the mouse handlers share the IsPen, IsBrush, IsSelect and IsDrawing flags, the
 * chosen RangeType and the preview stroke st. Shapes can only be drawn after MouseDownCommand and
 * MouseMoveCommand have attached their handlers to BdCanvas1. A shape tool then clears the flags,
 * a press records the start point, each move rebuilds the preview, and MouseUpCommand commits it.
 */
using SchoolbagControl.Common;
using SchoolbagControl.Control;
using SchoolbagControl.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace SchoolbagControl.ViewModel
{
    public class StuBlackViewModel : NotificationObject
    {
        #region 变量
        /// <summary>
        /// Tag is "1" while Save has hidden the tool panel and "-1" otherwise, so the panel can be
        /// shown again after the snapshot.
        /// </summary>
        string _Tag = "-1";
        /// <summary>
        /// Every instance shares this static reference and each constructor overwrites it, so all
        /// instances work on the view passed most recently.
        /// </summary>
        public static View.StuBlackboard _StuBlackboard;
        private string _Title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 标记
        /// </summary>
        public string Tag
        {
            get { return _Tag; }
            set
            {
                _Tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        private InkCanvasEditingMode _Ink;
        /// <summary>
        /// 笔模式
        /// </summary>
        public InkCanvasEditingMode Ink
        {
            get { return _Ink; }
            set
            {
                _Ink = value;
                RaisePropertyChanged("Ink");
            }
        }

        /// <summary>
        /// Backing field for Curso; the property and the name sent in its notification are both
        /// "Curso", which is the name bindings must use.
        /// </summary>
        private Cursor _Cursors;
        /// <summary>
        /// 光标
        /// </summary>
        public Cursor Curso
        {
            get { return _Cursors; }
            set
            {
                _Cursors = value;
                RaisePropertyChanged("Curso");
            }
        }

        /// <summary>
        /// IsDrawing becomes true on a press that starts a shape and false again on mouse up or
        /// when the pen or eraser is chosen.
        /// </summary>
        private bool IsDrawing;
        private bool IsBrush;
        /// <summary>
        /// Pen mode is the starting state, so a press does not start a shape until a shape tool
        /// clears the flags.
        /// </summary>
        private bool IsPen = true;
        private bool IsSelect;

        /// <summary>
        /// type decides which stroke class the move handler builds; st is the preview stroke of the
        /// current drag, removed and rebuilt on every move.
        /// </summary>
        private RangeType type;
        private Stroke st;
        /// <summary>
        /// mouseLeftDownPoint is the drag start recorded on press; currentPoint is the latest
        /// pointer position relative to the InkCanvas.
        /// </summary>
        Point mouseLeftDownPoint;
        Point currentPoint;
        #endregion

        /// <summary>
        /// EventInit can run before the view is stored because the command lambdas only read
        /// _StuBlackboard when they are executed.
        /// </summary>
        public StuBlackViewModel(StuBlackboard stu)
        {
            EventInit();
            _StuBlackboard = stu;
        }

        private void EventInit()
        {
            // Each ?? keeps a command that is already assigned, so calling EventInit again does
            // not replace bound commands.
            SaveCommand = SaveCommand ?? new RelayCommand(() =>
            {
                Save();
            });

            CancelCommand = CancelCommand ?? new RelayCommand(() =>
            {
                Cancel();
            });

            ChalkCommand = ChalkCommand ?? new RelayCommand(() =>
            {
                Chalk();
            });

            BoardbrushCommand = BoardbrushCommand ?? new RelayCommand(() =>
            {
                Blackboardbrush();
            });

            BoardclearCommand = BoardclearCommand ?? new RelayCommand(() =>
            {
                Blackboardclear();
            });

            SaveshowCommand = SaveshowCommand ?? new RelayCommand(() =>
            {
                Saveshow();
            });


            ToolsCommand = ToolsCommand ?? new RelayCommand(() =>
            {
                Tools();
            });

            ToolsCloseCommand = ToolsCloseCommand ?? new RelayCommand(() =>
            {
                ToolsClose();
            });

            ColorsetingCommand = ColorsetingCommand ?? new RelayCommand(() =>
            {
                Colorseting();
            });

            RangestankCommand = RangestankCommand ?? new RelayCommand(() =>
            {
                Rangestank();
            });

            LinestankCommand = LinestankCommand ?? new RelayCommand(() =>
            {
                Linestank();
            });

            CirclestankCommand = CirclestankCommand ?? new RelayCommand(() =>
            {
                Circlestank();
            });

            SelectstankCommand = SelectstankCommand ?? new RelayCommand(() =>
            {
                Selectstank();
            });

            MouseMoveCommand = MouseMoveCommand ?? new RelayCommand(() =>
            {
                MouseMove();
            });

            MouseUpCommand = MouseUpCommand ?? new RelayCommand(() =>
            {
                MouseUp();
            });

            MouseDownCommand = MouseDownCommand ?? new RelayCommand(() =>
            {
                MouseDown();
            });

            ReturnCommand = ReturnCommand ?? new RelayCommand(() =>
            {
                Return();
            });


            LoadedCommand = LoadedCommand ?? new RelayCommand(() =>
            {
                Loaded();
            });
        }

        #region 初始化命令
        /// <summary>
        /// 保存
        /// </summary>
        public RelayCommand SaveCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand CancelCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 粉笔
        /// </summary>
        public RelayCommand ChalkCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 板刷
        /// </summary>
        public RelayCommand BoardbrushCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 黑板清除
        /// </summary>
        public RelayCommand BoardclearCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 笔刷
        /// </summary>
        public RelayCommand PenBrushCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 显示保存面板
        /// </summary>
        public RelayCommand SaveshowCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 工具显示
        /// </summary>
        public RelayCommand ToolsCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 工具关闭
        /// </summary>
        public RelayCommand ToolsCloseCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 笔设置
        /// </summary>
        public RelayCommand ColorsetingCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 画矩形
        /// </summary>
        public RelayCommand RangestankCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 画直线
        /// </summary>
        public RelayCommand LinestankCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 画圆
        /// </summary>
        public RelayCommand CirclestankCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 选择
        /// </summary>
        public RelayCommand SelectstankCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        public RelayCommand MouseMoveCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        public RelayCommand MouseUpCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        public RelayCommand MouseDownCommand
        {
            get;
            set;
        }

        public RelayCommand ReturnCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 载入
        /// </summary>
        public RelayCommand LoadedCommand
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// 载入
        /// </summary>
        private void Loaded()
        {
            // Choosing the pen on load puts the canvas into ink mode with the pen cursor before
            // any tool is picked.
            PenBrush(ChangeCursor.Pen);
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void Save()
        {
            // A blank or whitespace title stops the save with a modal prompt, since the title
            // becomes the file name.
            if (string.IsNullOrWhiteSpace(Title))
            {
                WinBox winbox = new WinBox("请输入标题", "提示", 1, 1);
                winbox.ShowDialog();
                return;
            }
            try
            {
                //保存前把面板关闭  截完图再显示
                _StuBlackboard.gd.Visibility = Visibility.Collapsed;
                //截前关闭保存面板
                _StuBlackboard.TitleCanvas.Visibility = Visibility.Collapsed;
                // The image goes under the resource path's Blackboard folder, named as the title
                // plus .png. FileMode.Create overwrites an earlier save with the same title.
                string filePath = CommonHelp.MyResousePath + "\\Blackboard\\";
                filePath = filePath + "\\" + Title + ".png";
                // The tool panel is hidden so it is not captured, and Tag records that it must be
                // shown again afterwards.
                if (_StuBlackboard.tools.Visibility == Visibility.Visible)
                {
                    _StuBlackboard.tools.Visibility = Visibility.Hidden;
                    Tag = "1";
                    //工具面板
                }
                FileStream fs = new FileStream(filePath, FileMode.Create);
                // The whole view is rendered at 96 DPI in premultiplied 32-bit color, at
                // ActualWidth by ActualHeight truncated to whole pixels; for example, 1024.6 by
                // 768.4 gives a 1024 by 768 image.
                RenderTargetBitmap dd = new RenderTargetBitmap((int)_StuBlackboard.ActualWidth, (int)_StuBlackboard.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                dd.Render(_StuBlackboard);
                BitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(dd));
                // The encoder writes one PNG frame into the stream, which is flushed and closed
                // before the panels are restored.
                encoder.Save(fs);
                fs.Flush();
                fs.Close();
                fs.Dispose();
                // Only gd is shown again here; TitleCanvas stays collapsed, so the save panel is
                // closed after a successful save.
                _StuBlackboard.gd.Visibility = Visibility.Visible;
                if (Tag == "1")
                {
                    _StuBlackboard.tools.Visibility = Visibility.Visible;
                    Tag = "-1";
                }

                // Clearing Title empties the bound title text for the next save.
                Title = null;
                // The success notice is shown without blocking (Show, not ShowDialog), so the
                // student can keep working at once.
                WinBox win = new WinBox("已经成功为您保存到资源管理", "提示", 1, 3);
                win.Show();
            }
            catch (Exception ex)
            {
                // Failures are logged, the hidden panels come back and the student is told.
                SchoolbagControl.Common.CommonHelp.Log("保存黑板", ex);
                _StuBlackboard.gd.Visibility = Visibility.Visible;
                if (Tag == "1")
                {
                    _StuBlackboard.tools.Visibility = Visibility.Visible;
                    Tag = "-1";
                }
                WinBox failBox = new WinBox("保存失败", "提示", 1, 1);
                failBox.ShowDialog();
            }


        }
        private void Cancel()
        {
            // Hides the save panel without saving; Title keeps whatever text was entered.
            _StuBlackboard.TitleCanvas.Visibility = Visibility.Collapsed;
        }

        private void Chalk()
        {
            try
            {
                // PenBrush already catches its own exceptions, so this outer catch only adds a
                // second layer; a failure leaves the previous tool active.
                PenBrush(ChangeCursor.Pen);
            }
            catch (Exception)
            {


            }
        }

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
        private void Blackboardclear()
        {

            // Removes every stroke on the board, committed shapes included.
            _StuBlackboard.BdCanvas1.Strokes.Clear();
        }
        /// <summary>
        /// Chooses between freehand ink and the eraser in PenBrush.
        /// </summary>
        private enum ChangeCursor
        {
            Pen,
            Brush

        }

        /// <summary>
        /// Selects which shape the move handler builds on each move.
        /// </summary>
        private enum RangeType
        {
            Rectangle,
            Circle,
            Line
        }

        private void PenBrush(ChangeCursor p)
        {
            try
            {
                // In pen mode the InkCanvas records freehand ink itself; IsDrawing is cleared so
                // the move handler stops building shapes.
                if (p == ChangeCursor.Pen)//画笔
                {
                    IsPen = true;
                    IsDrawing = false;
                    Ink = InkCanvasEditingMode.Ink;
                    _StuBlackboard.BdCanvas1.UseCustomCursor = true;
                    Curso = Cursors.Pen;
                }
                else if (p == ChangeCursor.Brush)//笔刷
                {
                    // In eraser mode the canvas erases by point with a 23 by 45 rectangle and no
                    // rotation. The cursor is read from imgs\brush.cur under the application base
                    // directory; if loading it throws, the settings already applied stay and Curso
                    // keeps its old value.
                    IsBrush = true;
                    IsDrawing = false;
                    _StuBlackboard.BdCanvas1.UseCustomCursor = true;
                    Ink = InkCanvasEditingMode.EraseByPoint;
                    _StuBlackboard.BdCanvas1.EraserShape = new RectangleStylusShape(23, 45, 0);
                    Curso = new Cursor(AppDomain.CurrentDomain.BaseDirectory + @"imgs\brush.cur");
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 显示保存面板
        /// </summary>
        private void Saveshow()
        {
            try
            {
                // The panel is centred before it becomes visible, then the ShowTitle storyboard
                // from the view's resources animates it. If that resource is missing, the
                // resulting exception is logged.
                SetToCenter();
                _StuBlackboard.TitleCanvas.Visibility = Visibility.Visible;
                Storyboard stroyboard = (Storyboard)_StuBlackboard.Resources["ShowTitle"];
                stroyboard.Begin();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("保存黑板界面", ex);
            }

        }
        /// <summary>
        ///保存面板居中显示
        /// </summary>
        private void SetToCenter()
        {
            try
            {
                // Centres the panel using its declared Width and Height: a 1000 by 600 view and a
                // 400 by 200 panel give Left 300 and Top 200.
                _StuBlackboard.TitleControl.SetValue(Canvas.LeftProperty, (_StuBlackboard.ActualWidth - _StuBlackboard.TitleControl.Width) / 2);
                _StuBlackboard.TitleControl.SetValue(Canvas.TopProperty, (_StuBlackboard.ActualHeight - _StuBlackboard.TitleControl.Height) / 2);
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// 工具显示
        /// </summary>
        private void Tools()
        {


            // Removing before adding keeps a single subscription, however often ToolsCommand runs.
            _StuBlackboard.Tools.MouseLeftButtonDown -= new MouseButtonEventHandler(Tools_MouseLeftButtonDown);
            _StuBlackboard.Tools.MouseLeftButtonDown += new MouseButtonEventHandler(Tools_MouseLeftButtonDown);

        }

        void Tools_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            try
            {
                Grid grid = sender as Grid;
                Thickness th = grid.Margin;
                // Keeps the clicked grid's left, right and bottom margins and sets the top so the
                // panel sits near the canvas bottom: a 700-high canvas and a 200-high panel give a
                // top of 700 - 200 + 15 = 515.
                _StuBlackboard.tools.SetValue(FrameworkElement.MarginProperty, new Thickness(th.Left, _StuBlackboard.BdCanvas1.ActualHeight - _StuBlackboard.tools.ActualHeight + 15, th.Right, th.Bottom));
                // Each click toggles the panel between Visible and Hidden; while Hidden it still
                // keeps its layout space.
                if (_StuBlackboard.tools.Visibility == Visibility.Visible)
                {
                    _StuBlackboard.tools.Visibility = Visibility.Hidden;
                }
                else
                {
                    _StuBlackboard.tools.Visibility = Visibility.Visible;
                }

            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// 工具关闭
        /// </summary>
        private void ToolsClose()
        {
            try
            {
                // Uses Hidden, the same state the toggle uses, so the next click on the tools grid
                // shows the panel again.
                _StuBlackboard.tools.Visibility = Visibility.Hidden;
            }
            catch (Exception)
            {


            }
        }

        private void MouseMove()
        {
            // The same remove-then-add pattern keeps one move handler on BdCanvas1, however often
            // the command runs.
            _StuBlackboard.BdCanvas1.PreviewMouseMove -= new MouseEventHandler(BdCanvas_PreviewMouseMove);
            _StuBlackboard.BdCanvas1.PreviewMouseMove += new MouseEventHandler(BdCanvas_PreviewMouseMove);
        }
        void BdCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                InkCanvas inkCanvas = sender as InkCanvas;
                // Nothing happens unless a press has started a shape drag; pen, eraser and select
                // modes leave IsDrawing false.
                if (IsDrawing && type == RangeType.Rectangle)//矩形画图运动
                {
                    currentPoint = e.GetPosition(inkCanvas);

                    // Five points trace the outline from the start corner and back to it: a drag
                    // from (10,20) to (40,50) gives (10,20), (10,50), (40,50), (40,20), (10,20).
                    StylusPointCollection myPoints = new StylusPointCollection();
                    myPoints.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    myPoints.Add(new StylusPoint(mouseLeftDownPoint.X, currentPoint.Y));
                    myPoints.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
                    myPoints.Add(new StylusPoint(currentPoint.X, mouseLeftDownPoint.Y));
                    myPoints.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    // The previous preview is removed before the new one is added, so the current
                    // drag has only one preview on the canvas.
                    if (st != null)
                    {
                        _StuBlackboard.BdCanvas1.Strokes.Remove(st);
                    }


                    st = new customStrokef(myPoints);
                    // The shape takes the canvas default color, which Colorseting sets through
                    // DrawColor.
                    st.DrawingAttributes.Color = _StuBlackboard.BdCanvas1.DefaultDrawingAttributes.Color;
                    _StuBlackboard.BdCanvas1.Strokes.Add(st);
                }
                else if (IsDrawing && type == RangeType.Line)//直线画图运动
                {
                    currentPoint = e.GetPosition(inkCanvas);

                    // A line keeps only the start point and the current point; customStroke draws
                    // between them.
                    StylusPointCollection myPoints = new StylusPointCollection();
                    myPoints.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    myPoints.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
                    if (st != null)
                    {
                        _StuBlackboard.BdCanvas1.Strokes.Remove(st);
                    }

                    st = new customStroke(myPoints);
                    st.DrawingAttributes.Color = _StuBlackboard.BdCanvas1.DefaultDrawingAttributes.Color;
                    _StuBlackboard.BdCanvas1.Strokes.Add(st);
                }
                else if (IsDrawing && type == RangeType.Circle)//圆形画图运动
                {
                    currentPoint = e.GetPosition(inkCanvas);

                    // For a circle the first point is the centre and the second lies on the edge;
                    // cicleStroke derives the radius from them.
                    StylusPointCollection myPoints = new StylusPointCollection();
                    myPoints.Add(new StylusPoint(mouseLeftDownPoint.X, mouseLeftDownPoint.Y));
                    myPoints.Add(new StylusPoint(currentPoint.X, currentPoint.Y));
                    if (st != null)
                    {
                        _StuBlackboard.BdCanvas1.Strokes.Remove(st);
                    }

                    st = new cicleStroke(myPoints) { };
                    st.DrawingAttributes.Color = _StuBlackboard.BdCanvas1.DefaultDrawingAttributes.Color;
                    _StuBlackboard.BdCanvas1.Strokes.Add(st);
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 鼠标起来搞
        /// </summary>
        private void MouseUp()
        {
            try
            {
                // In shape mode the preview is swapped for its clone, so the finished shape on the
                // canvas is a separate object from st. In select or eraser mode no swap happens.
                if (st != null && (!IsSelect && !IsBrush))//选择不能清
                {
                    _StuBlackboard.BdCanvas1.Strokes.Remove(st);
                    _StuBlackboard.BdCanvas1.Strokes.Add(st.Clone());
                }

                // Clearing IsDrawing stops mouse moves from changing the shape until the next
                // press starts a new one.
                IsDrawing = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 鼠标按下特效
        /// </summary>
        private void MouseDown()
        {
            // Attaches the press handler to BdCanvas1; until this command has run, presses never
            // start a shape.
            _StuBlackboard.BdCanvas1.PreviewMouseDown += new MouseButtonEventHandler(BdCanvas_PreviewMouseDown);
        }

        void BdCanvas_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                InkCanvas inkCanvas = sender as InkCanvas;
                // A press starts a shape only when all three mode flags are false, which
                // drawingimg sets up for the shape tools.
                if (IsBrush == false && IsPen == false && IsSelect == false)
                {
                    IsDrawing = true;
                    mouseLeftDownPoint = e.GetPosition(inkCanvas);
                }

            }
            catch (Exception)
            {


            }
        }


        /// <summary>
        /// 颜色设置
        /// </summary>
        private void Colorseting()
        {

            try
            {
                // The settings dialog is modal, and the color is read from its view model only
                // when it returns true. Stroke size goes back to 2 by 2 because only the color is
                // passed on.
                View.StylusSettings st = new View.StylusSettings();
                if (st.ShowDialog() == true)
                {
                    StylusSettingsViewModel stylus = (StylusSettingsViewModel)st.DataContext;
                    DrawColor(stylus.DrawingAttributes.Color);
                }
            }
            catch (Exception)
            {


            }
        }


        /// <summary>
        /// A new DrawingAttributes replaces the canvas defaults, so any setting not passed here
        /// returns to its DrawingAttributes default.
        /// </summary>
        private void DrawColor(Color color, double width = 2d, double height = 2d)
        {
            try
            {
                DrawingAttributes drawingAttr = new DrawingAttributes();
                drawingAttr.Width = width;
                drawingAttr.Height = height;
                drawingAttr.Color = color;
                _StuBlackboard.BdCanvas1.DefaultDrawingAttributes = drawingAttr;
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// 选择状态结束
        /// </summary>
        private void drawingimg()
        {
            try
            {
                // Clearing all three flags is what lets a press start a shape. Editing mode None
                // stops the InkCanvas from adding its own ink, so only the shape strokes appear.
                IsBrush = false;
                IsSelect = false;
                IsPen = false;
                Ink = InkCanvasEditingMode.None;
                _StuBlackboard.BdCanvas1.UseCustomCursor = true;
                Curso = Cursors.Pen;
            }
            catch (Exception)
            {


            }
        }
        /// <summary>
        /// 矩形工具
        /// </summary>
        private void Rangestank()
        {
            // Picks the rectangle for the move handler and puts the canvas into shape mode; the
            // line and circle tools below differ only in the type they set.
            type = RangeType.Rectangle;
            drawingimg();
        }
        /// <summary>
        /// 直线工具
        /// </summary>
        private void Linestank()
        {
            type = RangeType.Line;
            drawingimg();
        }
        /// <summary>
        /// 圆形工具
        /// </summary>
        private void Circlestank()
        {
            type = RangeType.Circle;
            drawingimg();

        }

        /// <summary>
        /// 选择选中
        /// </summary>
        private void Selectstank()
        {
            try
            {
                // In select mode the standard cursor replaces the custom one, and IsSelect stops
                // presses from starting shapes and mouse up from committing.
                IsSelect = true;
                IsBrush = false;
                IsPen = false;
                _StuBlackboard.BdCanvas1.UseCustomCursor = false;
                Ink = InkCanvasEditingMode.Select;
            }
            catch (Exception)
            {


            }


        }
        /// <summary>
        /// 贴到老师白板显示
        /// </summary>
        private void ShowShare()
        {
            try
            {
                // Opens the share page modally; failures are logged rather than shown to the
                // student.
                SharePageBBord page = new SharePageBBord();
                page.ShowDialog();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("上传黑板", ex);
            }

        }

        private void Return()
        {
            // Goes back by calling a member of the cached main page.
            DataCacheHelper.CurrentMainPage2.HieBlackBorad1();
        }


        #region 矩形
        /// <summary>
        ///      矩形
        /// </summary>
        public class customStrokef : Stroke
        {
            public customStrokef(StylusPointCollection pts)
                : base(pts)
            {
                StylusPoints = pts;
            }

            /// <summary>
            /// Draws only the outline, with no fill, in the stroke's color, using a new Pen whose
            /// default thickness is 1.
            /// </summary>
            protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
            {
                if (drawingContext == null)
                {
                    throw new ArgumentNullException("drawingContext");
                }

                if (null == drawingAttributes)
                {
                    throw new ArgumentNullException("drawingAttributes");
                }

                Color color = new Color();
                color = drawingAttributes.Color;

                drawingAttributes = drawingAttributes.Clone();

                SolidColorBrush brush = new SolidColorBrush(color);
                // Freezing makes the brush immutable, so WPF can render it without tracking
                // changes.
                brush.Freeze();
                Pen pen = new Pen();
                pen.Brush = brush;

                drawingContext.DrawRectangle
                    (
                         null
                        , pen
                        , new Rect(GetTheLeftTopPoint(), GetTheRightBottomPoint())
                    );
            }
            /// <summary>
            ///    获取最左边
            /// </summary>
            /// <returns></returns>
            private Point GetTheLeftTopPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                // Starts from the largest double, so the first point always replaces the
                // candidate; after that, a point replaces it when either coordinate is smaller.
                // For (10,20), (10,50), (40,50), (40,20), (10,20) the result is (10,20).
                StylusPoint pL = new StylusPoint(double.MaxValue, double.MaxValue);
                foreach (StylusPoint p in StylusPoints)
                {
                    if (p.X < pL.X || p.Y < pL.Y)
                    {
                        pL = p;
                    }
                }
                return pL.ToPoint();
            }
            /// <summary>
            /// 获取最右边
            /// </summary>
            /// <returns></returns>
            private Point GetTheRightBottomPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                // Starts at (0,0) and takes any point with a larger X or Y. For the same five
                // points it moves to (10,20), then (10,50), then (40,50), and stays there, so the
                // rectangle spans (10,20) to (40,50).
                StylusPoint pR = new StylusPoint(0, 0);
                foreach (StylusPoint p in StylusPoints)
                {
                    if (p.X > pR.X || p.Y > pR.Y)
                    {
                        pR = p;
                    }
                }
                return pR.ToPoint();
            }
        }
        /// <summary>
        ///     直线
        /// </summary>
        public class customStroke : Stroke
        {
            public customStroke(StylusPointCollection pts)
                : base(pts)
            {
                StylusPoints = pts;
            }

            protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
            {
                if (drawingContext == null)
                {
                    throw new ArgumentNullException("drawingContext");
                }

                if (null == drawingAttributes)
                {
                    throw new ArgumentNullException("drawingAttributes");
                }

                Color color = new Color();
                color = drawingAttributes.Color;

                drawingAttributes = drawingAttributes.Clone();

                SolidColorBrush brush = new SolidColorBrush(color);
                brush.Freeze();
                // The line is drawn 1 unit wide whatever width the stroke's attributes give.
                Pen pen = new Pen(brush, 1);
                drawingContext.DrawLine
                    (
                     pen, GetTheLeftTopPoint(),
                     GetTheRightBottomPoint()
                    );
            }
            /// <summary>
            ///    左起始坐标
            /// </summary>
            /// <returns></returns>
            private Point GetTheLeftTopPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                // Any finite point is below double.MaxValue, so this returns the first stylus
                // point, which is the drag start.
                StylusPoint pL = new StylusPoint(double.MaxValue, double.MaxValue);
                StylusPoint p = StylusPoints[0];
                if (p.X < pL.X || p.Y < pL.Y)
                {
                    pL = p;
                }
                return pL.ToPoint();
            }
            /// <summary>
            /// 右结束坐标
            /// </summary>
            /// <returns></returns>
            private Point GetTheRightBottomPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                // Works like the start-point method but reads index 1, so it returns the current
                // pointer position; fewer than two points throws.
                StylusPoint pR = new StylusPoint(double.MaxValue, double.MaxValue);
                StylusPoint p = StylusPoints[1];
                if (p.X < pR.X || p.Y < pR.Y)
                {
                    pR = p;
                }
                return pR.ToPoint();
            }
        }
        /// <summary>
        ///  圆形
        /// </summary>
        public class cicleStroke : Stroke
        {
            public cicleStroke(StylusPointCollection pts)
                : base(pts)
            {
                StylusPoints = pts;
            }

            protected override void DrawCore(DrawingContext drawingContext, DrawingAttributes drawingAttributes)
            {
                if (drawingContext == null)
                {
                    throw new ArgumentNullException("drawingContext");
                }

                if (null == drawingAttributes)
                {
                    throw new ArgumentNullException("drawingAttributes");
                }

                Color color = new Color();
                color = drawingAttributes.Color;

                drawingAttributes = drawingAttributes.Clone();

                SolidColorBrush brush = new SolidColorBrush(color);
                brush.Freeze();

                // The ellipse is centred on the drag start with equal radii, so it is a circle
                // whose edge passes through the current point.
                drawingContext.DrawEllipse(null, new Pen(brush, 1), GetTheLeftTopPoint(), GetTheRightBottomPoint(), GetTheRightBottomPoint());
            }
            /// <summary>
            /// 左上角
            /// </summary>
            /// <returns></returns>
            private Point GetTheLeftTopPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                StylusPoint pL = new StylusPoint(double.MaxValue, double.MaxValue);
                StylusPoint p = StylusPoints[0];
                if (p.X < pL.X || p.Y < pL.Y)
                {
                    pL = p;
                }
                return pL.ToPoint();
            }
            /// <summary>
            /// 右下角
            /// </summary>
            /// <returns></returns>
            private double GetTheRightBottomPoint()
            {
                if (null == StylusPoints)
                {
                    throw new System.ArgumentNullException("StylusPoints");
                }
                StylusPoint pR = new StylusPoint(0, 0);
                double radius;
                StylusPoint s = StylusPoints[0];
                // The radius is the straight-line distance between the two points: from (100,100)
                // to (130,140) it is the square root of 30 squared plus 40 squared, which is 50.
                radius = Math.Pow(s.X - StylusPoints[1].X, 2) + Math.Pow(StylusPoints[0].Y - StylusPoints[1].Y, 2);

                return Math.Sqrt(radius);
            }
        }


        #endregion
    }
}
