namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// One user-control gesture and the function it drives.
    /// </summary>
    public interface IGestureAdjustment : IAdjustment
    {
        string DisplayName { get;}
        /// <summary>
        /// True during a synchronization, so changes made then are part of the sync.
        /// </summary>
        bool InMiddleOfSynchOperation { get;}
        UserControlGesture GestureType { get;}
        /// <summary>
        /// The gesture's position, read and written as a user control function.
        /// </summary>
        UserControlFunction PositionAsUserControlFunction { get; set;}
        /// <summary>
        /// Direction flags for gestures that step a control up or down.
        /// </summary>
        bool IsDirectionIncrease { get;}
        bool IsDirectionDecrease { get;}
        IGestureE2EAdjustment E2EAdjustment { get;}
        /// <summary>
        /// Check this before using E2EAdjustment.
        /// </summary>
        bool IsE2EAdjustmentSet { get;}
        /// <summary>
        /// The Supports* flags list which functions this gesture may be given; Try* methods check
        /// them before assigning.
        /// </summary>
        bool SupportsBeingDisabled { get;}
        bool SupportsBeingSetToVolumeControl { get;}
        bool SupportsBeingSetToMemory { get;}
        bool SupportsBeingSetToTinnitusLevelControl { get;}
        bool SupportsBeingSetToBalanceControl { get;}
        bool SupportsBeingSetToMute { get;}
        bool SupportsBeingSetToPowerOff { get;}

        /// <summary>
        /// Sets the element enabled state of all Ear to Ear composite user control functions to the state provided.
        /// </summary>
        /// <param name="enable"></param>
        void SetEnabledStateOfEarToEarCompositeUserControlFunctions(bool enable);

        /// <summary>
        /// Attempts to set this element's user control function to volume control, checking first if that is allowed.
        /// </summary>
        /// <returns>Returns true if the this element's user control function was able to be set to volume control.  Returns false if it could not be set to volume control.</returns>
        bool TrySetToDefaultVolumeControl();

        /// <summary>
        /// Attempts to set this element's user control function to tinnitus level control, checking first if that is allowed.
        /// </summary>
        /// <returns>Returns true if the this element's user control function was able to be set to tinnitus level control.  Returns false if it could not be set to tinnitus level control.</returns>
        bool TrySetToDefaultTinnitusLevelControl();

        /// <summary>
        /// Attempts to set this element's user control function to balance control, checking first if that is allowed.
        /// </summary>
        /// <returns>Returns true if the this element's user control function was able to be set to balance control.  Returns false if it could not be set to balance control.</returns>
        bool TrySetToDefaultBalanceControl();

        /// <summary>
        /// Attempts to set this element's user control function to accessory volume control, checking first if that is allowed.
        /// </summary>
        /// <returns>Returns true if the this element's user control function was able to be set to volume accessory control.  Returns false if it could not be set to accessory volume control.</returns>
        bool TrySetToDefaultAccessoryVolumeControl();

        /// <summary>
        /// True when this gesture is the NFMI transmitter gesture.
        /// </summary>
        bool IsNFMITransmitterGesture { get; }

    }
}
