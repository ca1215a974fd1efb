/*
 * Fills the fields of a homework detail window from the shared App.homework list, using the entry
 * whose WorkID matches App.hwid.
 */
#pragma warning disable 1591

namespace SchoolbagControl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Ink;
    using System.Windows.Media.Animation;


    /// <summary>
    /// HomeworkDetail
    /// </summary>
    public partial class HomeworkDetail : Window
    {
        #region 构造

        public HomeworkDetail()
        {
            this.InitializeComponent();
        }



        #endregion

        #region 事件处理

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (SBService.HomeWork_Dic dic in App.homework.HomeWork_Dic)
            {
                // WorkID is compared as a string against App.hwid. If several entries match, the
                // last one's values remain, and if none match, the fields keep their initial text.
                if (dic.WorkID.ToString().Equals(App.hwid))
                {
                    this.WSubject.Text = dic.Subject;
                    this.SendObj.Text = dic.SendObj;
                    this.WTitle.Text = dic.WTitle;
                    this.WContent.Text = dic.SendContent;
                    this.WAttachment.Text = "";
                    this.WType.Text = "";
                    // Both dates show today's date in short form rather than any value taken from
                    // the entry.
                    this.StartTime.Text = DateTime.Now.Date.ToShortDateString();
                    this.EndTime.Text = DateTime.Now.Date.ToShortDateString();
                }
            }
        }

        #endregion
    }
}
