namespace Zenrovio.Hia.Audiology.Instrument
{
    public enum MemoryIndicatorType
    {
        /// <summary>
        /// All is 2 and means both types of indicator.
        /// </summary>
        MemoryChange = 0,
        Telephone = 1,
        All = 2,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        Voice = 3,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        NonTelephone = 4,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        NapaSpeech = 5,
        TelephoneSpeech = 6
    }
}
