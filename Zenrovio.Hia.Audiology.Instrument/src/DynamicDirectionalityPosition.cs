namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Directionality position at which the E2EDynamicDirectionalityEnabled link counts its child
    /// as turned on. IE3500 is position 2, the
    /// Auto (adaptive) step of the Directionality taper 0, 1, 2 (Omnidirectional, Directional,
    /// Auto).
    /// </summary>
    public enum DynamicDirectionalityPosition
    {
        IE3500 = 2,
    }
}
