/*
 * Attached property that maps a custom placement value onto a WPF Popup. Only CenterBottom is
 * handled: it places the popup below its target and re-centres it horizontally each time it opens.
 * Setting the value on anything other than a Popup, or choosing any other value, changes nothing.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Shared.Controls.WPF.Behaviors
{
    public static class PopupHelper
    {
        /// <summary>
        /// Defaults to Unknown, so assigning Unknown never raises the change callback.
        /// </summary>
        public static readonly DependencyProperty PlacementProperty =
            DependencyProperty.RegisterAttached(
                "Placement",
                typeof(PopupPlacement),
                typeof(PopupHelper),
                new PropertyMetadata(PopupPlacement.Unknown, OnPlacementChanged));

        public static void SetPlacement(DependencyObject element, PopupPlacement value)
        {
            element.SetValue(PlacementProperty, value);
        }

        public static PopupPlacement GetPlacement(DependencyObject element)
        {
            return (PopupPlacement)element.GetValue(PlacementProperty);
        }

        private static void OnPlacementChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Popup popup)
            {
                if (e.NewValue is PopupPlacement placement)
                {
                    switch (placement)
                    {
                        case PopupPlacement.CenterBottom:
                            popup.Placement = PlacementMode.Bottom;
                            popup.Opened += (s, _) =>
                            {
                                var target = popup.PlacementTarget as FrameworkElement;
                                if (target != null)
                                {
                                    var child = popup.Child as FrameworkElement;
                                    if (child != null)
                                    {
                                        // Measuring with an unbounded size gives the child's
                                        // natural width even before layout has run. Example: a
                                        // target 200 wide and a child 120 wide give an offset of
                                        // (200 - 120) / 2 = 40, centring the child. A child wider
                                        // than the target gets a negative offset.
                                        child.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                                        popup.HorizontalOffset = (target.ActualWidth - child.DesiredSize.Width) / 2;
                                    }
                                }
                            };
                            break;
                    }
                }
            }
        }
    }
}
