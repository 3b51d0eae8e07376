using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

/// <summary>
/// Reports fixed control capabilities for this adjustment; only the volume-control and mute-toggle
/// flags depend on the current position.
/// </summary>
public abstract class HIALightningAdapterEnabledAdjustment : HIAInstrumentAdjustmentBase, 
    IExternalUserControl,
    IUserControlEnabledAdjustment,
    IAdjustment,
    IMinMaxMeasurableAdjustment,
    IPositionAdjustment,
    IUpDownAdjustment,
    IToolTipAdjustment,
    IPairingAddressPrefix
{
    #region IUserControlEnabledAdjustment properties

    /// <summary>
    /// Returns a value indicating whether the VolumeControl supported at all
    /// </summary>
    /// <returns>True if VolumeControl is supported</returns> 
    public bool IsVolumeControlEnabled
    {
        // Volume control counts as enabled only while the position equals the On value; every
        // other position disables it.
        get { return (m_position == (int)OnOff.On); }
    }

    /// <summary>
    /// Returns a value indicating whether the MemoryControl supported at all
    /// </summary>
    /// <returns>True if MemoryControl is supported</returns> 
    public bool IsMemoryEnabled
    {
        get { return true; }
    }

    /// <summary>
    /// Returns a value indicating whether the EarLevelControl supported at all
    /// </summary>
    /// <returns>True if EarLevelControl is supported</returns> 
    public bool IsEarLevelControl
    {
        get { return false; }
    }

    /// <summary>
    /// Returns a value indicating whether the TinnitusLevelControl supported at all
    /// </summary>
    /// <returns>True if TinnitusLevelControl is supported</returns> 
    public bool IsTinnitusLevelControlEnabled
    {
        get { return false; }
    }

    /// <summary>
    /// Returns a value indicating whether the BalanceControl is supported at all
    /// </summary>
    /// <returns>True if BalanceControl is supported</returns> 
    public bool IsBalanceControlEnabled
    {
        get { return false; }
    }

    /// <summary>
    /// Tied to the same On position as IsVolumeControlEnabled, so volume control and mute toggle
    /// are always enabled or disabled together.
    /// </summary>
    public bool IsMuteToggleEnabled
    {
        get { return Position == (int)OnOff.On; }
    }

    public bool CouldTinnitusLevelControlBeEnabled
    {
        get { return false; }
    }

    public bool TriggersVolumeIndicators
    {
        get { return true; }
    }

    /// <summary>
    /// Fixed pairing address prefix for this adjustment; it does not depend on position or
    /// instrument state.
    /// </summary>
    public string Prefix
    {
        get { return "3C"; }
    }

    #endregion IUserControlEnabledAdjustment properties
}
