/*
 * A vertical WrapPanel that builds one ContentControl per item of ItemsSource, each showing its
 * item through ItemTemplate, and an ICommand that forwards to optional delegates. Setting
 * ItemsSource rebuilds a private list of controls in UpdateChildren. The AffectsMeasure flag then
 * starts a measure pass, and MeasureOverride copies that list into InternalChildren before the
 * base WrapPanel lays them out. ItemTemplate is read only while the list is built, so changing it
 * alone does not restyle items that already exist.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SchoolbagControl.Common
{
    public class WrapList : WrapPanel
    {

        /// <summary>
        /// Controls built from the last ItemsSource. This stays null until ItemsSource first
        /// changes, and while it is null MeasureOverride leaves InternalChildren untouched.
        /// </summary>
        List<UIElement> children;

        public WrapList()
        {
            // Vertical orientation fills each column from top to bottom before wrapping to the
            // next column.
            this.Orientation = System.Windows.Controls.Orientation.Vertical;
        }
        public Object ItemsSource
        {
            get { return this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(Object), typeof(WrapList),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure,
                new PropertyChangedCallback(OnItemsSourceChanged)));
        /// <summary>
        /// The dependency property system needs a static callback, so this casts the owner and
        /// passes the old and current values to the virtual overload, which subclasses may
        /// override.
        /// </summary>
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            WrapList wrapList = (WrapList)d;
            var oldValue = e.OldValue;
            var newValue = wrapList.ItemsSource;
            wrapList.OnItemsSourceChanged(oldValue, newValue);
        }


        /// <summary>
        /// Both arguments are ignored, and the children are always rebuilt from the current
        /// ItemsSource.
        /// </summary>
        protected virtual void OnItemsSourceChanged(Object oldItemsSource, Object newItemsSource)
        {
            UpdateChildren();
        }

        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(ItemTemplateProperty);
            }
            set
            {
                this.SetValue(ItemTemplateProperty, value);
            }
        }

        /// <summary>
        /// AffectsMeasure starts a new measure pass, but existing items keep the template they were
        /// built with until ItemsSource changes.
        /// </summary>
        public static readonly DependencyProperty ItemTemplateProperty =
                DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(WrapList),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public DataTemplate HeaderTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(HeaderTemplateProperty);
            }
            set
            {
                this.SetValue(HeaderTemplateProperty, value);
            }
        }



        public static readonly DependencyProperty HeaderTemplateProperty =
                DependencyProperty.Register("HeaderTemplate", typeof(DataTemplate), typeof(WrapList),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Style HeaderStyle
        {
            set { SetValue(HeaderStyleProperty, value); }
            get { return (Style)GetValue(HeaderStyleProperty); }
        }

        public static readonly DependencyProperty HeaderStyleProperty =
            DependencyProperty.Register("HeaderStyle", typeof(Style), typeof(WrapList), new FrameworkPropertyMetadata(null));




        private void UpdateChildren()
        {
            // Any value that is not an IEnumerable, including null, gives an empty list, and the
            // next measure pass then clears the panel.
            var items = ItemsSource as System.Collections.IEnumerable;
            children = new List<UIElement>();
            if (items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // Each item is wrapped so that ItemTemplate can render it. With a null template,
                // ContentControl falls back to its default presentation of the content.
                var child = new ContentControl { Content = item, ContentTemplate = ItemTemplate };
                children.Add(child);
            }
        }

        /// <summary>
        /// Children are cleared and re-added on every measure pass once ItemsSource has been set.
        /// This keeps InternalChildren in step with the last built list.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (children != null)
            {
                // Clearing first matters because WPF throws an exception when an element that
                // already has this panel as its parent is added again.
                InternalChildren.Clear();
                foreach (var child in children)
                {
                    InternalChildren.Add(child);
                }
            }
            return base.MeasureOverride(availableSize);
        }
    }

    /// <summary>
    /// All of this command's behaviour comes from its delegate properties, and any of them may be
    /// left null.
    /// </summary>
    public class RelayCommand : ICommand
    {

        public RelayCommand(Action<object> ExecuteAction)
        {
            this.ExecuteAction = ExecuteAction;
        }
        public RelayCommand(Action ExecuteAction)
        {
            this.ExecuteAction2 = ExecuteAction;
        }

        public RelayCommand()
        {

        }


        public Action<object> ExecuteAction { get; set; }

        public Action ExecuteAction2 { get; set; }

        public Func<object, bool> CanExecuteFunc { get; set; }

        public Func<bool> CanExecuteFunc2 { get; set; }

        /// <summary>
        /// When both predicates are set, the one that takes a parameter wins, and when neither is
        /// set the command can always execute. For example, with CanExecuteFunc = p =&gt; p !=
        /// null, a null parameter gives false whatever CanExecuteFunc2 would return.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            if (CanExecuteFunc != null || CanExecuteFunc2 != null)
            {
                if (CanExecuteFunc != null)
                {
                    return this.CanExecuteFunc(parameter);
                }
                else if (CanExecuteFunc2 != null)
                {
                    return this.CanExecuteFunc2();
                }
                else
                {
                    return true;
                }
            }
            else
                return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// When both actions are set, both run, with the parameter form first; when neither is set,
        /// nothing happens. CanExecute is not checked here.
        /// </summary>
        public void Execute(object parameter)
        {
            if (this.ExecuteAction != null)
            {
                this.ExecuteAction(parameter);
            }
            if (this.ExecuteAction2 != null)
            {
                this.ExecuteAction2();
            }
        }
    }
}
