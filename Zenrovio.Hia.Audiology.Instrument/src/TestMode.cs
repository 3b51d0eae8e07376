namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum TestMode
    {
        /// <summary>
        /// Gain mode used for testing.
        /// </summary>
        FullOnGain = 0,
        UserGain = 1,
        ReferenceTestGain = 2,
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        ClinicianForInsituGain = 3,
        ClinicianForSeatedReferenceGain = 4,
        UserForSelfFitting = 5,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Monitor = 6,
        Train = 7,
        // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
        Finalize = 8,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        FOG = 9,
        FOGPlus = 10,
        Off = 11,
        // Names that Zenrovio.Inspire.Main uses.
        ReferenceGain = 12,
        ReferenceUserGain = 13,
    }
}
