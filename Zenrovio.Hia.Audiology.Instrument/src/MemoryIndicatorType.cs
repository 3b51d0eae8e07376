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
        // Members that the HIA instrument base (041) names.
        Voice = 3,
        // Named by the fitting logic (033).
        NonTelephone = 4,
        // Named by the fitting views (123).
        NapaSpeech = 5,
        TelephoneSpeech = 6
    }
}
