namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the SpatialHearingEnabled memory adjustment: 0 is disabled and 1 enabled.
    /// </summary>
    public enum States
    {
        Enabled = 1,
    }
}
