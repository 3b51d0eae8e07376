/*
 * Builds the caption text for one side's current settings display. When the display is shown, the
 * text joins the current memory's CurrentSettings text with a translated coupler/graph label and a
 * translated input stimulus label. Visibility comes from ShowSettings, which combines a theme
 * switch, a per-screen flag and the hover/show state. The setters of those inputs raise change
 * notifications for the derived properties so bindings re-read them. While the view is active it
 * listens to the side's FittingDataChanged event and re-raises Value on model changes, so
 * SetActive and SetInactive must be called in pairs.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    /// <summary>
    /// ViewModel for the CurrentSettings control
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CurrentSettingsViewModel : BinauralFittingViewModel
    {
        #region Constructor
        /// <summary>
        /// The importing constructor
        /// </summary>
        /// <param name="vmContext"></param>
        [ImportingConstructor]
        public CurrentSettingsViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
        }
        #endregion

        #region Public members

        #region Side
        /// <summary>
        /// This should be imported at definition by the concrete Fitting View.
        /// </summary>
        [Import]
        public Side Side { get; set; }
        #endregion Side

        #region CurrentMemoryIndexProvider
        /// <summary>
        /// Supplies the memory index that Value reads; the index is only used when the instrument
        /// reports it as a visible memory.
        /// </summary>
        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; set; }
        #endregion CurrentMemoryIndexProvider

        #region FittingInstrument
        /// <summary>
        /// Convenience accessor for Instrument.CurrentMemory
        /// </summary>
        private FittingInstrument FittingInstrument
        {
            // Looked up from Side on every access, so a change of Side redirects every later read
            // to the other side's instrument.
            get { return GetInstrument(Side); }
        }
        #endregion FittingInstrument

        #region SetActive / SetInactive
        /// <summary>
        /// View becomes active.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            // Subscribe before raising Value, so a model change right after activation is not
            // missed; the raise itself refreshes text that may have gone stale while the view was
            // inactive.
            FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            RaisePropertyChanged(() => Value);
        }

        /// <summary>
        /// View becomes inactive.
        /// </summary>
        protected override void SetInactive()
        {
            // Side must still match its value at SetActive: the handler is removed from the
            // instance that FittingInstrument resolves now, and a mismatch would leave the old
            // subscription in place.
            FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            base.SetInactive();
        }

        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only model changes refresh the caption; other kinds of fitting data change leave
            // Value alone.
            if (e.modelChanged)
            {
                RaisePropertyChanged(() => Value);
            }
        }
        #endregion SetActive / SetInactive

        #region Value
        /// <summary>
        /// Shows the combined value of the CurrentSettings + Input Type + Graph Type
        /// </summary>
        public string Value
        {
            get
            {
                // Every path that does not reach a memory falls through to the empty string:
                // hidden settings, no instrument, or an index that is not a visible memory.
                if (ShowSettings)
                {
                    IMemory memory = null;
                    if (FittingInstrument.Instrument != null && FittingInstrument.Instrument.Memories.ContainsVisibleMemoryIndex(CurrentMemoryIndexProvider.CurrentMemoryIndex))
                    {
                        memory = FittingInstrument.Instrument.GetMemory(CurrentMemoryIndexProvider.CurrentMemoryIndex);
                    }
                    if (memory != null)
                    {
                        string graphDisplayString = GetGraphDisplayString(FittingDataManager.Coupler, FittingDataManager.ViewMode);
                        string inputTypeString = GetInputTypeString(FittingDataManager.InputStimulus);

                        // For example, with CurrentSettings "S", graph label "G" and input label
                        // "I" this yields "S G: I". An unsupported coupler gives an empty graph
                        // label, which yields "S : I".
                        string result = memory.CurrentSettings + " " + graphDisplayString + ": " + inputTypeString;
                        return result;
                    }
                }
                return "";
            }
        }
        #endregion Value

        #region InputTypeString
        /// <summary>
        /// Returns the translated value of the input type to show on the settings.
        /// </summary>
        /// <param name="inputStimulus"></param>
        /// <returns></returns>
        private string GetInputTypeString(InputStimulus inputStimulus)
        {
            // Only Speech and Test have translations; any other stimulus gives an empty label and
            // leaves just the ": " separator in Value.
            switch (inputStimulus)
            {
                case InputStimulus.Speech:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_InputStimulus_Speech);
                case InputStimulus.Test:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_InputStimulus_Test);
                default:
                    return string.Empty;
            }
        }
        #endregion InputTypeString

        #region GraphDisplayString
        /// <summary>
        /// Returns the translated value of the coupler to show on the settings.
        /// </summary>
        /// <param name="coupler"></param>
        /// <param name="viewMode"></param>
        /// <returns></returns>
        private string GetGraphDisplayString(Coupler coupler, ViewMode viewMode)
        {
            switch (coupler)
            {
                case Coupler.CC:
                    // In Usable view mode the label names the coupler itself; in every other view
                    // mode the label is the matching ear-referenced string.
                    if (viewMode == ViewMode.Usable)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_Coupler_CC);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_CCEar_1720_hA);
                    }
                case Coupler.RECD:
                    if (viewMode == ViewMode.Usable)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_Coupler_RECD);
                    }
                    else
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_REUGEar_1720_hA);
                    }
                default:
                    return string.Empty;
            }
        }
        #endregion GraphDisplayString

        #region IsShowing
        private bool _IsShowing;
        public bool IsShowing
        {
            get { return _IsShowing; }
            set
            {
                // Notifies only on a real change. Both ShowSettings and Value are raised because
                // each is derived from this flag.
                if (_IsShowing != value)
                {
                    _IsShowing = value;
                    RaisePropertyChanged(() => ShowSettings);
                    RaisePropertyChanged(() => Value);
                }
            }
        }
        #endregion IsShowing

        #region IsHovering
        private bool _IsHovering;
        public bool IsHovering
        {
            get { return _IsHovering; }
            set
            {
                // Same pattern as IsShowing: hover and show are OR-ed in ShowSettings, so either
                // one alone makes the settings visible.
                if (_IsHovering != value)
                {
                    _IsHovering = value;
                    RaisePropertyChanged(() => ShowSettings);
                    RaisePropertyChanged(() => Value);
                }
            }
        }
        #endregion IsHovering

        #region ShowSettings
        public bool ShowSettings
        {
            get
            {
                // The theme string is lower-cased with the invariant culture, so "False" or
                // "FALSE" also turn the feature off regardless of the other flags.
                if (Zenrovio.Inspire.Framework.GlobalResources.StringThemeManager.GetString(Zenrovio.Inspire.Framework.GlobalResources.ThemeString.ShowCurrentSettings).ToLower(CultureInfo.InvariantCulture) == "false")
                {
                    return false;
                }

                // With the theme switch on, the screen must support the display and the user must
                // be hovering or have it toggled on.
                return CurrentScreenSupportsCurrentSettings && ((_IsHovering) || (_IsShowing));
            }
        }
        #endregion ShowSettings

        #region CurrentScreenSupportsCurrentSettings
        /// <summary>
        /// Starts true, so a screen shows the settings unless it opts out.
        /// </summary>
        private bool _currentScreenSupportsCurrentSettings = true;
        public bool CurrentScreenSupportsCurrentSettings
        {
            get { return _currentScreenSupportsCurrentSettings; }
            set
            {
                // Raises ShowSettings on every assignment, including an unchanged value.
                _currentScreenSupportsCurrentSettings = value;
                RaisePropertyChanged(() => ShowSettings);
            }
        }
        #endregion CurrentScreenSupportsCurrentSettings
        #endregion Public members
    }
}
