/*
 * Wraps one logged environment type as a selectable property entry. The constructor stores the
 * type and its percentage mapping and works out once whether the type supports gain adaptation.
 * Side-dependent reads go through the percentage mapping, whose current side also serves as this
 * object's current side. GridHeight notifies listeners through the base class's property-changed
 * call.
 */
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class DataLoggingFeature : PropertyInfo, ISideSwitchingSupport
    {
        private int _gridHeight;

        public DataLoggingFeature(
            EnvironmentType environmentType,
            string name,
            IndexedDataLoggingMeasuredValueMapping percent,
            bool isVisible,
            bool isEnabled,
            bool isSelected)
            : base(name, null, isVisible, isEnabled, isSelected)
        {
            this.EnvironmentType = environmentType;
            this.SupportsGainAdaptation = DoesEnvironmentTypeSupportGainAdaptation(environmentType);
            this.Percent = percent;
        }

        public EnvironmentType EnvironmentType { get; private set; }
        public bool SupportsGainAdaptation { get; private set; }

        /// <summary>
        /// Both speech-dominant variants and the other-loud-sound type return false; any other enum
        /// value falls to the default case and returns true.
        /// </summary>
        private bool DoesEnvironmentTypeSupportGainAdaptation(EnvironmentType environmentType)
        {
            switch (environmentType)
            {
                case EnvironmentType._4_Speech_Dominant:
                case EnvironmentType._4_Speech_Dominant_SERIAL:
                case EnvironmentType._6_OtherLoudSound:
                    return false;
                default:
                    return true;
            }
        }
        /// <summary>
        /// Any side other than Left, including Binaural, reads the right measurement. The check is
        /// an exact comparison with 0, so a value such as 0.001 counts as non-zero.
        /// </summary>
        public bool IsZeroPercent(Side side)
        {
            double value = side == Side.Left ? this.Percent.LeftMeasurement : this.Percent.RightMeasurement;
            return value == 0;
        }

        public Brush GridBackgroundBrush { get; private set; }
        public IndexedDataLoggingMeasuredValueMapping Percent { get; private set; }
        public DataLoggingMeasuredObjectMapping<string> CurrentSetting { get; private set; }

        public int GridHeight
        {
            get
            {
                return this._gridHeight;
            }
            set
            {
                // Equal values are skipped so a bound view is not notified when nothing changed.
                if (this._gridHeight != value)
                {
                    this._gridHeight = value;
                    this.OnPropertyChanged("GridHeight");
                }
            }
        }

        /// <summary>
        /// Holds no state of its own: both accessors pass straight through to Percent, so a null
        /// Percent makes them throw.
        /// </summary>
        public Side CurrentSide
        {
            get
            {
                return this.Percent.CurrentSide;
            }
            set
            {
                this.Percent.CurrentSide = value;
            }
        }
    }
}
