namespace Zenrovio.Inspire.Controls.General.WPF
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Custom labels for IPPosition Control.
    /// </summary>
    internal class PositionControlLabelBar : FrameworkElement
    {
        #region Methods

        /// <summary>
        /// When overridden in a derived class, participates in rendering operations that are directed by the layout system.
        /// </summary>
        /// <param name="dc">The drawing instructions for a specific element. This context is provided to the layout system.</param>
        protected override void OnRender(DrawingContext dc)
        {
            // Any failure, such as the parent control not being found, skips the whole render
            // rather than failing layout.
            try
            {
                var painter = PositionControlTickBar.GetParent<BinauralPositionControl>(this);

                // Labels may overhang the start by up to 10 pixels. The right limit allows the
                // same 10 pixels past the track plus its reserved space.
                const double xOffset = -10;
                double maxRenderWidth = painter.TickBarWidth + painter.ReservedSpace + 10;
                // The reserved space is centred on each tick. For example, with a reserved space
                // of 20, a tick at 50 with a label 30 wide starts at 50 + 10 - 15 = 45.
                double halfSubtractor = painter.ReservedSpace / 2.0;

                // Render each tickbar.
                foreach (var tick in painter.TickDataList)
                {
                    var label = new FormattedText(
                                        tick.TickBarLabel,
                                        System.Threading.Thread.CurrentThread.CurrentCulture,
                                        FlowDirection.LeftToRight,
                                        new Typeface(painter.LabelFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                        painter.LabelFontSize,
                                        painter.LabelFontForeground,
                                        new NumberSubstitution(),
                                        (TextFormattingMode)painter.GetValue(TextOptions.TextFormattingModeProperty),
                                        VisualTreeHelper.GetDpi(this).PixelsPerDip);

                    var renderOffset = (painter.Orientation == System.Windows.Controls.Orientation.Horizontal) ?
                                        new Point(tick.TickPositionPix + (halfSubtractor - (label.Width / 2.0)), 0) :                                        
                                        new Point(0, tick.TickPositionPix + (halfSubtractor - (label.Height / 2.0)));

                    // Make sure we're not trying to draw something too far off the edges of the control.
                    if (painter.Orientation == System.Windows.Controls.Orientation.Horizontal)
                    {
                        if (renderOffset.X < xOffset)
                        {
                            renderOffset.Offset(xOffset - renderOffset.X, 0);
                        }
                        else if (renderOffset.X + label.Width > maxRenderWidth)
                        {
                            renderOffset.Offset(maxRenderWidth - (renderOffset.X + label.Width), 0);
                        }
                    }

                    // Set up the possibility that we're trying to wrap text here.
                    FormattedText secondLineLabel = null;
                    Point secondLineOffset = new Point(0, 0);

                    // Only smart split if the user requested it, and the orientation is horizontal.
                    if (painter.AllowLabelTextWrapping && painter.Orientation == System.Windows.Controls.Orientation.Horizontal && this.GetTextWrapSplitIndex(tick.TickBarLabel) != -1)
                    {
                        // Draw both sides of the label.
                        var smartSplitIndex = this.GetTextWrapSplitIndex(tick.TickBarLabel);

                        string firstLineText = tick.TickBarLabel.Substring(0, smartSplitIndex);
                        // The space at the split index is dropped, so "Very High" gives "Very" and
                        // "High".
                        string secondLineText = tick.TickBarLabel.Substring(smartSplitIndex + 1, tick.TickBarLabel.Length - (smartSplitIndex + 1));

                        label = new FormattedText(
                                            firstLineText,
                                            System.Threading.Thread.CurrentThread.CurrentCulture,
                                            FlowDirection.LeftToRight,
                                            new Typeface(painter.LabelFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                            painter.LabelFontSize,
                                            painter.LabelFontForeground, 
                                            new NumberSubstitution(),
                                            (TextFormattingMode)painter.GetValue(TextOptions.TextFormattingModeProperty),
                                            VisualTreeHelper.GetDpi(this).PixelsPerDip);

                        secondLineLabel = new FormattedText(
                                            secondLineText,
                                            System.Threading.Thread.CurrentThread.CurrentCulture,
                                            FlowDirection.LeftToRight,
                                            new Typeface(painter.LabelFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                            painter.LabelFontSize,
                                            painter.LabelFontForeground,
                                            new NumberSubstitution(),
                                            (TextFormattingMode)painter.GetValue(TextOptions.TextFormattingModeProperty),
                                            VisualTreeHelper.GetDpi(this).PixelsPerDip);

                        // The first line is re-centred and re-clamped using its own narrower
                        // width.
                        renderOffset = (painter.Orientation == System.Windows.Controls.Orientation.Horizontal) ?
                                        new Point(tick.TickPositionPix + (halfSubtractor - (label.Width / 2.0)), 0) :
                                        new Point(0, tick.TickPositionPix + (halfSubtractor - (label.Height / 2.0)));

                        // Make sure we're not trying to draw something too far off the edges of the control.
                        if (painter.Orientation == System.Windows.Controls.Orientation.Horizontal)
                        {
                            if (renderOffset.X < xOffset)
                            {
                                renderOffset.Offset(xOffset - renderOffset.X, 0);
                            }
                            else if (renderOffset.X + label.Width > maxRenderWidth)
                            {
                                renderOffset.Offset(maxRenderWidth - (renderOffset.X + label.Width), 0);
                            }
                        }

                        // The second line sits one line height plus 2 pixels lower, and it is
                        // centred and clamped on its own.
                        secondLineOffset = (painter.Orientation == System.Windows.Controls.Orientation.Horizontal) ?
                                                                new Point(tick.TickPositionPix + (halfSubtractor - (secondLineLabel.Width / 2.0)), secondLineLabel.Height + 2) :
                                                                new Point(0, tick.TickPositionPix + (halfSubtractor - (secondLineLabel.Height / 2.0)));

                        // Make sure we're not trying to draw something too far off the edges of the control.
                        if (painter.Orientation == System.Windows.Controls.Orientation.Horizontal)
                        {
                            if (secondLineOffset.X < xOffset)
                            {
                                secondLineOffset.Offset(xOffset - secondLineOffset.X, 0);
                            }
                            else if (secondLineOffset.X + secondLineLabel.Width > maxRenderWidth)
                            {
                                secondLineOffset.Offset(maxRenderWidth - (secondLineOffset.X + secondLineLabel.Width), 0);
                            }
                        }
                    }

                    // Draw the label.
                    dc.DrawText(label, renderOffset);
                    if (secondLineLabel != null)
                    {
                        dc.DrawText(secondLineLabel, secondLineOffset);
                    }
                }
            }
            catch
            {
                // Don't fail here.
            }
        }

        /// <summary>
        /// Gets the index of the best possible split for a string.  Returns -1 if
        /// the string can't be split.
        /// </summary>
        /// <param name="text">The text to split.</param>
        /// <returns>index or -1 if no splitting.</returns>
        private int GetTextWrapSplitIndex(string text)
        {
            string modText = text.TrimStart(new char[] { ' ' });

            // Hide leading and trailing whitespace.
            int leftovers = text.Length - modText.Length;
            modText = modText.TrimEnd(new char[] { ' ' });

            // Find the closest whitespace to center.
            int index = -1;
            // 65535 stands for no match yet. Any real distance is smaller for strings of practical
            // length.
            int lowestWhitespace = 65535;
            int i = 0;
            while (modText.IndexOf(' ', i) != -1)
            {
                // Assume whitespace is in middle;
                int sectionLeft = modText.IndexOf(' ', i);
                var sectionRight = modText.Length - sectionLeft - 1;

                // This chooses the space that best balances the two halves by length. For "a bb
                // ccc", the space at 1 gives |1-6|=5 and the space at 4 gives |4-3|=1, so the
                // split is at 4. Ties keep the earlier space.
                var distance = Math.Abs(sectionLeft - sectionRight);
                if (distance < lowestWhitespace)
                {
                    lowestWhitespace = distance;
                    index = sectionLeft;
                }

                i = sectionLeft + 1;
            }

            // No whitespace found.
            if (index == -1)
            {
                return -1;
            }

            return index + leftovers;
        }

        #endregion
    }
}
