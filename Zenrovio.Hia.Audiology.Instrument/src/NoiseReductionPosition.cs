namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Position 0 of the MonauralNoiseReduction taper, the only step that switches noise
    /// reduction off; every higher position is an active strength.
    /// </summary>
    public enum NoiseReductionPosition
    {
        Off = 0,
    }
}
