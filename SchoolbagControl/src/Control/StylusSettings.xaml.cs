/*
 * A dialog window that lets the user pick a pen color from a grid of every named WPF brush and
 * exposes the pen as DrawingAttributes. Callers can set DrawingAttributes before showing it to
 * seed width, height and color, and read it back after a color button closes the dialog with a
 * true result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Ink;
using System.Reflection;
namespace SchoolbagControl.Control
{
    /// <summary>
    /// StylusSettings.xaml 的交互逻辑
    /// </summary>
    public partial class StylusSettings : Window
    {

        /// <summary>
        /// Pen defaults are black, 2 by 2.
        /// </summary>
        private Color currColor = Colors.Black;
        private double penWidth = 2;
        private double penHeight = 2;
        public StylusSettings()
        {
            InitializeComponent();
            createGridOfColor();
        }
        /// <summary>
        /// 生成颜色按钮
        /// </summary>
        private void createGridOfColor()
        {
            try
            {
                // Takes every public static property of Brushes, one button per named color, in
                // the order reflection returns them.
                PropertyInfo[] info = typeof(Brushes).GetProperties(BindingFlags.Static | BindingFlags.Public);
                Button button;
                foreach (PropertyInfo perpinfo in info)
                {
                    button = new Button();
                    button.Background = perpinfo.GetValue(null, null) as SolidColorBrush;
                    button.Foreground = Brushes.Transparent;
                    button.BorderBrush = Brushes.Transparent;
                    button.Click += new RoutedEventHandler(b_Click);
                    ugColors.Children.Add(button);
                }
            }
            catch (Exception obj) { }
        }
        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void b_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SolidColorBrush b = (sender as Button).Background as SolidColorBrush;
                currColor = b.Color;
                // Setting DialogResult closes a window shown with ShowDialog; if it wasn't shown
                // that way this throws and the catch ignores it, with the color already changed.
                this.DialogResult = true;
            }
            catch (Exception obj) { }
        }
        /// <summary>
        /// 绘制特征
        /// </summary>
        public DrawingAttributes DrawingAttributes
        {
            get
            {
                // A new object is built on each read, so changing the returned value doesn't
                // affect the dialog; only width, height and color carry over in either direction.
                return new DrawingAttributes()
                {
                    Width = this.penWidth,
                    Height = this.penHeight,
                    Color = this.currColor
                };
            }
            set
            {
                penWidth = value.Width;
                penHeight = value.Height;
                this.currColor = value.Color;
            }
        }
        private void Close(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Calls the parameterless Window.Close, not this handler, since the argument lists
                // differ.
                this.Close();
            }
            catch (Exception obj) { }
        }
    }
}
