using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// A class derived from <seealso cref="System.Windows.Controls.Panel"/> that will layout screens in a way similar
    /// to a fitting screen. A fitting screen is a panel that will position a control panel across the bottom and have
    /// several panels above it. The graph panel always blows out to the maximum width and the height of the control 
    /// panels are only as high as they need to be.
    /// </summary>
    public class FittingScreenPanel : Panel
    {
        /// <summary>
        /// The width in pixels of the Top border in a fitting screen
        /// </summary>
        public static int TopBorderWidth = 4;

        /// <summary>
        /// The width in pixels of the Right border in a fitting screen
        /// </summary>
        public static int RightBorderWidth = 15;

        /// <summary>
        /// The width in pixels of the Left border in a fitting screen
        /// </summary>
        public static int LeftBorderWidth = 15;
        /// <summary>
        /// The height in pixels in between the graph panel and the control panels
        /// </summary>
        private static int SpaceBetweenGraphAndControlPanel = 4;
        /// <summary>
        /// The minimum height in pixels that a control panel can be
        /// </summary>
        private static int MinControlPanelHeight = 245;
        /// <summary>
        /// The height in pixels that a control panel should be the best it can be
        /// </summary>
        private static int MaxControlPanelHeight = 300;
        /// <summary>
        /// The graph panel should be a ratio width to height
        /// </summary>
        private static double PreferredGraphPanelAspectRatio = 2.36;
        /// <summary>
        /// The graph panel should be a ratio width to height only when the adjustment panel is visible
        /// </summary>
        private static double PreferredGraphPanelAspectRatioWithSlider = 2.66;

        /// <summary>
        /// Dependency Property
        /// </summary>
        public static readonly DependencyProperty FittingScreenLocationProperty =
            DependencyProperty.RegisterAttached("FittingScreenLocation", typeof(FittingScreenLocation),
                typeof(FittingScreenPanel), new UIPropertyMetadata());

        /// <summary>
        /// The getter for the attached property
        /// </summary>
        /// <param name="obj">The control to retrieve the value for</param>
        /// <returns></returns>
        public static FittingScreenLocation GetFittingScreenLocation(DependencyObject obj)
        {
            // This cast assumes a value is present; an element with no location set gets the
            // property's default value.
            return (FittingScreenLocation)obj.GetValue(FittingScreenLocationProperty);
        }
        /// <summary>
        /// The setter for the attached property
        /// </summary>
        /// <param name="obj">The control to set the value for</param>
        /// <param name="value">The new value</param>
        public static void SetFittingScreenLocation(DependencyObject obj, FittingScreenLocation value)
        {
            obj.SetValue(FittingScreenLocationProperty, value);
        }

        /// <summary>
        /// Calculate the heights of the control panels based on what is showing, what size the available space
        /// is and what heights the control panels want
        /// </summary>
        /// <param name="availableSize">The final size or available size being dealt with now</param>
        /// <returns>The heights of the control panels</returns>
        private Dictionary<FittingScreenLocation, double> CalculateHeights(Size availableSize)
        {
            //The total height of the control panels as they wish.
            int minTotalPanelHeight = MinControlPanelHeight + SpaceBetweenGraphAndControlPanel;
            // Both totals include the 4 pixel gap so they can be compared with the space left
            // under the graph, but the heights assigned below leave the gap out.
            int maxTotalPanelHeight = MaxControlPanelHeight + SpaceBetweenGraphAndControlPanel;

            //Is the middle panel showing;
            bool isMiddlePanelShowing =
                Children.Cast<UIElement>().Any(e =>
                    GetFittingScreenLocation(e) == FittingScreenLocation.Middle &&
                    e.Visibility != Visibility.Collapsed);

            //Is the top panel showing;
            bool isTopPanelShowing =
                Children.Cast<UIElement>().Any(e =>
                    GetFittingScreenLocation(e) == FittingScreenLocation.Top &&
                    e.Visibility != Visibility.Collapsed);

            //Is the bottom panel showing;
            bool isBottomPanelShowing =
                Children.Cast<UIElement>().Any(e =>
                    GetFittingScreenLocation(e) == FittingScreenLocation.Bottom &&
                    e.Visibility != Visibility.Collapsed);

            //The height of the bottom panel, which is either what the set should be or maxed out right now.
            double bottomPanelHeight;
            //The height of the middle panel, only if it is supposed to be showing.
            double middlePanelHeight;
            //The height of the top panel.
            double topPanelHeight;

            //If both the top and bottom panel are showing, we want to prefer that the graph panel (Top) to be
            //a particular ratio.
            if (isTopPanelShowing && isBottomPanelShowing)
            {
                //Determine the aspect ratio we are using, depending on if the middle panel is showing.
                double currentPanelAspectRatio = isMiddlePanelShowing ?
                    PreferredGraphPanelAspectRatioWithSlider : PreferredGraphPanelAspectRatio;
                // The floor of 303 keeps the graph usable on narrow widths. For example, a width
                // of 1000 with the slider showing gives 1000 / 2.66 = 375.9, while a width of 600
                // gives 225.6 and is raised to 303.
                double preferredGraphHeight = Math.Max(303, availableSize.Width / currentPanelAspectRatio);

                //Given the preferred graph height, whats left for the control panels
                double preferredBottomHeight = availableSize.Height - preferredGraphHeight;

                //If we don't have enough room to take up the minimum height for the control panels, 
                //  just use the minimum height.
                if (preferredBottomHeight < minTotalPanelHeight)
                {
                    // The top panel takes whatever is left, so on a short window the graph shrinks
                    // rather than the control panels.
                    bottomPanelHeight = MinControlPanelHeight;
                }
                    //If the preferred height takes more than the max height for the control panels,
                    //  just use the max height.
                else if (preferredBottomHeight > maxTotalPanelHeight)
                {
                    bottomPanelHeight = MaxControlPanelHeight;
                }
                    //Otherwise the control panels should be as large as the preferred height.
                else
                {
                    // Maps the spare height linearly between the minimum and maximum totals. For
                    // example, a preferred bottom height of 279 gives (279 - 249) / (304 - 249) =
                    // 0.545, and 245 + (int)(0.545 * 55) = 274.
                    double percentage = ((preferredBottomHeight - minTotalPanelHeight) /
                                         (maxTotalPanelHeight - minTotalPanelHeight));
                    // The int cast truncates, so the bottom height is always a whole number of
                    // pixels from 245 to 299 in this branch.
                    bottomPanelHeight = MinControlPanelHeight +
                                        (int)(percentage * (MaxControlPanelHeight - MinControlPanelHeight));
                }

            }
                //If only the top panel is showing, make the height of the control panel as small as possible.
            else if (isTopPanelShowing)
            {
                // With no control panels, the bottom row keeps 36 pixels and the graph gets the
                // rest.
                bottomPanelHeight = 36;
            }
                //If only the bottom panel is showing, there is only one option, make the height the same as 
                //  the availableSize
            else if (isBottomPanelShowing)
            {
                // Here the top height comes out as zero, so any top child is arranged with no
                // height.
                bottomPanelHeight = availableSize.Height;
            }
            else
            {
                //No panels are showing? NO WAY!
                throw new InvalidOperationException("Must be showing either the top or the bottom panel");
            }

            //The height of the middle panel is always 28 if it is showing.
            middlePanelHeight = isMiddlePanelShowing ? 28 : 0;

            //The top panel is always the what is left over after determining the bottom panel and the 
            //	middle panel.
            topPanelHeight = availableSize.Height - bottomPanelHeight;
            //Subtract the middle panel height from the top panel height if it is showing.
            if (isTopPanelShowing && isMiddlePanelShowing)
            {
                // The middle height is only taken from the graph when the graph is showing. A
                // middle strip without a graph still gets 28 pixels in the arrange offsets.
                topPanelHeight -= middlePanelHeight;
            }
            //The top panel height cannot be less than zero when the window is shorter than the other panels.
            topPanelHeight = Math.Max(0, topPanelHeight);


            //Fill the dictionary with the proper values.
            var result = new Dictionary<FittingScreenLocation, double>
                             {
                                 {FittingScreenLocation.Top, topPanelHeight},
                                 {FittingScreenLocation.Middle, middlePanelHeight},
                                 {FittingScreenLocation.Bottom, bottomPanelHeight}
                             };

            return result;
        }

        /// <summary>
        /// Called when measuring the panel to determine are desired Size given our current Children and
        /// available Size
        /// </summary>
        /// <param name="availableSize">The provided size</param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            Size totalSize = availableSize;
            // An infinite height or width is turned into zero because the heights below are
            // computed from the size. In that case the panel reports a desired size of zero in
            // that direction.
            if (double.IsPositiveInfinity(totalSize.Height)) totalSize.Height = 0;
            if (double.IsInfinity(totalSize.Width)) totalSize.Width = 0;

            //Determine the heights of each of the different panels
            Dictionary<FittingScreenLocation, double> controlHeights = CalculateHeights(totalSize);

            //Call the Measure function on each of the children so they can through their use 
            //	of their measure functions figure out what sizes they want to take up.
            foreach (UIElement child in Children)
            {
                // Every child is measured, including collapsed ones, so an unset or unknown
                // location throws here even for hidden children.
                FittingScreenLocation location = GetFittingScreenLocation(child);
                switch (location)
                {
                    case FittingScreenLocation.Top:
                        child.Measure(new Size(totalSize.Width, controlHeights[FittingScreenLocation.Top]));
                        break;
                    case FittingScreenLocation.Middle:
                        child.Measure(new Size(totalSize.Width, controlHeights[FittingScreenLocation.Middle]));
                        break;
                    case FittingScreenLocation.Bottom:
                        child.Measure(new Size(totalSize.Width, controlHeights[FittingScreenLocation.Bottom]));
                        break;
                    default:
                        throw new InvalidOperationException(
                            "Cannot arrange the child element when the fitting screen location is " + location);
                }
            }

            // The panel asks for all the space it is given rather than summing its children's
            // desired sizes.
            return totalSize;

        }

        /// <summary>
        /// Called when arranging the panel to determine are desired Size given our current Children and
        /// available final Size
        /// </summary>
        /// <param name="finalSize">The provided final size</param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            //Calculate the control heights
            Dictionary<FittingScreenLocation, double> controlHeights = CalculateHeights(finalSize);

            //Base of all panels is always 0
            double yLocation = 0;
            //Middle of all panels is always the top panel height
            double middleYLocation = controlHeights[FittingScreenLocation.Top];
            //Bottom of all panels is always the top panel height + the middle panel height
            double bottomYLocation = controlHeights[FittingScreenLocation.Top] +
                                     controlHeights[FittingScreenLocation.Middle];

            //Arrange each of the children based on their FittingScreenLocation
            foreach (UIElement child in Children)
            {
                // Only visible children are arranged; Hidden ones are still counted as showing by
                // CalculateHeights, so their space stays reserved.
                if (child.Visibility == Visibility.Visible)
                {
                    FittingScreenLocation location = GetFittingScreenLocation(child);
                    switch (location)
                    {
                        case FittingScreenLocation.Top:
                            child.Arrange(
                                new Rect(0, yLocation, finalSize.Width, controlHeights[FittingScreenLocation.Top]));
                            break;
                        case FittingScreenLocation.Middle:
                            child.Arrange(new Rect(0, middleYLocation, finalSize.Width,
                                               controlHeights[FittingScreenLocation.Middle]));
                            break;
                        case FittingScreenLocation.Bottom:
                            child.Arrange(new Rect(0, bottomYLocation, finalSize.Width,
                                               controlHeights[FittingScreenLocation.Bottom]));
                            break;
                        default:
                            throw new InvalidOperationException(
                                "Cannot arrange the child element when the fitting screen location is " + location);
                    }
                }
            }

            return finalSize;
        }

    }
}
