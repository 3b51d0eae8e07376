/*
 * Presents the volume control settings of one side's fitting instrument to WPF bindings, as a side
 * view model owned by a VolumeControlViewModel parent. The constructor captures the instrument's
 * gain, reserve gain, attenuation limit, step size and enable adjustments. Setting Active to true
 * builds the up-down context and subscribes to their change events, and setting it false
 * unsubscribes. Those events feed a shared refresh path that recomputes tooltips and the
 * thermometer step list and raises PropertyChanged, often for every property. In binaural fittings
 * that are not wireless, gain and step size changes also reach the parent's other side view model.
 */
#region Usings

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.RemoteProgrammer.SoundPoint;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.SelfLearning;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using InspireStrings = InspireStringEnums.InspireStringKeys;
using UITranslator = Zenrovio.Inspire.Framework.GlobalResources.UITranslator;

#endregion

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand through OnPropertyChanged. Passing null there
    /// tells WPF bindings that every property may have changed, and much of the refresh logic
    /// relies on that.
    /// </summary>
    public class VolumeControlSideViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The fitting instrument for this side, read by most getters. When its Instrument is null,
        /// every adjustment field below stays null.
        /// </summary>
        private readonly FittingInstrument _FI;
        /// <summary>
        /// Adjustments are looked up once in the constructor. Any of them may be null when the
        /// instrument lacks it, so the members below test them for null, or through a Supported
        /// property, before use.
        /// </summary>
        private readonly IAdjustment _GainAdjustment;
        private readonly IAdjustment _RGAdjustment;
        private readonly IAdjustment _AttenuationLimitAdjustment;
        private readonly IAdjustment _VCStepSizeAdjustment;
        private readonly IAdjustment _RotaryVCEnabledAdjustment;
        private readonly IAdjustment _TouchToneVCEnabledAdjustment;
        private readonly IAdjustment _RemoteProgrammingEnabled;

        /// <summary>
        /// Parent must be non-null: CurrentSide, GetOtherSideViewModel, IsThisAWirelessFitting and
        /// the reserve gain and attenuation option adjustments are read from it without checks.
        /// </summary>
        private VolumeControlViewModel _parent;
        /// <summary>
        /// Holds the current up-down view model. UpdateUpDownAdjustmentContext replaces it and
        /// disposes the previous one first.
        /// </summary>
        private UpDownAdjustmentViewModel _UpDownAdjustmentContext;

        public VolumeControlViewModel Parent
        {
            get
            {
                return _parent;
            }
            private set
            {
                _parent = value;
                OnPropertyChanged("Parent");
            }
        }

        #region Availability of visual elements

        /// <summary>
        /// Starts true. SetActive clears it when the definition supports HideStepSizeInVCControls,
        /// and nothing in this class sets it back to true.
        /// </summary>
        private bool _vcStepSizeAvailable = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Adjustments are looked up by key strings such as "ReserveGain". When fi.Instrument is
        /// null, none are looked up and all stay null. Parent is assigned through its property, so
        /// PropertyChanged is raised, but no subscriber can exist yet during construction.
        /// </summary>
        public VolumeControlSideViewModel(FittingInstrument fi,
            VolumeControlViewModel parent)
        {
            _FI = fi;
            Parent = parent;

            IAudiologyInstrument instrument = fi.Instrument;
            if (instrument != null)
            {
                _GainAdjustment = instrument.VolumeControlManager.GainAdjustment;
                _RGAdjustment = instrument.Adjustments["ReserveGain"];
                _AttenuationLimitAdjustment = instrument.Adjustments["VolumeControlAttenuationLimit"];
                _VCStepSizeAdjustment = instrument.Adjustments["VolumeControlStepSize"];
                _RotaryVCEnabledAdjustment = instrument.Adjustments["GestureRotate"];
                _TouchToneVCEnabledAdjustment = instrument.Adjustments["DTMFVolumeControlEnabled"];
                _RemoteProgrammingEnabled = instrument.Adjustments["DTMFRemoteProgrammingEnable"];
            }
        }

        #endregion

        #region Event Handler
        /// <summary>
        /// Subscribed in SetActive and removed in SetInactive. It only tells bindings to re-read
        /// IsStarNormalMemoryActive.
        /// </summary>
        private void FI_StarNormalChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("IsStarNormalMemoryActive");
        }
        #endregion

        #region Up-Down Adjustment logic

        /// <summary>
        /// Returns a collection of IUpDownAdjustments that can be represent the current Astro NORMAL rocker switch context
        /// </summary>
        /// <returns></returns>
        private UpDownAdjustmentViewModel GetReserveGainAdjustmentContext()
        {
            // Returns null when there is no Instrument or no gain adjustment, which is why
            // SetActive checks the context for null before refreshing tooltips.
            IAudiologyInstrument instrument = _FI.Instrument;
            if (instrument != null && instrument.VolumeControlManager.GainAdjustment != null)
            {
                // The list always starts with this side's gain adjustment. The other side's gain
                // is appended only in the binaural, non-wireless case below, so one up-down
                // control then moves both.
                var iUpDownAdjustments = new List<IUpDownAdjustment>
                {
                    instrument.VolumeControlManager.GainAdjustment
                };

                // Check for binaurality & wait for both side view models to initialize first
                if (Parent.CurrentSide == Side.Binaural &&
                    !Parent.IsThisAWirelessFitting())
                {
                    // The sides are linked only when both report the same IsVCRangeAdjustable. For
                    // example, if this side is ReserveGainAndStepSize and the other is
                    // AnalogGainOnly, the control adjusts this side's gain alone.
                    VolumeControlSideViewModel otherVCSVM = Parent.GetOtherSideViewModel(this);
                    if (this.IsVCRangeAdjustable == otherVCSVM.IsVCRangeAdjustable)
                    {
                        IAudiologyInstrument iFI = otherVCSVM._FI.Instrument;
                        iUpDownAdjustments.Add(iFI.VolumeControlManager.GainAdjustment);
                    }
                }

                // Builds the view model over the collected gain adjustments together with this
                // instrument's star normal memory.
                var upDownAdjustmentViewModel = new UpDownAdjustmentViewModel(_FI, string.Empty, _FI.GetStarNormalMemory(), iUpDownAdjustments, null);
                return upDownAdjustmentViewModel;
            }
            else
                return null;
        }

        /// <summary>
        /// Typed as object for binding. The setter keeps only an UpDownAdjustmentViewModel, so a
        /// value of any other type stores null, and PropertyChanged is raised either way.
        /// </summary>
        public object UpDownAdjustmentContext
        {
            get
            {
                return _UpDownAdjustmentContext;
            }
            set
            {
                _UpDownAdjustmentContext = value as UpDownAdjustmentViewModel;
                OnPropertyChanged("UpDownAdjustmentContext");
            }
        }

        #endregion
        #region Digital Volume Control Support

        #region GetSetVCEnabled

        /// <summary>
        /// Compares the position with VCEnabledSetting.Enabled. It is used for the touch tone and
        /// remote programming adjustments.
        /// </summary>
        private static bool IsVCEnabled(IAdjustment vcEnabledAdjustment)
        {
            return vcEnabledAdjustment.Position == (int)VCEnabledSetting.Enabled;
        }

        /// <summary>
        /// Used by IsRotaryVCEnabled. It returns true only when Position equals the
        /// UserControlFunction.VC value.
        /// </summary>
        private static bool IsVCEnabled(IAdjustment vcEnabledAdjustment, UserControlFunction function)
        {
            return vcEnabledAdjustment.Position == (int)UserControlFunction.VC;
        }

        /// <summary>
        /// Writes VCEnabledSetting.Enabled or Disabled as an int position. It is used by
        /// IsTouchToneEnabled.
        /// </summary>
        private static void SetVCEnabled(IAdjustment vcEnabledAdjustment, bool enabled)
        {
            vcEnabledAdjustment.Position = (int)(enabled
                ? VCEnabledSetting.Enabled
                : VCEnabledSetting.Disabled);
        }

        /// <summary>
        /// When enabling, writes the given function's value as the position rather than an enabled
        /// flag. When disabling, it writes VCEnabledSetting.Disabled. IsRotaryVCEnabled passes
        /// UserControlFunction.VC, which the matching IsVCEnabled overload reads back.
        /// </summary>
        private static void SetVCEnabled(IAdjustment vcEnabledAdjustment, bool enabled, UserControlFunction function)
        {
            vcEnabledAdjustment.Position = enabled
                ? (int)function
                : (int)VCEnabledSetting.Disabled;
        }
        #endregion
        #region Digital Volume Control Variables
        /// <summary>
        /// Determines if the Step size spinner option should be displayed
        /// </summary>
        public bool VCStepSizeAvailable
        {
            get { return _vcStepSizeAvailable; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set
            {
                _vcStepSizeAvailable = value;
                OnPropertyChanged("VCStepSizeAvailable");
            }
        }
        #endregion

        #region Digtal / Touch Tone UI State

        /// <summary>
        /// Supported means only that the "GestureRotate" adjustment exists. Its enabled state is
        /// read separately by IsRotaryVCEnabled.
        /// </summary>
        private bool IsRotaryVCSupported
        {
            get { return _RotaryVCEnabledAdjustment != null; }
        }

        /// <summary>
        /// Supported means only that the "DTMFVolumeControlEnabled" adjustment exists.
        /// IsTouchToneEnabled reads its state.
        /// </summary>
        private bool IsTouchToneVCSupported
        {
            get { return _TouchToneVCEnabledAdjustment != null; }
        }

        #endregion

        public bool IsStarNormalMemoryActive
        {
            get
            {
                // True when the instrument's current memory index matches the star normal memory.
                // Bindings re-read it after FI_StarNormalChanged and when SetActive runs.
                return _FI.CurrentMemoryIndex == _FI.GetStarNormalMemory().MemoryIndex;
            }
        }

        public bool IsStepSizeEnabled
        {
            // Also serves as the CanExecute of both step size commands, so the toggles disable
            // when the adjustment is missing or disabled.
            // FireStepSizeTogglePropertyChangeNotifications makes them re-query it.
            get { return _VCStepSizeAdjustment != null && _VCStepSizeAdjustment.Enabled; }
        }

        #endregion

        #region Available Controls

        /// <summary>
        /// Checks if both the volume control range AND reserve gain modification options are available.
        /// </summary>
        internal bool IsVCRangeAdjustable
        {
            get
            {
                // Depends on AvailableVolumeControlAdjustmentTypes, so it is false while inactive
                // (None) and for AnalogGainOnly and DigitalGainOnly.
                // GetReserveGainAdjustmentContext compares it between the two sides.
                return AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.DigitalGainAndRange ||
                       AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize ||
                       AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain ||
                       AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep;
            }
        }

        /// <summary>
        /// Reserve Gain and Step Size share similar controls. Devices with step size adjust bring both controls.
        /// </summary>
        internal bool IsReserveGainAndStepSizeAvailable
        {
            get
            {
                // The same set as IsVCRangeAdjustable without DigitalGainAndRange. SetActive uses
                // it to decide whether to rebuild the thermometer steps.
                return AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize ||
                       AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain ||
                       AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep;
            }
        }


        #endregion

        #region VCEnabled

        /// <summary>
        /// Gets/sets whether the rotary VC function is enabled (which in turn affects
        /// whether this object's AvailableVolumeControlAdjustmentTypes lets all volume
        /// control features be adjustable).
        /// </summary>
        internal bool IsRotaryVCEnabled
        {
            // False when "GestureRotate" is missing. When true on a RotaryOrDigital instrument,
            // both classification properties return AnalogGainOnly.
            get { return IsRotaryVCSupported && IsVCEnabled(_RotaryVCEnabledAdjustment, UserControlFunction.VC); }
            set
            {
                // Writes are dropped when unsupported. IsRotaryVCEnabledChanged is raised from the
                // adjustment's PositionChangeAttempted handler, not here, and only while this view
                // model is active.
                if (IsRotaryVCSupported)
                {
                    SetVCEnabled(_RotaryVCEnabledAdjustment, value, UserControlFunction.VC);
                }
            }
        }

        /// <summary>
        /// Occurs when IsRotaryVCEnabled changes.
        /// </summary>
        internal event EventHandler IsRotaryVCEnabledChanged;


        /// <summary>
        /// Gets whether the remote programming function is enabled.
        /// </summary>
        internal bool IsRemoteProgrammingEnabled
        {
            get
            {
                // A missing adjustment counts as disabled. Otherwise Position must equal
                // VCEnabledSetting.Enabled.
                if (_RemoteProgrammingEnabled == null)
                    return false;

                return IsVCEnabled(_RemoteProgrammingEnabled);
            }
        }

        /// <summary>
        /// Gets/sets whether the touch tone function is enabled (which in turn affects
        /// whether this object's AvailableVolumeControlAdjustmentTypes lets all volume
        /// control features be adjustable).
        /// </summary>
        internal bool IsTouchToneEnabled
        {
            // False when unsupported. Otherwise it is true only for the position
            // VCEnabledSetting.Enabled.
            get { return IsTouchToneVCSupported && IsVCEnabled(_TouchToneVCEnabledAdjustment); }
            set
            {
                // Writes are dropped when the touch tone adjustment is missing.
                if (IsTouchToneVCSupported)
                {
                    SetVCEnabled(_TouchToneVCEnabledAdjustment, value);
                }
            }
        }

        #endregion
        #region Active/Inactive

        /// <summary>
        /// Starts false, so a new instance subscribes to nothing until Active is set to true.
        /// </summary>
        private bool _Active = false;

        /// <summary>
        /// Gets / sets whether this view model is active. (Note: This is purposefully
        /// named 'Active' rather than 'IsActive' because we expect to add more Visual
        /// elements that can be bound to overriding VisuablSurfaceInstrument.IsActive
        /// in the future, and we want all of these to have consistent naming so that XAML
        /// binding can take place in general case.)
        /// </summary>
        public bool Active
        {
            get
            {
                return _Active;
            }
            set
            {
                // Acting only on a real change keeps SetActive and SetInactive paired, so repeated
                // true assignments cannot attach the handlers twice.
                if (_Active != value)
                {
                    // _Active is stored before SetActive runs. This order matters because
                    // AvailableVolumeControlAdjustmentTypes returns None while inactive, and
                    // SetActive's context and tooltips read it.
                    _Active = value;

                    if (_Active)
                    {
                        SetActive();
                    }
                    else
                    {
                        SetInactive();
                    }
                }
            }
        }

        private void SetActive()
        {
            // Built first, with _Active already true, so IsVCRangeAdjustable reflects this
            // instrument's capabilities when the two sides are compared.
            UpdateUpDownAdjustmentContext();
            // RefreshUpDownAdjustmentToolTips checks the context type itself, but this guard skips
            // the call when no context could be built.
            if (UpDownAdjustmentContext != null)
            {
                RefreshUpDownAdjustmentToolTips();
            }

            // Each subscription in this method has a matching removal in SetInactive. A handler
            // added here without its removal there would stay attached to the instrument's
            // adjustments after deactivation.
            if (_RotaryVCEnabledAdjustment != null)
            {
                _RotaryVCEnabledAdjustment.PositionChangeAttempted += RotaryVCEnabledAdjustment_PositionChangeAttempted;
            }

            if (_FI.Instrument != null && _FI.Instrument.VolumeControlManager.RangeAdjustment != null)
            {
                _FI.Instrument.VolumeControlManager.RangeAdjustment.PositionChangeAttempted += DigitalVCRange_PositionChangeAttempted;
            }

            // Subscribe to IsAnyVolumeControlEnabledChanged event
            if (_FI.Instrument != null)
            {
                // Any change in whether a volume control is enabled reclassifies the adjustment
                // types through RefreshAvailableVolumeControlAdjustmentTypes.
                _FI.Instrument.VolumeControlManager.IsAnyVolumeControlEnabledChanged += VolumeControlManager_IsAnyVolumeControlEnabledChanged;
            }

            if (_GainAdjustment != null)
            {
                _GainAdjustment.PositionChangeAttempted += VCAdjustment_PositionChangeAttempted;
                // Taper enable changes are reported by VCTaper_EnabledStateChanged, which
                // re-raises CurrentMaximum, CurrentMinimum and DigitalToolTip.
                _GainAdjustment.Taper.EnabledStateChanged += VCTaper_EnabledStateChanged;
            }

            if (_RGAdjustment != null)
            {
                _RGAdjustment.PositionChangeAttempted += RGAdjustment_PositionChangeAttempted;
                // The Attempting handler unloads custom memories from both sides' instruments. The
                // Attempted handler rebuilds the thermometer and queues a full PropertyChanged.
                _RGAdjustment.PositionChangeAttempting += RGAdjustment_PositionChangeAttempting;
                // TaperChanged drives the thermometer only when there is no attenuation limit
                // adjustment. Otherwise the attenuation limit handler rebuilds it instead.
                // SetInactive removes this handler without checking.
                if (_AttenuationLimitAdjustment == null)
                {
                    _RGAdjustment.TaperChanged += RGAdjustment_TaperChanged;
                }
            }

            if (_AttenuationLimitAdjustment != null)
            {
                _AttenuationLimitAdjustment.PositionChangeAttempted += _AttenuationLimitAdjustment_PositionChangeAttempted;
            }

            if (_VCStepSizeAdjustment != null)
            {
                _VCStepSizeAdjustment.PositionChangeAttempted += VCStepSizeAdjustment_PositionChangeAttempted;
            }

            if (_FI.Instrument != null && _FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HideStepSizeInVCControls))
            {
                // Checked on each activation. The property raises PropertyChanged, so the step
                // size spinner binding hides.
                VCStepSizeAvailable = false;
            }

            // Runs after every subscription so that the tooltips, the thermometer and a full
            // PropertyChanged reflect the now-active classification.
            RefreshAvailableVolumeControlAdjustmentTypes();

            // SetInactive removes this with a new delegate to the same method. C# delegate
            // equality on the same target and method lets that removal match.
            _FI.StarNormalChanged += new EventHandler(FI_StarNormalChanged);
            OnPropertyChanged("IsStarNormalMemoryActive");

            if (IsReserveGainAndStepSizeAvailable)
            {
                RefreshReserveGainThermometerStepsList();
            }
        }

        private void SetInactive()
        {
            if (_RotaryVCEnabledAdjustment != null)
            {
                _RotaryVCEnabledAdjustment.PositionChangeAttempted -= RotaryVCEnabledAdjustment_PositionChangeAttempted;
            }

            if (_FI.Instrument != null && _FI.Instrument.VolumeControlManager.RangeAdjustment != null)
            {
                _FI.Instrument.VolumeControlManager.RangeAdjustment.PositionChangeAttempted -= DigitalVCRange_PositionChangeAttempted;
            }

            // DeSubscribe to IsAnyVolumeControlEnabledChanged event
            if (_FI.Instrument != null)
            {
                _FI.Instrument.VolumeControlManager.IsAnyVolumeControlEnabledChanged -= VolumeControlManager_IsAnyVolumeControlEnabledChanged;
            }

            if (_GainAdjustment != null)
            {
                _GainAdjustment.PositionChangeAttempted -= VCAdjustment_PositionChangeAttempted;
                _GainAdjustment.Taper.EnabledStateChanged -= VCTaper_EnabledStateChanged;
            }

            if (_RGAdjustment != null)
            {
                _RGAdjustment.PositionChangeAttempted -= RGAdjustment_PositionChangeAttempted;
                _RGAdjustment.PositionChangeAttempting -= RGAdjustment_PositionChangeAttempting;
                _RGAdjustment.TaperChanged -= RGAdjustment_TaperChanged;
            }

            if (_AttenuationLimitAdjustment != null)
            {
                _AttenuationLimitAdjustment.PositionChangeAttempted -= _AttenuationLimitAdjustment_PositionChangeAttempted;
            }

            if (_VCStepSizeAdjustment != null)
            {
                _VCStepSizeAdjustment.PositionChangeAttempted -= VCStepSizeAdjustment_PositionChangeAttempted;
            }

            // _Active is already false, so this recomputes with the type None. The tooltips switch
            // to the steps text and bindings re-read every property.
            RefreshAvailableVolumeControlAdjustmentTypes();

            // Handed to AttemptDispose only after the refresh above, which still writes tooltips
            // into the context.
            AdjustmentBindingUtilities.AttemptDispose(UpDownAdjustmentContext);

            _FI.StarNormalChanged -= new EventHandler(FI_StarNormalChanged);
        }

        private void RotaryVCEnabledAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Raised on every attempted position change of the rotary adjustment, whether or not
            // IsRotaryVCEnabled actually changed.
            if (IsRotaryVCEnabledChanged != null)
            {
                IsRotaryVCEnabledChanged(this, EventArgs.Empty);
            }

            // This handler reclassifies only RotaryOrDigital instruments that also expose the
            // touch tone adjustment. Other instruments are not reclassified here.
            if (_FI.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RotaryOrDigital &&
                IsTouchToneVCSupported)
            {
                /* In the case of TatraLite+ check to both RemoteFunctionTwo (touch tone) and DigitalInputControlRotateEnablePosition */
                RefreshAvailableVolumeControlAdjustmentTypes();
            }
        }

        private void VolumeControlManager_IsAnyVolumeControlEnabledChanged(object sender, EventArgs e)
        {
            RefreshAvailableVolumeControlAdjustmentTypes();
        }

        private void VCAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Value and DigitalToolTip are derived from the gain position and the usable step
            // counts, so bindings are told to re-read them after each gain change.
            RefreshUpDownAdjustmentToolTips();
            OnPropertyChanged("Value");
            OnPropertyChanged("DigitalToolTip");
        }

        private void RGAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The thermometer is rebuilt at once. The full PropertyChanged is queued on the
            // current thread's dispatcher, so bindings re-read after the current change handling
            // returns.
            RefreshReserveGainThermometerStepsList();

            // Some (most) control changes require that all interested controls update their AvailableVolumeControlAdjustmentTypes.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                OnPropertyChanged(null); // may require AvailableVolumeControlAdjustmentTypes to be rechecked
            }));
        }

        private void RGAdjustment_PositionChangeAttempting(object sender, AdjustmentPositionChangeAttemptingEventArgs e)
        {
            // The null check allows for a missing other side view model. In that case null is
            // passed as the second instrument.
            VolumeControlSideViewModel otherVCSVM = Parent.GetOtherSideViewModel(this);
            FittingInstrument otherFittingInstrument = (otherVCSVM != null) ? otherVCSVM._FI : null;

            CloudFittingFunctions.UnloadCustomMemoryFromFittingInstruments(_FI, otherFittingInstrument);
        }

        /// <summary>
        /// Registered only when there is no attenuation limit adjustment.
        /// </summary>
        private void RGAdjustment_TaperChanged(object sender, EventArgs e)
        {
            RefreshReserveGainThermometerStepsList();
        }

        private void _AttenuationLimitAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Follows the same pattern as the reserve gain handler: an immediate thermometer
            // rebuild, then a deferred full PropertyChanged.
            RefreshReserveGainThermometerStepsList();

            // Some (most) control changes require that all interested controls update their AvailableVolumeControlAdjustmentTypes.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                OnPropertyChanged(null); // may require AvailableVolumeControlAdjustmentTypes to be rechecked
            }));
        }

        /// <summary>
        /// Step size changes alter the thermometer steps. The step size commands raise the dual
        /// slider properties themselves.
        /// </summary>
        private void VCStepSizeAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshReserveGainThermometerStepsList();
        }

        private void DigitalVCRange_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Re-raises the properties read from the volume control manager that depend on the
            // range: step size, bounds and the step-count tooltip.
            OnPropertyChanged("IsSmallStepSize");
            OnPropertyChanged("CurrentMaximum");
            OnPropertyChanged("CurrentMinimum");
            OnPropertyChanged("DigitalToolTip");
        }

        private void VCTaper_EnabledStateChanged(object sender, EventArgs e)
        {
            OnPropertyChanged("CurrentMaximum");
            OnPropertyChanged("CurrentMinimum");
            OnPropertyChanged("DigitalToolTip");
        }

        private void RefreshAvailableVolumeControlAdjustmentTypes()
        {
            // Tooltips and the thermometer are updated before bindings are told to re-read.
            // AvailableVolumeControlAdjustmentTypes has no change notification of its own, so the
            // null-name notice below is the only way its bindings refresh.
            RefreshUpDownAdjustmentToolTips();
            RefreshReserveGainThermometerStepsList();

            // Consumers of this view model should re-evaluate their binding on AvailableVolumeControlAdjustmentTypes.
            OnPropertyChanged(null);
        }

        private void RefreshUpDownAdjustmentToolTips()
        {
            // Does nothing when there is no context. For AnalogGainOnly, both tooltips format the
            // instrument reserve gain cast to int, which truncates, so 12.7 shows as 12. Every
            // other classification, None included, uses the fixed steps text.
            if (UpDownAdjustmentContext is UpDownAdjustmentViewModel upDownAdjustmentContext)
            {
                if (AvailableVolumeControlAdjustmentTypes == AvailableVolumeControlAdjustmentTypes.AnalogGainOnly)
                {
                    upDownAdjustmentContext.IncrementCommand.ToolTip = string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        UITranslator.GetString(InspireStrings.VolumeControlIncrementToolTipInspireManagedDecibelTxt),
                        (int)_FI.Instrument.InstrumentReserveGain);
                    upDownAdjustmentContext.DecrementCommand.ToolTip = string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        UITranslator.GetString(InspireStrings.VolumeControlDecrementToolTipInspireManagedDecibelTxt),
                        (int)_FI.Instrument.InstrumentReserveGain);
                }
                else
                {
                    upDownAdjustmentContext.IncrementCommand.ToolTip = UITranslator.GetString(InspireStrings.VolumeControlIncrementToolTipInspireManagedStepsTxt);
                    upDownAdjustmentContext.DecrementCommand.ToolTip = UITranslator.GetString(InspireStrings.VolumeControlDecrementToolTipInspireManagedStepsTxt);
                }
            }
        }

        #endregion

        #region Public Properties

        public Side Side
        {
            // Comes straight from the fitting instrument. RefreshSideAdjustments treats any value
            // other than Left as right.
            get { return _FI.Side; }
        }

        /// <summary>
        /// Gets the types of volume control adjustment types that are available based on the FittingInstrument's volume control status.
        /// </summary>
        public AvailableVolumeControlAdjustmentTypes AvailableVolumeControlAdjustmentTypes
        {
            // The checks run in order and the first match wins: inactive or no instrument; no
            // enabled volume control intent unless adjustments are always available; rotary
            // enabled; VCReserveGainOffset; an attenuation limit adjustment;
            // ReserveGainRangeAdjust; Digital. For example, a RotaryOrDigital instrument with
            // rotary enabled gets AnalogGainOnly even if it supports VCReserveGainOffset.
            get
            {
                //  This is not an always available state. As the function doesn't always cycle to the next state
                if (!Active || _FI.Instrument == null)
                {
                    return AvailableVolumeControlAdjustmentTypes.None;
                }

                // Candidate to be moved to a base class
                if ((!_FI.Instrument.UserControlManager.IsAnyVolumeControlIntentEnabled) &&
                    !_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VolumeControlAdjustmentsAlwaysAvailable))
                {
                    return AvailableVolumeControlAdjustmentTypes.None;
                }

                // Candidate to be moved to a base class
                if (_FI.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RotaryOrDigital &&
                    IsRotaryVCEnabled)
                {
                    return AvailableVolumeControlAdjustmentTypes.AnalogGainOnly;
                }

                if (_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VCReserveGainOffset))
                {
                    return AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep;
                }

                // Looks up the attenuation limit again by key on the current Instrument rather
                // than using the field captured in the constructor.
                if (_FI.Instrument.Adjustments["VolumeControlAttenuationLimit"] != null)
                {
                    return AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain;
                }

                if (_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReserveGainRangeAdjust))
                {
                    return AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize;
                }

                // As written, a Digital type without DisableRangeAdjustment yields
                // DigitalGainOnly. A Digital type with DisableRangeAdjustment falls through to
                // DigitalGainAndRange, as does any type not matched above.
                if (_FI.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Digital &&
                    !_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DisableRangeAdjustment))
                {
                    return AvailableVolumeControlAdjustmentTypes.DigitalGainOnly;
                }

                return AvailableVolumeControlAdjustmentTypes.DigitalGainAndRange;
            }
        }

        /// <summary>
        /// Gets the types of volume control adjustment types that are always accessible based on the FittingInstrument's definition.
        /// </summary>
        public AvailableVolumeControlAdjustmentTypes AlwaysAvailableVolumeControlAdjustmentTypes
        {
            get
            {
                // Uses the same order as AvailableVolumeControlAdjustmentTypes but skips the
                // Active and enabled-intent checks, so an inactive view model is still classified.
                // Only a missing Instrument gives None.
                if (_FI.Instrument == null)
                {
                    return AvailableVolumeControlAdjustmentTypes.None;
                }

                if (_FI.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RotaryOrDigital &&
                    IsRotaryVCEnabled)
                {
                    return AvailableVolumeControlAdjustmentTypes.AnalogGainOnly;
                }

                if (_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VCReserveGainOffset))
                {
                    return AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain_LockStep;
                }

                if (_FI.Instrument.Adjustments["VolumeControlAttenuationLimit"] != null)
                {
                    return AvailableVolumeControlAdjustmentTypes.AdjustableAttenuationAndReserveGain;
                }

                if (_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReserveGainRangeAdjust))
                {
                    return AvailableVolumeControlAdjustmentTypes.ReserveGainAndStepSize;
                }

                if (_FI.Instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Digital &&
                    !_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DisableRangeAdjustment))
                {
                    return AvailableVolumeControlAdjustmentTypes.DigitalGainOnly;
                }

                return AvailableVolumeControlAdjustmentTypes.DigitalGainAndRange;
            }
        }

        #endregion

        /// <summary>
        /// Gets the value of the volume control (or the total taper).
        /// </summary>
        public double Value
        {
            get
            {
                // The sign is flipped, so a gain Position of -4 reads as 4. Without a gain
                // adjustment the value is 0.
                return (_GainAdjustment != null)
                    ? -_GainAdjustment.Position
                    : 0;
            }
        }

        /// <summary>
        /// Gets the VC's maximum possible value after factoring in both the range and taper adjustments.
        /// </summary>
        public double CurrentMaximum
        {
            // This property and the three below read the volume control manager directly and
            // require Instrument to be non-null.
            get { return _FI.Instrument.VolumeControlManager.CurrentMaximum; }
        }

        /// <summary>
        /// Gets the VC's minimum possible value after factoring in both the range and taper adjustments.
        /// </summary>
        public double CurrentMinimum
        {
            get { return _FI.Instrument.VolumeControlManager.CurrentMinimum; }
        }

        /// <summary>
        /// Gets the VC's total maximum possible value.
        /// </summary>
        public double TotalMaximum
        {
            get { return _FI.Instrument.VolumeControlManager.TotalMaximum; }
        }

        /// <summary>
        /// Gets the VC's total minimum possible value.
        /// </summary>
        public double TotalMinimum
        {
            get { return _FI.Instrument.VolumeControlManager.TotalMinimum; }
        }

        public string DigitalToolTip
        {
            get
            {
                VolumeControlManager vcManager = _FI.Instrument.VolumeControlManager;
                if (_GainAdjustment == null)
                {
                    return string.Empty;
                }

                // Both arguments are step counts times StepSize. With 3 usable steps up, 2 down
                // and StepSize 2, the format receives 6 and 4.
                return String.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    UITranslator.GetString(InspireStrings.VolumeControlIncrementDecrementToolTipInspireManagedDecibelTxt),
                    vcManager.NumberOfUsableVCStepsUpward * vcManager.StepSize,
                    vcManager.NumberOfUsableVCStepsDownward * vcManager.StepSize);
            }
        }

        #region DualSlider Support

        public bool IsSmallStepSize
        {
            get
            {
                // Only a StepSize of exactly 2 counts as small. ThermometerHeightPercentage scales
                // by it.
                return _FI.Instrument.VolumeControlManager.StepSize == 2;
            }
        }

        #endregion
        #region INotifyPropertyChanged Implementation

        /// <summary>
        /// Several refresh paths pass null as propertyName to mean that every property changed.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public void UpdateUpDownAdjustmentContext()
        {
            // Disposes the previous context when it is IDisposable before replacing it, so each
            // call yields a fresh context built from the current gain adjustments and binaural
            // state.
            IDisposable disposableContext = UpDownAdjustmentContext as IDisposable;
            if (disposableContext != null)
            {
                disposableContext.Dispose();
            }

            UpDownAdjustmentContext = GetReserveGainAdjustmentContext();
        }

        /// <summary>
        /// Replaced by a new object on each refresh rather than mutated, so bindings see a new
        /// list.
        /// </summary>
        public ReserveGainThermometerSteps ReserveGainThermometerStepsList
        {
            get;
            private set;
        }

        public void RefreshReserveGainThermometerStepsList()
        {
            // A fresh instance is built before Refresh because Refresh only appends, so the list
            // holds exactly one pass of steps. ThermometerHeightPercentage is raised too, since
            // both depend on the number of usable levels.
            ReserveGainThermometerStepsList = new ReserveGainThermometerSteps(_FI);
            ReserveGainThermometerStepsList.Refresh();
            OnPropertyChanged("ReserveGainThermometerStepsList");
            OnPropertyChanged("ThermometerHeightPercentage");
        }

        public double ThermometerHeightPercentage
        {
            get
            {
                double numberOfVcLevels = 6;
                // With 7 usable levels the ratio is (7-1)/6 = 1.0. With 4 levels it is 0.5, which
                // IsSmallStepSize scales to 0.33. The double divisor keeps the division
                // fractional.
                double percentage = ((this._FI.Instrument.VolumeControlManager.NumberOfUsableVCLevels - 1) / numberOfVcLevels);

                return ((this.IsSmallStepSize) ? percentage * 0.66 : percentage);
            }
        }

        /// <summary>
        /// Subtracted from a taper in CreateRangeMinLabel. RefreshSideAdjustments sets it to 20 for
        /// VCReserveGainOffset instruments and otherwise leaves its current value, which is 0 by
        /// default.
        /// </summary>
        public double RangeMinOffset { get; set; }

        private string CreateRangeMinLabel(Double rangeMaxTaper)
        {
            // A taper of 30 with RangeMinOffset 20 formats 10 into the translated label.
            return String.Format(System.Globalization.CultureInfo.CurrentCulture,
                UITranslator.GetString(InspireStrings.VolumeControlRangeMinLabelTxt),
                rangeMaxTaper - RangeMinOffset);
        }

        /// <summary>
        /// These are the per-side option view models taken from the parent's binaural adjustments,
        /// together with the tick lists built from their choices. Each is null when the parent or
        /// this side has none.
        /// </summary>
        private IOptionAdjustmentViewModel _reserveGainOptionAdjustmentViewModel;
        private List<DualSliderTickData> _reserveGainOptions;
        private IOptionAdjustmentViewModel _attenuationLimitOptionAdjustmentViewModel;
        private List<DualSliderTickData> _attenuationOptions;

        internal void RefreshSideAdjustments()
        {
            // Reserve Gain Options
            if (_FI != null && Parent.ReserveGainAdjustment != null)
            {
                // Stays null unless the reserve gain adjustment implements IReserveGain. A null
                // value means no tick uses the alternate template.
                int? maxAvailableReserveGainWithoutAffectingResponseCurveShape = null;
                if (_RGAdjustment is IReserveGain)
                {
                    maxAvailableReserveGainWithoutAffectingResponseCurveShape = ((IReserveGain)_RGAdjustment).MaxAvailableReserveGainWithoutAffectingResponseCurveShape;
                }

                // Left picks LeftAdjustment. Any other Side picks RightAdjustment.
                _reserveGainOptionAdjustmentViewModel = (_FI.Side == Side.Left) ?
                    Parent.ReserveGainAdjustment.LeftAdjustment :
                    Parent.ReserveGainAdjustment.RightAdjustment;

                if (_FI.Instrument != null)
                {
                    if (_FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VCReserveGainOffset))
                    {
                        // Set only here, to 20. It shifts every RangeMinLabel below and the first
                        // argument of RangeLabel.
                        RangeMinOffset = 20;
                    }
                }

                if (_reserveGainOptionAdjustmentViewModel != null)
                {
                    _reserveGainOptions = new List<DualSliderTickData>();
                    foreach (var choice in _reserveGainOptionAdjustmentViewModel.AvailableChoices)
                    {
                        // Ticks past the shape limit get the alternate template. With a limit of
                        // 10, a choice with Taper 15 is alternate and one with Taper 10 is not.
                        Boolean useAlternateTick = maxAvailableReserveGainWithoutAffectingResponseCurveShape.HasValue ?
                            choice.Taper > maxAvailableReserveGainWithoutAffectingResponseCurveShape.Value : false;
                        // Param holds the choice itself, which ReserveGainValueChangedCommand
                        // casts back in order to select it.
                        _reserveGainOptions.Add(new DualSliderTickData
                        {
                            Label = choice.Name,
                            RangeMinLabel = CreateRangeMinLabel(choice.Taper),
                            Selected = choice.IsSelected,
                            Param = choice,
                            SelectOnDragReleaseOnly = true,
                            UseAlternateTickTemplate = useAlternateTick
                        });
                    }
                }
                else
                {
                    _reserveGainOptionAdjustmentViewModel = null;
                    _reserveGainOptions = null;
                }
            }
            else
            {
                _reserveGainOptionAdjustmentViewModel = null;
                _reserveGainOptions = null;
            }

            // Attenuation Limit Options
            if (_FI != null && Parent.AttenuationLimitAdjustment != null)
            {
                _attenuationLimitOptionAdjustmentViewModel = (_FI.Side == Side.Left) ?
                    Parent.AttenuationLimitAdjustment.LeftAdjustment :
                    Parent.AttenuationLimitAdjustment.RightAdjustment;

                if (_attenuationLimitOptionAdjustmentViewModel != null)
                {
                    // Attenuation ticks carry no RangeMinLabel and never use the alternate
                    // template.
                    _attenuationOptions = new List<DualSliderTickData>();
                    foreach (var choice in _attenuationLimitOptionAdjustmentViewModel.AvailableChoices)
                    {
                        _attenuationOptions.Add(new DualSliderTickData
                        {
                            Label = choice.Name,
                            Selected = choice.IsSelected,
                            Param = choice,
                            SelectOnDragReleaseOnly = true
                        });
                    }
                }
                else
                {
                    _attenuationLimitOptionAdjustmentViewModel = null;
                    _attenuationOptions = null;
                }
            }
            else
            {
                _attenuationLimitOptionAdjustmentViewModel = null;
                _attenuationOptions = null;
            }

            // Update referenced properties
            FireDualSliderPropertyChangeNotifications();

            FireStepSizeTogglePropertyChangeNotifications();
        }

        internal void FireDualSliderPropertyChangeNotifications()
        {
            // Called for this side and, from the step size commands, for the other side's view
            // model, so both sliders re-read their ticks and step size flags.
            OnPropertyChanged("ReserveGainOptions");
            OnPropertyChanged("AttenuationOptions");

            OnPropertyChanged("GapBetweenTicks");
            OnPropertyChanged("LowerRangeTicks");
            OnPropertyChanged("RangeLabel");
            OnPropertyChanged("IsStepSizeSmall");
            OnPropertyChanged("IsStepSizeLarge");

        }

        internal void FireStepSizeTogglePropertyChangeNotifications()
        {
            // Makes the step size toggles re-query IsStepSizeEnabled. The getters create the
            // commands on first use, so this also builds them if needed.
            StepSizeSmallCommand.FireCanExecuteChanged();
            StepSizeLargeCommand.FireCanExecuteChanged();
        }

        public List<DualSliderTickData> ReserveGainOptions
        {
            // Null until RefreshSideAdjustments has run, and null again when this side has no
            // option view model.
            get { return _reserveGainOptions; }
        }

        public List<DualSliderTickData> AttenuationOptions
        {
            get { return _attenuationOptions; }
        }

        public string RangeLabel
        {
            get
            {
                // The selected reserve gain choice name becomes the second format argument. The
                // first comes from the offset label for VCReserveGainOffset instruments, otherwise
                // from the selected attenuation choice name. If either is missing, the result is
                // empty.
                string rangeMaxLabel = null;
                string rangeMinLabel = null;

                if (_reserveGainOptionAdjustmentViewModel != null)
                {
                    IOptionAdjustmentChoice rangeMaxChoice = _reserveGainOptionAdjustmentViewModel.AvailableChoices.FirstOrDefault(choice => choice.IsSelected);
                    if (rangeMaxChoice != null)
                    {
                        rangeMinLabel = rangeMaxChoice.Name;
                    }
                }

                // With VCReserveGainOffset the attenuation options are not consulted. For example,
                // a selected reserve gain choice with Taper 30 and offset 20 gives the label for
                // 10 as the first argument.
                if (_FI.Instrument != null && _FI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VCReserveGainOffset)) // VC A LR Logic
                {
                    if (_reserveGainOptionAdjustmentViewModel != null)
                    {
                        IOptionAdjustmentChoice rangeMinChoice = _reserveGainOptionAdjustmentViewModel.AvailableChoices.FirstOrDefault(choice => choice.IsSelected);
                        if (rangeMinChoice != null)
                        {
                            rangeMaxLabel = CreateRangeMinLabel(rangeMinChoice.Taper);
                        }
                    }
                }
                else if (_attenuationLimitOptionAdjustmentViewModel != null)
                {
                    IOptionAdjustmentChoice attenuationChoice = _attenuationLimitOptionAdjustmentViewModel.AvailableChoices.FirstOrDefault(choice => choice.IsSelected);
                    if (attenuationChoice != null)
                    {
                        rangeMaxLabel = attenuationChoice.Name;
                    }
                }

                if (rangeMaxLabel != null && rangeMinLabel != null)
                {
                    return string.Format(System.Globalization.CultureInfo.CurrentCulture, UITranslator.GetString(InspireStrings.VolumeControlRangeTxt), rangeMaxLabel, rangeMinLabel);
                }

                return string.Empty;
            }
        }

        public double GapBetweenTicks
        {
            get
            {
                if (_VCStepSizeAdjustment != null)
                {
                    // Position 0 gives a gap of 5 and any other position gives 10. LowerRangeTicks
                    // is the inverse, and both return 5 without the adjustment.
                    return _VCStepSizeAdjustment.Position == 0 ?
                        5 : 10;
                }
                return 5;
            }
        }

        public double LowerRangeTicks
        {
            get
            {
                if (_VCStepSizeAdjustment != null)
                {
                    return _VCStepSizeAdjustment.Position == 0 ?
                        10 : 5;
                }
                return 5;
            }
        }

        DelegateCommand _reserveGainValueChangedCommand;

        public DelegateCommand ReserveGainValueChangedCommand
        {
            get
            {
                // Created on first read and reused. Unlike the attenuation command, the parameter
                // is cast directly, so it must be a DualSliderTickData or null.
                return _reserveGainValueChangedCommand ??
                       (_reserveGainValueChangedCommand =
                       new DelegateCommand(o =>
                           {
                               if (o != null)
                               {
                                   IOptionAdjustmentChoice choice = (IOptionAdjustmentChoice)((DualSliderTickData)o).Param;
                                   if (choice != null)
                                   {
                                       choice.IsSelected = true;
                                       // Rebuilding the tick lists updates every Selected flag
                                       // and, through the notifications, RangeLabel after the new
                                       // choice.
                                       RefreshSideAdjustments();
                                   }
                               }
                           }));
            }
        }

        DelegateCommand _attenuationValueChangedCommand;

        public DelegateCommand AttenuationValueChangedCommand
        {
            get
            {
                return _attenuationValueChangedCommand ??
                       (_attenuationValueChangedCommand =
                       new DelegateCommand(o =>
                       {
                           // Uses as-casts, so parameters of other types are ignored. This command
                           // does not call RefreshSideAdjustments, so the attenuation tick list is
                           // not rebuilt here.
                           var tickData = o as DualSliderTickData;

                           if (tickData != null)
                           {
                               var choice = tickData.Param as IOptionAdjustmentChoice;
                               if (choice != null)
                               {
                                   choice.IsSelected = true;
                               }
                           }
                       }));
            }
        }

        private DelegateCommand _stepSizeSmallCommand;
        private DelegateCommand _stepSizeLargeCommand;

        /// <summary>
        /// Both flags are false when the step size adjustment is missing, so neither toggle shows
        /// as selected.
        /// </summary>
        public Boolean IsStepSizeSmall
        {
            get
            {
                if (_VCStepSizeAdjustment == null) return false;
                return _VCStepSizeAdjustment.Position == (Int32)VolumeControlStepSize.Small;
            }
        }

        public Boolean IsStepSizeLarge
        {
            get
            {
                if (_VCStepSizeAdjustment == null) return false;
                return _VCStepSizeAdjustment.Position == (Int32)VolumeControlStepSize.Large;
            }
        }

        public DelegateCommand StepSizeSmallCommand
        {
            get
            {
                // Created on first read. Its CanExecute is IsStepSizeEnabled.
                return _stepSizeSmallCommand ??
                    (_stepSizeSmallCommand = new DelegateCommand(
                    o =>
                    {
                        if (_VCStepSizeAdjustment != null)
                        {
                            try
                            {
                                // The busy cursor is restored in finally, so an exception while
                                // writing a position still restores it.
                                ApplicationCursorManager.SetCursor(CursorType.Busy);

                                _VCStepSizeAdjustment.Position = (Int32)VolumeControlStepSize.Small;

                                // In binaural fittings that are not wireless, the other side is
                                // set to the same step size. Its dual slider properties are raised
                                // here because its own command did not run.
                                if (Parent.CurrentSide == Side.Binaural &&
                                    !Parent.IsThisAWirelessFitting())
                                {
                                    VolumeControlSideViewModel otherVCSVM = Parent.GetOtherSideViewModel(this);
                                    if (otherVCSVM != null && otherVCSVM._VCStepSizeAdjustment != null)
                                    {
                                        otherVCSVM._VCStepSizeAdjustment.Position = (Int32)VolumeControlStepSize.Small;
                                        otherVCSVM.FireDualSliderPropertyChangeNotifications();
                                    }
                                }

                                FireDualSliderPropertyChangeNotifications();
                            }
                            finally
                            {
                                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
                            }
                        }
                    },
                    o => this.IsStepSizeEnabled));
            }
        }

        public DelegateCommand StepSizeLargeCommand
        {
            get
            {
                // Mirrors StepSizeSmallCommand but writes VolumeControlStepSize.Large to this side
                // and, when linked, the other side.
                return _stepSizeLargeCommand ??
                    (_stepSizeLargeCommand = new DelegateCommand(
                    o =>
                    {
                        if (_VCStepSizeAdjustment != null)
                        {
                            try
                            {
                                ApplicationCursorManager.SetCursor(CursorType.Busy);

                                _VCStepSizeAdjustment.Position = (Int32)VolumeControlStepSize.Large;

                                if (Parent.CurrentSide == Side.Binaural &&
                                    !Parent.IsThisAWirelessFitting())
                                {
                                    VolumeControlSideViewModel otherVCSVM = Parent.GetOtherSideViewModel(this);
                                    if (otherVCSVM != null && otherVCSVM._VCStepSizeAdjustment != null)
                                    {
                                        otherVCSVM._VCStepSizeAdjustment.Position = (Int32)VolumeControlStepSize.Large;
                                        otherVCSVM.FireDualSliderPropertyChangeNotifications();
                                    }
                                }

                                FireDualSliderPropertyChangeNotifications();
                            }
                            finally
                            {
                                ApplicationCursorManager.RestoreFromCursor(CursorType.Busy);
                            }
                        }
                    },
                    o => this.IsStepSizeEnabled));
            }
        }

        /// <summary>
        /// Immutable entry for one thermometer step: the side, whether it marks the current upward
        /// position, and whether it is the final entry.
        /// </summary>
        public class ReserveGainThermometerStep
        {
            public Zenrovio.Hia.Audiology.Side Side { get; private set; }
            public bool IsCurrentPosition { get; private set; }
            public bool IsLastStep { get; private set; }

            public ReserveGainThermometerStep(Zenrovio.Hia.Audiology.Side side,
                bool isCurrentPosition, bool isLastStep)
            {
                this.Side = side;
                this.IsCurrentPosition = isCurrentPosition;
                this.IsLastStep = isLastStep;
            }
        }

        /// <summary>
        /// A list filled by Refresh from the fitting instrument captured in the constructor.
        /// </summary>
        public class ReserveGainThermometerSteps : List<ReserveGainThermometerStep>
        {
            FittingInstrument fittingInstrument;

            public ReserveGainThermometerSteps(FittingInstrument FI)
            {
                this.fittingInstrument = FI;
            }

            public void Refresh()
            {
                // With no fitting instrument or no Instrument, the list stays empty.
                if (this.fittingInstrument != null && this.fittingInstrument.Instrument != null)
                {
                    // One entry per gap between usable levels. Four levels give 3 entries with
                    // upwardSteps 0, 1 and 2, and the third is last. With 1 usable step upward,
                    // the second entry is current. One level or fewer gives no entries.
                    int numberOfSteps = (this.fittingInstrument.Instrument.VolumeControlManager.NumberOfUsableVCLevels - 1);
                    int upwardSteps = 0;

                    while (numberOfSteps > 0)
                    {
                        bool isLastStep = (numberOfSteps == 1);
                        bool isCurrentPosition = (upwardSteps ==
                            fittingInstrument.Instrument.VolumeControlManager.NumberOfUsableVCStepsUpward);

                        Add(new ReserveGainThermometerStep(
                            fittingInstrument.Side, isCurrentPosition, isLastStep));

                        numberOfSteps--;
                        upwardSteps++;
                    }
                }
            }
        }
    }
}
