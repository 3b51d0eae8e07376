namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Marks an instrument part type.
    /// </summary>
    public interface IPart
    {
    }
}
