namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the three-step TapSensitivity taper (5, 4, 3 or 3, 2, 1 by product type, high
    /// to low sensitivity); Medium is the middle step.
    /// </summary>
    public enum TapSensitivityPosition
    {
        Medium = 1,
    }
}
