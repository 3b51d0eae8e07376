using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for set to ship settings progress.
    /// </summary>
    /// <param name="eventArgs">The progress arguments.</param>
    public delegate void SetToShipSettingsProgressEventHandler(ProgressEventArgs eventArgs);
}
