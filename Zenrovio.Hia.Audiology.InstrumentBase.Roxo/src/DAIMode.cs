namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// Values of the Roxo DAIMODE firmware parameter of a memory. The copy-fitting aspect reads
    /// 0 as the default of a blank memory (WDRC) and 1 as the least a fitted memory holds (Open);
    /// the other two follow.
    /// </summary>
    internal enum DAIMode
    {
        WDRC = 0,
        Open = 1,
        TrueOpen = 2,
        Closed = 3
    }
}
