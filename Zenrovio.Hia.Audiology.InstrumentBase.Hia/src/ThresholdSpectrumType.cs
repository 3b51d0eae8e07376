namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Threshold spectrum types named by the instrument builder.
    /// </summary>
    public enum ThresholdSpectrumType
    {
        // Flat is position 3 of the ThresholdSpectrumType adjustment (HIAThresholdSpectrumType:
        // positions 0 to 2 are speech, 3 is flat); NotFound follows in sequence.
        Flat = 3,
        NotFound = 4
    }
}
