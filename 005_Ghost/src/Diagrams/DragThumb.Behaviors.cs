/*
 * Two WPF Thumb subclasses for a diagram designer. MoveThumb shifts a shape, and ResizeThumb
 * changes it from whichever edge the thumb is aligned to. Both expect their DataContext to be the
 * designer item Control, whose own DataContext is an IShape. They write changes to the shape's
 * integer X, Y, Width and Height, not to the control.
 */
using NetworkManagement.Diagrams;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ghost.Diagrams
{
    public class MoveThumb: Thumb
    {
        public MoveThumb()
        {
            DragDelta += new DragDeltaEventHandler(MoveThumb_DragDelta);
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Control designerItem = DataContext as Control;
            IShape item = designerItem.DataContext as IShape;
            if (item != null)
            {
                // Each delta is cast to int per event, so fractions are dropped: repeated drags of
                // 0.7 pixels add nothing.
                item.X = item.X + (int)e.HorizontalChange;
                item.Y = item.Y + (int)e.VerticalChange;
            }
        }
    }

    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Control designerItem = DataContext as Control;
            IShape item = designerItem.DataContext as IShape;

            if (designerItem != null && item != null)
            {
                double change;

                // The thumb's own alignment chooses the edge. For Bottom, dragging down gives a
                // negative change, which increases Height. With ActualHeight 100 and MinHeight 40,
                // dragging up 80 gives min(80, 60) = 60, so Height drops by 60 and stops at the
                // minimum.
                switch(this.VerticalAlignment)
                {
                    case VerticalAlignment.Bottom:
                        change = Math.Min(-e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        item.Height -= (int)change;
                        break;
                    case VerticalAlignment.Top:
                        // Y moves by the same amount that Height shrinks, so the bottom edge stays
                        // fixed.
                        change = Math.Min(e.VerticalChange, designerItem.ActualHeight - designerItem.MinHeight);
                        item.Y += (int)change;
                        item.Height -= (int)change;
                        break;
                }

                // The horizontal axis is handled separately, so a corner thumb such as Top plus
                // Left resizes both axes. Center or Stretch alignment leaves that axis unchanged.
                switch (this.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        change = Math.Min(e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                        item.X += (int)change;
                        item.Width -= (int)change;
                        break;
                    case HorizontalAlignment.Right:
                        change = Math.Min(-e.HorizontalChange, designerItem.ActualWidth - designerItem.MinWidth);
                        item.Width -= (int)change;
                        break;
                }
            }
            // The event is marked handled even when no shape was found.
            e.Handled = true;
        }
    }
}
