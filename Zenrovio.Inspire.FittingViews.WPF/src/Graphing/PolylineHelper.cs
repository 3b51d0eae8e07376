using System;
using System.Windows;
using System.Windows.Media;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// XAML aid for Polylines within a GraphContol.
    /// </summary>
    public static class PolylineHelper
    {
        /// <summary>
        /// Points property.  Used to indicate a single or multiple
        /// points.
        /// </summary>
        public static readonly DependencyProperty DataPointsProperty =
                    DependencyProperty.RegisterAttached("DataPoints", typeof(Object), typeof(PolylineHelper),
                        new UIPropertyMetadata());

        /// <summary>
        /// Term to affect visibility when all elements are hidden.
        /// </summary>
        public static readonly DependencyProperty DefaultVisibilityProperty =
                    DependencyProperty.RegisterAttached("DefaultVisibility", typeof(Visibility), typeof(PolylineHelper),
                        new UIPropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Stroke used when the polyline is enabled.
        /// </summary>
        public static readonly DependencyProperty EnabledStrokeProperty =
                    DependencyProperty.RegisterAttached("EnabledStroke", typeof(Brush), typeof(PolylineHelper),
                        new UIPropertyMetadata());

        /// <summary>
        /// Gets the DependencyProperty indicating points assigned to
        /// an object.
        /// </summary>
        /// <param name="obj">Object to get property from.</param>
        /// <returns>DataPoints.</returns>
        public static Object GetDataPoints(DependencyObject obj)
        {
            // The value is typed as object so a single point or a series of points can be
            // attached.
            return obj.GetValue(DataPointsProperty);
        }

        /// <summary>
        /// Sets the DependencyProperty indicating points assocaited with
        /// a series or a point.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Data points.</param>
        public static void SetDataPoints(DependencyObject obj, Object value)
        {
            obj.SetValue(DataPointsProperty, value);
        }

        /// <summary>
        /// Gets the DependencyObject indicating default visibility.
        /// </summary>
        /// <param name="obj">Object to get property from.</param>
        /// <returns>DefaultVisibility.</returns>
        /// <remarks>
        /// Hidden objects, which are typically left in for data completeness and scaling reasons but
        /// are not actually drawn, will often still require some amount of data display attributes
        /// taken care of.  In particular, plotting objects for those hidden points will sometimes
        /// need to be set a visibility.  For referential transparency purposes(keeping series plotting
        /// objects the same regardless), series plotting points are typically set to visible even
        /// when not visibility is not actually desired.  In the case of polylines, the visibility
        /// cannot stay visible as there will be empty lines.  The solution is to doctor the stroke when
        /// setting the visibility in such cases.  This property is attached to such polyline definitions in
        /// order to simplify the stroke updating code if the visibility property needs to be changed.
        /// </remarks>
        public static Visibility GetDefaultVisibility(DependencyObject obj)
        {
            // The default is Visible.
            return (Visibility)obj.GetValue(DefaultVisibilityProperty);
        }

        /// <summary>
        /// Sets the DependencyObject indicating default visibility.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Default visibility.</param>
        public static void SetDefaultVisibility(DependencyObject obj, Visibility value)
        {
            obj.SetValue(DefaultVisibilityProperty, value);
        }

        /// <summary>
        /// Gets the DependencyObject indicating enabled stroke.
        /// </summary>
        /// <param name="obj">Object to get property from.</param>
        /// <returns>EnabledStroke.</returns>
        /// <remarks>
        /// See Remarks on GetDefaultVisibility.
        /// </remarks>
        public static Brush GetEnabledStroke(DependencyObject obj)
        {
            // Null until set, because the property was registered without a default.
            return (Brush)obj.GetValue(EnabledStrokeProperty);
        }

        /// <summary>
        /// Sets the DependencyObject indicating enabled stroke.
        /// </summary>
        /// <param name="obj">Object to set property on.</param>
        /// <param name="value">Enabled stroke.</param>
        /// <remarks>
        /// See Remarks on GetDefaultVisibility.
        /// </remarks>
        public static void SetEnabledStroke(DependencyObject obj, Brush value)
        {
            obj.SetValue(EnabledStrokeProperty, value);
        }
    }
}
