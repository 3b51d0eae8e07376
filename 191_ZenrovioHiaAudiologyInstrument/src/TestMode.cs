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
        Finalize = 8
    }
}
