/*
 * Holds one side's split between omni and directional use, fixed at construction. When the side
 * has enough data, the two integer shares are topped up to sum to 100; otherwise both are zero.
 * The formatted properties pass the stored shares through a percent formatter that asks the same
 * callback again for this side.
 */
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class DirectionalitySettings : NotifyPropertyChanged
    {
        private readonly PercentMeasurementFormatter _PercentMeasurementFormatter;

        public DirectionalitySettings(Side side, int omni, int directional, Func<Side, bool> getWasEnoughDataMeasuredFunc)
        {
            _PercentMeasurementFormatter = new PercentMeasurementFormatter(getWasEnoughDataMeasuredFunc);

            // The same callback is asked again on each formatted property read, so a different
            // later answer changes the text but not the stored shares.
            if (getWasEnoughDataMeasuredFunc(side))
            {
                int total = omni + directional;

                // Only a total from 1 to 99 is adjusted, and the shortfall goes to the larger
                // share, with ties going to directional. So 60 and 38 become 62 and 38, and 30 and
                // 30 become 30 and 70. A total of 0, or of 100 and above, is kept as given.
                if (total > 0 && total < 100)
                {
                    if (omni > directional)
                    {
                        omni += 100 - total;
                    }
                    else
                    {
                        directional += 100 - total;
                    }
                }

                Side = side;
                Omni = omni;
                Directional = directional;
            }
            else
            {
                Side = side;
                Omni = 0;
                Directional = 0;
            }
        }

        Side _side;

        public Side Side
        {
            get
            {
                return _side;
            }
            private set
            {
                if (_side != value)
                {
                    _side = value;
                    RaisePropertyChanged(() => Side);
                }
            }
        }

        double _directional;
        public double Directional
        {
            get
            {
                return _directional;
            }
            // The setters are private and only the constructor calls them, so these values do not
            // change afterwards.
            private set
            {
                if (_directional != value)
                {
                    _directional = value;
                    RaisePropertyChanged(() => Directional);
                }
            }
        }

        double _omni;
        public double Omni
        {
            get
            {
                return _omni;
            }
            private set
            {
                if (_omni != value)
                {
                    _omni = value;
                    RaisePropertyChanged(() => Omni);
                }
            }
        }

        public string FormattedOmniPercent => _PercentMeasurementFormatter.FormatMeasurement(this.Side, this.Omni);

        public string FormattedDirectionalPercent => _PercentMeasurementFormatter.FormatMeasurement(this.Side, this.Directional);
    }
}
