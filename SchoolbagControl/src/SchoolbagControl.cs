/*
 * Lets the user pick people from their classes and send them an app-share message. The constructor
 * adds one tab per class in the cached user info, each holding a teacher list and a student list.
 * The OK click gathers every checked person from all tabs into DataCacheHelper.SelectUsers and
 * drops duplicates with TeaEqualityComparer. It then either closes, when only a selection is
 * wanted, or builds a type-7 message with recipients and sender, sends it asynchronously and hides
 * the window. The completion handler reports success or failure in a WinBox.
 */
namespace SchoolbagControl {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.Versioning;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Automation.Peers;
    using System.Windows.Automation.Provider;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    using System.Windows.Xps.Serialization;


    public partial class SharePage : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        public string Url { get; set; }
        public string AppID { get; set; }
        public bool isTitle { get; set; }
        public bool isOnlySelectPerson { get; set; }
        public SharePage() {
            InitializeComponent();
            if (!isTitle)
            {
                title.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                title.Visibility = System.Windows.Visibility.Visible;
            }

            // With no classes cached, no tabs are added and the rest of the setup is skipped.
            if (Common.DataCacheHelper.UserInfo.UserClasses == null) return;
            foreach(var item in Common.DataCacheHelper.UserInfo.UserClasses)
            {
                TabItem ti = new TabItem();
                ti.Tag = item.ID;
                ti.Header = item.Name;
                ti.Style = (System.Windows.Style)this.Resources["TabItem"];

                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Vertical;

                // Each tab stacks the teacher list above the student list; both receive the class
                // ID and a fixed height of 135.
                View.TClass tc = new View.TClass();
                tc.ClasID = item.ID;
                tc.Margin = new Thickness(10, 5, 5, 0);
                tc.BorderThickness = new Thickness(0);
                tc.VerticalAlignment = VerticalAlignment.Top;
                tc.Height = 135;

                View.TClassTea tt = new View.TClassTea();
                tt.ClasID = item.ID;
                tt.Margin = new Thickness(10, 5, 5, 0);
                tt.BorderThickness = new Thickness(0);
                tt.VerticalAlignment = VerticalAlignment.Top;
                tt.Height = 135;

                sp.Children.Add(tt);
                sp.Children.Add(tc);
                
                ti.Content = sp;
                tabControl.Items.Add(ti);
            
            }
            // Shows the first class tab when at least one tab exists.
            tabControl.SelectedIndex = 0;
        }


        /// <summary>
        /// 返回结果完整文本
        /// </summary>
        public string GetReceive() {
            string reslut = "";
            return reslut;
        }

        private void btnOk_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                string receive=null;
                // The shared list is emptied first, so selections from an earlier share do not
                // carry over.
                Common.DataCacheHelper.SelectUsers.Clear();
                foreach(var item in tabControl.Items)
                {
                    TabItem ti = item as TabItem;
                    // Each tab is selected in turn before its lists are read, which leaves the
                    // last tab selected when the loop ends.
                    ti.IsSelected = true;
                    this.tabControl.SelectedItem = ti;
                    StackPanel sp = ti.Content as StackPanel;

                    foreach (var c in sp.Children)
                    {
                        // Any child that is not a TClass is treated as a TClassTea teacher list.
                        if (c.GetType() == typeof(View.TClass))
                        {
                            View.TClass tclass = c as View.TClass;
                            var lv_its = tclass.listview.Items;
                            for (int i = 0; i < lv_its.Count; i++)
                            {
                                SchoolbagControl.View.TClass.Student tstu = lv_its[i] as SchoolbagControl.View.TClass.Student;
                                if (tstu == null) continue;
                                // A student is added unless IsCheck is false; items that are not
                                // Student objects are skipped.
                                if (tstu.IsCheck != false)
                                    Common.DataCacheHelper.SelectUsers.Add(tstu.Stu);
                            }
                        }
                        else
                        {
                            View.TClassTea tclass = c as SchoolbagControl.View.TClassTea;
                            var lv_its = tclass.listview.Items;
                            for (int i = 0; i < lv_its.Count; i++)
                            {
                                SchoolbagControl.View.TClassTea.Teachers tstu = lv_its[i] as SchoolbagControl.View.TClassTea.Teachers;
                                if (tstu == null) continue;
                                if (tstu.IsCheck != false)
                                    Common.DataCacheHelper.SelectUsers.Add(tstu.Tea);
                            }
                        }
                    }
                }

                TeaEqualityComparer teaEquality = new TeaEqualityComparer();
                // Distinct keeps the first entry for each ID-and-name pair, so a teacher listed in
                // two classes is sent the message only once.
                Common.DataCacheHelper.SelectUsers = Common.DataCacheHelper.SelectUsers.Distinct(teaEquality).ToList();

                // In selection-only mode the window closes here, leaving the result in
                // DataCacheHelper.SelectUsers for the caller.
                if (isOnlySelectPerson) { this.Close(); return; }

                // Joins the IDs with semicolons and no trailing separator; IDs a, b and c give
                // "a;b;c".
                for (int i = 0; i < Common.DataCacheHelper.SelectUsers.Count; i++)
                {
                    if (Common.DataCacheHelper.SelectUsers.Count - 1 == i)
                    {
                        receive += Common.DataCacheHelper.SelectUsers[i].ID;
                    }
                    else
                    {
                        receive += Common.DataCacheHelper.SelectUsers[i].ID + ";";
                    }
                }

