namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Platform identifiers of a firmware configuration (FirmwareConfig.PlatformID). Orela is 12,
    /// the platform code of the Orela firmware definition versions (FWDefVersion 12xxxxxx); the
    /// other platforms follow it in the order listed.
    /// </summary>
    public enum PlatformIdentificationTypeID
    {
        Orela = 12,
        Ezairo2100,
        EA5,
        Ezairo2220,
        NP5,
        NP5_PG,
        NP5_NODSP,
        NP5_FCC_PM1_5
    }
}
