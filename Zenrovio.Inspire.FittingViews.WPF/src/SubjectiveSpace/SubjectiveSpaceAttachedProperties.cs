using System.Windows;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
     /// Provides attached properties for subjective space
     /// </summary>
    public class SubjectiveSpaceAttachedProperties : DependencyObject
    {
        /// <summary>
        /// Used to set the curve of the corners for subjective space
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.RegisterAttached("CornerRadius",typeof(double),typeof(SubjectiveSpaceAttachedProperties),new FrameworkPropertyMetadata((double)0)                
           );
        /// <summary>
        /// Gets the corner radius.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <returns></returns>
        public static double GetCornerRadius(DependencyObject d)
        {
            // The property is registered as double with a default of 0, so elements never given a
            // value return 0.
            return (double)d.GetValue(CornerRadiusProperty);
        }
        /// <summary>
        /// Sets the corner radius.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="value">The value.</param>
        public static void SetCornerRadius(DependencyObject d, double value)
        {
            // The value applies only to the given element, and the registered default of 0 means
            // square corners unless set.
            d.SetValue(CornerRadiusProperty, value);
        }
    }
}
