/*
 * Drives a weekly class-schedule view. On load it reads the current user's course list from an XML
 * file under the Personal folder and fills the view's WeekGrid with one coloured, clickable cell
 * per period and weekday, each showing its stored course name. Double-clicking a cell records its
 * row-column key and opens a subject picker; Save replaces that cell's course in the list,
 * rewrites the file and redraws the grid. GetData and SetData exchange the list with an ISchedule
 * service through completion handlers that unsubscribe themselves. The course list, Path and
 * CurrentValue are shared by these paths, so Loded must run before the other commands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using SchoolbagControl.Model.Impl;
using SchoolbagControl.Model.Interface;
using SchoolbagControl.Common;
using System.Windows.Media;
using System.Windows;
using System.Windows.Input;
using SchoolbagControl.View;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using SchoolbagControl.Control;
using SchoolBag.Common;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Management;
using SchoolbagControl.Model.Data;

namespace SchoolbagControl.ViewModel
{
    public partial class ScheduleViewModel : NotificationObject
    {
        /// <summary>
        /// Holds the "row-column" key of the last double-clicked cell, e.g. "3-4". SaveCourse turns
        /// it into the course Node "ID3-4".
        /// </summary>
        private string CurrentValue { get; set; }
        /// <summary>
        /// Static and assigned by each constructor, so all instances work on the most recently
        /// constructed view.
        /// </summary>
        public static ClassSchedule _ClassSchedule;
        private string _Title;
        private XmlNodeList nodelist { get; set; }
        private String Path { set; get; }
        public String Title
        {
            set
            {
                _Title = value;
                this.RaisePropertyChanged("Title");
            }
            get { return _Title; }
        }
        ISchedule isd = new ScheduleServiceBeta();
        /// <summary>
        /// Starts empty and is replaced by InitXml when the file deserializes, or by a successful
        /// GetData result. SetData sends it and WriteXML saves it.
        /// </summary>
        List<Course> courseList = new List<Course>();
        public ScheduleViewModel(ClassSchedule Schedule)
        {
            _ClassSchedule = Schedule;
            EventInit();
        }
        private void EventInit()
        {
            LodedCommand = LodedCommand ?? new RelayCommand(() =>
            {
                Loded();
            });
            CancelCommand = CancelCommand ?? new RelayCommand(() =>
            {
                Cancel();
            });
            SaveCommand = SaveCommand ?? new RelayCommand(() =>
            {
                Save();
            });
            CloseCommand = CloseCommand ?? new RelayCommand(() =>
            {
                Close();
            });
            GetDataCommand = GetDataCommand ?? new RelayCommand(() =>
            {
                // The handler is added on each call and removes itself when it runs, so calls that
                // have completed do not leave handlers behind.
                isd.GetDataCompletedEvent += isd_GetDataCompletedEvent;
                isd.GetData();
            });
            SetDataCommand = SetDataCommand ?? new RelayCommand(() =>
            {
                isd.SetDataCompletedEvent += isd_SetDataCompletedEvent;
                // Sends the in-memory list, including unsaved edits already added by SaveCourse,
                // without rereading the file.
                isd.SetData(courseList);
            });
        }
        public RelayCommand GetDataCommand { get; set; }
        public RelayCommand SetDataCommand { get; set; }
        public RelayCommand LodedCommand { get; set; }
        public RelayCommand CancelCommand { get; set; }
        public RelayCommand SaveCommand { get; set; }
        public RelayCommand CloseCommand { get; set; }

        private void Loded()
        {
            try
            {
                // Personal-folder path with DoNotVerify, which returns the path without checking
                // that it exists. The subfolder is created if missing, so later file writes have a
                // target directory.
                this.Path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify) + " \\Attr\\";
                if (!System.IO.Directory.Exists(Path))
                {
                    System.IO.Directory.CreateDirectory(Path);
                }
                // InitXml must run before InitUI so the cells are drawn with the stored course
                // names.
                InitXml();
                InitUI();
                Title = "课 程 表";
            }
            catch (Exception ex)
            {
                CommonHelp.Log("课程表页面加载事件", ex);
            }
        }
        private void InitXml()
        {
            try
            {
               
                // The file is per user, named by the user ID followed by "ckb.xml". When it is
                // absent, courseList keeps its current contents.
                if (System.IO.File.Exists(Path + "/" + DataCacheHelper.UserInfo.ID + "ckb.xml"))
                {
                   // Opened read-only with FileShare.ReadWrite, so other readers and writers of
                   // the file are not blocked while it is read.
                   System.IO.Stream stream = new System.IO.FileStream(Path + "/" + DataCacheHelper.UserInfo.ID + "ckb.xml", System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
                    stream.Position = 0;

                    try
                    {
                        XmlSerializer xmlde = new XmlSerializer(typeof(List<Course>));
                        courseList = xmlde.Deserialize(stream) as List<Course>;
                        stream.Close();
                    }
                    catch
                    {
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化课程表xml", ex);
            }
        }
        /// <summary>
        /// 初始化课程表界面，加载背景等
        /// </summary>
        private void InitUI()
        {
            try
            {
                //5行是中间的空行不加载
                for (int i = 1; i <= 8; i++)
                {
                    // Rows 1 to 8 without row 5 and columns 2 to 8 give 7 × 7 = 49 cells, each
                    // placed by Grid row and column.
                    if (i != 5)
                    {
                        for (int j = 2; j <= 8; j++)
                        {
                            // The Tag carries this key to the double-click handler, and the stored
                            // Node is "ID" plus the key.
                            string id = i + "-" + j;   //ID 对应  行+"-"+Column
                            Border border = new Border();
                            border.Width = 65;
                            border.Margin = new Thickness(5, 0, 0, 0);
                            border.Height = 33;
                            border.HorizontalAlignment = HorizontalAlignment.Center;
                            border.BorderThickness = new Thickness(1);
                            border.Cursor = Cursors.Hand;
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
                            border.MouseLeftButtonDown += new MouseButtonEventHandler(border_MouseLeftButtonDown);
                            Grid.SetRow(border, i);
                            Grid.SetColumn(border, j);

                            TextBlock textBlock = new TextBlock();
                            string text = InitCKBValue(id);
                            // A cell with no stored course shows "暂无", while its tooltip uses the
                            // raw lookup result.
                            textBlock.Text = string.IsNullOrEmpty(text) ? "暂无" : text;
                            textBlock.TextTrimming = TextTrimming.WordEllipsis;
                            textBlock.FontFamily = new FontFamily("Microsoft YaHei");
                            textBlock.FontSize = 12;
                            textBlock.Foreground = new SolidColorBrush(Colors.White);
                            textBlock.VerticalAlignment = VerticalAlignment.Center;
                            textBlock.HorizontalAlignment = HorizontalAlignment.Center;
                            border.Child = textBlock;

                            //toopTip
                            Border toopTipBorder = new Border();
                            toopTipBorder.Width = 100;
                            toopTipBorder.Height = 70;
                            toopTipBorder.Background = new SolidColorBrush(Color.FromRgb(170, 157, 201));
                            TextBlock toopTipTextBlock = new TextBlock();
                            toopTipTextBlock.Text = text;
                            toopTipTextBlock.TextWrapping = TextWrapping.Wrap;
                            toopTipTextBlock.TextTrimming = TextTrimming.WordEllipsis;
                            toopTipBorder.Child = toopTipTextBlock;
                            border.ToolTip = toopTipBorder;

                            // New cells are appended after the view's own children. Save and the
                            // GetData handler later remove everything from index 17 on, which
                            // assumes the view starts with exactly 17 fixed children.
                            _ClassSchedule.WeekGrid.Children.Add(border);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("初始化控件", ex);
            }
        }
        //weekGrid边框双击事件
        private void border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click (ClickCount 2) opens the editor, using the key stored in the
            // clicked cell's Tag.
            if (e.ClickCount == 2)
            {
                Border border = sender as Border;
                this.CurrentValue = border.Tag.ToString();
                // The picker is cleared before it is refilled, so repeated double-clicks do not
                // duplicate the subjects.
                _ClassSchedule.title.Items.Clear();
                InitComboBox();
                showAnmi();
            }
        }
        public void SetToCenter()
        {
            // Centres TitleControl on the canvas, e.g. view width 600 and control width 200 give a
            // left of 200; the top is worked out the same way.
            _ClassSchedule.TitleControl.SetValue(Canvas.LeftProperty, (_ClassSchedule.Width - _ClassSchedule.TitleControl.Width) / 2);
            _ClassSchedule.TitleControl.SetValue(Canvas.TopProperty, (_ClassSchedule.Height - _ClassSchedule.TitleControl.Height) / 2);
        }
        /// <summary>
        /// 显示上层控件
        /// </summary>
        private void showAnmi()
        {
            SetToCenter();
            _ClassSchedule.TitleCanvas.Visibility = Visibility.Visible;
            Storyboard showAnmi = _ClassSchedule.Resources["ShowTitle"] as Storyboard;
            showAnmi.Begin();
        }
        /// <summary>
        /// 初始化课程表值
        /// </summary>
        private string InitCKBValue(string id)
        {
            // A linear search where the first course whose Node equals "ID" plus id wins. It
            // returns null when the list is null or nothing matches.
            string returnValue = null;
            if (courseList == null)
            {
                return returnValue;
            }
            foreach (Course c in courseList)
            {
                if (c.Node == "ID" + id)
                {
                    returnValue = c.Name;
                    break;
                }
            }
            return returnValue;
        }
        /// <summary>
        /// 初始化下拉列表
        /// </summary>
        private void InitComboBox()
        {
            ComboBoxItem ctemp = new ComboBoxItem();
            ctemp.Content = "语文";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "数学";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "英语";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "历史";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "地理";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "政治";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "生物";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "化学";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "物理";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "体育";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "音乐";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "美术";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "计算机";
            _ClassSchedule.title.Items.Add(ctemp);
            ctemp = new ComboBoxItem();
            ctemp.Content = "劳动";
            _ClassSchedule.title.Items.Add(ctemp);

            // Preselects the first subject, so Save stores it if the user changes nothing.
            _ClassSchedule.title.SelectedIndex = 0;
        }
        private void hideAnmi()
        {
            Storyboard showAnmi = _ClassSchedule.Resources["HideTitle"] as Storyboard;
            showAnmi.Begin();
            // Re-enables every grid child except TitleCanvas and clears its effect before the
            // editor canvas is collapsed.
            foreach (UIElement element in _ClassSchedule.WeekGrid.Children)
            {
                if (element != _ClassSchedule.TitleCanvas)
                {
                    element.IsEnabled = true;
                    element.Effect = null;
                }
            }
            _ClassSchedule.TitleCanvas.Visibility = Visibility.Collapsed;
        }
        private void Cancel()
        {
            hideAnmi();
        }
        /// <summary>
        /// UI界面更新保存
        /// </summary>
        private void Save()
        {
            try
            {
                // The order matters: the list and file are updated first, then the editor is
                // hidden, the generated cells are removed, and the grid is rebuilt from the
                // rewritten file.
                SaveCourse();
                hideAnmi();
                _ClassSchedule.WeekGrid.Children.RemoveRange(17, _ClassSchedule.WeekGrid.Children.Count - 17);
                InitXml();
                InitUI();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("更新课程表", ex);
            }
        }
        /// <summary>
        /// 保存到本地
        /// </summary>
        private void SaveCourse()
        {
            try
            {
                Course course = new Course();
                // Takes the picker's trimmed text as the course name for the remembered cell.
                course.Name = _ClassSchedule.title.Text.Trim();
                course.Node = "ID" + this.CurrentValue;

                // temp starts as a new Course that is not in the list. If no course has this Node,
                // Remove finds nothing; otherwise the last matching entry is removed before the
                // new one is added.
                Course temp = new Course();
                foreach (Course c in courseList)
                {
                    if (c.Node == course.Node)
                    {
                        temp = c;
                    }
                }
                if (temp != null)
                {
                    courseList.Remove(temp);
                }
                courseList.Add(course);
                WriteXML();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("保存到本地", ex);
            }
        }
        private void WriteXML()
        {
            // Deleting a missing file does nothing. The StreamWriter then creates the file afresh,
            // and the whole list is serialized.
            System.IO.File.Delete(Path + "/" + DataCacheHelper.UserInfo.ID + "ckb.xml");
            XmlSerializer syl = new XmlSerializer(typeof(List<Course>));
            StreamWriter swr = new StreamWriter(Path + "/" + DataCacheHelper.UserInfo.ID + "ckb.xml");
            syl.Serialize(swr, courseList);
            swr.Close();
        }
        /// <summary>
        /// 上传文件到OSS
        /// </summary>
        private bool uploadFileToOss()
        {
            // Returns true only when PutObject's "result" entry is true. A missing file or a
            // failed upload throws inside the try, is caught, and yields false.
            bool isUpload = false;
            try
            {
                string sourceFolder = Path + "/" + DataCacheHelper.UserInfo.ID + "ckb.xml";
                SchoolBag.Common.S3Uploader oos = new SchoolBag.Common.S3Uploader();
                if (!System.IO.File.Exists(sourceFolder))
                {
                    throw new Exception(sourceFolder + "文件不存在");
                }
                // The object key is "L-BOX/", then the login name, then the file's name.
                string targetFile = "L-BOX/" + DataCacheHelper.UserInfo.LoginName + "/" + System.IO.Path.GetFileName(sourceFolder);
                Dictionary<string, object> dic = oos.PutObject(targetFile, sourceFolder);
                if ((bool)dic["result"])
                {
                    isUpload = true;
                }
                else
                {
                    throw new Exception("上传文件错误，请稍后再试。");
                }


            }
            catch
            {
            }
            return isUpload;
        }

        void isd_SetDataCompletedEvent(object sender, Model.Data.CompleteEventArgs e)
        {
            try
            {
                isd.SetDataCompletedEvent -= new EventHandler<Model.Data.CompleteEventArgs>(isd_SetDataCompletedEvent);
                var args = e;
                // On an error or null result the handler returns without showing anything.
                if (args.Error != null || args.Result == null)
                {
                    return;
                }
                var result = args.Result as SBService.Msg_ReusltSyllabusToService;
                // Header state "1" is reported as a successful sync; any other state is reported
                // as a failure.
                if (result.Header.State == "1")
                {
                    new WinBox("同步成功", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                }
                else
                {
                    new WinBox("同步失败", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("同步到服务端2", ex);
            }
        }

        void isd_GetDataCompletedEvent(object sender, Model.Data.CompleteEventArgs e)
        {
            try
            {
                isd.GetDataCompletedEvent -= new EventHandler<Model.Data.CompleteEventArgs>(isd_GetDataCompletedEvent);
                var args = e;
                if (args.Error != null || args.Result == null)
                {
                    return;
                }
                var result = args.Result as SBService.Msg_ReusltSyllabus;
                if (result.Header.State == "1")
                {
                    #region
                    // An empty or null syllabus list shows a notice and leaves the local list and
                    // file untouched.
                    if (result.Syllabuses == null || result.Syllabuses.Length == 0)
                    {
                        new WinBox("之前没有保存过任何课程信息", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                        return;
                    }
                    // The fetched entries replace the local list completely, with SName becoming
                    // the course name and SNode the cell key.
                    courseList = new List<Course>();
                    foreach (var item in result.Syllabuses)
                    {
                        Course c = new Course();
                        c.Name = item.SName;
                        c.Node = item.SNode;
                        courseList.Add(c);
                    }
                    hideAnmi();
                    _ClassSchedule.WeekGrid.Children.RemoveRange(17, _ClassSchedule.WeekGrid.Children.Count - 17);
                    // WriteXML is queued on the main page's dispatcher, so the file is written
                    // after this handler returns. InitUI draws from the in-memory list straight
                    // away.
                    DataCacheHelper.CurrentMainPage2.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        WriteXML();
                    }));

                    InitUI();
                    new WinBox("获取成功", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                    #endregion
                }
                else
                {
                    new WinBox("获取失败", "提示", 1, 2, "确 定", "取 消", 61, 61).Show();
                }
            }
            catch (Exception)
            {
                // Only the context text is logged here, not the exception object.
                CommonHelp.Log("获取课程表2");
            }
        }
        private void Close()
        {
            // Hiding is delegated to the main page's CommHide; this view model keeps no state of
            // its own for it.
            DataCacheHelper.CurrentMainPage2.CommHide();
        }
    }
    /// <summary>
    /// Serialized with XmlSerializer as the saved list, so the property names become the XML
    /// element names; renaming them would stop existing files from loading their values.
    /// </summary>
    public class Course
    {
        public string Name { set; get; }
        public string Node { set; get; }
    }

}
