/*
 * Provides support types for file and directory views. Item exposes its fields as WPF dependency
 * properties so bindings follow changes. Three IComparer classes order paths by last write time
 * and work with non-generic sorts. Params pairs an open-file dialog with a chosen path, and
 * FileItem and DirectoryDate are plain rows for binding.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.IO;
using System.Collections;
using System.Windows.Media.Animation;

namespace SchoolbagControl.ViewModel
{
    public class Item : DependencyObject
    {
        /// <summary>
        /// Each property is registered with no metadata, so strings default to null and Count to 0.
        /// The static registrations are shared by every Item instance.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
                               DependencyProperty.Register("Name", typeof(string), typeof(Item));

        public static readonly DependencyProperty TagProperty =
                              DependencyProperty.Register("Tag", typeof(string), typeof(Item));

        public static readonly DependencyProperty ImgProperty =
                              DependencyProperty.Register("Img", typeof(string), typeof(Item));

        public static readonly DependencyProperty PathProperty =
                             DependencyProperty.Register("Path", typeof(string), typeof(Item));

        public static readonly DependencyProperty CountProperty =
                               DependencyProperty.Register("Count", typeof(int), typeof(Item));

        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        public string Tag
        {
            get
            {
                return (string)GetValue(TagProperty);
            }
            set
            {
                SetValue(TagProperty, value);
            }
        }

        public string Img
        {
            get
            {
                return (string)GetValue(ImgProperty);
            }
            set
            {
                SetValue(ImgProperty, value);
            }
        }
        public string Path
        {
            get
            {
                return (string)GetValue(PathProperty);
            }
            set
            {
                SetValue(PathProperty, value);
            }
        }

        public int Count
        {
            get
            {
                return (int)GetValue(CountProperty);
            }
            set
            {
                SetValue(CountProperty, value);
            }
        }

        /// <summary>
        /// As a DependencyObject, an Item is tied to the thread that created it, so these setters
        /// and later ones must run on that thread.
        /// </summary>
        public Item(string name, string tag, string img, string path, int count) : base()
        {
            Name = name;
            Tag = tag;
            Img = img;
            Count = count;
            Path = path;
        }
    }

    public class MyDateSorter : IComparer
    {

        #region IComparer Members

        /// <summary>
        /// Newest first: y is compared to x, so a file written later sorts ahead. Null sorts before
        /// any path. A path that doesn't exist gets FileInfo's earliest placeholder time and so
        /// sorts last.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            FileInfo xx = new FileInfo(Convert.ToString(x));
            FileInfo yy = new FileInfo(Convert.ToString(y));

            return yy.LastWriteTime.CompareTo(xx.LastWriteTime);
        }

        #endregion
    }

    class TestGetDir : IComparer
    {
        private bool m_bAsc = true;

        public TestGetDir(bool bAsc)
        {
            this.m_bAsc = bAsc;
        }

        /// <summary>
        /// With m_bAsc true, older directories come first; false multiplies the result by -1 to
        /// reverse it. Example: t1 older than t2 gives CompareTo -1, which stays -1 ascending and
        /// becomes 1 descending. A null argument becomes an empty path, and DirectoryInfo throws on
        /// it.
        /// </summary>
        public int Compare(object a, object b)
        {
            DirectoryInfo t1 = new DirectoryInfo(Convert.ToString(a));
            DirectoryInfo t2 = new DirectoryInfo(Convert.ToString(b));
            return ((m_bAsc ? 1 : -1) * t1.LastWriteTime.CompareTo(t2.LastWriteTime));
        }
    }

    public class DirectoryComparerByDate : IComparer
    {

        #region IComparer Members

        /// <summary>
        /// Oldest first, the opposite of MyDateSorter; nulls sort before any directory.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x == null && y == null)
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            DirectoryInfo xx = new DirectoryInfo(Convert.ToString(x));
            DirectoryInfo yy = new DirectoryInfo(Convert.ToString(y));

            return xx.LastWriteTime.CompareTo(yy.LastWriteTime);
        }

        #endregion
    }
    /// <summary>
    /// Keeps an OpenFileDialog and a file path together so both can be passed as one object.
    /// </summary>
    public class Params
    {
        //用于存放Dialog
        public Microsoft.Win32.OpenFileDialog Dlg
        {
            get;
            set;
        }
        //用于存放选择文件路径
        public string FileName
        {
            get;
            set;
        }

        //构造函数
        public Params(Microsoft.Win32.OpenFileDialog dlg, string path)
        {
            this.Dlg = dlg;
            this.FileName = path;
        }

    }
    //选择视图传输的数据类，用于绑定
    public class FileItem
    {
        /// <summary>
        /// Plain auto-properties with no change notification: edits from a two-way binding reach
        /// the object, but changes made in code do not refresh the view.
        /// </summary>
        public string FileName { get; set; }
        public bool IsChecked { get; set; }
    }

    //查看目录文件传输的数据类，用于绑定
    public class DirectoryDate
    {
        public string Path { get; set; }
        /// <summary>
        /// UpdateDate is whatever the creator assigns; nothing here reads it from disk.
        /// </summary>
        public DateTime UpdateDate { get; set; }
    }
}
