/*
 * Computes a held peak level for one band from real-time data, for use in a multi-binding. It
 * takes the data, the RealTimeViewModel and an int band index, picks input or output level by the
 * capture mode, and keeps the highest value seen in _max. The peak is held until the opacity
 * converter calls ResetMax.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class RealTimeDataToMaxOutputWithFadeDownConverter : IMultiValueConverter
    {
        /// <summary>
        /// Held peak, shared by every Convert call on this instance.
        /// </summary>
        private double _max = 0;
        double step = 0.0;
        /// <summary>
        /// Because acceleration is 0, step stays 0 and _max + step equals _max, so the peak does
        /// not drop between resets.
        /// </summary>
        const double acceleration = 0;

        /// <summary>
        /// Called by RealTimeDataToMaxOutputWithFadeOutOpacityConverter when its fade reaches zero.
        /// </summary>
        internal void ResetMax() => _max = 0;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values: the real-time data first, the RealTimeViewModel second.
            if (values.Length != 2) return null;

            if (values[0] is Zenrovio.Framework.IRealTimeData_v2 && values[1] is RealTimeViewModel && parameter is int)
            {
                double[] bandLevels = ((values[0] as Zenrovio.Framework.IRealTimeData).BandLevels);
                double[] estimatedInputlevels = (values[0] as Zenrovio.Framework.IRealTimeData_v2).EstimatedInputLevel;
                int index = (int)parameter;
                // An index past either array leaves _max unchanged and returns it.
                if (index <= bandLevels.GetUpperBound(0) &&
                    index <= estimatedInputlevels.GetUpperBound(0))
                {
                    IRealTimeProvider provider = ((values[1] as RealTimeViewModel).RealTimeProvider);
                    // Without a matching capture mode, the louder of input and output is used; for
                    // example, input 40 and output 55 give 55.
                    double currentValue = Math.Max(0.0, Math.Max(estimatedInputlevels[index], bandLevels[index]));

                    var captureManager = provider.CaptureManager_GetCaptureManager();

                    // In Input mode the same numbers give 40, and in Output mode 55.
                    if (captureManager.DataCaptureMode == RealTimeDataType.Input)
                        currentValue = Math.Max(0.0, estimatedInputlevels[index]);
                    else if (captureManager.DataCaptureMode == RealTimeDataType.Output)
                        currentValue = Math.Max(0.0, bandLevels[index]);

                    // A new peak replaces the held one and clears step.
                    if (_max < currentValue)
                    {
                        _max = currentValue;
                        step = 0;
                    }
                    else
                    {
                        // add momentum
                        step += acceleration;
                        _max = Math.Max(currentValue, _max + step);
                    }


                }
            }
            // Inputs of the wrong type still return the last held peak.
            return _max;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
