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
        // Members that the HIA instrument base (041) names.
        ClinicianForInsituGain = 3,
        ClinicianForSeatedReferenceGain = 4,
        UserForSelfFitting = 5,
        // Members that the Tatra100 instrument base (162) names.
        Monitor = 6,
        Train = 7,
        // Members that the Tatra100 instrument base (162) names.
        Finalize = 8,
        // Named by the fitting views (123).
        FOG = 9,
        FOGPlus = 10,
        Off = 11,
        // Names that 063 uses.
        ReferenceGain = 12,
        ReferenceUserGain = 13,
    }
}
