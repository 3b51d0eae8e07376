using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// Lets style tools offer ItemContainerStyle setters for HighlightMenuItem, the type that
    /// GetContainerForItemOverride creates.
    /// </summary>
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(HighlightMenuItem))]
    public class HighlightMenuItem : MenuItem
    {
        // Using a DependencyProperty as the backing store for IsHighlightedItem.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsHighlightedItemProperty = DependencyProperty.RegisterAttached("IsHighlightedItem", typeof(bool), typeof(HighlightMenuItem), new FrameworkPropertyMetadata(false, OnIsHighlightedItemPropertyChanged));

        // Using a DependencyProperty as the backing store for Depth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DepthProperty = DependencyProperty.Register("Depth", typeof(int), typeof(HighlightMenuItem), new FrameworkPropertyMetadata(0));

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already a HighlightMenuItem or Separator are shown as they are and
            // keep their own Depth. Any other item gets a generated container.
            return item is HighlightMenuItem || item is Separator;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // A generated container sits one level below its parent. A root at Depth 0 gives
            // children Depth 1 and grandchildren Depth 2.
            return new HighlightMenuItem
            {
                Depth = Depth + 1
            };
        }

        public static bool GetIsHighlightedItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsHighlightedItemProperty);
        }

        public static void SetIsHighlightedItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsHighlightedItemProperty, value);
        }

        private static void OnIsHighlightedItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Copies the item's current IsHighlighted, not e.NewValue, into the preview flag. Does
            // nothing unless the DataContext is an IOptionAdjustmentChoice.
            if (d is HighlightMenuItem && ((HighlightMenuItem)d).DataContext is IOptionAdjustmentChoice)
            {
                ((IOptionAdjustmentChoice)((HighlightMenuItem)d).DataContext).IsSelectionPreviewed = ((HighlightMenuItem)d).IsHighlighted;
            }
        }

        public int Depth
        {
            get
            {
                return (int)GetValue(DepthProperty);
            }
            set
            {
                SetValue(DepthProperty, value);
            }
        }

        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // Right-button presses are marked handled before the base call, so handlers that skip
            // handled events never act on them.
            e.Handled = true;
            base.OnPreviewMouseRightButtonDown(e);
        }

        //
        // Summary:
        //     When overridden in a derived class, is invoked whenever an unhandled System.Windows.Input.Mouse.PreviewMouseUpEvent
        //     event reaches an element in its route that is derived from this class. Implement
        //     this method to add class handling for this event.
        //
        // Parameters:
        //   e:
        //     The System.Windows.Input.MouseButtonEventArgs that contains the event data. The
        //     event data reports that the Right mouse button was released.
        protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
        {
            // Releases are treated the same way as presses.
            e.Handled = true;
            base.OnPreviewMouseRightButtonUp(e);
        }
    }
}
