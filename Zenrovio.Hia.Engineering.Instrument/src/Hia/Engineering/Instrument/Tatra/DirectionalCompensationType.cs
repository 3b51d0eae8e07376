namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Three levels of compensation, numbered 0 to 2 by default.
    /// </summary>
    public enum DirectionalCompensationType
    {
        NoCompensation,
        Partial,
        Full
    }
}
