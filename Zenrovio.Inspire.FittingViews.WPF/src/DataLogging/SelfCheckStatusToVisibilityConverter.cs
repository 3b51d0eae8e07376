using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Zenrovio.Hia.Audiology.Instrument;

#if InspireConfigScope_Local

// This file is part of the Project Scope pre-processor directives. This should not be changed without ensuring the change is considered with respect to other
// values of the pre-processor directive.
 
using InspireStringEnums = InspireStringEnums_Local;
#endif

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class SelfCheckStatusToVisibilityConverter : IValueConverter, IMultiValueConverter
    {
        public SelfCheckStatusToVisibilityConverter()
        {
            this.OnDefined = Visibility.Visible;
            this.OnUndefined = Visibility.Collapsed;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isDefined = false;
            if (value is SelfCheckStatus)
            {
                isDefined = (SelfCheckStatus)value != SelfCheckStatus.Undefined;
            }
            return (isDefined ? this.OnDefined : this.OnUndefined);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isData = false;
            foreach (object value in values)
            {
                if (value is SelfCheckStatus)
                {
                    isData |= (SelfCheckStatus)value != SelfCheckStatus.Undefined;
                }
            }
            return (isData ? this.OnDefined : this.OnUndefined);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public Visibility OnDefined { get; set; }
        public Visibility OnUndefined { get; set; }
    } // END SelfCheckStatusToVisibilityConverter class
}
