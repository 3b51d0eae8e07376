namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Memory indexes of the user indicators that stand for an environment rather than a numbered memory
    /// (the composite indicator screen labels the first four, which lie below the Napa index). They follow
    /// the six numbered memories (0 to 5).
    /// </summary>
    public static class Memory
    {
        public const int UserIndicatorLoudSoundMemoryIndex = 6;
        public const int UserIndicatorWindMemoryIndex = 7;
        public const int UserIndicatorNoisyMemoryIndex = 8;
        public const int UserIndicatorTelephoneMemoryIndex = 9;
        public const int UserIndicatorNapaMemoryIndex = 10;
        public const int UserIndicatorTrulinkMemoryIndex = 11;
    }
}
