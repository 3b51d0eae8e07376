/*
 * Maps an UpgradeType to a Visibility set per instance, usually in XAML, so one converter class
 * can show or hide elements for any mix of upgrade kinds. Values without a case are collapsed.
 */
using System;
using System.Windows.Data;
using System.Windows;
using System.Globalization;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public class UpgradeTypeToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Any of these four left unset is Visibility.Visible, the enum's default.
        /// </summary>
        public Visibility OnFirmwareUpgrade { get; set; }
        public Visibility OnFirmwareProductUpgrade { get; set; }
        public Visibility OnProductUpgrade { get; set; }
        public Visibility OnTierUpgrade { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value is unboxed directly, so anything that is not an UpgradeType throws here.
            var upgradeType = (UpgradeType)value;

            switch (upgradeType)
            {
                case UpgradeType.FirmwareUpgrade:
                    return OnFirmwareUpgrade;
                case UpgradeType.FirmwareProductUpgrade:
                    return OnFirmwareProductUpgrade;
                case UpgradeType.ProductUpgrade:
                    return OnProductUpgrade;
                case UpgradeType.TierUpgrade:
                    return OnTierUpgrade;
                default:
                    return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
