using System;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.Graphing
{
    /// <summary>
    /// Converts a RealTimeCaptureCompositeData into a Boolean representing whether 
    /// composite data contains path geometry or not.
    /// </summary>
    public class CaptureDataContainsGeometryConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Converts a RealTimeCaptureCompositeData into a Boolean representing 
        /// whether the composite data contains path geometry or not.
        /// </summary>
        /// <param name="values">An array of input values.  values[0] must 
        /// be a RealTimeCaptureCompositeData object. The one object must have
        /// y data points. values[1] must be a Side with left or right.</param>
        /// <param name="targetType">Ignored.</param>
        /// <param name="parameter">Ignored.</param>
        /// <param name="culture">Ignored.</param>
        /// <returns>A Boolean representing whether composite data contain
        /// path geometry.</returns>
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Any exception from the capture data, such as a missing series 0 or values shorter
            // than two, is reported as false so the binding stays valid.
            try
            {
                RealTimeCaptureCompositeData compositeData = values[0] as RealTimeCaptureCompositeData;
                if (compositeData == null)
                {
                    return false;
                }
                if (!(values[1] is Side))
                {
                    return false;
                }

                // Any side other than Right, including both or neither, selects the left data.
                RealTimeCaptureData captureData =
                    ((Side)values[1] == Side.Right) ? compositeData.RightData : compositeData.LeftData;
                if (captureData == null)
                {
                    return false;
                }
                // Only series 0 is checked, and only its minimum points; the maximum points that
                // the band converter also needs are not looked at.
                if (captureData.GetYDataPoints(0).YMinimumPoints == null)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">Not used.</param>
        /// <param name="targetTypes">Not used.</param>
        /// <param name="parameter">Not used.</param>
        /// <param name="culture">Not used.</param>
        /// <returns>Throws NotImplementedException when called.</returns>
        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter,
                                    System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
