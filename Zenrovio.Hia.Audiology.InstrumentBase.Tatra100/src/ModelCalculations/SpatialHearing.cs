namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.ModelCalculations
{
    /// <summary>
    /// Positions of the SpatialHearingEnabled adjustment: position 1 when the firmware's
    /// SpatialHearingEnable parameter is 1 (see HIASpatialHearingEnabledAdjustment).
    /// </summary>
    public enum SpatialHearing
    {
        Enabled = 1,
    }
}
