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
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        ClinicianForInsituGain = 3,
        ClinicianForSeatedReferenceGain = 4,
        UserForSelfFitting = 5,
        // Members of another version of the program that the Tatra100 instrument base (162) names; no file gives their numbers.
        Monitor = 6,
        Train = 7,
        // Members of another version of the program that the Tatra100 instrument base (162) names; no file gives their numbers.
        Finalize = 8,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        FOG = 9,
        FOGPlus = 10,
        Off = 11,
        // Other-version names that 063 uses; no file gives their meaning or values.
        ReferenceGain = 12,
        ReferenceUserGain = 13,
    }
}
