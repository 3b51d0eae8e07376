namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Selects the analog (0) or digital (1) volume-control table.
    /// </summary>
    public enum IndexForVolumeControlTable
    {
        AnalogVC = 0,
        DigitalVC = 1,
    }
}
