namespace Zenrovio.Hia.Fitting.Reports
{
    using System.Drawing;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;

    /// <summary>
    /// Provides images for the Cap Switch Fitting Report.
    /// </summary>
    public interface ICapSwitchReportImageProvider
    {
        /// <summary>
        /// Returns the volume indicator image for one side and the given available VC position.
        /// </summary>
        Image GetVolumeIndicator(Side side, AvailableVCPosition availableVCPosition);
        Image GetT2(Side side);
        Image GetMemoryEnvironmentGrid(Side side);
    }
}
