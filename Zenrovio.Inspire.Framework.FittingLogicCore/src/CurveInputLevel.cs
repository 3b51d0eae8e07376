namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Input level of a displayed response curve.
    /// </summary>
    public enum CurveInputLevel
    {
        None,
        Soft,
        Medium,
        Loud,
        MaxOutput,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Channel,
        Flat,
        ListeningProgram,
        MPO_LIMIT,
        Mpo,
        SaturationSound,
        VC50dB,
        VC90dB,
        // Names that Zenrovio.Inspire.Main uses.
        High,
        INPUT_50_Soft,
        INPUT_80_Loud,
        INPUT_90_Loud,
        INPUT_90_MPO,
    }
}
