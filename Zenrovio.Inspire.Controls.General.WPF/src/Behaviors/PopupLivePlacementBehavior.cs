using System;
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.Controls.General.WPF.Behaviors
{
    /// <summary>
    /// Behavior that helps determine live placement based on an opened popup's physical placement
    /// </summary>
    public static class PopupLivePlacementBehavior
    {
        /// <summary>
        /// Used to indicate to use the behavior
        /// </summary>
        public static readonly DependencyProperty IsUsingBehaviorProperty =
            DependencyProperty.RegisterAttached("IsUsingBehavior", typeof(bool), typeof(PopupLivePlacementBehavior), new FrameworkPropertyMetadata(false, OnIsUsingBehaviorChanged));

        /// <summary>
        /// Gets whether the behavior is used.
        /// </summary>
        /// <param name="d">Popup with the behavior.</param>
        /// <returns>true when the behavior is used.</returns>
        public static bool GetIsUsingBehavior(DependencyObject d)
        {
            return (bool)d.GetValue(IsUsingBehaviorProperty);
        }

        /// <summary>
        /// Sets whether the behavior is used.
        /// </summary>
        /// <param name="d">Popup to attach the behavior.</param>
        /// <param name="value">true to use the behavior.</param>
        public static void SetIsUsingBehavior(DependencyObject d, bool value)
        {
            d.SetValue(IsUsingBehaviorProperty, value);
        }

        /// <summary>
        /// Handles attaching and detaching behaviors to Popups.
        /// </summary>
        /// <param name="d">The object to attach the behavior.</param>
        /// <param name="e">None.</param>
        private static void OnIsUsingBehaviorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The handler is attached only on a false to true change and detached only on a true
            // to false change, so Opened is never subscribed twice. Objects other than a Popup are
            // ignored.
            if (d is Popup popup)
            {
                if (e.NewValue != null)
                {
                    if ((bool)e.NewValue == true)
                    {
                        if (e.OldValue == null || (bool)e.OldValue == false)
                        {
                            popup.Opened += Popup_Opened;
                        }
                    }
                    else if ((bool)e.NewValue == false && e.OldValue != null && (bool)e.OldValue == true)
                    {
                        popup.Opened -= Popup_Opened;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of the updated placement
        /// </summary>
        /// <param name="d">Popup with the behavior.</param>
        /// <returns>The new Placement.</returns>
        public static PlacementMode GetLivePlacement(DependencyObject d)
        {
            // Until the popup first opens with a supported Placement, this returns the default
            // Right, regardless of the popup's own Placement.
            return (PlacementMode)d.GetValue(LivePlacementProperty);
        }

        /// <summary>
        /// Used to update popup object values based on physical placement on screen
        /// </summary>
        private static readonly DependencyPropertyKey LivePlacementPropertyKey =
         DependencyProperty.RegisterAttachedReadOnly("LivePlacement", typeof(PlacementMode), typeof(PopupLivePlacementBehavior), new FrameworkPropertyMetadata(PlacementMode.Right));

        /// <summary>
        /// The final value for updated placements.
        /// </summary>
        public static readonly DependencyProperty LivePlacementProperty = LivePlacementPropertyKey.DependencyProperty;


        /// <summary>
        /// Sets the internal property by updating the property key.
        /// </summary>
        /// <param name="d">Popup with the behavior.</param>
        /// <param name="value">The new placement.</param>
        private static void SetLivePlacement(DependencyObject d, PlacementMode value)
        {
            d.SetValue(LivePlacementPropertyKey, value);
        }

        /// <summary>
        /// Logic for determing popup's physical position in proper placement property update.
        /// </summary>
        /// <param name="sender">Object with behavior.</param>
        /// <param name="e">Event args.</param>
        private static void Popup_Opened(object sender, EventArgs e)
        {
            // Compares where the child actually landed on screen with the popup's anchor, to
            // detect when WPF flipped the popup to the opposite side for lack of room.
            if (sender is Popup popup && popup.Child != null)
            {
                // Starts from the requested placement, so an unflipped popup reports its own
                // Placement.
                PlacementMode livePlacement = popup.Placement;
                switch (popup.Placement)
                {
                    case PlacementMode.Bottom:
                        // For Bottom, a child top edge higher on screen than the anchor plus
                        // VerticalOffset is read as a flip, and Top is reported. For example, with
                        // an anchor at Y 100, an offset of 0 and a child at Y 70, the result is
                        // Top.
                        if (popup.Child.PointToScreen(new Point(0, 0)).Y < popup.PointToScreen(new Point(0, 0)).Y + popup.VerticalOffset)
                        {
                            livePlacement = PlacementMode.Top;
                        }
                        break;
                    case PlacementMode.Top:
                        if (popup.Child.PointToScreen(new Point(0, 0)).Y > popup.PointToScreen(new Point(0, 0)).Y + popup.VerticalOffset)
                        {
                            livePlacement = PlacementMode.Bottom;
                        }
                        break;
                    case PlacementMode.Left:
                        // The horizontal cases also add VerticalOffset to the anchor X.
                        if (popup.Child.PointToScreen(new Point(0, 0)).X > popup.PointToScreen(new Point(0, 0)).X + popup.VerticalOffset)
                        {
                            livePlacement = PlacementMode.Right;
                        }
                        break;
                    case PlacementMode.Right:
                        if (popup.Child.PointToScreen(new Point(0, 0)).X < popup.PointToScreen(new Point(0, 0)).X + popup.VerticalOffset)
                        {
                            livePlacement = PlacementMode.Left;
                        }
                        break;
                    // Placements other than Bottom, Top, Left and Right leave LivePlacement
                    // unchanged.
                    default:
                        return;
                }

                SetLivePlacement(popup, livePlacement);
            }
        }
    }
}
