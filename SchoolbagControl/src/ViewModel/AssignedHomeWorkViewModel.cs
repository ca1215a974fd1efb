/*
 * Builds a student-picking window with one tab per class of the cached user, each holding a TClass
 * for that class's ID. On confirmation it walks every tab's list and copies each checked student
 * into the shared DataCacheHelper.SelectUsers, then closes the window. Cancelling closes the
 * window without touching SelectUsers. Both commands are created in EventInit, and btnOKCommand
 * expects the TabControl as its parameter. Failures are logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using SchoolbagControl.Common;
using SchoolbagControl.SBService;
using System.Collections;
using SchoolbagControl.View;
///<summary>
/// 功能：选择学生ViewModel层
/// 日期：2013-11-04
/// </summary>
namespace SchoolbagControl.ViewModel
{
    public class AssignedHomeWorkViewModel : NotificationObject
    {
        private Window _ThisWin;
        TabControl tabc;
        #region 属性

        private IEnumerable _TabControlItems;
        public static string ImgID { get; set; }
        public IEnumerable TabControlItems
        {
            get { return _TabControlItems; }
            set
            {
                _TabControlItems = value;
                RaisePropertyChanged("TabControlItems");
            }
        }

        private int _TabControlSelectedIndex;
        public int TabControlSelectedIndex
        {
            get { return _TabControlSelectedIndex; }
            set
            {
                _TabControlSelectedIndex = value;
                RaisePropertyChanged("TabControlSelectedIndex");
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// 命令实例化
        /// </summary>
        private void EventInit()
        {
            // ?? keeps the existing command instances if EventInit runs again.
            CloseCommand = CloseCommand ?? new RelayCommand(() => Close());
            // The command parameter is passed through unchanged, so the view must bind it to the
            // TabControl that holds the class tabs.
            btnOKCommand = btnOKCommand ?? new RelayCommand(obj => btnOK(obj));
        }

        public RelayCommand btnOKCommand { get; set; }

        public RelayCommand CloseCommand { get; set; }


        #endregion


        #region 构造器
        /// <summary>
        /// 页面加载时计入组织结构
        /// </summary>
        public AssignedHomeWorkViewModel(Window win)
        {
            try
            {
                _ThisWin = win;
                EventInit();
                var items = new List<TabItem>();
                // Each class becomes one tab; Tag keeps the class ID and Header shows its name.
                foreach (var aClass in DataCacheHelper.UserInfo.UserClasses) {
                    var tab = new TabItem {
                        Tag = aClass.ID,
                        Header = aClass.Name, 
                        Style = (Style)_ThisWin.Resources["TabItem"]
                    };
                    var items2 = new TClass();

                    items2.ClasID = aClass.ID;
                    items2.Margin = new Thickness(10, 5, 5, 0);
                    items2.BorderThickness = new Thickness(0);
                    items2.VerticalAlignment = VerticalAlignment.Top;

                    tab.Content = items2;

                    items.Add(tab);
                }

                TabControlItems = items;
                // Selects the first tab; with no classes the list is empty and index 0 refers to
                // no tab.
                TabControlSelectedIndex = 0;
            }
            catch (Exception ex)
            {
                // If anything throws before the list is assigned, TabControlItems stays null and
                // the window shows no tabs.
                CommonHelp.Log("获取学生列表", ex);
            }

        }
        #endregion
        private void btnOK(object obj)
        {
            try
            {
                var tabc = obj as TabControl;
                // Cleared first so the result holds only this confirmation's choice; an exception
                // part-way through leaves a partial list and the window open.
                DataCacheHelper.SelectUsers.Clear();
                foreach (var tabi in tabc.Items)
                {
                    var tabitem = tabi as TabItem;
                    var TClass = tabitem.Content as TClass;
                    var items = TClass.listview.Items;
                    for (int i = 0; i < items.Count; i++)
                    {
                        // Rows that are not TClass.Student fail the as-cast and are skipped.
                        var item = items[i] as TClass.Student;
                        if (item != null)
                        {
                            // Any value other than false counts as selected.
                            if (item.IsCheck != false)
                            {
                                DataCacheHelper.SelectUsers.Add(item.Stu);
                            }
                        }
                    }
                }

                // Reached only if every tab was read without error.
                _ThisWin.Close();
            }
            catch (Exception ex)
            {
                CommonHelp.Log("选择学生", ex);
            }
        }
        /// <summary>
        /// 页面关闭
        /// </summary>
        private void Close() {
            // Cancel path: SelectUsers keeps whatever an earlier confirmation stored.
            _ThisWin.Close();
        }
    }
}
