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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Canal = 4,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        DMC = 5,
        Peak = 6,
        Rms = 7,
        TwoCC = 8,
        // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
        Normal = 9,
        NALv2A = 10,
        // Named by the Faraday instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Faraday).
        Mode_UseMemoryNumber = 11,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        All = 12,
        FlexSPL = 13,
        // Names that Zenrovio.Inspire.Main uses.
        GeneralGain = 14,
    }
}
