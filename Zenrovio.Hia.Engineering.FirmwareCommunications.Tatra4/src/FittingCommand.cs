namespace Zenrovio.Hia.Engineering.FirmwareCommunications.Tatra4
{
    /// <summary>
    /// Fitting commands whose memory group Tatra4FirmwareProtocol compares with a MemoryGroupID
    /// (the EFSC polynomial group is written as whole ranges, like the REM and FIG groups).
    /// It takes the next value after the last MemoryGroupID.
    /// </summary>
    public enum FittingCommand
    {
        CmdEfscPolynomial = 104,
    }
}
