/*
 * Maps an UpgradeState binding value to one of six configurable Visibility properties, each
 * Visible unless set otherwise. It converts one way only; ConvertBack throws
 * NotSupportedException.
 */
using InspireStringEnums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    public class StateToVisibilityConverter : IValueConverter
    {
        public Visibility OnUpgradeAvailable { set; get; }
        public Visibility OnUpgradeNotAvailable { set; get; }
        public Visibility OnUpgradeInProgress { set; get; }
        public Visibility OnUpgradeComplete { set; get; }
        public Visibility OnDisconnected { set; get; }
        public Visibility OnNoAid { set; get; }

        public StateToVisibilityConverter()
        {
            OnUpgradeAvailable = Visibility.Visible;
            OnUpgradeNotAvailable = Visibility.Visible;
            OnUpgradeInProgress = Visibility.Visible;
            OnUpgradeComplete = Visibility.Visible;
            OnDisconnected = Visibility.Visible;
            OnNoAid = Visibility.Visible;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing throws if the bound value is null or not an UpgradeState.
            UpgradeState state = (UpgradeState)value;
            if (state == UpgradeState.Disconnected)
            {
                return OnDisconnected;
            }
            if (state == UpgradeState.NoAid)
            {
                return OnNoAid;
            }
            if (state == UpgradeState.UpgradeAvailable)
            {
                return OnUpgradeAvailable;
            }
            if (state == UpgradeState.UpgradeComplete)
            {
                return OnUpgradeComplete;
            }
            if (state == UpgradeState.UpgradeInProgress)
            {
                return OnUpgradeInProgress;
            }
            if (state == UpgradeState.UpgradeNotAvailable)
            {
                return OnUpgradeNotAvailable;
            }
            // Handle UpgradeNotSelected state
            if (state == UpgradeState.UpgradeNotSelected)
            {
                // UpgradeNotSelected has no property of its own and reuses OnUpgradeAvailable.
                return OnUpgradeAvailable;
            }
            // Any other UpgradeState value yields the boolean false rather than a Visibility.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
