namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the BinauralNoiseReductionEnabled memory adjustment (labels Off, On); any
    /// position above Off counts as on.
    /// </summary>
    public enum BinauralNoiseReductionPosition
    {
        Off = 0,
        On = 1,
    }
}
