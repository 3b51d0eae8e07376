/*
 * Volume control kinds for data logging: none, analog or digital.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public enum DataLogVolumeControlType
    {
        None,
        Analog,
        Digital
    }
}
