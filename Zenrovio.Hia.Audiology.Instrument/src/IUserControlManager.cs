using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Classes which can determine if a remote control has been enabled.
    /// </summary>
    public interface IUserControlManager
    {
        #region Events

        /// <summary>
        /// Raised when a gesture adjustment attempts a position change. Handlers can veto or clamp
        /// the change, as with PositionChangeAttempted.
        /// </summary>
        event AdjustmentPositionChangeAttemptedEventHandler GestureAdjustmentPositionChangeAttempted;

        /// <summary>
        /// Fired when SidesLinkedForE2ETinnitusControl has changed.
        /// </summary>
        event EventHandler SidesLinkedForE2ETinnitusControlChanged;

        /// <summary>
        /// Fired when SidesLinkedForE2EVolumeControl has changed.
        /// </summary>
        event EventHandler SidesLinkedForE2EVolumeControlChanged;

        /// <summary>
        /// Fired when SidesLinkedForE2EMemoryControl has changed.
        /// </summary>
        event EventHandler SidesLinkedForE2EMemoryControlChanged;

        #endregion

        #region Properties

        /// <summary>
        /// :&gt;<c>Determines whether user control is disabled (which is different from disabling volume/memory/micmode.</c>
        /// &lt;:
        /// </summary>
        bool IsUserControlDisabled { get; }

        /// <summary>
        /// Whether or not memory change is enabled
        /// </summary>
        bool IsMemoryChangeEnabled { get; }

        /// <summary>
        /// :&gt;<c>Determines whether volume control is enabled.</c>
        /// &lt;:
        /// </summary>
        bool IsVolumeControlEnabled { get; }

        /// <summary>
        /// Whether or not on-device volume control is enabled
        /// </summary>
        bool IsOnDeviceVolumeControlEnabled { get; }

        /// <summary>
        /// Whether or not cap-switch volume control is enabled
        /// </summary>
        bool IsCapSwitchVolumeControlEnabled { get; }

        /// <summary>
        /// Whether or not rotary volume control is enabled
        /// </summary>
        bool IsRotaryVolumeControlEnabled { get; }

        /// <summary>
        /// The being-setting for whether or not analog rotary volume control
        /// is being made available.
        /// </summary>
        bool IsAnalogRotaryVolumeControlEnabled { get; }

        /// <summary>
        /// The being-setting for whether or not digital rotary volume control
        /// is being made available.
        /// </summary>
        bool IsDigitalRotaryVolumeControlEnabled { get; }

        /// <summary>
        /// Whether or not rotary tinnitus is enabled
        /// </summary>
        bool IsRotaryTinnitusEnabled { get; }
        /// <summary>
        /// The being-setting for whether or not digital rotary tinnitus is being made available.
        /// </summary>
        bool IsDigitalRotaryTinnitusEnabled { get; }

        /// <summary>
        /// Whether or not level control is enabled for tinnitus.
        /// </summary>
        bool IsTinnitusLevelControlEnabled { get; }

        /// <summary>
        /// Whether or not on-device level control is enabled
        /// </summary>
        bool IsOnDeviceTinnitusLevelControlEnabled { get; }

        /// <summary>
        /// The being-setting for whether or not balance control is being made available.
        /// </summary>
        bool IsBalanceControlEnabled { get; }

        /// <summary>
        /// Whether or not accessory stream is enabled
        /// </summary>
        bool IsAccessoryStreamEnabled { get; }

        /// <summary>
        /// Whether or not mute toggling is enabled
        /// </summary>
        bool IsMuteToggleEnabled { get; }

        /// <summary>
        /// Whether or not power off is enabled
        /// </summary>
        bool IsPowerOffEnabled { get; }

        /// <summary>
        /// Whether or not manual alert is enabled
        /// </summary>
        bool IsManualAlertEnabled { get; }

        /// <summary>
        /// Whether or not personal voice assistant is enabled
        /// </summary>
        bool IsPersonalVoiceAssistantEnabled { get; }

        /// <summary>
        /// Whether or not tuning assistant is enabled
        /// </summary>
        bool IsTuningAssistantEnabled { get; }

        /// <summary>
        /// Whether or not E2E volume control is enabled
        /// </summary>
        bool IsE2EVolumeControlEnabled { get; }

        /// <summary>
        /// Whether or not E2E Tinnitus Control is enabled
        /// </summary>
        bool IsE2ETinnitusControlEnabled { get; }

        /// <summary>
        /// Whether or not E2E memory control is enabled
        /// </summary>
        bool IsE2EMemoryEnabled { get; }

        /// <summary>
        /// Whether or not E2E accessory stream is enabled
        /// </summary>
        bool IsE2EAccessoryStreamEnabled { get; }

        /// <summary>
        /// Whether or not E2E accessory volume control is enabled.
        /// </summary>
        bool IsE2EAccessoryVolumeEnabled { get; }

        /// <summary>
        /// Whether or not E2E muting is enabled
        /// </summary>
        bool IsE2EMuteEnabled { get; }

        /// <summary>
        /// Whether or not tap is enabled
        /// </summary>
        bool IsTapEnabled { get; }

        /// <summary>
        /// Determines whether volume control is linked for this pair of hearing instruments based on the user selecting an E2E Control.
        /// </summary>
        bool SidesLinkedForE2EVolumeControl { get; set; }

        /// <summary>
        /// Determines whether memory control is linked for this pair of hearing instruments based on the user selecting an E2E Control.
        /// </summary>
        bool SidesLinkedForE2EMemoryControl { get; set; }

        /// <summary>
        /// Determines whether tinnitus is linked for this pair of hearing instruments based on the user selecting an E2E Control.
        /// </summary>
        bool SidesLinkedForE2ETinnitusControl { get; set; }
        
        /// <summary>
        /// Determines whether accessory stream gesture is linked for this pair of hearing instruments based on the user selecting an E2E Control.
        /// </summary>
        bool SidesLinkedForE2EAccessoryStream { get; set; }

        /// <summary>
        /// Determines whether mute is linked for this pair of hearing instruments based on the user selecting an E2E Control.
        /// </summary>
        bool SidesLinkedForE2EMuteControl { get; set; }

        /// <summary>
        /// Determines whether a tinnitus level control could be enabled at the moment.
        /// </summary>
        bool CouldTinnitusLevelControlBeEnabled { get; }

        /// <summary>
        /// Determines whether any volume control intent is enabled at the moment.
        /// </summary>
        bool IsAnyVolumeControlIntentEnabled { get; }

        /// <summary>
        /// Determines if any volume control intent that is enabled can lead to indicator playback being triggered.
        /// </summary>
        bool IsAnyVolumeControlIntentEnabledThatTriggersIndicators { get; }

        /// <summary>
        /// Determines if any tinnitus level control that is enabled can lead to indicator playback being triggered.
        /// </summary>
        bool IsAnyTinnitusLevelControlEnabledThatTriggersIndicators { get; }

        /// <summary>
        /// Determines if a volume control could be enabled on the ear.
        /// </summary>
        bool CouldVolumeControlBeEnabledOnEar { get; }

        /// <summary>
        /// Gets all userControls used for this remote configuration that have an adjustment associated with them.
        /// </summary>
        IEnumerable<IGestureAdjustment> GestureAdjustments { get; }

        /// <summary>
        /// Gets the gesture adjustments of the NFMI transmitter.
        /// </summary>
        IEnumerable<IGestureAdjustment> NFMITransmitterGestureAdjustments { get; }

        /// <summary>
        /// Determines if the device has analog rotary volume control.
        /// </summary>
        bool DeviceHasAnalogRotaryVolumeControl { get; }

        /// <summary>
        /// Determines if the device has digital rotary volume control.
        /// </summary>
        bool DeviceHasDigitalRotaryVolumeControl { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the user control gestures to function like a DRVC.
        /// </summary>
        void SetUserControlGesturesToFunctionLikeDRVC(bool enable);

        /// <summary>
        /// Returns false when mute cannot be set to the requested state.
        /// </summary>
        bool TrySetMute(bool enable);

        /// <summary>
        /// Enables analog rotary volume control on supporting hearing aids.
        /// </summary>
        void EnableAnalogRotaryVolumeControl(bool enable=true);

        /// <summary>
        /// Enables digital rotary volume control on supporting hearing aids.
        /// </summary>
        void EnableDigitalRotaryVolumeControl(bool enable = true);

        #endregion Methods
    }
}
