namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Whether two memories are linked in one direction or in both.
    /// </summary>
    public enum MemoryLinkingStyle
    {
        TwoWay = 0,
        OneWay = 1,
        LinkAny = 2,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        FlexLinked = 3,
        // Named by the fitting views (123) of another version of the program; no file gives their numbers.
        Binaural = 4,
        ChannelOrientedGroup = 5,
        None = 6,
        Unlinked = 7,
        // Other-version names that 063 uses; no file gives their meaning or values.
        OneWayLinked = 8,
    }
}
