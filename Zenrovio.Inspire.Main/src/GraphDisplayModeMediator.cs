/*
 * Keeps the desired graph display settings (gain or output graph, coupler, input stimulus,
 * multicurve, stimulus overlay, device gain) as defaults, and reconciles them against what the
 * current fitting view supports. Defaults change through SetDefaultDisplayMode; every refresh then
 * maps each default through a matching "currently supported" function that falls back to the
 * alternative value. The refresh writes view mode, coupler and stimulus back into
 * FittingDataManager and raises change events only when a value actually differs. Refreshes also
 * run when the real-time request changes or an instrument switches to real-ear response; the
 * constructor subscribes to these and Dispose must run to unsubscribe.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main
{
    public class GraphDisplayModeMediator : IDisposable, IShowingGain, ICouplerChanged, IInputStimulusChanged, IShowingMulticurve, IShowingInputStimulus, IShowingDeviceGain, System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Fields
        /// <summary>
        /// Desired values, as opposed to the effective ones. All are assigned in the constructor,
        /// so the later .Value reads find a value, and SetDefaultDisplayMode only replaces them
        /// with non-null values.
        /// </summary>
        private GraphDisplayType? _defaultGraphDisplayType;
        private Coupler? _defaultCoupler;
        private InputStimulus? _defaultInputStimulus;
        private bool? _defaultShowMultiCurve;
        private bool? _defaultShowInputStimulus;
        private bool? _defaultShowDeviceGain;
        #endregion

        #region Private Property
        /// <summary>
        /// Read through the controller on every access, so it always reflects the model the
        /// controller currently holds.
        /// </summary>
        private FittingDataManager FittingDataManager => _fittingController.Model.FittingDataManager;

        #endregion

        #region Private Attributes

        readonly InspireFittingController _fittingController;

        #endregion

        #region Constructor
        public GraphDisplayModeMediator(InspireFittingController fittingController) 
        {
            _fittingController = fittingController;
            _defaultGraphDisplayType = ViewModeToGraphDisplayType(FittingDataManager.ViewMode);
            _defaultCoupler = FittingDataManager.Coupler;
            _defaultShowMultiCurve = false;
            _defaultInputStimulus = FittingDataManager.InputStimulus;
            _defaultShowInputStimulus = false;
            _defaultShowDeviceGain = true;

            // Effective values are set directly here without raising events, and they are not
            // checked against any view until the first refresh.
            CurrentGraphDisplayType = _defaultGraphDisplayType.Value;
            ShowMultiCurve = _defaultShowMultiCurve.Value;
            ShowInputStimulus = _defaultShowInputStimulus.Value;
            ShowDeviceGain = _defaultShowDeviceGain.Value;

            // Every subscription made here is removed in Dispose using the same handlers and
            // sides.
            FittingDataManager.DefaultInputStimulusChanged += FittingDataManager_DefaultInputStimulusChanged;
            FittingDataManager.RealTimeManager.RealTimeForFittingRequestChanged += RealTimeManager_RealTimeForFittingRequestChanged;
            FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.SwitchedToRealEarResponse += ModelAndTargetParameters_SwitchedToRealEarResponse;
            FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.SwitchedToRealEarResponse += ModelAndTargetParameters_SwitchedToRealEarResponse;
            // If either side already forces real-ear response, the defaults are overridden
            // immediately, which also triggers a refresh against the top-most view.
            if (FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.ForcesRealEarResponse || FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.ForcesRealEarResponse)
            {
                SwitchToRealEarResponse();
            }
        }
        #endregion

        #region Public API
        /// <summary>
        /// Drives the derived ShowingInputStimulus and ShowingDeviceGain values, so a change here
        /// affects all three.
        /// </summary>
        public bool ShowingGain => CurrentGraphDisplayType == GraphDisplayType.FrequencyGain;

        public event EventHandler ShowingGainChanged;

        public GraphDisplayType CurrentGraphDisplayType { get; private set; }

        public event EventHandler CurrentGraphDisplayTypeChanged;

        /// <summary>
        /// Resolves the graph type from the stored default, not the current value, and pushes the
        /// matching ViewMode into FittingDataManager only when it differs. Both derived flags
        /// depend on ShowingGain, so their change events are raised along with ShowingGainChanged
        /// even if ShowInputStimulus and ShowDeviceGain themselves did not change.
        /// </summary>
        private void RefreshGraphDisplayType(IFittingView currentFittingView)
        {
            var oldGraphDisplayMode = CurrentGraphDisplayType;
            var oldShowingGain = ShowingGain;

            CurrentGraphDisplayType = IsGraphDisplayTypeCurrentlySupported(_defaultGraphDisplayType.Value, currentFittingView);
            var newFittingDataManagerViewMode = GraphDisplayTypeToViewMode(CurrentGraphDisplayType);
            if (FittingDataManager.ViewMode != newFittingDataManagerViewMode)
            {
                FittingDataManager.ViewMode = newFittingDataManagerViewMode;
            }

            if (oldShowingGain != ShowingGain)
            {
                ShowingGainChanged?.Invoke(this, EventArgs.Empty);
                ShowingInputStimulusChanged?.Invoke(this, EventArgs.Empty);
                ShowingDeviceGainChanged?.Invoke(this, EventArgs.Empty);
            }

            if (oldGraphDisplayMode != CurrentGraphDisplayType)
            {
                CurrentGraphDisplayTypeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the desired type if the view supports its feature, otherwise the other type. The
        /// fallback is not itself checked, so a view that supports neither still gets the
        /// alternative. For example, desired FrequencyOutput on a view without that feature yields
        /// FrequencyGain, which then becomes ViewMode.GainMode.
        /// </summary>
        private GraphDisplayType IsGraphDisplayTypeCurrentlySupported(GraphDisplayType desiredGraphDisplayType, IFittingView currentFittingView)
        {
            switch (desiredGraphDisplayType)
            {
                case GraphDisplayType.FrequencyOutput:
                    return currentFittingView.SupportsFeature(FittingFeatures.FrequencyOutput) ? GraphDisplayType.FrequencyOutput : GraphDisplayType.FrequencyGain;
                case GraphDisplayType.FrequencyGain:
                    return currentFittingView.SupportsFeature(FittingFeatures.FrequencyGain) ? GraphDisplayType.FrequencyGain : GraphDisplayType.FrequencyOutput;
                default:
                    throw new ArgumentException("Invalid GraphDisplayType");
            }
        }

        /// <summary>
        /// Inverse of ViewModeToGraphDisplayType. Only the two modes map both ways; any other value
        /// throws.
        /// </summary>
        private static ViewMode GraphDisplayTypeToViewMode(GraphDisplayType graphDisplayType)
        {
            switch (graphDisplayType)
            {
                case GraphDisplayType.FrequencyOutput:
                    return ViewMode.OutputMode;
                case GraphDisplayType.FrequencyGain:
                    return ViewMode.GainMode;
                default:
                    throw new ArgumentException("Invalid GraphDisplayType");
            }
        }

        private static GraphDisplayType ViewModeToGraphDisplayType(ViewMode viewMode)
        {
            switch (viewMode)
            {
                case ViewMode.GainMode:
                    return GraphDisplayType.FrequencyGain;
                case ViewMode.OutputMode:
                    return GraphDisplayType.FrequencyOutput;
                default:
                    throw new ArgumentException("Invalid ViewMode");
            }
        }

        /// <summary>
        /// Not stored here; it reads the coupler held by FittingDataManager, which
        /// RefreshGraphDisplayMode writes.
        /// </summary>
        public Coupler Coupler => FittingDataManager.Coupler;

        public event EventHandler CouplerChanged;

        /// <summary>
        /// Same fallback pattern as the graph type. For example, TwoCC on a view lacking Coupler2CC
        /// becomes None, even if CouplerNone is also unsupported.
        /// </summary>
        private Coupler IsCouplerValueCurrentlySupported(Coupler desiredCoupler, IFittingView currentFittingView)
        {
            switch (desiredCoupler)
            {
                case Coupler.None:
                    return currentFittingView.SupportsFeature(FittingFeatures.CouplerNone) ? Coupler.None : Coupler.TwoCC;
                case Coupler.TwoCC:
                    return currentFittingView.SupportsFeature(FittingFeatures.Coupler2CC) ? Coupler.TwoCC : Coupler.None;
                default:
                    throw new ArgumentException("Invalid Coupler: " + desiredCoupler);
            }
        }

        public InputStimulus InputStimulus => FittingDataManager.InputStimulus;

        public event EventHandler InputStimulusChanged;

        /// <summary>
        /// Falls back between Sinusoid and Speech in the same way, and is also used to veto
        /// default-stimulus changes in the event handler below.
        /// </summary>
        private InputStimulus IsInputStimulusValueCurrentlySupported(InputStimulus desiredInputStimulus, IFittingView currentFittingView)
        {
            switch (desiredInputStimulus)
            {
                case InputStimulus.Sinusoid:
                    return currentFittingView.SupportsFeature(FittingFeatures.InputStimulusSinusoid) ? InputStimulus.Sinusoid : InputStimulus.Speech;
                case InputStimulus.Speech:
                    return currentFittingView.SupportsFeature(FittingFeatures.InputStimulusSpeech) ? InputStimulus.Speech : InputStimulus.Sinusoid;
                default:
                    throw new ArgumentException("Invalid InputStimulus: " + desiredInputStimulus);
            }
        }

        public bool ShowingMultiCurve => ShowMultiCurve;
        public event EventHandler ShowingMultiCurveChanged;

        public bool ShowMultiCurve { get; private set; }

        /// <summary>
        /// The other flag refreshes below follow this same pattern: recompute from the default,
        /// then raise the event only on a real change.
        /// </summary>
        private void RefreshShowMultiCurve(IFittingView currentFittingView)
        {
            var oldShowMultiCurve = ShowMultiCurve;
            ShowMultiCurve = IsShowMultiCurveCurrentlySupported(_defaultShowMultiCurve.Value, currentFittingView);

            if (oldShowMultiCurve != ShowMultiCurve)
            {
                ShowingMultiCurveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A false request always stays false; a true request survives only when the view supports
        /// the feature.
        /// </summary>
        private bool IsShowMultiCurveCurrentlySupported(bool desiredShowMultiCurve, IFittingView currentFittingView)
        {
            return desiredShowMultiCurve && currentFittingView.SupportsFeature(FittingFeatures.Multicurve);
        }

        /// <summary>
        /// The stimulus overlay is shown only in output mode. For example, with ShowInputStimulus
        /// true and FrequencyGain active, this is false.
        /// </summary>
        public bool ShowingInputStimulus => ShowInputStimulus && !ShowingGain;
        public event EventHandler ShowingInputStimulusChanged;
        public bool ShowInputStimulus { get; private set; }

        private void RefreshShowInputStimulus(IFittingView currentFittingView)
        {
            var oldShowInputStimulus = ShowInputStimulus;
            ShowInputStimulus = IsShowInputStimulusCurrentlySupported(_defaultShowInputStimulus.Value, currentFittingView);

            if (oldShowInputStimulus != ShowInputStimulus)
            {
                ShowingInputStimulusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool IsShowInputStimulusCurrentlySupported(bool desiredShowInputStimulus, IFittingView currentFittingView)
        {
            return desiredShowInputStimulus && currentFittingView.SupportsFeature(FittingFeatures.ShowInputStimulus);
        }

        /// <summary>
        /// The opposite case: device gain is shown only while the gain graph is active.
        /// </summary>
        public bool ShowingDeviceGain => ShowDeviceGain && ShowingGain;
        public event EventHandler ShowingDeviceGainChanged;
        public bool ShowDeviceGain { get; private set; }

        private void RefreshShowDeviceGain(IFittingView currentFittingView)
        {
            var oldShowDeviceGain = ShowDeviceGain;
            ShowDeviceGain = IsShowDeviceGainCurrentlySupported(_defaultShowDeviceGain.Value, currentFittingView);

            if (oldShowDeviceGain != ShowDeviceGain)
            {
                ShowingDeviceGainChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private bool IsShowDeviceGainCurrentlySupported(bool desiredShowDeviceGain, IFittingView currentFittingView)
        {
            // Support for device gain is tied to the FrequencyGain feature rather than to a
            // feature of its own.
            return desiredShowDeviceGain && currentFittingView.SupportsFeature(FittingFeatures.FrequencyGain);
        }

        public void SwitchToRealEarResponse()
        {
            // Arguments are positional: stimulus unchanged (null), output graph, multicurve off,
            // no coupler, stimulus overlay unchanged (null), device gain off.
            SetDefaultDisplayMode(new GraphDisplayModeChange(null, GraphDisplayType.FrequencyOutput, false, Coupler.None, null, false));
        }

        public void RefreshGraphDisplayMode(IFittingView currentFittingView)
        {
            // Returns without changes unless the application's active view is a fitting view, the
            // given view is non-null and that view is not a HAQI view.
            if (!(AppController.Instance.ActiveView is IFittingView))
                return;

            if (currentFittingView == null)
                return;

            if (currentFittingView.ViewType == FittingViewType.HAQI)
                return;

            // All model writes and events of one refresh happen inside a single binaural event
            // transaction, which is disposed after the last flag is refreshed.
            using (FittingDataManager.CreateBinauralEventTransaction(string.Empty))
            {
                RefreshGraphDisplayType(currentFittingView);

                // CouplerChanged and InputStimulusChanged fire only when this refresh actually
                // changes the model's value.
                var newCoupler = IsCouplerValueCurrentlySupported(_defaultCoupler.Value, currentFittingView);
                if (FittingDataManager.Coupler != newCoupler)
                {
                    FittingDataManager.Coupler = newCoupler;
                    CouplerChanged?.Invoke(this, EventArgs.Empty);
                }

                var newInputStimulus = IsInputStimulusValueCurrentlySupported(_defaultInputStimulus.Value, currentFittingView);
                if (FittingDataManager.InputStimulus != newInputStimulus)
                {
                    FittingDataManager.InputStimulus = newInputStimulus;
                    InputStimulusChanged?.Invoke(this, EventArgs.Empty);
                }

                RefreshShowMultiCurve(currentFittingView);

                RefreshShowInputStimulus(currentFittingView);

                RefreshShowDeviceGain(currentFittingView);
            }
        }

        public string GetGraphDisplayModeTitle(Side side)
        {
            // The axis title is built from the effective graph type, the model's current coupler
            // and that side's instrument, so it reflects the last refresh.
            var viewMode = GraphDisplayTypeToViewMode(CurrentGraphDisplayType);
            var coupler = FittingDataManager.Coupler;
            var audiologyInstrument = FittingDataManager.GetInstrument(side).Instrument;
            return CommonFittingDataFunctions.GetYAxisDisplayName(audiologyInstrument, coupler, viewMode);
        }

        /// <summary>
        /// Null fields leave their default untouched; the refresh afterwards uses the top-most view
        /// and may still substitute values that view does not support.
        /// </summary>
        public void SetDefaultDisplayMode(GraphDisplayModeChange displayModeChange)
        {
            if (displayModeChange.GraphDisplayTypeChange != null) _defaultGraphDisplayType = displayModeChange.GraphDisplayTypeChange.Value;
            if (displayModeChange.CouplerChange != null) _defaultCoupler = displayModeChange.CouplerChange.Value;
            if (displayModeChange.InputStimulusChange != null) _defaultInputStimulus = displayModeChange.InputStimulusChange.Value;
            if (displayModeChange.MultiCurveChange != null) _defaultShowMultiCurve = displayModeChange.MultiCurveChange.Value;
            if (displayModeChange.ShowInputStimulusChange != null) _defaultShowInputStimulus = displayModeChange.ShowInputStimulusChange.Value;
            if (displayModeChange.ShowDeviceGain != null) _defaultShowDeviceGain = displayModeChange.ShowDeviceGain.Value;
            RefreshGraphDisplayMode();
        }

        /// <summary>
        /// The flag accumulates whether any requested value would be replaced by its fallback, and
        /// the result is true only if none would. It returns false when the active view is not a
        /// fitting view or lacks ChangeDisplayMode. A change with every field null returns true.
        /// </summary>
        public bool CanSetDisplayMode(GraphDisplayModeChange displayModeChange)
        {
            var fittingView = AppController.Instance.ActiveView as IFittingView;
            if (fittingView != null && fittingView.SupportsFeature(FittingFeatures.ChangeDisplayMode))
            {
                var supported = false;
                if (displayModeChange.GraphDisplayTypeChange != null) supported |= !IsValueSupported(displayModeChange.GraphDisplayTypeChange.Value, fittingView, IsGraphDisplayTypeCurrentlySupported);
                if (displayModeChange.CouplerChange != null) supported |= !IsValueSupported(displayModeChange.CouplerChange.Value, fittingView, IsCouplerValueCurrentlySupported);
                if (displayModeChange.InputStimulusChange != null) supported |= !IsValueSupported(displayModeChange.InputStimulusChange.Value, fittingView, IsInputStimulusValueCurrentlySupported);
                if (displayModeChange.MultiCurveChange != null) supported |= !IsValueSupported(displayModeChange.MultiCurveChange.Value, fittingView, IsShowMultiCurveCurrentlySupported);
                if (displayModeChange.ShowInputStimulusChange != null) supported |= !IsValueSupported(displayModeChange.ShowInputStimulusChange.Value, fittingView, IsShowInputStimulusCurrentlySupported);
                if (displayModeChange.ShowDeviceGain != null) supported |= !IsValueSupported(displayModeChange.ShowDeviceGain.Value, fittingView, IsShowDeviceGainCurrentlySupported);
                return !supported;
            }
            return false;
        }
        private delegate T GetSupportedValue<T>(T t, IFittingView currentFittingView) where T : struct;
        /// <summary>
        /// A value counts as supported when the mapping returns it unchanged. For example,
        /// Coupler.TwoCC on a view without Coupler2CC maps to None, which is not equal, so it is
        /// unsupported.
        /// </summary>
        private bool IsValueSupported<T>(T t, IFittingView currentFittingView, GetSupportedValue<T> getSupportedValue) where T : struct
        {
            return t.Equals(getSupportedValue(t, currentFittingView));
        }

        /// <summary>
        /// Returns true when every non-null field equals the current effective value, so an
        /// all-null change returns true. The flags are compared with ShowMultiCurve,
        /// ShowInputStimulus and ShowDeviceGain, not with the Showing* values that also depend on
        /// the graph type.
        /// </summary>
        public bool IsInDisplayMode(GraphDisplayModeChange displayModeChange)
        {
            var result = false;
            if (displayModeChange.GraphDisplayTypeChange != null) result |= (displayModeChange.GraphDisplayTypeChange.Value != CurrentGraphDisplayType);
            if (displayModeChange.CouplerChange != null) result |= (displayModeChange.CouplerChange.Value != FittingDataManager.Coupler);
            if (displayModeChange.InputStimulusChange != null) result |= (displayModeChange.InputStimulusChange.Value != FittingDataManager.InputStimulus);
            if (displayModeChange.MultiCurveChange != null) result |= (displayModeChange.MultiCurveChange.Value != ShowMultiCurve);
            if (displayModeChange.ShowInputStimulusChange != null) result |= (displayModeChange.ShowInputStimulusChange.Value != ShowInputStimulus);
            if (displayModeChange.ShowDeviceGain != null) result |= (displayModeChange.ShowDeviceGain.Value != ShowDeviceGain);
            return !result;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Does not change any value itself. When the top-most fitting view would not keep the
        /// proposed default stimulus, it sets PreventAutomaticChange on the event arguments.
        /// Nothing happens when no fitting view is on top.
        /// </summary>
        private void FittingDataManager_DefaultInputStimulusChanged(object sender, FittingDataManager.DefaultInputStimulusChangedEventArgs e)
        {
            var fittingView = InspireController.Instance.TopMostView as IFittingView;
            if (fittingView == null) return;
			var valueToSet = IsInputStimulusValueCurrentlySupported(e.NewDefaultInputStimulus, fittingView);
            if (valueToSet != e.NewDefaultInputStimulus) e.PreventAutomaticChange = true;
            
        }
        
        private void RealTimeManager_RealTimeForFittingRequestChanged(object sender, EventArgs e)
        {
            RefreshGraphDisplayMode();
        }

        /// <summary>
        /// Shared by both sides' instruments, so a switch on either side forces the real-ear
        /// defaults for the whole display.
        /// </summary>
        private void ModelAndTargetParameters_SwitchedToRealEarResponse(object sender, EventArgs e)
        {
            SwitchToRealEarResponse();
        }
        #endregion

        #region Private Helpers
        /// <summary>
        /// Uses InspireController's top-most view. The public overload still requires
        /// AppController's active view to be a fitting view before doing anything.
        /// </summary>
        private void RefreshGraphDisplayMode()
        {
            RefreshGraphDisplayMode((InspireController.Instance.TopMostView as IFittingView));
        }

        #endregion
        #region INotifyPropertyChanged Implementation

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Instruments are looked up again by side, so the handlers are only removed from the
        /// objects GetInstrument returns now.
        /// </summary>
        public void Dispose()
        {
            FittingDataManager.DefaultInputStimulusChanged -= FittingDataManager_DefaultInputStimulusChanged;
            FittingDataManager.RealTimeManager.RealTimeForFittingRequestChanged -= RealTimeManager_RealTimeForFittingRequestChanged;
            FittingDataManager.GetInstrument(Side.Left).ModelAndTargetParameters.SwitchedToRealEarResponse -= ModelAndTargetParameters_SwitchedToRealEarResponse;
            FittingDataManager.GetInstrument(Side.Right).ModelAndTargetParameters.SwitchedToRealEarResponse -= ModelAndTargetParameters_SwitchedToRealEarResponse;
        }
    }

    /// <summary>
    /// Describes a requested display mode. Each null field means "leave this setting as it is",
    /// both when applying defaults and when checking support or the current state.
    /// </summary>
    public class GraphDisplayModeChange
    {
        public readonly InputStimulus? InputStimulusChange;
        public readonly GraphDisplayType? GraphDisplayTypeChange;
        public readonly bool? MultiCurveChange;
        public readonly Coupler? CouplerChange;
        public readonly bool? ShowInputStimulusChange;
        public readonly bool? ShowDeviceGain;

        /// <summary>
        /// Parameter order matters for positional callers such as SwitchToRealEarResponse: the
        /// stimulus comes first and the graph type second.
        /// </summary>
        public GraphDisplayModeChange(InputStimulus? inputStimulusChange = null, GraphDisplayType? graphDisplayTypeChange = null, bool? multiCurveChange = null, Coupler? couplerChange = null, bool? showInputStimulusChange = null, bool? showDeviceGain = null)
        {
            InputStimulusChange = inputStimulusChange;
            GraphDisplayTypeChange = graphDisplayTypeChange;
            MultiCurveChange = multiCurveChange;
            CouplerChange = couplerChange;
            ShowInputStimulusChange = showInputStimulusChange;
            ShowDeviceGain = showDeviceGain;
        }
    }
}
