namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Positions of the volume control step-size adjustment: its taper holds the small step (2 dB) at
    /// position 0 and the large step (4 dB) at position 1.
    /// </summary>
    public enum VolumeControlStepSize
    {
        Small = 0,
        Large = 1
    }

    /// <summary>
    /// Positions of a plain volume-control enable adjustment: 0 is disabled, 1 is enabled.
    /// </summary>
    public enum VCEnabledSetting
    {
        Disabled = 0,
        Enabled = 1
    }
}
