using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Manages the user control gesture adjustments for the hearing instruments.
    /// </summary>
    public class UserControlManager : IUserControlManager
    {
        /// <summary>
        /// Notifies when the position of any gesture adjustment attempts to change.
        /// </summary>
        public event AdjustmentPositionChangeAttemptedEventHandler GestureAdjustmentPositionChangeAttempted
        {
            add
            {
                // Each handler is attached to the gesture adjustments present in the instrument at
                // subscription time. A gesture adjustment that appears later does not get it. Pass
                // the same delegate to remove so it is detached from the same set.
                GestureAdjustments.ForEach(adjustment => adjustment.PositionChangeAttempted += value);
            }
            remove
            {
                GestureAdjustments.ForEach(adjustment => adjustment.PositionChangeAttempted -= value);
            }
        }

        /// <summary>
        /// Notifies when the sides linked for e2e tinnitus control changed.
        /// </summary>
        public event EventHandler SidesLinkedForE2ETinnitusControlChanged;

        /// <summary>
        /// Notifies when the sides linked for e2e volume control changed
        /// </summary>
        public event EventHandler SidesLinkedForE2EVolumeControlChanged;

        /// <summary>
        /// Notifies when the sides linked for e2e memory control changed
        /// </summary>
        public event EventHandler SidesLinkedForE2EMemoryControlChanged;

        /// <summary>
        /// The instrument
        /// </summary>
        protected readonly IAudiologyInstrument _instrument;

        /// <summary>
        /// Gets a value indicating whether every gesture adjustment of the device is disabled.
        /// </summary>
        public bool IsUserControlDisabled
        {
            get
            {
                // All is true on an empty sequence, so an instrument with no gesture adjustments
                // reports user control as disabled.
                return GestureAdjustments.All(gesture => gesture.PositionAsUserControlFunction.IsDisabled());
            }
        }

        /// <summary>
        /// Gets a value indicating whether memory changes are enabled through controlling the devices gesture adjustments.
        /// </summary>
        public bool IsMemoryChangeEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange());
            }
        }

        /// <summary>
        /// Gets a value indicating whether device a volume control is enabled through controlling the devices gesture adjustments.
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            get
            {
                // A volume-capable external control is enough, even when no gesture on the device
                // has volume.
                return IsOnDeviceVolumeControlEnabled || ExternalUserControlAdjustments.Any(externalControl => externalControl.IsVolumeControlEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether on device volume control enabled.
        /// </summary>
        public bool IsOnDeviceVolumeControlEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether could volume control be enabled on ear.
        /// </summary>
        public bool CouldVolumeControlBeEnabledOnEar
        {
            get
            {
                // Looks at what the tapers allow, not at the current positions. It can be true
                // while volume control is off.
                return AvailableUserControlFunctionsForThisDevice.Any(function => function.IsVolumeControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is cap switch volume control enabled.
        /// </summary>
        public bool IsCapSwitchVolumeControlEnabled
        {
            get
            {
                // Capacitive gestures are considered only when the circuit supports cap-switch
                // volume. Otherwise the answer is false, whatever the gestures are set to.
                if (_instrument.Definition.SupportsCircuitFeature(CircuitFeatures.UserControl_CapSwitch_Volume))
                {
                    return GestureAdjustments.Any(gesture =>
                        (gesture.GestureType == UserControlGesture.CapacativeSweep || gesture.GestureType == UserControlGesture.CapacativeShortPress)
                        && gesture.PositionAsUserControlFunction.IsVolumeControl());
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is rotary volume control enabled.
        /// </summary>
        public bool IsRotaryVolumeControlEnabled
        {
            get
            {
                return GestureAdjustments.Any(
                    gesture =>
                        gesture.GestureType.IsRotate()
                        && gesture.PositionAsUserControlFunction.IsVolumeControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is analog rotary volume control enabled.
        /// </summary>
        public bool IsAnalogRotaryVolumeControlEnabled
        {
            get
            {
                // Analog and digital differ only by the circuit feature. A device reporting both
                // features makes both properties true for the same rotary gesture.
                return IsRotaryVolumeControlEnabled && DeviceHasAnalogRotaryVolumeControl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is digital rotary volume control enabled.
        /// </summary>
        public bool IsDigitalRotaryVolumeControlEnabled
        {
            get
            {
                return IsRotaryVolumeControlEnabled && DeviceHasDigitalRotaryVolumeControl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether is rotary tinnitus enabled.
        /// </summary>
        public bool IsRotaryTinnitusEnabled
        {
            get
            {
                return GestureAdjustments.Any(
                    gesture =>
                        gesture.GestureType.IsRotate() &&
                        gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is digital rotary tinnitus enabled.
        /// </summary>
        public bool IsDigitalRotaryTinnitusEnabled
        {
            get
            {
                // Digital rotary tinnitus is gated on the digital rotary volume circuit feature.
                // No separate tinnitus feature is checked.
                return IsRotaryTinnitusEnabled && DeviceHasDigitalRotaryVolumeControl;
            }
        }

        /// <summary>
        /// Gets a value indicating whether tinnitus level control enabled.
        /// </summary>
        public bool IsTinnitusLevelControlEnabled
        {
            get
            {
                return IsOnDeviceTinnitusLevelControlEnabled || ExternalUserControlAdjustments.Any(externalControl => externalControl.IsTinnitusLevelControlEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is on device tinnitus level control enabled.
        /// </summary>
        public bool IsOnDeviceTinnitusLevelControlEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsTinnitusLevelControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is any tinnitus level control enabled that triggers indicators.
        /// </summary>
        public bool IsAnyTinnitusLevelControlEnabledThatTriggersIndicators
        {
            get
            {
                // On-device tinnitus control always counts here. An external control counts only
                // if it also triggers volume indicators.
                return IsOnDeviceTinnitusLevelControlEnabled || ExternalUserControlAdjustments.Any(externalControl => externalControl.IsTinnitusLevelControlEnabled && externalControl.TriggersVolumeIndicators);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is balance control enabled.
        /// </summary>
        public bool IsBalanceControlEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsBalanceControl());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is mute toggle enabled.
        /// </summary>
        public bool IsMuteToggleEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsMuteToggle());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is power off enabled.
        /// </summary>
        public bool IsPowerOffEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsPowerOff());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is accessory stream enabled.
        /// </summary>
        public bool IsAccessoryStreamEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsAccessoryStream());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is manual alert enabled.
        /// </summary>
        public bool IsManualAlertEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsManualAlert());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is personal voice assistant enabled.
        /// </summary>
        public bool IsPersonalVoiceAssistantEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsPersonalVoiceAssistant());
            }
        }

        /// <summary>
        /// Gets a value indicating whether is tuning assistant enabled.
        /// </summary>
        public bool IsTuningAssistantEnabled
        {
            get
            {
                return GestureAdjustments.Any(gesture =>
                    gesture.PositionAsUserControlFunction.IsTuningAssistant());
            }
        }

        /// <summary>
        /// Gets a value indicating whether could tinnitus level control be enabled.
        /// </summary>
        public bool CouldTinnitusLevelControlBeEnabled
        {
            get
            {
                // True if any gesture taper offers tinnitus control or any external control
                // reports that it could enable it.
                return AvailableUserControlFunctionsForThisDevice.Any(function => function.IsTinnitusLevelControl())
                    || ExternalUserControlAdjustments.Any(adjustment => adjustment.CouldTinnitusLevelControlBeEnabled);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 e volume control enabled.
        /// </summary>
        public bool IsE2EVolumeControlEnabled
        {
            get
            {
                // Volume and the E2E flag must be set on the same gesture. One gesture with volume
                // and another with E2E does not count.
                return GestureAdjustments.Any(a =>
                    a.PositionAsUserControlFunction.IsVolumeControl() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 e tinnitus control enabled.
        /// </summary>
        public bool IsE2ETinnitusControlEnabled
        {
            get
            {
                return GestureAdjustments.Any(a =>
                    a.PositionAsUserControlFunction.IsTinnitusLevelControl() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 ememory enabled.
        /// </summary>
        public bool IsE2EMemoryEnabled
        {
            get
            {
                return GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsMemoryChange() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 e accessory stream enabled.
        /// </summary>
        public bool IsE2EAccessoryStreamEnabled
        {
            get
            {
                return GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsAccessoryStream() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 e accessory volume enabled.
        /// </summary>
        public bool IsE2EAccessoryVolumeEnabled
        {
            get
            {
                return GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsAccessoryVolumeControl() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is e 2 e mute enabled.
        /// </summary>
        public bool IsE2EMuteEnabled
        {
            get
            {
                return GestureAdjustments.Any(a => a.PositionAsUserControlFunction.IsMuteToggle() && a.IsE2EAdjustmentSet);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is tap enabled.
        /// </summary>
        public bool IsTapEnabled
        {
            get
            {
                var tap = _instrument.Adjustments["GestureTap"] as IGestureAdjustment;
                // The entry is null when it is not an IGestureAdjustment, and that reads as tap
                // disabled.
                if (tap == null)
                {
                    return false;
                }
                return !tap.PositionAsUserControlFunction.IsDisabled();
            }
        }

        /// <summary>
        /// Gets a value indicating whether is any volume control intent enabled.
        /// </summary>
        public bool IsAnyVolumeControlIntentEnabled
        {
            get
            {
                // Sides linked for E2E volume count as volume intent even when neither a local
                // gesture nor an external control provides volume.
                return IsOnDeviceVolumeControlEnabled || (SidesLinkedForE2EVolumeControl || ExternalUserControlAdjustments.Any(adjustment => adjustment.IsVolumeControlEnabled));
            }
        }

        /// <summary>
        /// Gets a value indicating whether is any volume control intent enabled that triggers indicators.
        /// </summary>
        public bool IsAnyVolumeControlIntentEnabledThatTriggersIndicators
        {
            get
            {
                // Linked sides and on-device volume always count. External controls count only
                // when they also trigger volume indicators.
                return IsOnDeviceVolumeControlEnabled || (SidesLinkedForE2EVolumeControl || ExternalUserControlAdjustments.Any(adjustment => adjustment.IsVolumeControlEnabled && adjustment.TriggersVolumeIndicators));
            }
        }

        /// <summary>
        /// Gets the gesture adjustments.
        /// </summary>
        public IEnumerable<IGestureAdjustment> GestureAdjustments
        {
            get
            {
                // This is re-evaluated on every access, so each property reflects the current
                // contents of Adjustments. Entries of other types are skipped.
                return _instrument.Adjustments.Values.OfType<IGestureAdjustment>();
            }
        }

        /// <summary>
        /// Gets the NFMI transmitter gesture adjustments.
        /// </summary>
        public IEnumerable<IGestureAdjustment> NFMITransmitterGestureAdjustments
        {
            get
            {
                // Same source as GestureAdjustments, narrowed to gestures flagged as NFMI
                // transmitters.
                return _instrument.Adjustments.Values.OfType<IGestureAdjustment>().Where(x => x.IsNFMITransmitterGesture);
            }
        }

        /// <summary>
        /// Gets the external user control adjustments.
        /// </summary>
        public IEnumerable<IExternalUserControl> ExternalUserControlAdjustments
        {
            get
            {
                return _instrument.Adjustments.Values.OfType<IExternalUserControl>();
            }
        }

        /// <summary>
        /// When an OTA Intiated Sync with 5C2 or fitting MDA V5, Sides are Link. 
        /// When a 5C1 Derived OTA (or a fitting MDA V1 through V4) is Programmed, the Usercontrols are defaulted to Not Link.
        /// </summary>
        public virtual bool SidesLinkedForE2EVolumeControl
        {
            get
            {
                // Only an MDA implementing IFittingMdaV5 carries the linking flag. Any other MDA,
                // or none, reads as not linked.
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                return fitMda != null && fitMda.E2EVolumeControlEnabled;
            }
            set
            {
                // The change check reads the getter, which is false without a V5 MDA. In that case
                // setting true stores nothing, yet it raises the event and the refresh on every
                // call.
                if (SidesLinkedForE2EVolumeControl != value)
                {
                    var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                    if (fitMda != null)
                    {
                        fitMda.E2EVolumeControlEnabled = value;
                    }
                    // The event fires before VolumeControlManager recomputes, so handlers run
                    // ahead of that refresh.
                    RaiseVolumeE2ESidesLinkedChanged();
                    _instrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();
                }
            }
        }

        /// <summary>
        /// When an OTA Intiated Sync with 5C2 or fitting MDA V5, Sides are Link. 
        /// When a 5C1 Derived OTA (or a fitting MDA V1 through V4) is Programmed, the Usercontrols are defaulted to Not Link.
        /// </summary>
        public virtual bool SidesLinkedForE2EMemoryControl
        {
            get
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                return fitMda != null && fitMda.E2EMemoryEnabled;
            }
            set
            {
                if (SidesLinkedForE2EMemoryControl != value)
                {
                    var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                    if (fitMda != null)
                    {
                        fitMda.E2EMemoryEnabled = value;
                    }
                    RaiseMemoryE2ESidesLinkedChanged();
                }
            }
        }

        /// <summary>
        /// When an OTA Intiated Sync with 5C2 or fitting MDA V5, Sides are Link. 
        /// When a 5C1 Derived OTA (or a fitting MDA V1 through V4) is Programmed, the Usercontrols are defaulted to Not Link.
        /// </summary>
        public virtual bool SidesLinkedForE2ETinnitusControl
        {
            get
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                return fitMda != null && fitMda.E2ETinnitusEnabled;
            }
            set
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                // Unlike the volume and memory setters, nothing happens here without a V5 MDA or
                // when the value is unchanged. The event is raised only after a stored change.
                if (fitMda != null && fitMda.E2ETinnitusEnabled != value)
                {
                    fitMda.E2ETinnitusEnabled = value;
                    RaiseTinnitusE2ESidesLinkedChanged();
                }
            }
        }

        /// <summary>
        /// Raises the tinnitus e2e sides linked changed.
        /// </summary>
        public void RaiseTinnitusE2ESidesLinkedChanged()
        {
            SidesLinkedForE2ETinnitusControlChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the volume e2e sides linked changed.
        /// </summary>
        public void RaiseVolumeE2ESidesLinkedChanged()
        {
            SidesLinkedForE2EVolumeControlChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the memory e2e sides linked changed.
        /// </summary>
        public void RaiseMemoryE2ESidesLinkedChanged()
        {
            SidesLinkedForE2EMemoryControlChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// When an OTA Intiated Sync with 5C2 or fitting MDA V5, Sides are Link. 
        /// When a 5C1 Derived OTA (or a fitting MDA V1 through V4) is Programmed, the Usercontrols are defaulted to Not Link.
        /// </summary>
        public virtual bool SidesLinkedForE2EMuteControl
        {
            get
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                return fitMda != null && fitMda.E2EMuteEnabled;
            }
            set
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV5;
                if (fitMda != null)
                {
                    // No change check and no event here. Subscribers are not told when mute
                    // linking changes.
                    fitMda.E2EMuteEnabled = value;
                }
            }
        }

        /// <summary>
        /// With a fitting MDA V6, Sides are Link. 
        /// With a fitting MDA V1 through V5, the Usercontrols are defaulted to Not Link.
        /// </summary>
        public virtual bool SidesLinkedForE2EAccessoryStream
        {
            get
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV6;
                return fitMda != null && fitMda.E2EAccessoryStreamEnabled;
            }
            set
            {
                var fitMda = _instrument.FittingMDA as IFittingMdaV6;
                if (fitMda != null)
                {
                    // This flag lives only on a V6 MDA. With any other MDA the write is dropped
                    // and the getter reads false.
                    fitMda.E2EAccessoryStreamEnabled = value;
                }
            }
        }

        /// <summary>
        /// Gets the available user control functions for this device.
        /// </summary>
        private IEnumerable<UserControlFunction> AvailableUserControlFunctionsForThisDevice
        {
            get
            {
                // Each taper's EnabledStates is read as a flag table indexed by
                // UserControlFunction value, and every enabled index is cast to that function. For
                // example, flags [false, true, false, true] give functions 1 and 3. Distinct
                // merges functions offered by several gestures into one entry.
                return GestureAdjustments.SelectMany(
                   adjustment => adjustment.Taper.EnabledStates
                                    .Select((state, index) => index)
                                    .Where(index => adjustment.Taper.EnabledStates[index])
                                    .Select(index => (UserControlFunction)index))
                                    .Distinct();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports an analog rotary volume control.
        /// </summary>
        public bool DeviceHasAnalogRotaryVolumeControl
        {
            get
            {
                return _instrument.Definition.SupportsCircuitFeature(CircuitFeatures.UserControl_Rotary_Volume_Analog);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the device supports a digital rotary volume control.
        /// </summary>
        public bool DeviceHasDigitalRotaryVolumeControl
        {
            get
            {
                return _instrument.Definition.SupportsCircuitFeature(CircuitFeatures.UserControl_Rotary_Volume_AnyDigital);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserControlManager"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when a parameter is null.</exception>
        public UserControlManager(IAudiologyInstrument instrument)
        {
            if (instrument == null)
            {
                // The instrument is required: every property and method reads through it.
                throw new ArgumentNullException("instrument");
            }
            _instrument = instrument;
        }

        /// <summary>
        /// Sets the user control gestures to function like DRVC.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void SetUserControlGesturesToFunctionLikeDRVC(bool enable)
        {
            // Only gestures implementing IUserControlFunctionLikeDRVC are changed. Other gestures
            // are skipped without notice.
            foreach (var item in GestureAdjustments.OfType<IUserControlFunctionLikeDRVC>())
            {
                item.FunctionLikeDRVC(enable);
            }
        }

        /// <summary>
        /// Enables the analog rotary volume control if the device supports it.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void EnableAnalogRotaryVolumeControl(bool enable = true)
        {
            if (DeviceHasAnalogRotaryVolumeControl)
            {
                // Analog and digital enabling write the same value to the same "GestureRotate"
                // entry. Only the feature guard differs. Passing false writes 0, and an
                // unsupported device is left untouched.
                _instrument.Adjustments["GestureRotate"].Position = enable ? 2 : 0;
            }
        }

        /// <summary>
        /// Enables the digital rotary volume control if the device supports it.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void EnableDigitalRotaryVolumeControl(bool enable = true)
        {
            if (DeviceHasDigitalRotaryVolumeControl)
            {
                // Same write as the analog path. Only the circuit feature checked differs.
                _instrument.Adjustments["GestureRotate"].Position = enable ? 2 : 0;
            }
        }

        /// <summary>
        /// Tries to enable mute.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        /// <returns>
        /// Returns <c>True</c> if mute was able to be set; otherwise <c>False</c>
        /// </returns>
        public bool TrySetMute(bool enable)
        {
            // Index 20 of every gesture's EnabledStates is read, so each taper must have at least
            // 21 entries. A gesture counts as mute-capable when that entry is true.
            var muteCapableGestures = GestureAdjustments.Where(gesture => gesture.Taper.EnabledStates[20]);
            // Mute is written only when exactly one gesture can take it. With none or several,
            // nothing is written and false is returned.
            if (muteCapableGestures.Count() == 1)
            {
                // Position 20 selects the mute function on the single capable gesture, and
                // disabling writes 0. Single is safe here because the count was just checked.
                muteCapableGestures.Single().Position = enable ? 20 : 0;
                return true;
            }
            return false;
        }
    }
}
