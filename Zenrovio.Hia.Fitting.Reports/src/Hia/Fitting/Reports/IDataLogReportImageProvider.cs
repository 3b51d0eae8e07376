namespace Zenrovio.Hia.Fitting.Reports
{
    using System.Drawing;

    /// <summary>
    /// Provides images for the Activity portion of the Data Log Report.
    /// </summary>
    public interface IDataLogReportImageProvider
    {
        Image GetVolume(Zenrovio.Hia.Audiology.Side side);
        /// <summary>
        /// The size is set before the image is requested, so the provider can render to fit.
        /// </summary>
        SizeF VolumeSize { set; }

        Image GetTimeSpentPerMemory(Zenrovio.Hia.Audiology.Side side);
        SizeF TimeSpentPerMemorySize {set;}
    }
}