                SchoolbagControl.SBService.ResourceDic rd = new SchoolbagControl.SBService.ResourceDic();
                SchoolbagControl.SBService.ResourceDic resDict = new SchoolbagControl.SBService.ResourceDic();

                // Builds a recipient array that follows SelectUsers index by index; PIdty is "1"
                // for teachers and "2" for every other user type.
                SchoolbagControl.SBService.MsgRequest_PersonType msg_91 = new SchoolbagControl.SBService.MsgRequest_PersonType();
                msg_91.PersonType = new SchoolbagControl.SBService.Msg_PersonType[Common.DataCacheHelper.SelectUsers.Count];
                for (int j = 0; j < Common.DataCacheHelper.SelectUsers.Count; j++)
                {
                    msg_91.PersonType[j] = new SchoolbagControl.SBService.Msg_PersonType()
                    {
                        PID = Common.DataCacheHelper.SelectUsers[j].ID,
                        PIdty = Common.DataCacheHelper.SelectUsers[j].UserType == Model.Data.UserType.Teacher ? "1" : "2",
                        PName = Common.DataCacheHelper.SelectUsers[j].Name
                    };
                }

                var aadinfo = new Model.Data.WebPageAppInfomation();
                // Url is overwritten with the URL of a new WebPageAppInfomation, so the mode flag
                // below depends only on whether that URL is empty.
                this.Url = aadinfo.Url;



                // Parameter string in the form AppID~URL~mode~height~width; for example, app A1
                // with a non-empty URL u, height 600 and width 800 gives "A1~u~2~600~800".
                var temp = string.Format("{0}~{1}~{2}~{3}~{4}",
                    Common.DataCacheHelper.AppID,
                    aadinfo.Url,
                    string.IsNullOrEmpty(this.Url) ? 1 : 2,
                    aadinfo.Hight,
                    aadinfo.Width);


                // The request carries the user's ticket as its token, the fixed invitation text,
                // the parameter string, message type 7, the recipients and the sender's own ID,
                // name and type.
                SchoolbagControl.SBService.MsgRequest_SendMessage msg_34 = new SchoolbagControl.SBService.MsgRequest_SendMessage();
                msg_34.Header = new SchoolbagControl.SBService.MsgRequestHeader();
                msg_34.Header.Token = Common.DataCacheHelper.UserInfo.UserTicket;
                msg_34.Content = "如果您对该应用分享有兴趣，请点击上面'打开分享'按钮进行查看！";
                msg_34.MsgParam = temp;
                msg_34.MsgType = 7;
                msg_34.Recipients = msg_91;
                msg_34.SendObjs = new SchoolbagControl.SBService.Msg_PersonType();
                msg_34.SendObjs.PID = Common.DataCacheHelper.UserInfo.ID;
                msg_34.SendObjs.PName = Common.DataCacheHelper.UserInfo.Name;
                msg_34.SendObjs.PIdty = Common.DataCacheHelper.UserInfo.UserType == Model.Data.UserType.Teacher ? "1" : "2";

                // The handler is attached before the async call starts. The window is hidden right
                // away, and the result arrives later through service_SendMessageCompleted.
                rd.SendMessageCompleted += new SBService.SendMessageCompletedEventHandler(service_SendMessageCompleted);
                rd.SendMessageAsync(msg_34);
                this.Hide();
            }
            catch (Exception er)
            {
                // Any exception is logged and the method returns, leaving the window open with its
                // selections.
                Common.CommonHelp.Log("设置文字", er);
                return;
            }
        }
        void service_SendMessageCompleted(object sender, SchoolbagControl.SBService.SendMessageCompletedEventArgs e)
        {
            // A null Error means the service call finished without failing; either outcome is
            // shown in a WinBox.
            if (e.Error == null)
            {
                new Control.WinBox("分享成功", "提示", 1, 3, "确 定", "取 消", 61, 61).Show();
            }
            else
            {
                new Control.WinBox("分享失败", "提示", 1, 3, "确 定", "取 消", 61, 61).Show();
            }
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void Close(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            // Handler for the close image; it calls the parameterless Window.Close.
            this.Close();
        }
    }
    /// <summary>  相等比较器  /// </summary>
    public class TeaEqualityComparer : IEqualityComparer<Model.Data.UserEntity>
    {
        /// <summary>
        /// Two users count as the same only when both ID and Name match; a matching ID with a
        /// different name stays a separate entry.
        /// </summary>
        public bool Equals(Model.Data.UserEntity tea1, Model.Data.UserEntity tea2)
        {
            if (tea1.ID == tea2.ID && tea1.Name == tea2.Name)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The hash uses the concatenated ID and name, so any pair Equals treats as equal gets the
        /// same hash. IDs "ab" and "a" with names "c" and "bc" share a hash, but Equals still keeps
        /// them apart.
        /// </summary>
        public int GetHashCode(Model.Data.UserEntity bx)
        {
            string hCode = bx.ID + bx.Name;
            return hCode.GetHashCode();
        }
    }


}
