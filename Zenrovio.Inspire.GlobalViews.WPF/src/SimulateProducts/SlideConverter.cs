namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class SlideConverter : IMultiValueConverter
    {
        /// <summary>
        /// Returns the X offset; the fourth value is the fraction of the slide done, so 1 lands
        /// fully on the new page.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This function accepts the following values and returns the number of pixels to Offset
            // in order to give the appearance of horizonal scrolling
            // values[0] => Page Width
            // values[1] => Current
            // values[2] => Next
            // values[3] => Animate
            if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue
                                                           || values[2] == DependencyProperty.UnsetValue
                                                           || values[3] == DependencyProperty.UnsetValue)
            {
                // Any unresolved binding yields no offset instead of an invalid cast.
                return 0.0;
            }

            var pageWidth = (double)values[0] - ProductGridControlViewModel.ProductGridMarginValue;
            // Page numbers are global, but only up to MaxNumberOfPagesAllowed pages are rendered
            // side by side, so the index is reduced to the slot in that block; page 7 uses slot 2.
            var oldIndex = (int)values[1] % ProductGridControlViewModel.MaxNumberOfPagesAllowed;
            var newIndex = (int)values[2] % ProductGridControlViewModel.MaxNumberOfPagesAllowed;
            var isAnimate = (double)values[3];

            var startPos = pageWidth * oldIndex * -1;
            // Example: page width 970, old slot 1, new slot 3 gives start -970 and delta -1940,
            // ending at -2910.
            var deltaValue = (pageWidth * newIndex * -1) - startPos;

            return startPos + (deltaValue * isAnimate);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
