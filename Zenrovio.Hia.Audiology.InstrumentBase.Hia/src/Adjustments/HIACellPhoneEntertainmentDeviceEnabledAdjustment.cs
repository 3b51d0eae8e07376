namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Engineering.Firmware;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    /// <summary>
    /// Adjustment class for Cell Phone, Entertainment and Device (CED) Enabled for the HIA
    /// </summary>
    public abstract class HIACellPhoneEntertainmentDeviceEnabledAdjustment : HIAInstrumentAdjustmentBase, IExternalUserControl, IUserControlEnabledAdjustment, IPairingAddressPrefix
    {
        /// <summary>
        /// Gets if VolumeControl is Enabled
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is volume control enabled]; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsVolumeControlEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether [is memory enabled].
        /// </summary>
        /// <value><c>true</c> if [is memory enabled]; otherwise, <c>false</c>.</value>
        public abstract bool IsMemoryEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is ear level control.
        /// </summary>
        /// <value><c>true</c> if this instance is ear level control; otherwise, <c>false</c>.</value>
        public abstract bool IsEarLevelControl { get; }

        /// <summary>
        /// Gets the prefix.
        /// </summary>
        /// <value>The prefix.</value>
        public abstract string Prefix { get; }

        /// <summary>
        /// Gets a value indicating whether [is tinnitus level control enabled].
        /// </summary>
        /// <value><c>true</c> if [is tinnitus level control enabled]; otherwise, <c>false</c>.</value>
        public abstract bool IsTinnitusLevelControlEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether is balance control enabled.
        /// </summary>
        /// <value><c>true</c> if balance control is enabled; otherwise, <c>false</c>.</value>
        public abstract bool IsBalanceControlEnabled { get; }
        
        /// <summary>
        /// Gets a value indicating whether is mute toggle enabled.
        /// </summary>
        /// <value><c>true</c> if mute toggle control enabled]; otherwise, <c>false</c>.</value>
        public abstract bool IsMuteToggleEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether the ability to enable tinnitus level exists. The determination occurs in the instrument memory because its related firmware parameters are found there.
        /// </summary>
        /// <value><c>true</c> if the tinnitus level control could become enabled; otherwise, <c>false</c>.</value>
        public abstract bool CouldTinnitusLevelControlBeEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether [triggers volume indicators].
        /// </summary>
        /// <value><c>true</c> if [triggers volume indicators]; otherwise, <c>false</c>.</value>
        /// <remarks>Indicates that this should be true if one of the volume inputs is enabled for the instrument</remarks>
        public abstract bool TriggersVolumeIndicators { get; }
    }
}
