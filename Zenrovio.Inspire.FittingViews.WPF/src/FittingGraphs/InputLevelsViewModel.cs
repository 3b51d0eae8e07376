/*
 * Mirrors the user's target-tab input-level preferences (soft, average, loud and multicurve, in dB
 * SPL) as bindable properties for the fitting graphs. SetActive subscribes to the preference
 * facade's four change events and then copies in the current values, so the properties are right
 * even if no event ever fires. SetInactive removes the same four handlers before calling the base.
 * Each setter raises a change notification only when the value really differs, and SetLevel lets
 * callers set the soft, average or loud level by enum.
 */
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel for the input levels
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InputLevelsViewModel : BinauralFittingViewModel
    {
        #region Fields

        private int _softLevel;
        private int _averageLevel;
        private int _loudLevel;
        private int _multicurveLevel;

        /// <summary>
        /// Each instance creates its own facade, and its events are the only path by which
        /// preference changes reach this view model, and only while it is active.
        /// </summary>
        private readonly TargetTabUserPreferencesFacade _targetUserPrefs = new TargetTabUserPreferencesFacade();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InputLevelsViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public InputLevelsViewModel(IFittingViewModelContext vmContext) : base(vmContext)
        {
        }

        #endregion

        protected override void SetActive()
        {
            base.SetActive();

            // Handlers are attached before the initial values are read, so a change that lands
            // between the two steps still updates the properties.
            _targetUserPrefs.TargetLevelSoftChanged += targetUserPrefs_TargetLevelSoftChanged;
            _targetUserPrefs.TargetLevelMediumChanged += targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelLoudChanged += targetUserPrefs_TargetLevelLoudChanged;
            _targetUserPrefs.MulticurveLevelChanged += targetUserPrefs_MulticurveLevelChanged;

            SoftLevel = _targetUserPrefs.TargetLevelSoft;
            AverageLevel = _targetUserPrefs.TargetLevelMedium;
            LoudLevel = _targetUserPrefs.TargetLevelLoud;
            MulticurveLevel = _targetUserPrefs.MulticurveLevel;
        }

        protected override void SetInactive()
        {
            // Detaching mirrors SetActive exactly; a handler left attached would keep the facade
            // referencing this instance and updating it while inactive.
            _targetUserPrefs.TargetLevelSoftChanged -= targetUserPrefs_TargetLevelSoftChanged;
            _targetUserPrefs.TargetLevelMediumChanged -= targetUserPrefs_TargetLevelMediumChanged;
            _targetUserPrefs.TargetLevelLoudChanged -= targetUserPrefs_TargetLevelLoudChanged;
            _targetUserPrefs.MulticurveLevelChanged -= targetUserPrefs_MulticurveLevelChanged;

            base.SetInactive();
        }

        /// <summary>
        /// Each handler rereads the value from the facade rather than taking it from the event,
        /// since these events carry no arguments.
        /// </summary>
        private void targetUserPrefs_TargetLevelSoftChanged()
        {
            SoftLevel = _targetUserPrefs.TargetLevelSoft;
        }

        private void targetUserPrefs_TargetLevelMediumChanged()
        {
            AverageLevel = _targetUserPrefs.TargetLevelMedium;
        }

        private void targetUserPrefs_TargetLevelLoudChanged()
        {
            LoudLevel = _targetUserPrefs.TargetLevelLoud;
        }

        private void targetUserPrefs_MulticurveLevelChanged()
        {
            MulticurveLevel = _targetUserPrefs.MulticurveLevel;
        }

        #region Properties

        /// <summary>
        /// Soft level in decibels (SPL)
        /// </summary>
        public int SoftLevel
        {
            get => _softLevel;
            set
            {
                // Equal values are ignored, so repeated preference events, or SetActive reloading
                // an unchanged level, raise no PropertyChanged.
                if (value != _softLevel)
                {
                    _softLevel = value;
                    RaisePropertyChanged("SoftLevel");
                }
            }
        }

        /// <summary>
        /// Average level in decibels (SPL)
        /// </summary>
        public int AverageLevel
        {
            get => _averageLevel;
            set
            {
                if (value != _averageLevel)
                {
                    _averageLevel = value;
                    RaisePropertyChanged("AverageLevel");
                }
            }
        }

        /// <summary>
        /// Loud level in decibels (SPL)
        /// </summary>
        public int LoudLevel
        {
            get => _loudLevel;
            set
            {
                if (value != _loudLevel)
                {
                    _loudLevel = value;
                    RaisePropertyChanged("LoudLevel");
                }
            }
        }

        /// <summary>
        /// Multicurve level in decibels (SPL)
        /// </summary>
        public int MulticurveLevel
        {
            get => _multicurveLevel;
            set
            {
                if (value != _multicurveLevel)
                {
                    _multicurveLevel = value;
                    RaisePropertyChanged("MulticurveLevel");
                }
            }
        }

        /// <summary>
        /// Input level in decibels (SPL)
        /// </summary>
        public int FiftyLevel => 50;

        /// <summary>
        /// Input level in decibels (SPL)
        /// </summary>
        public int NinetyLevel => 90;

        /// <summary>
        /// Sets a specific input level, using the comparable numeric values from
        /// InputLevelEnum.
        /// </summary>
        /// <param name="level">The input level to use.</param>
        /// <param name="value">The decibel value (SPL)</param>
        public void SetLevel(InputLevel level, int value)
        {
            // SetLevel writes only through the property setters, so the same change-only
            // notification applies; nothing is written back to the preferences facade, and a later
            // preference event will overwrite the value.
            switch (level)
            {
                case InputLevel.Soft:
                    SoftLevel = value;
                    break;

                case InputLevel.Average:
                    AverageLevel = value;
                    break;

                case InputLevel.Loud:
                    LoudLevel = value;
                    break;

                // Any other InputLevel value is ignored without error; MulticurveLevel has no case
                // here and changes only through its setter or the preference event.
                default:
                    return;
            }
        }
        #endregion Properties
    }
}
