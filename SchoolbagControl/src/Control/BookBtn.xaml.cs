/*
 * Maps a content source ID to a labelled button in the schoolbag UI and decides what happens when
 * it is pressed. Setting SourceID drives both the caption (SetText) and the background brush
 * (SetImg). Clicking the border reads the same ID again to pick one action: start an executable or
 * file under the app's Resource folder, load a video into the main page's LectureVideo and start
 * the "ShowLVideo" storyboard, start the "ShowCum" storyboard, or hand the ID to MainPage as a
 * "ReadBook" request. SetBorder lets the host resize the button after it is created.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using System.Diagnostics;
using System.Windows.Controls.Primitives;
using System.IO;

namespace SchoolbagControl.Control
{
    public partial class BookBtn : UserControl
    {
        public BookBtn()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Backing field for SourceID. It is null until the property is first set; until then
        /// SetImg has not run, and a click falls through to the ReadBook notification with a null
        /// Para.
        /// </summary>
        private string m_SourceID;
        public string SourceID
        {
            set
            {
                // The field is assigned before SetText and SetImg run because SetText reads the
                // SourceID property for its last three IDs; reversing the order would compare
                // those checks against the previous value.
                m_SourceID = value;
                this.SetText(m_SourceID);
                this.SetImg(m_SourceID);
            }
            get
            {
                return m_SourceID;
            }
        }


        /// <summary>
        /// Picks the caption for a known source ID by exact, case-sensitive string comparison.
        /// Unknown IDs, including null, leave bttext.Text at whatever it already holds, so reusing
        /// a button for an unrecognised ID keeps the old caption.
        /// </summary>
        private void SetText(string sourceid)
        {
            // The six short lab IDs form one else-if chain and the GUID-style IDs below are
            // separate ifs. Each compares against a different constant, so at most one branch sets
            // the text.
            if (sourceid == "sxsyszyb")
            {
                bttext.Text = "数学实验室专业版";
            }
            else if (sourceid == "xnfzhxsys")
            {
                bttext.Text = "虚拟仿真化学实验室";
            }
            else if (sourceid == "fzwlsys")
            {
                bttext.Text = "仿真物理实验室";
            }
            else if (sourceid == "hxxnsys")
            {
                bttext.Text = "化学虚拟仿真实验室";
            }
            else if (sourceid == "swxnfzsys")
            {
                bttext.Text = "生物虚拟仿真实验室";
            }
            else if (sourceid == "wlxnfzsys")
            {
                bttext.Text = "物理虚拟仿真实验室";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD48")
            {
                bttext.Text = "2012高考专刊（01期）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD47")
            {
                bttext.Text = "高考360（2012年04期）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD46")
            {
                bttext.Text = "数学实验（几何画板）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD45")
            {
                bttext.Text = "生物实验（解剖青蛙）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD44")
            {
                bttext.Text = "合同为一家";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD43")
            {
                bttext.Text = "开元盛世";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD41")
            {
                bttext.Text = "测试视频";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD40")
            {
                bttext.Text = "打电话小游戏";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD39")
            {
                bttext.Text = "数数小游戏";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD38")
            {
                bttext.Text = "教育技术（2011.03期）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD50")
            {
                bttext.Text = "教育技术（15期）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD51")
            {
                bttext.Text = "教育技术（5月刊）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD52")
            {
                bttext.Text = "教育技术（2012.03期）";
            }
            if (sourceid == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD53")
            {
                bttext.Text = "教育技术（2011.02期）";
            }
            // These three checks read the SourceID property rather than the parameter; they see
            // the same value only because the setter stores the field before calling this method.
            if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD60")
            {
                bttext.Text = "高考360（视频版）";
            }
            if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD61")
            {
                bttext.Text = "高考360（高招系列）";
            }
            if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD62")
            {
                bttext.Text = "高考360（2012年49期）";
            }

        }

        /// <summary>
        /// 设置背景图片
        /// </summary>
        /// <param name="functionID"></param>
        private void SetImg(string functionID)
        {
            // Chooses the image path from DataCacheHelper.AppID. For the two listed AppIDs the
            // image comes from a per-ID folder, Img/BookImg/<id>/bg.png. For every other AppID the
            // path is Img/ftico/<id>bg.png with no separator, so ID "fzwlsys" gives
            // Img/ftico/fzwlsysbg.png, and a fixed image is used when that file is absent.
            try
            {
                if (DataCacheHelper.AppID == "58DB76E8-FB8A-4C87-A386-2EE1jk76C604" || DataCacheHelper.AppID == "06B1FCD6-0702-4CF2-A1CE-9F6A3F7297B7")
                {
                    // This branch does not test for the file first; any exception raised while
                    // building the BitmapImage goes to the catch below.
                    imgbrush.ImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory +
       "Img/BookImg/" + functionID + "/bg.png"));
                }
                else
                {
                    if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory
                                   + "Img/ftico/" + functionID + "bg.png"))
                    {
                        imgbrush.ImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory +
            "Img/ftico/function02281670-5E0B-4593-8B9E-280F5CA44197.png"));
                    }
                    else
                    {
                        imgbrush.ImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory +
                            "Img/ftico/" + functionID + "bg.png"));
                    }
                }

            }
            catch
            {
                // Errors are swallowed without logging, so a bad path or unreadable image leaves
                // imgbrush.ImageSource as it was.
                return;
            }
        }

        /// <summary>
        /// Dispatches on SourceID through one else-if chain, so exactly one action runs per click.
        /// Launch branches build a path from AppDomain.CurrentDomain.BaseDirectory plus a Resource
        /// subpath and pass it to Process.Start. Video and storyboard branches need
        /// MainPage.CurrentPage, and any ID not listed becomes a ReadBook request. Every exception
        /// is logged rather than rethrown, including one from a missing file or a null page.
        /// </summary>
        private void border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Read once up front even for the launch branches that never use it; a null page
                // only throws in the branches that dereference mp.
                MainPage mp = MainPage.CurrentPage;
                if (SourceID == "sxsyszyb")
                {
                    // Each launch branch wraps the path in a ProcessStartInfo with only FileName
                    // set and neither waits for nor keeps the started process, so repeated clicks
                    // start the target again each time.
                    string s = AppDomain.CurrentDomain.BaseDirectory  + @"\Resource\实验室\fenmetix 数学实验室 专业版\math.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);

                }
                else if (SourceID == "xnfzhxsys")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\实验室\fenmetix 虚拟仿真化学实验室 专业版\Chemistry.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s 
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "fzwlsys")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\实验室\fenmetix 仿真物理实验室 专业版\physics.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "hxxnsys")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\实验室\fenmetix 化学虚拟仿真实验室 专业版\chemExp.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "swxnfzsys")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\实验室\fenmetix 生物虚拟仿真实验室 专业版\biolExp.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "wlxnfzsys")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\实验室\fenmetix 物理虚拟仿真实验室 专业版\physExp.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD48")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\magazine.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD47")
                {
                    // Video branches load the file into LectureVideo before beginning the
                    // ShowLVideo storyboard, so the player already has its source when the
                    // storyboard starts. If the resource is not a Storyboard, s is null and Begin
                    // throws after the load, which lands in the catch.
                    Storyboard s = mp.Resources["ShowLVideo"] as Storyboard;

                    mp.LectureVideo.LoadVideo(AppDomain.CurrentDomain.BaseDirectory + @"\Resource\高考360_120626.mpg");
                    s.Begin();

                }

                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD46")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\lw.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD45")
                {
                    string s = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\qw.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = s
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD42")
                {
                    // This ID only starts the ShowCum storyboard from MainPage's resources, with
                    // no file or video involved.
                    Storyboard s = mp.Resources["ShowCum"] as Storyboard;
                    s.Begin();
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD38")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\jy.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };

                    Process.Start(_processStartInfo2);

                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD40")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\歌.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD39")
                {
                    // This branch passes a .swf file rather than an executable, so what opens
                    // depends on how Process.Start handles non-executable files on the running
                    // system.
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\游戏.swf";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);

                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD44")
                {
                    Storyboard s = mp.Resources["ShowLVideo"] as Storyboard;
                    mp.LectureVideo.LoadVideo(AppDomain.CurrentDomain.BaseDirectory + @"\Resource\初一：和同为一家.asf");
                    s.Begin();
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD43")
                {
                    Storyboard s = mp.Resources["ShowLVideo"] as Storyboard;
                    mp.LectureVideo.LoadVideo(AppDomain.CurrentDomain.BaseDirectory + @"\Resource\初一：开元盛世1.asf");
                    s.Begin();
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD41")
                {
                    Storyboard s = mp.Resources["ShowLVideo"] as Storyboard;
                    mp.LectureVideo.LoadVideo(AppDomain.CurrentDomain.BaseDirectory + @"\Resource\lJQuw35nQeqgYjNrpXE7BoQ.mp4");
                    s.Begin();
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD50")
                {
                    // The IDs ending BD50 to BD53 start 1.exe to 4.exe in Resource, in that order.
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\1.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD51")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\2.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD52")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\3.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD53")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\4.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD60")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\高考360视频版.exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD61")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\高考360(高招文字版).exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else if (SourceID == "7EF723CD-7AE6-4C33-BB3A-9241C63BBD62")
                {
                    string jy = AppDomain.CurrentDomain.BaseDirectory + @"\Resource\高考360(文字版).exe";

                    ProcessStartInfo _processStartInfo2 = new ProcessStartInfo
                    {
                        FileName = jy
                    };
                    Process.Start(_processStartInfo2);
                }
                else
                {
                    // Fallback for any ID not matched above, including null: MainPage receives a
                    // BookClickEventArgs whose FunctionID is "ReadBook" and whose Para carries the
                    // raw SourceID.
                    mp.NotifeBookClick(new BookClickEventArgs() { FunctionID = "ReadBook", Para = SourceID });
                }

            }
            catch (Exception ex)
            {
                // Logs under a fixed label and swallows the exception, so a failed launch, video
                // load or animation does not propagate out of the mouse handler.
                CommonHelp.Log("打开应用", ex);
            }

        }

        /// <summary>
        /// 重置大小
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetBorder(int width, int height)
        {
            // Sets the inner border to the given size and widens LayoutRoot to 1.5 times that
            // width. For example, width 80 gives an 80-wide border inside a 120-wide root; the
            // root's height is not changed here.
            this.border.Width = width;
            this.border.Height = height;
            this.LayoutRoot.Width = width * 1.5;
        }
    }
}
