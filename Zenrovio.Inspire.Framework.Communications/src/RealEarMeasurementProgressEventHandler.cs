using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for real ear measurement progress.
    /// </summary>
    /// <param name="eventArgs">The progress arguments.</param>
    public delegate void RealEarMeasurementProgressEventHandler(REMProgressEventArgs eventArgs);
}
