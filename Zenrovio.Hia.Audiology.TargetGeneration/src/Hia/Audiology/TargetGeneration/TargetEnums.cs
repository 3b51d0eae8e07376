namespace Zenrovio.Hia.Audiology.TargetGeneration
{
    /// <summary>
    /// The kind of target asked of a prescription library (TargetInputs.DesiredTargetType).
    /// CouplerGain, the first, is the default.
    /// </summary>
    public enum TargetType
    {
        CouplerGain,
        CouplerOutputSPL,
        Spl,
        RealEarAidedReponse,
        IreConverterGain,
        IreConverterOutput
    }

    /// <summary>
    /// Whether the displayed target includes the reserve gain. Each target generator names the
    /// "with reserve gain" value after the display it adds it for (2cc coupler, REIG, acoustic),
    /// so those names are the same value as UseReserveGain.
    /// </summary>
    public enum CouplerTargetType
    {
        NoReserveGain = 0,
        UseReserveGain = 1,
        TwoCubicCentimeter = UseReserveGain,
        REIG = UseReserveGain,
        Acoustic = UseReserveGain
    }

    /// <summary>
    /// Raised when the left ear's target inputs change.
    /// </summary>
    public delegate void LeftTargetChangedHandler(object sender, System.EventArgs e);

    /// <summary>
    /// Raised when the right ear's target inputs change.
    /// </summary>
    public delegate void RightTargetChangedHandler(object sender, System.EventArgs e);
}
