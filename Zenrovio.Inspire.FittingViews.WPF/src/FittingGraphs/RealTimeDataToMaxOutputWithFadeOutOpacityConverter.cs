/*
 * Computes the opacity of a peak marker that fades away once the band level stops rising. It
 * repeats the level selection of RealTimeDataToMaxOutputWithFadeDownConverter and tracks its own
 * peak. When the fade ends, it resets both its own peak and the sister converter's, so the two
 * restart together.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class RealTimeDataToMaxOutputWithFadeOutOpacityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Peak level tracked separately from the sister converter's, used only to decide whether a
        /// new peak arrived.
        /// </summary>
        private double _max = 0;
        /// <summary>
        /// The fade-down converter whose held peak is cleared when the opacity reaches zero; the
        /// constructor must receive a non-null instance.
        /// </summary>
        private RealTimeDataToMaxOutputWithFadeDownConverter _sisterConverter;
        private double _opacity = 1;
        public RealTimeDataToMaxOutputWithFadeOutOpacityConverter(RealTimeDataToMaxOutputWithFadeDownConverter sisterConverter)
        {
            _sisterConverter = sisterConverter;
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values, in the same order as the sister converter.
            if (values.Length != 2) return null;

            if (values[0] is Zenrovio.Framework.IRealTimeData_v2 && values[1] is RealTimeViewModel && parameter is int)
            {
                double[] bandLevels = ((values[0] as Zenrovio.Framework.IRealTimeData).BandLevels);
                double[] estimatedInputlevels = (values[0] as Zenrovio.Framework.IRealTimeData_v2).EstimatedInputLevel;
                int index = (int)parameter;
                if (index <= bandLevels.GetUpperBound(0) &&
                    index <= estimatedInputlevels.GetUpperBound(0))
                {
                    IRealTimeProvider provider = ((values[1] as RealTimeViewModel).RealTimeProvider);
                    double currentValue = Math.Max(0.0, Math.Max(estimatedInputlevels[index], bandLevels[index]));

                    var captureManager = provider.CaptureManager_GetCaptureManager();

                    // Capture mode picks input or output level; otherwise the louder of the two is
                    // used.
                    if (captureManager.DataCaptureMode == RealTimeDataType.Input)
                        currentValue = Math.Max(0.0, estimatedInputlevels[index]);
                    else if (captureManager.DataCaptureMode == RealTimeDataType.Output)
                        currentValue = Math.Max(0.0, bandLevels[index]);

                    // A rising level restores full opacity immediately.
                    if (_max < currentValue)
                    {
                        _max = currentValue;
                        _opacity = 1;
                    }
                    else
                    {
                        // Each call without a new peak removes 0.025, so starting at 1 it takes
                        // about 40 calls to reach 0; Math.Max stops it from going negative.
                        _opacity = Math.Max(0.0, _opacity - 0.025);
                        // At zero both peaks become 0, so the next positive level starts a new
                        // peak at full opacity. A level of 0 does not count as a rise, so opacity
                        // stays 0.
                        if (_opacity == 0.0)
                        {
                            _sisterConverter.ResetMax();
                            _max = 0;
                        }
                    }


                }
            }
            // Mismatched inputs return the last opacity unchanged.
            return _opacity;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
