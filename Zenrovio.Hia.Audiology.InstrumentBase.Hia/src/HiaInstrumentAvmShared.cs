namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Translation keys of this assembly's shared strings; the member name is the key looked up.
    /// </summary>
    public static class HiaInstrumentAvmShared
    {
        public enum StringKey
        {
            AudioStreamingUpdate
        }
    }
}
