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
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        Channel,
        Flat,
        ListeningProgram,
        MPO_LIMIT,
        Mpo,
        SaturationSound,
        VC50dB,
        VC90dB,
        // Other-version names that 063 uses; no file gives their meaning or values.
        High,
        INPUT_50_Soft,
        INPUT_80_Loud,
        INPUT_90_Loud,
        INPUT_90_MPO,
    }
}
