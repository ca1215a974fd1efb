/*
 * Backs a stylus settings dialog that lets the user pick an ink color. When LoadedCommand runs,
 * one button per palette color is added to the view's ugColors panel. Clicking a button stores its
 * background color and sets the dialog's DialogResult to true. Callers set and read pen width,
 * height and color through DrawingAttributes. The dialog reference is a static field, so every
 * instance works on the view passed to the most recently constructed one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Ink;
using SchoolbagControl.Common;
using SchoolbagControl.View;

namespace SchoolbagControl.ViewModel
{
    public class StylusSettingsViewModel : NotificationObject
    {
        public static View.StylusSettings _StylusSet;
        Color currColor = Colors.Black;
        /// <summary>
        /// The pen is 2 by 2 and black until DrawingAttributes is set.
        /// </summary>
        double penWidth = 2;
        double penHeight = 2;
        #region 构造函数
        public StylusSettingsViewModel(View.StylusSettings sett)
        {
            // Creates the commands before the view is stored. They only use _StylusSet when they
            // execute.
            EventInit();
            _StylusSet = sett;
        }
        #endregion
        #region 事件

        #region 事件初始化
        private void EventInit()
        {
            //加载
            LoadedCommand = LoadedCommand ?? new RelayCommand(new Action(() => { CreateGridOfColor(); }));
            // The ?? keeps any command that already exists, so calling EventInit again does not
            // replace bound commands.
            CloseCommand = CloseCommand ?? new RelayCommand(new Action(() => { Colose(); }));
        }
        #endregion
        #region 加载
        public RelayCommand LoadedCommand { get; set; }
        #endregion
        #region 关闭
        public RelayCommand CloseCommand { get; set; }
        #endregion
        
        #region HelpMethod
        private void CreateGridOfColor()
        {
            try
            {
                // Seven fixed colors. Their order here is the order in which the buttons are added
                // to ugColors.
                List<SolidColorBrush> palette = new List<SolidColorBrush>() 
                {
                    new SolidColorBrush(){Color=Colors.Blue},
                    new SolidColorBrush(){Color=Colors.Yellow},
                    new SolidColorBrush(){Color=Colors.Red},
                    new SolidColorBrush(){Color=Colors.Green},
                    new SolidColorBrush(){Color=Colors.White},
                    new SolidColorBrush(){Color=Colors.Gray},
                    new SolidColorBrush(){Color=Colors.Black},
                };

                foreach (var color in palette)
                {
                    Button btn = new Button();
                    btn.Background = color;
                    // A transparent foreground and border leave only the background color visible.
                    // b_Click later reads the chosen color back from that Background.
                    btn.Foreground = Brushes.Transparent;
                    btn.BorderBrush = Brushes.Transparent;
                    btn.Click += new RoutedEventHandler(b_Click);
                    _StylusSet.ugColors.Children.Add(btn);
                }
            }
            catch (Exception ex)
            {
            }
        }
        void b_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SolidColorBrush scb = (SolidColorBrush)(sender as Button).Background;
                this.currColor = scb.Color;
                // Setting DialogResult on a window shown with ShowDialog closes it and returns
                // true to the caller, which can then read DrawingAttributes.
                _StylusSet.DialogResult = true;
            }
            catch (Exception ex)
            {
            }
        }

        public DrawingAttributes DrawingAttributes
        {
            get
            {
                // Builds a new object on each get, so changes to the returned instance are kept
                // only if it is assigned back through the setter.
                DrawingAttributes da = new DrawingAttributes();
                da.Width = penWidth;
                da.Height = penHeight;
                da.Color = currColor;
                return da;
            }
            set
            {
                // Keeps only width, height and color; the value's other drawing attributes are not
                // stored.
                this.penWidth = value.Width;
                this.penHeight = value.Height;
                this.currColor = value.Color;
            }
        }
        private void Colose()
        {
            try
            {
                _StylusSet.Close();
            }
            catch (Exception ex)
            {
            }
        }
        #endregion
        #endregion
    }
}
