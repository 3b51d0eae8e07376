/*
 * Holds a left and a right measurement for one labelled data-logging entry and exposes each ear's
 * value, formatted text and existence flag for binding. An ear that the current side excludes
 * reads as null, so its text and flag read as empty too. Changing CurrentSide compares each ear's
 * inclusion before and after, and raises notifications only for ears whose visibility flipped. The
 * RefreshMeasurements overloads either re-announce the stored values or replace them. Text comes
 * from the optional formatter, or from ToString when there is none.
 */
using Zenrovio.Hia.Audiology;
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    #region Using Directives

    using System.Linq.Expressions;

    #endregion

    public class DataLoggingMeasuredObjectMapping<T> : NotifyPropertyChanged, ISideSwitchingSupport
        where T : class
    {
        private readonly IMeasurementFormatter<T> formatter;
        private readonly SideHelper _CurrentSide = new SideHelper();

        private T _LeftMeasurement;
        private T _RightMeasurement;
        /// <summary>
        /// Map each side to the names of its Exists, value and text properties, so the CurrentSide
        /// setter can raise them by side.
        /// </summary>
        private readonly Dictionary<Side, string> MeasurementExistsPropertyNames;
        private readonly Dictionary<Side, string> MeasurementPropertyNames;
        private readonly Dictionary<Side, string> MeasurementDisplayPropertyNames;

        public DataLoggingMeasuredObjectMapping(string label, T leftMeasurement, T rightMeasurement)
        {
            Label = label;
            // The private setters store the raw values whatever the side; only the getters filter
            // by side.
            LeftMeasurement = leftMeasurement;
            RightMeasurement = rightMeasurement;
            MeasurementExistsPropertyNames = new Dictionary<Side, string>
            {
                { Side.Left, ExtractPropertyName(() => LeftMeasurementExists) },
                { Side.Right, ExtractPropertyName(() => RightMeasurementExists) },
            };
            MeasurementPropertyNames = new Dictionary<Side, string>
            {
                { Side.Left, ExtractPropertyName(() => LeftMeasurement) },
                { Side.Right, ExtractPropertyName(() => RightMeasurement) },
            };

            MeasurementDisplayPropertyNames = new Dictionary<Side, string>
            {
                { Side.Left, ExtractPropertyName(() => LeftFormattedMeasurement) },
                { Side.Right, ExtractPropertyName(() => RightFormattedMeasurement) },
            };
        }

        public DataLoggingMeasuredObjectMapping(T leftMeasurement, T rightMeasurement) :
            this(string.Empty, leftMeasurement, rightMeasurement)
        {
        }

        /// <summary>
        /// The formatter is set after the chained constructor runs; the other two constructors
        /// leave it null, so ToString is used.
        /// </summary>
        public DataLoggingMeasuredObjectMapping(T leftMeasurement, T rightMeasurement, IMeasurementFormatter<T> formatter) :
            this(string.Empty, leftMeasurement, rightMeasurement)
        {
            this.formatter = formatter;
        }

        /// <summary>
        /// A null measurement, stored null or hidden, gives null text rather than calling the
        /// formatter.
        /// </summary>
        private string FormatMeasurement(T measurement)
        {
            if (measurement == null)
            {
                return null;
            }

            if (formatter != null)
            {
                return formatter.FormatMeasurement(measurement);
            }

            return measurement.ToString();
        }

        public string Label { get; private set; }

        public bool MeasurementExists => LeftMeasurementExists || RightMeasurementExists;

        public string LeftFormattedMeasurement => FormatMeasurement(LeftMeasurement);

        public T LeftMeasurement
        {
            // Gives null whenever the current side excludes Left, even when a value is stored.
            get => _CurrentSide.IsSideIncluded(Side.Left) ? _LeftMeasurement : null;
            private set => _LeftMeasurement = value;
        }

        public virtual bool LeftMeasurementExists => LeftMeasurement != null && _CurrentSide.IsSideIncluded(Side.Left);

        public string RightFormattedMeasurement => FormatMeasurement(RightMeasurement);

        public T RightMeasurement
        {
            get => _CurrentSide.IsSideIncluded(Side.Right) ? _RightMeasurement : null;
            private set => _RightMeasurement = value;
        }

        public virtual bool RightMeasurementExists => RightMeasurement != null && _CurrentSide.IsSideIncluded(Side.Right);

        public Side CurrentSide
        {
            get => _CurrentSide.Side;
            set
            {
                if (_CurrentSide.Side != value)
                {
                    // The old side is copied before the change so that the loop can compare each
                    // ear's inclusion before and after.
                    var oldSideHelper = new SideHelper(_CurrentSide.Side);

                    _CurrentSide.Side = value;

                    foreach (Side side in SideHelper.BinauralSingleSideIterator)
                    {
                        // For example, going from a side that includes both ears to Left only
                        // flips Right, so only Right's three names are raised.
                        if (oldSideHelper.IsSideIncluded(side) != _CurrentSide.IsSideIncluded(side))
                        {
                            OnPropertyChanged(MeasurementExistsPropertyNames[side]);

                            // Value and text are re-announced for an ear becoming visible and for
                            // an ear being hidden, which then reads null.
                            OnPropertyChanged(MeasurementPropertyNames[side]);
                            OnPropertyChanged(MeasurementDisplayPropertyNames[side]);
                        }
                    }

                    // Raised on every real change of side, whether or not any ear flipped.
                    RaisePropertyChanged(() => MeasurementExists);
                    RaisePropertyChanged(() => CurrentSide);
                }
            }
        }

        /// <summary>
        /// Re-announces the stored values of both ears without replacing them, then the combined
        /// flag.
        /// </summary>
        internal void RefreshMeasurements()
        {
            RefreshMeasurements(Side.Left);
            RefreshMeasurements(Side.Right);
            RaisePropertyChanged(() => MeasurementExists);
        }

        internal void RefreshMeasurements(Side side)
        {
            // Any side other than Side.Left takes the right branch.
            if (side == Side.Left)
            {
                // Tests the backing field rather than the side-filtered getter, so stored data is
                // announced even while that ear is hidden; an ear with nothing stored raises
                // nothing.
                if (_LeftMeasurement != null)
                {
                    RaisePropertyChanged(() => LeftMeasurement);
                    RaisePropertyChanged(() => LeftFormattedMeasurement);

                    RaisePropertyChanged(() => LeftMeasurementExists);
                }
            }
            else if (_RightMeasurement != null)
            {
                RaisePropertyChanged(() => RightMeasurement);
                RaisePropertyChanged(() => RightFormattedMeasurement);
                RaisePropertyChanged(() => RightMeasurementExists);
            }
        }

        /// <summary>
        /// Replaces both ears through the per-side path, then raises the combined flag once.
        /// </summary>
        internal void RefreshMeasurements(T leftMeasurement, T rightMeasurement)
        {
            RefreshMeasurement(Side.Left, leftMeasurement);
            RefreshMeasurement(Side.Right, rightMeasurement);
            RaisePropertyChanged(() => MeasurementExists);
        }

        internal void RefreshMeasurement(Side side, T newMeasurement)
        {
            if (side == Side.Left)
            {
                // When the ear reads null (nothing stored, or hidden) and the new value is null,
                // nothing is stored and nothing is raised.
                if (LeftMeasurement != null || newMeasurement != null)
                {
                    // The flag is read before the assignment so that its transition can be
                    // detected.
                    var leftMeasurementExists = LeftMeasurementExists;
                    LeftMeasurement = newMeasurement;
                    // Order of events: replacing a value with null raises LeftMeasurementExists
                    // first, then LeftMeasurement and LeftFormattedMeasurement. Null to a value
                    // raises those two first and the flag last.
                    if (leftMeasurementExists != LeftMeasurementExists && !LeftMeasurementExists)
                    {
                        RaisePropertyChanged(() => LeftMeasurementExists);
                    }

                    RaisePropertyChanged(() => LeftMeasurement);
                    RaisePropertyChanged(() => LeftFormattedMeasurement);

                    if (leftMeasurementExists != LeftMeasurementExists && LeftMeasurementExists)
                    {
                        RaisePropertyChanged(() => LeftMeasurementExists);
                    }
                }
            }
            else
            {
                // Mirrors the left branch for the right ear.
                if (RightMeasurement != null || newMeasurement != null)
                {
                    var rightMeasurementExists = RightMeasurementExists;
                    RightMeasurement = newMeasurement;
                    if (rightMeasurementExists != RightMeasurementExists && !RightMeasurementExists)
                    {
                        RaisePropertyChanged(() => RightMeasurementExists);
                    }

                    RaisePropertyChanged(() => RightMeasurement);
                    RaisePropertyChanged(() => RightFormattedMeasurement);

                    if (rightMeasurementExists != RightMeasurementExists && RightMeasurementExists)
                    {
                        RaisePropertyChanged(() => RightMeasurementExists);
                    }
                }
            }
        }
    }
}
