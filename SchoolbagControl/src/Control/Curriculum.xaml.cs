/*
 * Weekly timetable control. Lesson names are kept in ckb.xml under an Attr folder in the user's
 * Personal folder and shown as coloured cells in WeekGrid. On Loaded it reads the file, builds one
 * Border per cell with its stored text, and fills the subject ComboBox. Double-clicking a cell
 * stores its row-column key in CurrentValue and shows the edit dialog. Saving writes the chosen
 * subject to element ID<row>-<col>, hides the dialog, removes the generated cells and rebuilds
 * them from the file.
 */
using SchoolbagControl.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.IO;
using System.Xml;

namespace SchoolbagControl.Control
{
    public partial class Curriculum : UserControl
    {
        /// <summary>
        /// Holds the last TextBox that btn_MouseLeftButtonDown handled.
        /// </summary>
        private TextBox box;
        /// <summary>
        /// Read and cleared by Button_Eidt; the save prompt appears only while this is true.
        /// </summary>
        private bool bl;

        /// <summary>
        /// 课程表数据集
        /// </summary>
        private XmlNodeList nodelist { get; set; }
        /// <summary>
        /// Folder that holds ckb.xml. It is set once in the constructor and created there if it is
        /// missing.
        /// </summary>
        private string Path { get; set; }

