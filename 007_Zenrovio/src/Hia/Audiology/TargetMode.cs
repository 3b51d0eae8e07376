namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// What a target shows: gain, output (SPL), or the prescription in the terms of the coupler.
    /// Rules also record in it the terms they compute in (TargetInputs.NativeTargetMode).
    /// </summary>
    public enum TargetMode
    {
        Gain,
        Output,
        Prescription,
        Moderate = 3,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        Canal = 4,
        // Members of another version of the program that the Tatra100 instrument base (162) names; no file gives their numbers.
        DMC = 5,
        Peak = 6,
        Rms = 7,
        TwoCC = 8,
        // Members of another version of the program that the Roxo base (161) names; no file gives their numbers.
        Normal = 9,
        NALv2A = 10,
        // Named by the Faraday instrument base (090) of another version of the program; no file gives their numbers.
        Mode_UseMemoryNumber = 11,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        All = 12,
        FlexSPL = 13,
        // Other-version names that 063 uses; no file gives their meaning or values.
        GeneralGain = 14,
    }
}
