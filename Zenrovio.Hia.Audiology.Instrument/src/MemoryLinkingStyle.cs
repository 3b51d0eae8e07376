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
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        FlexLinked = 3,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Binaural = 4,
        ChannelOrientedGroup = 5,
        None = 6,
        Unlinked = 7,
        // Names that Zenrovio.Inspire.Main uses.
        OneWayLinked = 8,
    }
}
