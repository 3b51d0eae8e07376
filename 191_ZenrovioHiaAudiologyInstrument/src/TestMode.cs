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
    }
}
