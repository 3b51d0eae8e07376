using System;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a set of values to a Visibility for an enclosing control.  
    /// </summary>
    public class MultiBoolsToVisibilityConverter : IMultiValueConverter
    {
        #region Properties

        /// <summary>
        /// When true, true inputs make the element visible; when false, false inputs do.
        /// </summary>
        public bool VisibleOn { get; set; }

        /// <summary>
        /// When true, every input must match VisibleOn; when false, one match is enough.
        /// </summary>
        public bool MustBeAll { get; set; }

        #endregion

        #region IMultiValueConverter Members

        /// <summary>
        /// Converts a set of boolean values into a WPF Visibility enumeration.
        /// </summary>
        /// <param name="values">An array of input values.  Every value must 
        /// be a boolean.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>Visible / Collapsed</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // No inputs means collapsed. Any input that is not a Boolean, such as an unset binding
            // value, also collapses at once whatever the other inputs are.
            if (values.GetLength(0) < 1) return Visibility.Collapsed;

            Boolean anyFalse = false;
            Boolean anyTrue = false;
            foreach (Object value in values)
            {
                if (value is Boolean)
                {
                    if ((Boolean)value)
                        anyTrue = true;
                    else
                        anyFalse = true;
                }
                else
                {
                    return Visibility.Collapsed;
                }
            }

            if (MustBeAll)
            {
                // For example, with VisibleOn true and MustBeAll true, the inputs true, true give
                // Visible and true, false give Collapsed; with MustBeAll false, true, false gives
                // Visible.
                if ((VisibleOn && anyTrue && !anyFalse) || (!VisibleOn && anyFalse && !anyTrue))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
            else
            {
                if ((VisibleOn && anyTrue) || (!VisibleOn && anyFalse))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
