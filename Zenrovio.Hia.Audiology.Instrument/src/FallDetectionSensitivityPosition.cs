namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Position both aids are reset to when their FallDetectionSensitivity differs. Yes is
    /// position 1, the "on" step of the No/Yes switches
    /// beside it (FallDetectionEnabled).
    /// </summary>
    public enum FallDetectionSensitivityPosition
    {
        Yes = 1,
    }
}
