using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Description: This is a converter used by the EnvironmentDataLog.xaml to set the visibility 
    /// of all of the controls used for it.This converter is a multi-value converter. It takes 
    /// the status of the SMNR supportedornotand the environment type being hosted by the control. 
    /// 
    /// </summary>
        public class SMNRExistsEnvironmentTypeToVisibilityConverter : IMultiValueConverter 
    {
                /// <summary>
                /// OnTrue and OnFalse default to Visible and Collapsed, and either can be
                /// overridden from XAML.
                /// </summary>
                public SMNRExistsEnvironmentTypeToVisibilityConverter()
                {
                    OnTrue = Visibility.Visible;
                    OnFalse = Visibility.Collapsed;
                }
                /// <summary>
                /// values[0] is the SMNR-supported flag and values[1] is the hosted
                /// EnvironmentType, so the binding order matters.
                /// </summary>
                public object Convert ( object [ ] values, Type targetType, object parameter, CultureInfo culture )
                        {
                                // Check to make sure the values can be converted.
                                if ( ( values == null ) || ( values.Length < 2))
                                        {
                                            return OnFalse;
                                        }

                                // Before a binding resolves, WPF may pass
                                // DependencyProperty.UnsetValue, which fails these type checks and
                                // leaves the control hidden.
                                if ( ! ( values [ 0 ] is bool ) )
                                        {
                                            return OnFalse;
                                        }

                                if ( ! ( values [ 1 ] is EnvironmentType ) )
                                        {
                                            return OnFalse;
                                        }

                                // we must set up our return results.
                                if ( ! ( bool ) values [ 0 ] )
                                        {
                                            return OnFalse; 
                                        }

                                // The control is shown only when SMNR is supported and the
                                // environment is _5_SMNR. Every other type gets OnFalse here.
                                return ( EnvironmentType ) values [ 1 ] == EnvironmentType._5_SMNR
                                        ? OnTrue
                                        : OnFalse;


                        }
                /// <summary>
                /// This converter only works one way, so the binding must not be TwoWay.
                /// </summary>
                public object [ ] ConvertBack ( object value, Type[] targetTypes, object parameter, CultureInfo culture )
                        {

                                throw new NotImplementedException ( );


                        }
                public Visibility OnTrue { get; set; }
                public Visibility OnFalse { get; set; }
    }
}
