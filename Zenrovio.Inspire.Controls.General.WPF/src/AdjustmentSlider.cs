/*
 * Extends the standard WPF Slider with four dependency properties (track visibility, thumb text,
 * side and thumb fill position) that styles and bindings can set like any other slider property.
 * Only ThumbText has a change callback; it routes each change to an overridable instance method.
 */
using System.Windows;
using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class AdjustmentSlider : Slider
    {
        /// <summary>
        /// Defaults to Visibility.Hidden, so the track stays hidden unless a style or binding sets
        /// another value.
        /// </summary>
        public static readonly DependencyProperty TrackVisibilityProperty = DependencyProperty.Register("TrackVisibility", typeof(Visibility), typeof(AdjustmentSlider), new FrameworkPropertyMetadata(Visibility.Hidden));
        public Visibility TrackVisibility
        {
            get { return (Visibility)GetValue(TrackVisibilityProperty); }
            set { SetValue(TrackVisibilityProperty, value); }
        }
        /// <summary>
        /// The default is an empty string, and every change to the value runs the static
        /// OnThumbTextChanged callback.
        /// </summary>
        public static readonly DependencyProperty ThumbTextProperty = DependencyProperty.Register("ThumbText", typeof(string), typeof(AdjustmentSlider), new FrameworkPropertyMetadata(string.Empty, OnThumbTextChanged));
        public string ThumbText
        {
            get { return (string)GetValue(ThumbTextProperty); }
            set { SetValue(ThumbTextProperty, value); }
        }

        /// <summary>
        /// The cast holds because the property is registered with AdjustmentSlider as its owner
        /// type. The callback hands the change to the instance method so that subclasses can react
        /// to it.
        /// </summary>
        private static void OnThumbTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((AdjustmentSlider)d).OnThumbTextChanged(e);
        }

        /// <summary>
        /// The base version does nothing. Overrides get both the old and the new thumb text from e.
        /// </summary>
        protected virtual void OnThumbTextChanged(DependencyPropertyChangedEventArgs e)
        {

        }

        public static readonly DependencyProperty SideProperty = DependencyProperty.Register("Side", typeof(string), typeof(AdjustmentSlider), new FrameworkPropertyMetadata(string.Empty));
        public string Side
        {
            get { return (string)GetValue(SideProperty); }
            set { SetValue(SideProperty, value); }
        }
        /// <summary>
        /// Its default "SideSkew" is the same as the FillPosition default on AdjustmentThumb.
        /// </summary>
        public static readonly DependencyProperty ThumbFillPositionProperty = DependencyProperty.Register("ThumbFillPosition",
    typeof(string), typeof(AdjustmentSlider), new FrameworkPropertyMetadata("SideSkew"));
        public string ThumbFillPosition
        {
            get { return (string)GetValue(ThumbFillPositionProperty); }
            set { SetValue(ThumbFillPositionProperty, value); }
        }
    }
}
