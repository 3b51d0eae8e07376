namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Positions of the memory Directionality adjustment: the taper runs Omnidirectional,
    /// Directional, Auto, and the four-position form adds a fourth step (AAD), read here as
    /// Decity.
    /// </summary>
    public enum Directionality
    {
        Omni = 0,
        Directional = 1,
        Adaptive = 2,
        Decity = 3,
    }
}
