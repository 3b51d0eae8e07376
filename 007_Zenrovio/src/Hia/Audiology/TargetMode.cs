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
        Canal = 4
    }
}
