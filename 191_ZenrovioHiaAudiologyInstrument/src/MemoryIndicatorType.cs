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
    }
}
