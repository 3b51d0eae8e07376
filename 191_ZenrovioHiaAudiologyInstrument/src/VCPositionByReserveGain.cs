namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Invalid is pinned to -1, so the remaining members run from 0 (MaxReserverGain) to 4
    /// (ZeroReserveGain) in order of falling reserve gain.
    /// </summary>
    public enum VCPositionByReserveGain { Invalid = -1, MaxReserverGain, HighReserveGain, NormalReserverGain, LowReserveGain, ZeroReserveGain };
}
