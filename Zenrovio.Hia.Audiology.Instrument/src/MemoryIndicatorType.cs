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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        Voice = 3,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        NonTelephone = 4,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        NapaSpeech = 5,
        TelephoneSpeech = 6
    }
}
