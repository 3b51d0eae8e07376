/*
 * Extends the WPF Thumb with three string dependency properties (Side, Text and FillPosition) that
 * templates and bindings can read and set.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class AdjustmentThumb : Thumb
    {
        public static readonly DependencyProperty SideProperty = DependencyProperty.Register("Side", typeof(string), typeof(AdjustmentThumb), new FrameworkPropertyMetadata(string.Empty));
        public string Side
        {
            get { return (string)GetValue(SideProperty); }
            set { SetValue(SideProperty, value); }
        }

        /// <summary>
        /// Text reads "Test" until a value is set.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text",
            typeof(string), typeof(AdjustmentThumb), new FrameworkPropertyMetadata("Test"));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// AffectsRender makes WPF invalidate rendering whenever FillPosition changes, so the thumb
        /// redraws with the new value. Its default "SideSkew" is the same as the slider's
        /// ThumbFillPosition default.
        /// </summary>
        public static readonly DependencyProperty FillPositionProperty = DependencyProperty.Register("FillPosition",
            typeof(string), typeof(AdjustmentThumb), new FrameworkPropertyMetadata("SideSkew",FrameworkPropertyMetadataOptions.AffectsRender));

        public string FillPosition
        {
            get { return (string)GetValue(FillPositionProperty); }
            set { SetValue(FillPositionProperty, value); }
        }
    }
}
