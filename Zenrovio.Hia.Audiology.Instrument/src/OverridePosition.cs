namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the per-memory AudioStreamingOverrideEnabled adjustment: at General (0) the
    /// memory follows the instrument's general streaming setting; position 1 overrides it.
    /// </summary>
    public enum OverridePosition
    {
        General = 0,
    }
}
