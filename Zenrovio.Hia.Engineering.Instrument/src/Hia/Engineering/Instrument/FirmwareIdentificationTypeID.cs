namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Firmware identifiers of a firmware configuration (FirmwareConfig.FirmwareID) that change
    /// what the instrument offers. STANDALONE is the firmware that runs without the platform's
    /// sub-part loads.
    /// </summary>
    public enum FirmwareIdentificationTypeID
    {
        STANDALONE = 1
    }
}
