// Stand-in for WPFSpark's FluidWrapPanel (WPFSpark is not served). Only the members 007 uses:
// a wrap panel of fixed ItemWidth x ItemHeight cells whose children can be dragged into a new
// order while IsComposing is set; fluidElements holds the current order and ChangedCompletedEvent
// is raised (with that list as Result) when a drag ends. The easing properties are kept but the
// children are placed at once. Compiled into SchoolbagControl (the event carries its own
// SchoolbagControl.Model.Data.CompleteEventArgs).
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WPFSpark
{
    public class FluidWrapPanel : Panel
    {
        public List<UIElement> fluidElements = new List<UIElement>();

        public event EventHandler<SchoolbagControl.Model.Data.CompleteEventArgs> ChangedCompletedEvent;

        /// <summary>
        /// These are plain CLR properties, while WPFSpark declares them as dependency properties. A
        /// XAML binding, style setter or animation on any of them therefore fails in this stub, and
        /// changing one at run time does not re-measure or re-arrange the panel until something
        /// else invalidates it.
        /// </summary>
        public double ItemWidth { get; set; }
        public double ItemHeight { get; set; }
        public Orientation Orientation { get; set; }
        public bool IsComposing { get; set; }
        public double DragOpacity { get; set; }
        /// <summary>
        /// DragScale is stored and never applied: a dragged child here only takes DragOpacity,
        /// whereas WPFSpark also scales the dragged element by this factor while it is held.
        /// </summary>
        public double DragScale { get; set; }
        public IEasingFunction ElementEasing { get; set; }
        public IEasingFunction DragEasing { get; set; }

        private UIElement dragElement;

        public FluidWrapPanel()
        {
            Background = Brushes.Transparent;
            ItemWidth = ItemHeight = 128;
            DragOpacity = 0.7;
            DragScale = 1;
        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualRemoved is UIElement r) fluidElements.Remove(r);
            if (visualAdded is UIElement a && !fluidElements.Contains(a)) fluidElements.Add(a);
        }

        private int PerLine(Size size)
        {
            double extent = Orientation == Orientation.Horizontal ? size.Width : size.Height;
            double cell = Orientation == Orientation.Horizontal ? ItemWidth : ItemHeight;
            if (double.IsInfinity(extent) || cell <= 0) return Math.Max(fluidElements.Count, 1);
            return Math.Max((int)(extent / cell), 1);
        }

        private Rect Cell(int index, int perLine)
        {
            int line = index / perLine, pos = index % perLine;
            return Orientation == Orientation.Horizontal
                ? new Rect(pos * ItemWidth, line * ItemHeight, ItemWidth, ItemHeight)
                : new Rect(line * ItemWidth, pos * ItemHeight, ItemWidth, ItemHeight);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            foreach (UIElement child in Children) child.Measure(new Size(ItemWidth, ItemHeight));
            int perLine = PerLine(availableSize);
            int lines = (fluidElements.Count + perLine - 1) / perLine;
            return Orientation == Orientation.Horizontal
                ? new Size(Math.Min(fluidElements.Count, perLine) * ItemWidth, lines * ItemHeight)
                : new Size(lines * ItemWidth, Math.Min(fluidElements.Count, perLine) * ItemHeight);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            int perLine = PerLine(finalSize);
            for (int i = 0; i < fluidElements.Count; i++) fluidElements[i].Arrange(Cell(i, perLine));
            return finalSize;
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            if (!IsComposing) return;
            dragElement = ChildAt(e.GetPosition(this));
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (dragElement == null || e.LeftButton != MouseButtonState.Pressed) return;
            Point p = e.GetPosition(this);
            int perLine = PerLine(RenderSize);
            int line = (int)((Orientation == Orientation.Horizontal ? p.Y / ItemHeight : p.X / ItemWidth));
            int pos = (int)((Orientation == Orientation.Horizontal ? p.X / ItemWidth : p.Y / ItemHeight));
            int target = Math.Max(0, Math.Min(fluidElements.Count - 1, line * perLine + Math.Min(pos, perLine - 1)));
            int current = fluidElements.IndexOf(dragElement);
            if (current < 0 || target == current) return;
            if (!IsMouseCaptured) CaptureMouse();
            dragElement.Opacity = DragOpacity;
            fluidElements.RemoveAt(current);
            fluidElements.Insert(target, dragElement);
            InvalidateArrange();
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (dragElement == null) return;
            bool moved = IsMouseCaptured;
            dragElement.Opacity = 1;
            dragElement = null;
            if (!moved) return;
            ReleaseMouseCapture();
            ChangedCompletedEvent?.Invoke(this, new SchoolbagControl.Model.Data.CompleteEventArgs(fluidElements, null));
        }

        private UIElement ChildAt(Point p)
        {
            int perLine = PerLine(RenderSize);
            for (int i = 0; i < fluidElements.Count; i++)
                if (Cell(i, perLine).Contains(p)) return fluidElements[i];
            return null;
        }
    }
}