        /// <summary>
        /// 状态 编辑中/未编辑
        /// </summary>
        string state = "managing";
        public Curriculum()
        {
            InitializeComponent();
            // DoNotVerify returns the Personal folder path without checking that it exists; the
            // Attr subfolder is then created if absent.
            Path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify) + " \\Attr\\";
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path);
            }
            // Data and cells are built on Loaded rather than here. InitXml must run before InitUI,
            // because cell text is read from nodelist.
            this.Loaded += new RoutedEventHandler(Curriculum_Loaded);
        }

        void Curriculum_Loaded(object sender, RoutedEventArgs e)
        {
            InitXml();
            InitUI();
            InitComboBox();
        }

        /// <summary>
        /// 初始化课程表数据xml
        /// </summary>
        void InitXml()
        {
            try
            {
                // Without the file, nodelist stays null and every cell shows the placeholder text.
                if (File.Exists(Path + "/ckb.xml"))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null XmlResolver stops the load from resolving external resources such as
                    // DTDs.
                    doc.XmlResolver = null;
                    doc.Load(Path + "/ckb.xml");
                    // The root element must be KCB. If it is missing, xn is null, the ChildNodes
                    // access throws, the catch logs it, and nodelist keeps its previous value.
                    XmlNode xn = doc.SelectSingleNode("/KCB");
                    nodelist = xn.ChildNodes;
                }
            }
            catch(Exception ex)
            {
                CommonHelp.Log("初始化课程表xml", ex);
            }
        }

        /// <summary>
        /// 初始化课程表界面
        /// </summary>
        void InitUI()
        {
            try
            {
                // Rows 1–8 except row 5, and columns 2–8, give 7 × 7 = 49 generated cells. Rows 0
                // and 5 and columns 0–1 get none.
                for (int i = 1; i <= 8; i++)
                {
                    if (i != 5)
                    {
                        for (int j = 2; j <= 8; j++)
                        {
                            // Row 3, column 4 gives the key 3-4. It becomes the Tag and, with ID
                            // in front, the XML element name ID3-4.
                            string id = i + "-" + j;
                            //生成课程表控件
                            Border border = new Border();
                            border.Width = 65;
                            border.Margin = new Thickness(5, 0, 0, 0);
                            border.Height = 33;
                            border.HorizontalAlignment = HorizontalAlignment.Center;
                            border.BorderThickness = new Thickness(1);
                            border.Cursor = Cursors.Hand;
                            // Colour depends only on the column, so every cell in a column shares
                            // one colour; columns 4 and 6 get the same orange.
                            if (j == 1)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(170, 157, 201));
                            }
                            else if (j == 2)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(141, 208, 227));
                            }
                            else if (j == 3)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(169, 201, 131));
                            }
                            else if (j == 4)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(245, 200, 109));
                            }
                            else if (j == 5)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(245, 186, 208));
                            }
                            else if (j == 6)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(245, 200, 109));
                            }
                            else if (j == 7)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(137, 165, 140));
                            }
                            else if (j == 8)
                            {
                                border.Background = new SolidColorBrush(Color.FromRgb(170, 157, 201));
                            }
                            border.Tag = id;
                            // Only the mouse handler reacts, and only to double clicks. The two
                            // touch handlers attached below have empty bodies.
                            border.MouseLeftButtonDown += new MouseButtonEventHandler(border_MouseLeftButtonDown);
                            border.PreviewTouchDown += new EventHandler<TouchEventArgs>(border_TouchDown);
                            border.PreviewTouchUp += new EventHandler<TouchEventArgs>(border_PreviewTouchUp);
                            Grid.SetRow(border, i);
                            Grid.SetColumn(border, j);

                            TextBlock textblock = new TextBlock();
                            String value = InitCKBValue(id);
                            // A null or empty entry shows the placeholder in the cell, while the
                            // tooltip gets the raw value, which may be null.
                            textblock.Text = String.IsNullOrEmpty(value) ? "暂无" : value;
                            textblock.FontFamily = new FontFamily("Microsoft YaHei");
                            textblock.FontSize = 12;
                            textblock.Foreground = new SolidColorBrush(Colors.White);
                            textblock.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                            textblock.HorizontalAlignment = HorizontalAlignment.Center;
                            border.Child = textblock;

                            // The tooltip is a 100×70 box holding the same text, so it can be read
                            // at a larger size than the 65×33 cell.
                            Border b = new Border();
                            b.Width = 100;
                            b.Height = 70;
                            b.Background = new SolidColorBrush(Color.FromRgb(170, 157, 201));
                            TextBlock tb = new TextBlock();
                            tb.Text = value;
                            b.Child = tb;
                            border.ToolTip = b;

                            WeekGrid.Children.Add(border);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                CommonHelp.Log("初始化控件", ex);
            }
        }

        /// <summary>
        /// Linear scan for the first child whose element name is ID plus the key; for example, key
        /// 2-3 looks for ID2-3. Returns null when nodelist is null or no child matches.
        /// </summary>
        private String InitCKBValue(String id)
        {
            String value = null;
            if (nodelist == null)
            {
                return value;
            }
            foreach (XmlNode n in nodelist)
            {
                if (n.Name == ("ID" + id))
                {
                    value = n.InnerText;
                    break;
                }
            }
            return value;
        }

        /// <summary>
        /// Adds a fixed list of 14 subjects and preselects the first, so the save check on empty
        /// text passes unless the user clears the box.
        /// </summary>
        void InitComboBox()
        {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "语文";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "数学";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "英语";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "历史";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "地理";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "政治";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "生物";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "化学";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "物理";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "体育";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "音乐";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "美术";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "计算机";
            title.Items.Add(item);
            item = new ComboBoxItem();
            item.Content = "劳动";
            title.Items.Add(item);
            title.SelectedIndex = 0;
        }

        /// <summary>
        /// 编辑更新显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks the children of the clicked button's StackPanel. TextBlocks are shown;
            // TextBoxes are hidden and their text appears in a modal box; Buttons, including the
            // sender, are hidden. Types are compared exactly, so derived types match no branch.
            Button c_btn = sender as Button;
            StackPanel parent = c_btn.Parent as StackPanel;
            foreach (var item in parent.Children)
            {
                if (item.GetType() == typeof(TextBlock))
                {
                    TextBlock c_txt = item as TextBlock;
                    c_txt.Visibility = Visibility.Visible;
                }
                else if (item.GetType() == typeof(TextBox))
                {
                    box = item as TextBox;
                    box.Visibility = Visibility.Collapsed;
                    WinBox winbox = new WinBox(box.Text.ToString(), "提示", (int)WinBoxIcon.Info, (int)WinBoxButton.OKCancel, "确 定", "取 消", 61, 61);
                    winbox.ShowDialog();
                }
                else if (item.GetType() == typeof(Button))
                {
                    Button c_btn2 = item as Button;
                    c_btn2.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 编辑更新值得改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbox_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox item  =e.Source as TextBox;
        }

        /// <summary>
        /// 弹出框
        /// </summary>
        public void SetToCenter()
        {
            // Centres TitleControl within this control. With Width 800 and a TitleControl Width of
            // 300, Left becomes (800 − 300) / 2 = 250. Both controls need explicit sizes; unset
            // sizes are NaN, and so is the result.
            TitleControl.SetValue(Canvas.LeftProperty, (this.Width - TitleControl.Width) / 2);
            TitleControl.SetValue(Canvas.TopProperty, (this.Height - TitleControl.Height) / 2);
        }

        /// <summary>
        /// Row-column key of the cell being edited. It is set on double-click and read when saving.
        /// </summary>
        private String CurrentValue { get; set; }

        private void showAnmi()
        {
            // Position is recomputed before each show, so size changes since the last show are
            // applied.
            SetToCenter();
            TitleCanvas.Visibility = Visibility.Visible;
            Storyboard sb = (Storyboard)Resources["ShowTitle"];
            sb.Begin();
        }

        private void hideAnmi()
        {
            Storyboard sb = (Storyboard)Resources["HideTitle"];
            sb.Begin();
            // Re-enables every grid child other than TitleCanvas and removes its effect.
            foreach (UIElement ele in WeekGrid.Children)
            {
                if (ele != this.TitleCanvas)
                {
                    ele.IsEnabled = true;
                    ele.Effect = null;
                }
            }
            // The canvas is collapsed right after HideTitle starts, not when that storyboard
            // completes.
            TitleCanvas.Visibility = Visibility.Collapsed;
        }

        void border_PreviewTouchUp(object sender, TouchEventArgs e)
        {
        }

        void border_TouchDown(object sender, TouchEventArgs e)
        {
        }

        void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click opens the editor; single clicks do nothing.
            if (e.ClickCount == 2)
            {
                Border border = sender as Border;
                // The Tag holds the key set in InitUI, such as 2-3.
                CurrentValue = border.Tag.ToString();
                showAnmi();
            }
        }

        private void Close(object sender, MouseButtonEventArgs e)
        {
            // Closing is handed to MainPage.CurrentPage.CommHide.
            MainPage.CurrentPage.CommHide();
        }

        /// <summary>
        /// 点击更新课程表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Eidt(object sender, MouseButtonEventArgs e)
        {
            if (bl) 
            {
                bl = false;
                WinBox winbox = new WinBox("保存编辑", "提示", (int)WinBoxIcon.Info, (int)WinBoxButton.OKCancel, "确 定", "取 消", 61, 61);
                winbox.ShowDialog();
            }

        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A blank subject stops the save and shows a prompt instead.
                if (String.IsNullOrEmpty(title.Text.Trim()))
                {
                    WinBox winbox = new WinBox("请选择科目", "提示", (int)WinBoxIcon.Info, (int)WinBoxButton.OKCancel, "确 定", "取 消", 61, 61);
                    winbox.ShowDialog();
                    return;
                }
                String fileName = Path + "/ckb.xml";
                // A missing file is first created with an empty KCB root, so the load below has a
                // document to parse.
                if (!File.Exists(fileName))
                {
                    using (StreamWriter sw = File.CreateText(fileName))
                    {
                        sw.WriteLine("<KCB></KCB>");
                    }
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlNode xn = doc.SelectSingleNode("/KCB");
                // The absolute path /KCB/ID<key> looks for the cell's entry. If none is found, a
                // new element is appended; otherwise its text is replaced, so repeated saves of
                // one cell update a single element instead of adding more.
                XmlNode xn1 = xn.SelectSingleNode("/KCB/ID" + CurrentValue);
                if (xn1 == null)
                {
                    XmlNode elem = doc.CreateNode(XmlNodeType.Element, "ID" + CurrentValue, null);
                    elem.InnerText = title.Text.Trim();
                    xn.AppendChild(elem);
                }
                else
                {
                    xn1.InnerText = title.Text.Trim();
                }
                // Saved before the rebuild, because InitXml rereads this file.
                doc.Save(fileName);

                hideAnmi();
                
                // Keeps the first 17 children and removes everything after them before InitUI adds
                // its 49 cells again. The 17 must equal the number of children present before the
                // first InitUI; otherwise rebuilt cells pile up or fixed content is lost.
                WeekGrid.Children.RemoveRange(17, WeekGrid.Children.Count - 17);
                InitXml();
                InitUI();
            }
            catch(Exception ex)
            {
                CommonHelp.Log("更新课程表", ex);
            }
        }

        /// <summary>
        /// 关闭编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_PreviewMouseLeftButtonDown_2(object sender, MouseButtonEventArgs e)
        {
            // Closes the dialog without writing anything to the file.
            this.hideAnmi();
        }
    }
}
