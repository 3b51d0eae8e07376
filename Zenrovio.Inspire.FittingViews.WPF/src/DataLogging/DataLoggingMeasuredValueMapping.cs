using Zenrovio.Hia.Audiology;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// A class that holds a label, left and right values for an item, and a left and right formatted value.
    /// The label is also used to determine when the left and right values should be visible.
    /// </summary>
    public class DataLoggingMeasuredValueMapping : NotifyPropertyChanged, ISideSwitchingSupport
    {
        private readonly IMeasurementFormatter _MeasurementFormatter;

        private double? _LeftMeasurement;
        private double? _RightMeasurement;

        private readonly string _LeftFormattedMeasurement;
        private readonly string _RightFormattedMeasurement;

        /// <summary>
        /// Creates a new DataLoggingMeasuredValueMapping instance.
        /// </summary>
        /// <param name="label">A label for the value.</param>
        /// <param name="leftMeasurement">The nullable left measurement value.</param>
        /// <param name="rightMeasurement">The nullable right measurement value.</param>
        /// <param name="formatter">The formatter used to create formatted measurement properties.</param>
        public DataLoggingMeasuredValueMapping(string label, double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter) : this (label, leftMeasurement, rightMeasurement)
        {
            // The chained constructor has already set the label and both raw values; only the
            // formatter is added here, and without it the values are shown with plain default
            // string conversion.
            _MeasurementFormatter = formatter;
        }

        /// <summary>
        /// Creates a new DataLoggingMeasuredValueMapping instance.
        /// </summary>
        /// <param name="leftMeasurement">The nullable left measurement value.</param>
        /// <param name="rightMeasurement">The nullable right measurement value.</param>
        /// <param name="formatter">The formatter used to create formatted measurement properties.</param>
        public DataLoggingMeasuredValueMapping(double? leftMeasurement, double? rightMeasurement, IMeasurementFormatter formatter) : this(String.Empty, leftMeasurement, rightMeasurement, formatter)
        {
            // The chained constructor already stores the formatter, so this assignment repeats it.
            // The label is empty.
            _MeasurementFormatter = formatter;
        }

        /// <summary>
        /// Lookup table to name the appropriate MeasurementExists property based on the current side
        /// </summary>
        private readonly Dictionary<Side, string> MeasurementExistsPropertyNames =
            new Dictionary<Side, string>
            {
                { Side.Left, nameof(LeftMeasurementExists) },
                { Side.Right, nameof(RightMeasurementExists) }
            };

        // This is a temporary holder that's used for side switching
        private readonly SideHelper _CurrentSide = new SideHelper();

        /// <summary>
        /// Constructor that take FormattedMeasurement instances.
        /// </summary>
        /// <param name="leftFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        /// <param name="rightFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        public DataLoggingMeasuredValueMapping(FormattedMeasurement leftFormattedMeasurement, FormattedMeasurement rightFormattedMeasurement)
        {
            // Values left null by a null FormattedMeasurement make that side report no
            // measurement, and its formatted text falls back to an empty string because no
            // formatter is set here.
            Label = String.Empty;

            if (leftFormattedMeasurement != null)
            {
                // The preformatted string takes precedence over any formatter, and it is fixed:
                // RefreshMeasurements changes the number but never this text.
                _LeftMeasurement = leftFormattedMeasurement.Measurement;
                _LeftFormattedMeasurement = leftFormattedMeasurement.Formatted;
            }

            if (rightFormattedMeasurement != null)
            {
                _RightMeasurement = rightFormattedMeasurement.Measurement;
                _RightFormattedMeasurement = rightFormattedMeasurement.Formatted;
            }
        }

        /// <summary>
        /// Constructor that take FormattedMeasurement instances.
        /// </summary>
        /// <param name="label">A label for the value.</param>
        /// <param name="leftFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        /// <param name="rightFormattedMeasurement">A formatted measurement instance containing the nullable left measurement value and a formatted string.</param>
        public DataLoggingMeasuredValueMapping(string label, FormattedMeasurement leftFormattedMeasurement, FormattedMeasurement rightFormattedMeasurement)
        {
            // Same as the unlabelled overload, except that the label is kept.
            Label = label;

            if (leftFormattedMeasurement != null)
            {
                _LeftMeasurement = leftFormattedMeasurement.Measurement;
                _LeftFormattedMeasurement = leftFormattedMeasurement.Formatted;
            }

            if (rightFormattedMeasurement != null)
            {
                _RightMeasurement = rightFormattedMeasurement.Measurement;
                _RightFormattedMeasurement = rightFormattedMeasurement.Formatted;
            }
        }

        /// <summary>
        /// Creates a new DataLoggingMeasuredValueMapping instance.
        /// </summary>
        /// <param name="label">A label for the value.</param>
        /// <param name="leftMeasurement">The nullable left measurement value.</param>
        /// <param name="rightMeasurement">The nullable right measurement value.</param>
        public DataLoggingMeasuredValueMapping(string label, double? leftMeasurement, double? rightMeasurement)
        {
            // No formatter is set on this path, so formatted values are the plain default
            // conversion of the double, or empty when null.
            Label = label;

            _LeftMeasurement = leftMeasurement;
            _RightMeasurement = rightMeasurement;
        }
        
        /// <summary>
        /// Gets the label usd for this value.
        /// </summary>
        public string Label { get; protected set; }

        /// <summary>
        /// Returns trues if a measurement exists for either the left or right ear.
        /// </summary>
        public bool MeasurementExists => LeftMeasurementExists || RightMeasurementExists;

        /// <summary>
        /// Returns true if the left measurement isn't null.
        /// </summary>
        public bool LeftMeasurementExists => (_LeftMeasurement.HasValue && _CurrentSide.IsSideIncluded(Side.Left));

        /// <summary>
        /// Returns true if the right measurement isn't null.
        /// </summary>
        public bool RightMeasurementExists => (_RightMeasurement.HasValue && _CurrentSide.IsSideIncluded(Side.Right));

        /// <summary>
        /// Returns the left measurement value.
        /// </summary>
        public double LeftMeasurement => _LeftMeasurement ?? 0;

        /// <summary>
        /// Returns the right measurement value.
        /// </summary>
        public double RightMeasurement => _RightMeasurement ?? 0;

        /// <summary>
        /// Returns the formatted left measurement value.
        /// </summary>
        public string LeftFormattedMeasurement => _LeftFormattedMeasurement ?? FormatMeasurement(Side.Left, _LeftMeasurement);

        /// <summary>
        /// Returns the formatted right measurement value.
        /// </summary>
        public string RightFormattedMeasurement => _RightFormattedMeasurement ?? FormatMeasurement(Side.Right, _RightMeasurement);

        #region ISideSwitchingSupport

        /// <summary>
        /// Null yields an empty string rather than a "not available" text; only a formatter decides
        /// on that. With no formatter, 12.5 shows as "12.5" in the current culture.
        /// </summary>
        private string FormatMeasurement(Side side, double? measurement)
        {
            return measurement == null ? String.Empty :
                _MeasurementFormatter == null ? $"{measurement}" :
                _MeasurementFormatter.FormatMeasurement(side, measurement.Value);
        }

        /// <summary>
        /// The current side, for side switching support
        /// </summary>
        public Side CurrentSide
        {
            get
            {
                return _CurrentSide.Side;
            }
            set
            {
                if (_CurrentSide.Side != value)
                {
                    // Taken before the side changes so that the combined flag is raised only when
                    // it actually flips.
                    bool previousMeasurementExists = this.MeasurementExists;

                    _CurrentSide.Side = value;

                    // Testing shows unilateral bindings (which _most_ use CurrentSide and try to transpose based on this value) are sometimes still active
                    // when directly underneath a binaural data view. So fire off a property change message for all sides to ensure that never happens
                    foreach (Side side in SideHelper.BinauralSingleSideIterator)
                    {
                        // Both per-side flags are raised even when one of them did not change, so
                        // that stale unilateral bindings re-read their values.
                        OnPropertyChanged(MeasurementExistsPropertyNames[side]);                        
                    }

                    if (previousMeasurementExists != this.MeasurementExists)
                    {
                        RaisePropertyChanged(() => this.MeasurementExists);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Used to raise property changes after refreshing all the measurements
        /// </summary>
        /// <param name="leftMeasurement"></param>
        /// <param name="rightMeasurement"></param>
        internal void RefreshMeasurements(double? leftMeasurement, double? rightMeasurement)
        {
            // Each side is updated and raised only when its old or new value is non-null; a side
            // that stays null raises nothing.
            bool previousMeasurementExists = this.MeasurementExists;
            
            if (_LeftMeasurement != null || leftMeasurement != null)
            {
                bool previousLeftMeasurementExists = this.LeftMeasurementExists;

                // Storing null clears the value: LeftMeasurement then reads 0 and
                // LeftFormattedMeasurement becomes empty or preformatted.
                _LeftMeasurement = leftMeasurement;
                
                RaisePropertyChanged(() => this.LeftMeasurement);
                RaisePropertyChanged(() => this.LeftFormattedMeasurement);

                if (previousLeftMeasurementExists != this.LeftMeasurementExists)
                {
                    RaisePropertyChanged(() => this.LeftMeasurementExists);
                }
            }

            if (_RightMeasurement != null || rightMeasurement != null)
            {
                bool previousRightMeasurementExists = this.RightMeasurementExists;

                _RightMeasurement = rightMeasurement;

                RaisePropertyChanged(() => this.RightMeasurement);
                RaisePropertyChanged(() => this.RightFormattedMeasurement);

                if (previousRightMeasurementExists != this.RightMeasurementExists)
                {
                    RaisePropertyChanged(() => this.RightMeasurementExists);
                }
            }

            // Raised last so that listeners see both sides already updated.
            if (MeasurementExists != previousMeasurementExists)
            {
                RaisePropertyChanged(() => this.MeasurementExists);
            }
        }
    }
}
